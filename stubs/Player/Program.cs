// Stand-in for the Unity player: builds the boot scene, runs the frames and plays the user's input from standard input.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game without Unity: Main boots the scene (save folder from --save, else
/// GAME_SAVE_DIR, else ./save) and then runs each non-blank, non-# line of standard input as a
/// command until input ends or a command returns false. Run turns input commands into simulated
/// mouse, key and pause events, then advances half a second of game time, stopping if the game
/// called Application.Quit. Show prints active, non-zero-scale UI nodes as paths, marking a
/// repeated name with #k, its count of earlier same-named siblings, which Resolve maps back for
/// click and drag.
/// </summary>
public static class Program
{
    const float CommandSeconds = 0.5f;

    public static int Main(string[] args)
    {
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        string channel = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--save") save = args[++i];
            else if (args[i] == "--channel") channel = args[++i];
        }
        Console.OutputEncoding = Encoding.UTF8;
        Boot(save ?? Path.Combine(Directory.GetCurrentDirectory(), "save"), channel);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Run(line, Console.Out)) break;
        }
        return 0;
    }

    /// <summary>The boot scene that Unity would load: UIRoot, UICamera, FxRoot under UIRoot, then Main.</summary>
    public static void Boot(string saveFolder, string channel = null)
    {
        StandIn.Reset(saveFolder);
        StandIn.AndroidChannel = channel;
        GameObject uiRoot = new GameObject("UIRoot", typeof(RectTransform));
        uiRoot.AddComponent<DonotDestroyObject>();
        GameObject uiCamera = new GameObject("UICamera");
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<DonotDestroyObject>();
        GameObject fxRoot = new GameObject("FxRoot", typeof(RectTransform));
        fxRoot.transform.SetParent(uiRoot.transform, false);
        fxRoot.AddComponent<DonotDestroyObject>();
        new GameObject("Main").AddComponent<Main>();
        StandIn.Step();
    }

    /// <summary>Runs one command; false when the Player should stop.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "show": Show(output); return true;
            case "wait": StandIn.RunSeconds(Num(parts[1])); return true;
            case "click":
            {
                GameObject go = Find(parts[1], output);
                if (go == null) return true;
                Vector3 at = go.transform.position;
                StandIn.SetMouse(true, at);
                StandIn.Step();
                StandIn.SetMouse(false, at);
                StandIn.Click(go);
                break;
            }
            case "drag":
            {
                GameObject go = Find(parts[1], output);
                if (go == null) return true;
                Drag(go, go.transform.position, new Vector3(Num(parts[2]), Num(parts[3])));
                break;
            }
            case "swipe": Drag(null, new Vector3(Screen.width / 2, Screen.height / 4), new Vector3(0, Num(parts[1]))); break;
            case "key": StandIn.PressKey(parts[1] == "escape" ? KeyCode.Escape : KeyCode.Backspace); break;
            case "pause": StandIn.SendPause(true); break;
            case "resume": StandIn.SendPause(false); break;
            case "quit": StandIn.Quit(); return false;
            default: output.WriteLine("unknown command: " + parts[0]); return true;
        }
        StandIn.RunSeconds(CommandSeconds);
        // Application.Quit (e.g. from the Android side) ends the player as Unity does: OnApplicationQuit, then stop.
        if (StandIn.QuitRequested) { StandIn.Quit(); return false; }
        return true;
    }

    static float Num(string s)
    {
        return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Press, move over a third of a second, release.</summary>
    static void Drag(GameObject go, Vector3 from, Vector3 delta)
    {
        StandIn.SetMouse(true, from);
        if (go != null) StandIn.PointerDown(go);
        StandIn.Step();
        const int steps = 20;
        for (int i = 1; i <= steps; i++)
        {
            StandIn.SetMouse(true, from + delta * ((float)i / steps));
            StandIn.Step();
        }
        StandIn.SetMouse(false, from + delta);
        if (go != null) StandIn.PointerUp(go);
    }

    static GameObject Find(string path, TextWriter output)
    {
        GameObject go = Resolve(path.StartsWith("UIRoot/") ? path : "UIRoot/" + path);
        if (go == null || !go.activeInHierarchy)
        {
            output.WriteLine("no active object at " + path);
            return null;
        }
        return go;
    }

    /// <summary>StandIn.FindPath, where a part "name#k" (as show prints it) is the k-th later sibling of that name.</summary>
    public static GameObject Resolve(string path)
    {
        string[] parts = path.Split('/');
        GameObject go = StandIn.FindPath(parts[0]);
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            string[] p = parts[i].Split('#');
            int k = p.Length > 1 ? int.Parse(p[1]) : 0;
            GameObject next = null;
            foreach (Transform c in go.transform) if (c.name == p[0] && k-- == 0) { next = c.gameObject; break; }
            go = next;
        }
        return go;
    }

    /// <summary>Prints every active, visible node under UIRoot with its text, sprite and whether a button can be pressed.</summary>
    public static void Show(TextWriter output)
    {
        GameObject root = GameObject.Find("UIRoot");
        for (int i = 0; i < root.transform.childCount; i++)
        {
            ShowNode(root.transform.GetChild(i), "", output);
        }
    }

    static void ShowNode(Transform node, string parentPath, TextWriter output)
    {
        if (!node.gameObject.activeSelf || node.localScale == Vector3.zero) return;
        int same = 0;
        for (int i = 0; i < node.GetSiblingIndex(); i++) if (node.parent.GetChild(i).name == node.name) same++;
        string path = parentPath + node.name + (same > 0 ? "#" + same : "");
        StringBuilder sb = new StringBuilder(path);
        Text text = node.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.Append("  \"" + text.text.Replace("\n", "\\n") + "\"");
        Image image = node.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) sb.Append("  [" + image.sprite.name + "]");
        Button button = node.GetComponent<Button>();
        if (button != null) sb.Append(button.interactable && button.enabled ? "  (button)" : "  (button, disabled)");
        output.WriteLine(sb.ToString());
        for (int i = 0; i < node.childCount; i++)
        {
            ShowNode(node.GetChild(i), path + "/", output);
        }
    }
}
