using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game world for one test: new statics, a new save folder, booted through the Player's own boot code.
/// </summary>
public sealed class World : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public World(string channel = null)
    {
        Boot(channel);
    }

    public static DataManager Data => Singleton<DataManager>.Get();

    /// <summary>Boots the game as the Player does, with every plain singleton and static of the last world gone, then waits out the loading screen.</summary>
    public void Boot(string channel = null)
    {
        Assembly game = typeof(Main).Assembly;
        foreach (Type t in game.GetTypes())
        {
            for (Type b = t; b != null; b = b.BaseType)
            {
                if (b.IsConstructedGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    b.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }
        AdManager.BlockBanner = true;
        AdManager.BlockNative = false;
        Program.Boot(SaveDir, channel);
        Wait(10);
    }

    /// <summary>Quits (the game saves) and starts again on the same save folder.</summary>
    public void Restart()
    {
        Run("quit");
        Boot();
    }

    /// <summary>A save that has finished the guide: GuideIndex 24, three slots filled from the given cards.</summary>
    public void PastGuide(int coin = 100000)
    {
        Data.GuideIndex = 24;
        Data.Coin = coin;
        for (int i = 0; i < 80; i += 5) Data.DinosaurCardCount[i] = 3;
        Data.DinosaurCardSlot = new System.Collections.Generic.List<int> { 0, 5, 10 };
        Restart();
    }

    public void Run(string command) => Program.Run(command, TextWriter.Null);

    public void Wait(float seconds) => StandIn.RunSeconds(seconds);

    /// <summary>"menupanel/bottom/mapbtn" stands for "UIRoot/prefab_ui_menupanel(Clone)/bottom/mapbtn".</summary>
    public static string Path_(string path)
    {
        string[] parts = path.Split('/', 2);
        string first = parts[0].Contains("(Clone)") ? parts[0] : "prefab_ui_" + parts[0] + "(Clone)";
        return "UIRoot/" + first + (parts.Length > 1 ? "/" + parts[1] : "");
    }

    public static GameObject Find(string path) => Program.Resolve(Path_(path));

    public static bool Visible(string path)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.localScale == Vector3.zero) return false;
        }
        return true;
    }

    public static string Text(string path) => Find(path).GetComponent<Text>().text;

    public static string Sprite(string path) => Find(path).GetComponent<Image>().sprite?.name;

    /// <summary>The effect of that name (or a path inside it) under FxRoot while it shows, else null.</summary>
    public static GameObject Fx(string name)
    {
        GameObject go = StandIn.FindPath("UIRoot/FxRoot/" + name);
        return go != null && go.activeInHierarchy ? go : null;
    }

    /// <summary>The text of the tip showing now, or null.</summary>
    public static string Tip() => Fx("fx_tips/root/text")?.GetComponent<Text>().text;

    /// <summary>The names the game picks nicknames from.</summary>
    public static string[] Nicknames() => File.ReadAllText(Path.Combine(StandIn.StreamingAssetsFolder, "txt_nicknames.txt")).Split(',');

    public void Click(string path, float wait = 0.5f)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("nothing to click at " + path);
        StandIn.Click(go);
        Wait(wait);
    }

    public void Dispose()
    {
        StandIn.Reset(SaveDir);
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
