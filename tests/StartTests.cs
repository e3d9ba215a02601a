using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameBootsToMenuWithCardPackageAndFirstGuidePage()
    {
        using World w = new World();
        Assert.Equal("100", World.Text("menupanel/top/goldbar/gold"));
        string name = World.Text("menupanel/top/namebase/namebar/name");
        Assert.Contains(name, System.IO.File.ReadAllText(System.IO.Path.Combine(UnityEngine.StandIn.StreamingAssetsFolder, "txt_nicknames.txt")).Split(','));
        Assert.True(World.Visible("cardpackagepanel/root/items"));
        Assert.True(World.Visible("guidepanel/step0/btn"));
        Assert.Null(World.Find("loadingpanel"));
    }
}
