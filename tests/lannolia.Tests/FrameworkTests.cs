/*
 * Checks single framework components on a freshly reset host, outside any scene: a CG layer
 * placing a textured plane, a model transition, a word lookup, a macro's loop, a panel's scale and
 * the AI worker thread. Each test builds its objects, advances time through Program.Step or
 * TestHost.Wait, then reads positions, scales, texts or thread state back. Values caught mid-move
 * are checked against ranges, and values are checked exactly once a move has landed.
 */
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using lannolia;

public class FrameworkTests
{
    /// <summary>
    /// Resets the host, then adds the Resources folder next to the test binaries to the roots that
    /// Resources.Load searches in order, and only then puts T on a new root object, so T can load
    /// its files as soon as it is attached.
    /// </summary>
    static T Attach<T>(string name) where T : Component
    {
        TestHost.Fresh();
        StandIn.ResourceRoots.Add(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"));
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void ShowCGLayerPlacesATextureOnItsLayer()
    {
        ScriptCGLayer cg = Attach<ScriptCGLayer>("layer");
        // Layer 10 at (100, 50), anchored upper left. The plane is looked up by the texture's file
        // name, and each transform value must match what the getCamLayer helpers compute for the
        // same layer. The precision argument 1 compares to one decimal place.
        cg.showCGLayer("test/blank640", 10, 100, 50, ScriptHisyo.ANCHOR.UPPER_LEFT);
        Program.Step();

        Transform plane = GameObject.Find("blank640").transform;
        Assert.True(cg.isVisible(10));
        Assert.Equal(cg.getCamLayerW(10, 640), plane.localScale.x, 1);
        Assert.Equal(cg.getCamLayerH(10, 360), plane.localScale.y, 1);
        Assert.Equal(cg.getCamLayerX(10, 100), plane.localPosition.x, 1);
        Assert.Equal(cg.getCamLayerY(10, 50), plane.localPosition.y, 1);
        Assert.Equal(cg.getCamLayerZ(10), plane.localPosition.z, 1);
    }

    [Fact]
    public void NewTransitionMovesAModelOverFramesAndLandsOnItsEnd()
    {
        ScriptModelData md = Attach<ScriptModelData>("models");
        md.newModel(1, new GameObject("box"));
        Program.Step();
        // The expected end x of 12 comes from the pair {2, 10}. Checking x between 5 and 9 after
        // half a second proves that the move is spread over frames, not set at once.
        md.newTransition(1.0f, 1, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_POSITION_X, new float[] { 2, 10 });
        TestHost.Wait(0.5f);
        float half = md.getX(1);
        Assert.InRange(half, 5f, 9f);
        TestHost.Wait(1f);
        Assert.Equal(12f, md.getX(1), 3);
    }

    [Fact]
    public void GetWordSplitsOnBackticksAndKeepsUnknownPieces()
    {
        TestHost.Fresh();
        ScriptLocalize.init();
        ScriptLocalize.setLang(SystemLanguage.Japanese);
        // The two-argument call names the language outright. The one-argument call below uses the
        // language set above, translates only the piece inside backticks, and keeps "< " and " >"
        // as written.
        string jp = ScriptLocalize.getWord("New Game", "JAPANESE");
        Assert.NotEqual("New Game", jp);
        Assert.Equal("< " + jp + " >", ScriptLocalize.getWord("< `New Game` >"));
    }

    [Fact]
    public void AMacroGoesOnOnceWhenTheLastOfItsSamePairEnds()
    {
        TestHost.Fresh();
        ScriptSampleMacro macro = new GameObject("m").AddComponent<ScriptSampleMacro>();
        macro.build();      // X, NEXT Y, then the pair Z + scale, then LOOP
        macro.start();
        Transform t = GameObject.Find("m/macroobj").transform;
        // At 0.65 s the pair has ended and the loop has started X again. y still reads 1, so the
        // loop restarted X alone and did not run Y with it.
        TestHost.Wait(0.65f);
        Assert.InRange(t.localPosition.x, 0.1f, 0.9f);     // the loop runs X again, alone
        Assert.Equal(1f, t.localPosition.y);
        // 0.2 s later X has landed on 1 and Y is moving, the same order as on the first pass.
        TestHost.Wait(0.2f);
        Assert.Equal(1f, t.localPosition.x);
        Assert.InRange(t.localPosition.y, 0.1f, 0.9f);
    }

    [Fact]
    public void PanelTitleSetScaleOutlastsTheNextFrame()
    {
        TestHost.Fresh();
        GameObject go = new GameObject("panel");
        RectTransform rt = go.AddComponent<RectTransform>();
        ScriptPanelTitle panel = go.AddComponent<ScriptPanelTitle>();
        Program.Step();
        // The step before this call lets the panel's own start-up run first. The step after it
        // checks that the next frame does not put the scale back: 150 reads as a percentage,
        // giving 1.5.
        panel.setScale(150);
        Program.Step();
        Assert.Equal(1.5f, rt.localScale.x, 3);
    }

    [Fact]
    public void AIWorkerEndsWhenItsObjectIsDestroyed()
    {
        TestHost.Fresh();
        ScriptAI ai = new GameObject("ai").AddComponent<ScriptAI>();
        TestHost.Wait(0.2f);
        // The worker is read from the private field "thread" by reflection, so renaming that field
        // breaks this test.
        Thread worker = (Thread)typeof(ScriptAI).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai);
        TestHost.Load("msgw");      // a scene change destroys it
        // Join waits up to 2 s and returns false if the worker is still running, which fails the
        // test.
        Assert.True(worker.Join(2000));
    }
}
