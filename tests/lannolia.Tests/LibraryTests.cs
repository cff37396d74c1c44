// The framework's library calls: each part through scene `sample` (player/ScriptSample.cs), then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using lannolia;
using STA = lannolia.ScriptStatusNormal;

public class LibraryTests
{
    /// <summary>Runs the steps with Debug.Log captured; returns what was logged.</summary>
    static string Log(Action steps)
    {
        // Console.SetOut is process-wide, so the finally block restores the real writer even when
        // a step throws. Without it, later tests would write into this StringWriter.
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { steps(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>Loads scene sample and runs it. ScriptAI's mutex belongs to this thread, so its frames run here too.</summary>
    static string Sample(float seconds)
    {
        return Log(() => { TestHost.Fresh("sample"); TestHost.Wait(seconds); });
    }

    /// <summary>
    /// Looks up an object by hierarchy path under the scene root "sample". If no object is there,
    /// Find gives null and the GetComponent call throws.
    /// </summary>
    static T Part<T>(string name) where T : Component { return GameObject.Find("sample/" + name).GetComponent<T>(); }

    /// <summary>A status table read from the data files, with the hero party (1) facing the monster party (2).</summary>
    static STA Parties()
    {
        // Party 1 holds the heroes 11 (Hero) and 12, and party 2 holds the monsters, with 21 as
        // Slime. Each party targets the other, so attacks and kills in the tests below land on the
        // opposing side.
        TestHost.Fresh();
        STA st = new GameObject("status").AddComponent<STA>();
        st.initStart();
        st.initFlagDataAll();
        st.initQuestDataAll();
        st.loadParty(1);
        st.loadParty(2);
        st.setPartyTarget(1, 2);
        st.setPartyTarget(2, 1);
        return st;
    }

    /// <summary>
    /// Move reports arriving at a named anchor. Kill reports the death of the given id as a string,
    /// so quest goals counted from those flags can advance.
    /// </summary>
    static void Move(STA st, string anchor) { st.calcFlagData(STA.FALGDATA_JOKEN.MOVE, STA.FALGDATA_SYURUI.ANCHOR, STA.DATABASYO.NONE, "", anchor, ""); }
    static void Kill(STA st, string id) { st.calcFlagData(STA.FALGDATA_JOKEN.RESULT, STA.FALGDATA_SYURUI.KILL, STA.DATABASYO.FLAGDATA, "", id, ""); }
    /// <summary>
    /// Gathers a model's three position reads into one vector, so a single Assert.Equal checks all
    /// of them.
    /// </summary>
    static Vector3 At(ScriptModelData md, int id) { return new Vector3(md.getX(id), md.getY(id), md.getZ(id)); }

    //--- each part, as the sample calls it

    [Fact]
    public void SampleStatusFightsLevelsUpClearsQuestsAndLoadsItsSave()
    {
        // No waiting: the fight, the level up, the quests and the save load are expected to be
        // done, and logged, by the time the scene has loaded.
        string log = Sample(0);
        STA st = Part<STA>("status");
        Assert.Contains("Slime 戦闘不能 !", log);
        Assert.False(st.isAliveParty(2));
        // The hero 11 has reached level 2 with a full 80/80 HP and still targets party 2.
        Assert.Equal(new[] { 2, 80, 80, 2 }, new[] { st.getNowSta(11, STA.STATUS.LEVEL), st.getNowSta(11, STA.STATUS.HP), st.getMaxSta(11, STA.STATUS.HP), st.getTarget(11) });
        Assert.True(st.getQuestDataReward(1) && st.getQuestDataReward(2) && st.getQuestDataActive(3));
        Assert.False(st.getQuestDataClear(3));
        Assert.Equal(2, st.getSystemdata(STA.SYSTEM_DATA.LANGUAGE));
    }

    [Fact]
    public void SampleMapIsLaidOutAndTheWalkerLandsOnItsEnd()
    {
        // Waits 1.5 s so the walker's transition has finished and its x has landed exactly on 3.
        Sample(1.5f);
        ScriptModelData md = Part<ScriptModelData>("modeldata");
        Assert.Equal("j1", md.getCellData(2, 1));
        // Model 6 is the map cell whose data getCellData(2, 1) reports. Column 2 and row 1 give x
        // 2 and z -1.
        Assert.Equal(new Vector3(2, 0, -1), At(md, 6));
        Assert.Equal(11, md.findName("walker"));
        Assert.True(md.isVisible(11));
        Assert.Equal(3f, md.getX(11), 3);
    }

    [Fact]
    public void SampleMacroIsStoppedRestartedLoopedAndDeleted()
    {
        string log = Sample(1.5f);
        Transform obj = GameObject.Find("sample/macro/macroobj").transform;
        Assert.Contains("macro: stopped x=1 y=1 z=0", log);
        // Only "x=0." is matched because the looped X step is mid-move when it logs, so the digits
        // after the point vary.
        Assert.Contains("macro: looped x=0.", log);
        // After the stop, every step has landed: position (1, 1, 1), scale 2.
        Assert.Equal(new Vector3(1, 1, 1), obj.localPosition);
        Assert.Equal(2f, obj.localScale.x);
        Assert.False(Part<ScriptSampleMacro>("macro").running());
    }

    [Fact]
    public void SampleSelectBoardAnswersAClickThenDownArrowAndReturn()
    {
        string log = Log(() =>
        {
            TestHost.Fresh("sample");
            TestHost.Wait(0.5f);
            // Clicking an object that has a Button invokes onClick at once. A pressed key is held
            // for only the next frame, so each key gets its own wait to be read before the next
            // input arrives.
            TestHost.Do("click sample/cglayer/ScriptCGLayer/ScriptMsgWindow:1/button10");
            TestHost.Wait(0.5f);
            TestHost.Do("key DownArrow");
            TestHost.Wait(0.3f);
            TestHost.Do("key Return");
            TestHost.Wait(0.1f);
        });
        Assert.Contains("select: answer 1 = button 3", log);
        Assert.Contains("select: answer 2 = button 2", log);
    }

    [Fact]
    public void SampleRankIconFillsPanelIconAndClearsTheMonsters()
    {
        string log = Sample(0.1f);
        Assert.Equal("Hero", TestHost.Text("interface/PanelIcon/s0/name"));
        Assert.Equal("30/30", TestHost.Text("interface/PanelIcon/s1/hp"));
        Assert.Equal("icon_hero_10", GameObject.Find("interface/PanelIcon/s0/icon").GetComponent<RawImage>().texture.name);
        // The monster's line is logged rather than shown, and the monster panel PanelIconM is
        // expected to be gone.
        Assert.Contains("Bat 0/16", log);
        Assert.Null(GameObject.Find("interface/PanelIconM"));
    }

    [Fact]
    public void SampleSpriteTextCameraAudioParticleAndAIParts()
    {
        string log = Sample(0.5f);
        ScriptSprite sprite = Part<ScriptSprite>("sprite");
        // Sprite 0 is named after its placement "100,50" and is drawn through a MeshRenderer.
        Assert.Equal("100,50", sprite.getObj(0).name);
        Assert.NotNull(sprite.getObj(0).GetComponent<MeshRenderer>());
        Assert.True(sprite.getObj(1).activeSelf);
        Assert.Equal("Hello", GameObject.Find("sample/text/ScriptText:0").GetComponent<TextMesh>().text);
        GameObject cam = GameObject.Find("sample/samplecam");
        Assert.NotNull(cam.GetComponent<Camera>());
        Assert.NotNull(cam.GetComponent<AudioListener>());
        GameObject sound = Part<ScriptAudioSource>("audio").getObj(0);
        Assert.True(sound.GetComponent<AudioSource>().loop);
        Assert.Equal(0.5f, sound.GetComponent<AudioSource>().volume);
        // The looping sound at volume 0.5 ends up with its object inactive.
        Assert.False(sound.activeSelf);
        Assert.NotNull(GameObject.Find("sample/p0").GetComponent<ParticleSystem>());
        Assert.NotNull(GameObject.Find("sample/p1").GetComponent<TrailRenderer>());
        Assert.NotNull(GameObject.Find("sample/p2").GetComponent<LineRenderer>());
        // Guards against the AI's mutex failing when frames run on this test thread (see Sample).
        Assert.DoesNotContain("Mutex err", log);
    }

    //--- the rules they rest on

    [Fact]
    public void AttackRollsHitDodgeAttackAndDefenceInOrderAndAGuardDoublesDefence()
    {
        STA st = Parties();
        const int turn = 2, hp = 12;
        // Mirrors the attack roll: an integer from 70 percent of v, rounded down, to v inclusive.
        // For example, v = 12 gives 12*7/10 = 8, so the roll is one of 8 to 12.
        Func<int, int> roll = v => UnityEngine.Random.Range(v * 7 / 10, v + 1);
        st.addNowSta(21, STA.STATUS.AGI, 6);   // Slime AGI 12: some physical attacks miss
        st.setBattleTurn(turn);
        // Each attacker and action pair is tried with 30 seeds, unguarded and guarded. This covers
        // hits, misses, zero damage and knockouts.
        foreach (var (a, act) in new[] { (11, STA.KOUDOU.BUTURI), (12, STA.KOUDOU.BUTURI), (12, STA.KOUDOU.MAHOU_KAZE) })
        {
            bool buturi = act == STA.KOUDOU.BUTURI;
            STA.STATUS atk = buturi ? STA.STATUS.ATK : STA.STATUS.KAZE, def = buturi ? STA.STATUS.DEF : STA.STATUS.KAZE;
            st.setLine(a, act);
            for (int seed = 0; seed < 30; seed++)
            {
                foreach (bool guard in new[] { false, true })
                {
                    // addNowSta adds, so adding the difference resets the Slime to 12 HP before
                    // every roll.
                    st.addNowSta(21, STA.STATUS.HP, hp - st.getNowSta(21, STA.STATUS.HP));
                    st.setLine(21, guard ? STA.KOUDOU.BOUGYO : STA.KOUDOU.BUTURI);
                    // The seed is set here for the test's own rolls and set again before runLine.
                    // Both then draw the same sequence, but only if runLine rolls in the same
                    // order: DEX, AGI, attack, defence.
                    UnityEngine.Random.InitState(seed);
                    string expect = st.getName(a) + "` `Attack`:`回避された` !?";
                    int left = hp;
                    // magic has no hit roll
                    if (!buturi || roll(st.getNowSta(a, STA.STATUS.DEX)) >= roll(st.getNowSta(21, STA.STATUS.AGI)) - turn)
                    {
                        int damage = roll(st.getNowSta(a, atk));
                        // Defence is rolled on double the stat when guarding, and the turn number
                        // is taken off it. Example: a defence of 4 guarded gives roll(8), drawn
                        // from 5 to 8. A draw of 6 less 2 leaves 4, so an attack roll of 10 does 6
                        // damage and HP goes from 12 to 6. Damage never goes below 0.
                        damage = Math.Max(0, damage - (roll(st.getNowSta(21, def) * (guard ? 2 : 1)) - turn));
                        left = Math.Max(0, hp - damage);
                        // The defeat line is added only when HP reaches 0 or less. Otherwise the
                        // text stays at the hit and the HP loss.
                        expect = st.getName(a) + "` `Attack`:`命中` !\nSlime` `HP:-" + damage + (left < 1 ? "\nSlime` `戦闘不能` !" : "");
                    }
                    UnityEngine.Random.InitState(seed);
                    Assert.Equal(expect, st.runLine(a));
                    Assert.Equal(left, st.getNowSta(21, STA.STATUS.HP));
                }
            }
        }
    }

    [Fact]
    public void LevelUpNeedsLevelTimesHundredExpAndRefillsFromScaledBase()
    {
        STA st = Parties();
        // Member 12 is hurt by 20 first, to show that the level up refills HP.
        st.addNowSta(12, STA.STATUS.HP, -20);
        st.addNowSta(12, STA.STATUS.EXP, 99);
        // At level 1, 99 EXP falls short of 1 × 100, so the result is 0 and the level stays 1.
        Assert.Equal(0, st.runLevelUp(12));
        Assert.Equal(1, st.getNowSta(12, STA.STATUS.LEVEL));
        st.addNowSta(12, STA.STATUS.EXP, 1);
        // 100 EXP reaches the mark, and the new level 2 is returned. The EXP is spent to 0, max HP
        // becomes 60, HP is refilled to 60 despite the damage, and KAZE becomes 36.
        Assert.Equal(2, st.runLevelUp(12));
        Assert.Equal(new[] { 60, 60, 36, 0 }, new[] { st.getMaxSta(12, STA.STATUS.HP), st.getNowSta(12, STA.STATUS.HP), st.getNowSta(12, STA.STATUS.KAZE), st.getNowSta(12, STA.STATUS.EXP) });
        st.addNowSta(12, STA.STATUS.EXP, 199);
        // At level 2 the mark is 200, so 199 EXP does not level up.
        Assert.Equal(0, st.runLevelUp(12));
    }

    [Fact]
    public void QuestsAppearOnTheirFlags_AMoveToTheAnchorAndKillsCountedToTheTarget()
    {
        STA st = Parties();
        // Quest 1 is reported on its first check only. Checking again with nothing new gives an
        // empty string.
        Assert.Equal("1", st.calcActive());
        Assert.Equal("", st.calcActive());
        // Reaching "cave" meets no quest flag. Reaching "town" brings quest 2.
        Move(st, "cave");
        Assert.Equal("", st.calcActive());
        Move(st, "town");
        Assert.Equal("2", st.calcActive());
        // A kill of 99 counts toward no quest, and one kill of 21 is short of the target. The
        // second kill of 21 brings quest 3.
        Kill(st, "99");
        Kill(st, "21");
        Assert.Equal("", st.calcActive());
        Kill(st, "21");
        Assert.Equal("3", st.calcActive());
    }

    [Fact]
    public void QuestsClearOnceAppearedAndTheirGoalsMet_RewardsComeInIdOrder()
    {
        STA st = Parties();
        Move(st, "town");
        // Quest goals are already met here, but nothing clears until calcActive has made the quest
        // appear.
        Assert.Equal("", st.calcClear());
        st.calcActive();
        Assert.Equal("1", st.calcClear());
        Kill(st, "21");
        Kill(st, "22");
        st.calcActive();
        Assert.Equal("2", st.calcClear());
        Assert.Equal("", st.calcClear());
        // calcReward keeps returning the lowest cleared quest whose reward flag is unset. It gives
        // 1, then 2 once 1 is flagged, and 0 when none is left.
        Assert.Equal(1, st.calcReward());
        Assert.Equal(1, st.calcReward());
        st.setQuestDataReward(1, true);
        Assert.Equal(2, st.calcReward());
        st.setQuestDataReward(2, true);
        Assert.Equal(0, st.calcReward());
    }

    [Fact]
    public void SaveAndLoadBringBackThePartiesStatusKillCountsAndQuests()
    {
        STA st = Parties();
        st.addNowSta(11, STA.STATUS.HP, -15);
        Move(st, "town");
        Kill(st, "21");
        st.calcActive();
        st.calcClear();
        st.setQuestDataReward(1, true);
        // Slot 1 is saved, and initStart then wipes the live data, so everything read below must
        // come from the load.
        st.saveData(1);
        st.initStart();
        // Slot 2 was never saved, so loading it fails.
        Assert.False(st.loadData(2));
        Assert.True(st.loadData(1));
        // The order of party 1, its leader, the hero's target, the damaged HP 40 - 15 = 25 out of
        // max 40, and party 2's SYUTUGEN_RITU all come back.
        Assert.Equal(new[] { 11, 12, 11, 2, 25, 40, 50 }, new[] { st.getPartyTairetu(1, 0), st.getPartyTairetu(1, 1), st.getPartyLeader(1),
            st.getTarget(11), st.getNowSta(11, STA.STATUS.HP), st.getMaxSta(11, STA.STATUS.HP), st.getParty(2, STA.PARTY.SYUTUGEN_RITU) });
        Assert.Equal("Hero hero", st.getName(11) + " " + st.getIcon(11));
        Assert.True(st.getQuestDataReward(1) && st.getQuestDataActive(2));
        Assert.False(st.getQuestDataClear(2));
        Kill(st, "22");   // the saved count (1 of 2) is back
        Assert.Equal("3", st.calcActive());
    }

    [Fact]
    public void MapCellsSitOnColumnAndNegatedRowUnderTheMapWithOffsetsAndRotations()
    {
        TestHost.Fresh();
        ScriptModelData md = new GameObject("models").AddComponent<ScriptModelData>();
        // The root is named after the map file and sits at the given offset (10, 0, 0). The model
        // positions below read x 2, not 12, so they are local to that root.
        md.showMap(0, "map/", "map/sample", 10, 0, 0);
        Transform map = StandIn.Roots.Single(r => r.name == "map/sample").transform;
        Assert.Equal(new Vector3(10, 0, 0), map.localPosition);
        Assert.Equal(12, map.childCount);
        Assert.Equal(new Vector3(2, 0, -1), At(md, 6));
        // Model 8 carries an offset from its cell, and model 9 carries a 90° turn about y.
        // getCellData(2, 2) shows these as the six numbers after the model name.
        Assert.Equal(new Vector3(1.5f, 0, -2.25f), At(md, 8));
        Assert.Equal(new Vector3(2, 0, -2), At(md, 9));
        Assert.Equal(new Vector3(0, 90, 0), new Vector3(md.getRotX(9), md.getRotY(9), md.getRotZ(9)));
        GameObject wind = md.GetComponent<ScriptAudioSource>().getObj(0);
        Assert.Equal(new Vector3(3, 0, -1), wind.transform.localPosition);
        Assert.True(wind.GetComponent<AudioSource>().loop);
        Assert.Equal("d1,0,0,0,0,90,0", md.getCellData(2, 2));
        // A cell with no data gives an empty string.
        Assert.Equal("", md.getCellData(0, 9));
    }

    [Fact]
    public void MacroRunsTheHeadThenTheNextStepThenTheSamePairTogether_TheLoopStartsTheFirstStepAgain_RestartBeginsAtTheHead()
    {
        TestHost.Fresh();
        ScriptSampleMacro macro = new GameObject("m").AddComponent<ScriptSampleMacro>();
        macro.build();
        macro.start();
        Transform t = GameObject.Find("m/macroobj").transform;
        // At 0.1 s the head step X is moving and Y has not started.
        TestHost.Wait(0.1f);
        Assert.InRange(t.localPosition.x, 0.1f, 0.9f);
        Assert.Equal(0f, t.localPosition.y);
        // At 0.3 s X has landed on 1 and the next step Y is moving, while Z waits.
        TestHost.Wait(0.2f);
        Assert.Equal(1f, t.localPosition.x);
        Assert.InRange(t.localPosition.y, 0.1f, 0.9f);
        Assert.Equal(0f, t.localPosition.z);
        // At 0.5 s Y has landed, and the pair Z and scale move together.
        TestHost.Wait(0.2f);
        Assert.Equal(1f, t.localPosition.y);
        Assert.InRange(t.localPosition.z, 0.1f, 0.9f);
        Assert.InRange(t.localScale.x, 1.1f, 1.9f);
        // At 0.65 s the pair has landed on z 1 and scale 2, and the loop has started X from 0
        // again.
        TestHost.Wait(0.15f);
        Assert.Equal(1f, t.localPosition.z);
        Assert.Equal(2f, t.localScale.x);
        Assert.InRange(t.localPosition.x, 0.1f, 0.9f);
        // Restart begins at the head step, so X is moving again after 0.1 s.
        macro.restart();
        TestHost.Wait(0.1f);
        Assert.InRange(t.localPosition.x, 0.1f, 0.9f);
        // Stop lands the running step on its end at once, without waiting for a frame.
        macro.stop();
        Assert.Equal(1f, t.localPosition.x);
        Assert.False(macro.running());
    }
}
