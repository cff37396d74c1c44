using UnityEngine;
using Xunit;
using lannolia;

public class FrameworkTests
{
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
        string jp = ScriptLocalize.getWord("New Game", "JAPANESE");
        Assert.NotEqual("New Game", jp);
        Assert.Equal("< " + jp + " >", ScriptLocalize.getWord("< `New Game` >"));
    }
}
