/*
 * Plays scene adv one 1/30 s frame at a time and checks the message texts, the choice panel, the
 * CG layers, the sound channels and the character's eye layers. Time passes only through
 * Program.Step, so each test counts fades and waits in frames. TestHost.Do also runs one frame
 * after its command, and the frame counts below include that frame. GameObject.Find sees only
 * active objects, so hidden layers and panels are reached with transform.Find from an active
 * parent.
 */
using UnityEngine;
using Xunit;
using lannolia;

// Scene `adv`: ScriptLevel1 reads scenario/scenario and ScriptADV plays it, one frame of 1/30 s a step.
public class ScenarioTests
{
    const string MSG = "interface/PanelMsgW/";
    const string CG = "level/ScriptLevel1/ScriptADV/ScriptCGLayer/";

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Program.Step();
    }

    static GameObject Layer(string name)
    {
        // transform.Find also returns inactive children, so this reaches eye layers that are
        // switched off.
        return GameObject.Find("level").transform.Find("ScriptLevel1/ScriptADV/ScriptCGLayer/" + name).gameObject;
    }

    /// <summary>Scene `adv` past its first message: the Return that shows the background and the character and starts `ウェイト 1`.</summary>
    static void PastFirstMessage(float seconds = 1f)
    {
        TestHost.Fresh("adv");
        // The one second default is past the 0.33 s in which a Return is dropped, so this Return
        // is taken.
        TestHost.Wait(seconds);
        TestHost.Do("key Return");
    }

    [Fact]
    public void ScenarioAdvancesOnReturnWaitsAndJumpsToTheChosenAnchor()
    {
        TestHost.Fresh("adv");
        TestHost.Do("key Return");          // within the first 0.33 s: dropped
        Assert.Equal("遠くで鐘が鳴っている。", TestHost.Text(MSG + "Text0"));
        TestHost.Wait(1);
        TestHost.Do("key Return");
        // That Return clears the message and starts the room fading in from alpha 0.
        Assert.Equal("", TestHost.Text(MSG + "Text0"));
        Renderer room = GameObject.Find(CG + "room").GetComponent<Renderer>();
        Assert.Equal(0f, room.material.color.a);

        Frames(14);
        TestHost.Do("key Return");          // the wait ignores keys: the fade is not cut short
        // The Return's frame plus 14 more make 15 of 30 frames, so the alpha is 0.5.
        Assert.Equal(0.5f, room.material.color.a, 3);
        Frames(14);
        GameObject choice = GameObject.Find("interface").transform.Find("PanelAdv").gameObject;
        Assert.False(choice.activeSelf);
        // After 29 frames the wait and the fade are still running, and the choice stays hidden.
        Assert.True(room.material.color.a < 1f);
        Frames(1);                          // the 30th frame: the wait ends, the fade lands on 1
        Assert.True(choice.activeSelf);
        Assert.Equal(1f, room.material.color.a);
        Assert.Equal("庭へ行く", TestHost.Text("interface/PanelAdv/btn_adv_0/Text"));
        Assert.Equal("図書室へ行く", TestHost.Text("interface/PanelAdv/btn_adv_1/Text"));

        TestHost.Wait(0.3f);
        // Choosing button 1 jumps to the library anchor, whose first page fills two text lines.
        TestHost.Do("click interface/PanelAdv/btn_adv_1");
        Assert.False(choice.activeSelf);
        Assert.Equal("図書室は静かだ。", TestHost.Text(MSG + "Text0"));
        Assert.Equal("窓から光が差している。", TestHost.Text(MSG + "Text1"));

        TestHost.Wait(0.3f);
        TestHost.Do("key Return");
        Assert.Equal("本を一冊借りよう。", TestHost.Text(MSG + "Text0"));
        TestHost.Wait(0.3f);
        TestHost.Do("key Return");          // 移動 common
        Assert.Equal("そろそろ町へ行こう。", TestHost.Text(MSG + "Text0"));
        // The later page has one line, and Text1 is cleared rather than keeping the library's
        // second line.
        Assert.Equal("", TestHost.Text(MSG + "Text1"));
        TestHost.Wait(0.3f);
        TestHost.Do("key Return");          // the マップ line goes to isEnd, once
        ScriptADV adv = GameObject.Find("level/ScriptLevel1").GetComponent<ScriptADV>();
        Assert.Equal("マップ\ttown", adv.isEnd());
        // isEnd hands out the map line only once, and the next call returns null.
        Assert.Null(adv.isEnd());
    }

    [Fact]
    public void AReturnDuringACrossFadeOnlyEndsIt()
    {
        PastFirstMessage();
        TestHost.Wait(1.3f);
        TestHost.Do("click interface/PanelAdv/btn_adv_0");
        Assert.True(GameObject.Find(CG + "garden").activeSelf);
        Assert.Equal("庭に出た。", TestHost.Text(MSG + "Text0"));
        ScriptCGLayer cg = GameObject.Find("level/ScriptLevel1/ScriptADV").GetComponent<ScriptCGLayer>();
        Assert.Equal("garden", cg.getCGLayerFilename(6));
        // During the cross-fade the new picture is on layer 6 and the room stays visible on layer
        // 7 with alpha above 0.9.
        Assert.Equal("room", cg.getCGLayerFilename(7));     // the old picture fades out above the new one
        Assert.True(cg.isVisible(7) && cg.getA(7) > 0.9f);

        TestHost.Wait(0.3f);
        TestHost.Do("key Return");
        // This Return ends the cross-fade and does not advance the text.
        Assert.Equal("庭に出た。", TestHost.Text(MSG + "Text0"));
        Frames(1);
        // One frame later the old picture on layer 7 is hidden.
        Assert.False(cg.isVisible(7));
        TestHost.Wait(0.3f);
        TestHost.Do("key Return");
        // The next Return advances, and the garden branch reaches the same text as the library
        // path.
        Assert.Equal("そろそろ町へ行こう。", TestHost.Text(MSG + "Text0"));
    }

    [Fact]
    public void AnUnknownAnchorLeavesTheScenarioFreeToRun()
    {
        TestHost.Fresh("adv");
        ScriptADV adv = GameObject.Find("level/ScriptLevel1").GetComponent<ScriptADV>();
        adv.runAdv("nowhere");
        // After the unknown anchor the scenario still accepts a jump, and "library" shows its
        // first page.
        adv.runAdv("library");
        Assert.Equal("図書室は静かだ。", TestHost.Text(MSG + "Text0"));
    }

    [Fact]
    public void ASoundFadeOutLowersTheVolumeThenStops()
    {
        PastFirstMessage();
        TestHost.Wait(1.3f);                // at the choice: the music plays on channel 3 (bgm)
        ScriptADV adv = GameObject.Find("level/ScriptLevel1").GetComponent<ScriptADV>();
        GameObject bgm = GameObject.Find("level/ScriptLevel1/ScriptADV").GetComponent<ScriptAudioSource>().getObj(3);
        // Channel 3 fades out over 1 s.
        adv.showSound(3, string.Empty, 1, "フェードアウト１");
        Frames(6);                          // 0.2 s of 1 s
        // Six frames are 0.2 s, so a linear fall from full volume gives 0.8, checked to one
        // decimal.
        Assert.Equal(0.8f, bgm.GetComponent<AudioSource>().volume, 1);
        TestHost.Wait(1);
        // By the end of the fade the channel's object is switched off.
        Assert.False(bgm.activeSelf);
    }

    [Fact]
    public void BlinkSwapsTheEyeLayersAndReopens()
    {
        // A fixed seed fixes the random blink timing, so the frame range below holds on every run.
        Random.InitState(6);
        PastFirstMessage(1.5f);             // after the blink that runs on layer 0 before any character (frames 30..37)
        GameObject open = Layer("eye_open"), half = Layer("eye_half"), shut = Layer("eye_close");
        Assert.True(open.activeSelf && Layer("body").activeSelf && Layer("face_smile").activeSelf);
        Assert.False(half.activeSelf || shut.activeSelf || Layer("face_eye").activeSelf);

        int frames = 0;
        while (open.activeSelf && frames++ < 150) Program.Step();
        Assert.InRange(frames, 91, 121);    // 3 to 4 s after the character came
        Assert.True(half.activeSelf && !shut.activeSelf);
        Frames(2);
        Assert.True(shut.activeSelf && !half.activeSelf && !open.activeSelf);
        Frames(2);
        Assert.True(half.activeSelf && !shut.activeSelf && !open.activeSelf);
        Frames(2);
        // Each eye stage lasts two frames: half, shut, half, then open again.
        Assert.True(open.activeSelf && !half.activeSelf && !shut.activeSelf);
        // The body and face layers stay on through the whole blink.
        Assert.True(Layer("body").activeSelf && Layer("face_smile").activeSelf);
    }
}
