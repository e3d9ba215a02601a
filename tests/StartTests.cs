/*
 * Checks that a new game boots to the menu with 100 gold and a nickname from the nickname file,
 * with the card package and the first guide step showing and no loading panel left.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameBootsToMenuWithCardPackageAndFirstGuidePage()
    {
        using World w = new World();
        Assert.Equal("100", World.Text("menupanel/top/goldbar/gold"));
        string name = World.Text("menupanel/top/namebase/namebar/name");
        Assert.Contains(name, World.Nicknames());
        Assert.True(World.Visible("cardpackagepanel/root/items"));
        Assert.True(World.Visible("guidepanel/step0/btn"));
        Assert.Null(World.Find("loadingpanel"));
    }
}
