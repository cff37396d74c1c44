// Test helper: a fresh stand-in player for each test (the engine's state is static, so tests run one at a time).
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestHost
{
    /// <summary>Clears every object and the prefs (kept in memory), registers the player's scenes and loads one if named.</summary>
    public static void Fresh(string scene = null)
    {
        StandIn.Reset();
        StandIn.PrefsFile = null;
        Scenes.Register();
        lannolia.ScriptController.resetSelect();
        if (scene != null) Load(scene);
    }

    public static void Load(string scene)
    {
        StandIn.LoadScene(scene);
        Program.Step();
    }

    /// <summary>Runs frames of 1/30 s for the given time.</summary>
    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f) Program.Step();
    }

    /// <summary>Runs a player command and its frame, as a person typing it would.</summary>
    public static void Do(string command)
    {
        Xunit.Assert.True(Program.Run(command), command);
        Program.Step();
    }

    public static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        Xunit.Assert.NotNull(go);
        return go.GetComponent<UnityEngine.UI.Text>().text;
    }
}
