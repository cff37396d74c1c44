// The host: plays the Unity player's part. Loads a scene, then reads one command a line from stdin and runs a frame of 1/30 s after each.
// Commands: click PATH, key NAME, wait SECONDS, show, quit. End of input quits.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const float FRAME = 1f / 30f;

    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        StandIn.PrefsFile = "playerprefs.txt";
        Scenes.Register();
        StandIn.LoadScene(args.Length > 0 ? args[0] : "boot");
        Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit") break;
            if (!Run(line)) Console.WriteLine("? " + line);
            Step();
        }
        StandIn.Quit();
        // A script's worker thread may still be running (ScriptAI cannot abort its thread on .NET): end the process as the player does.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>One frame; after a frame that loaded a scene, one more, so the new scene has started before the next command.</summary>
    public static void Step()
    {
        int loads = StandIn.LoadCount;
        StandIn.Frame(FRAME);
        while (loads != StandIn.LoadCount)
        {
            loads = StandIn.LoadCount;
            StandIn.Frame(FRAME);
        }
    }

    /// <summary>Runs one typed command (the frame that follows is the caller's).</summary>
    public static bool Run(string line)
    {
        string[] cmd = line.Split(new[] { ' ' }, 2);
        string arg = cmd.Length > 1 ? cmd[1].Trim() : "";
        switch (cmd[0])
        {
            case "": return true;
            case "click":
                GameObject go = GameObject.Find(arg);
                if (go == null) return false;
                StandIn.Click(go);
                return true;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, out key)) return false;
                StandIn.PressKey(key);
                return true;
            case "wait":
                float seconds;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return false;
                for (float t = FRAME; t < seconds; t += FRAME) Step();
                return true;
            case "show":
                Console.Write(Show());
                return true;
        }
        return false;
    }

    /// <summary>Every active object under the roots that holds something to see, one a line.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in StandIn.Roots) Show(root.transform, root.name, sb);
        return sb.ToString();
    }

    static void Show(Transform t, string path, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        Text text = go.GetComponent<Text>();
        TextMesh mesh = go.GetComponent<TextMesh>();
        RawImage image = go.GetComponent<RawImage>();
        string s = text != null ? text.text : mesh != null ? mesh.text : null;
        if (!string.IsNullOrEmpty(s)) sb.Append(path).Append(" = ").Append(s.Replace("\n", "\\n")).Append('\n');
        else if (image != null && image.texture != null) sb.Append(path).Append(" [").Append(image.texture.name).Append("]\n");
        else if (go.name.StartsWith("Panel")) sb.Append(path).Append('\n');
        else if (go.GetComponent<Collider>() != null) sb.Append(path).Append(" (collider)\n");
        foreach (Transform child in t) Show(child, path + "/" + child.gameObject.name, sb);
    }
}
