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
    public readonly string SaveDir;
    public readonly StringWriter Output = new StringWriter();

    public World(string saveDir = null, string channel = null)
    {
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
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

    public void Run(string command) => Program.Run(command, Output);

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

    public void Click(string path, float wait = 0.5f)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("nothing to click at " + path);
        StandIn.Click(go);
        Wait(wait);
    }

    public string Show()
    {
        StringWriter w = new StringWriter();
        Program.Show(w);
        return w.ToString();
    }

    public void Dispose()
    {
        StandIn.Reset(SaveDir);
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
