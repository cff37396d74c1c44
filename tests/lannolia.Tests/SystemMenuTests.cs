/*
 * Drives the system menu on PanelSys from stage 1: the tests open it with Escape, press its slots
 * by index and read which slot buttons are shown and with what labels. Play resets the test host
 * and the statics of ScriptController before entering the stage. One test sets
 * ScriptController.sys_btn directly to stand for a press. The results checked are a return to
 * play, a relabelled page, a panel scale, a scene load and the single initdata result from isEnd.
 * The last two tests read words straight from ScriptLocalize and from the text shown in scene
 * msgw.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using lannolia;

// System menu (ScriptSystemMenu on PanelSys) opened from the puzzle, its results and languages; scene `msgw`.
public class SystemMenuTests
{
    const string SYS = "interfacesys/PanelSys/btn_sys_";

    /// <summary>Stage 1 in play with the words read as boot reads them, English; the menu's statics cleared (they outlive a scene).</summary>
    static void Play()
    {
        TestHost.Fresh("pzl_lyu1_1");
        ScriptLocalize.init();
        // The initdata test sets this to 5, the Delete data slot, in place of a click.
        ScriptController.sys_btn = -1;
        ScriptController.menu_switch = false;
        TestHost.Do("click interface/PanelSelect/b1");
    }

    /// <summary>Play, Escape, and the 1.0 s the menu ignores presses after opening.</summary>
    static void OpenMenu()
    {
        Play();
        TestHost.Do("key Escape");
        TestHost.Wait(1);
    }

    static void Press(int i)
    {
        TestHost.Do("click " + SYS + i);
        // Each press is followed by 0.3 s of frames, so the menu has changed before the next
        // check.
        TestHost.Wait(0.3f);
    }

    static GameObject PanelSys()
    {
        return GameObject.Find("interfacesys").transform.Find("PanelSys").gameObject;
    }

    /// <summary>The shown buttons of PanelSys as "slot label", in slot order.</summary>
    static string Page()
    {
        List<string> shown = new List<string>();
        // All eight slots are visited and hidden ones are skipped, so the size page lists 0, 1, 2
        // and then 7.
        for (int i = 0; i < 8; i++)
        {
            Transform btn = PanelSys().transform.Find("btn_sys_" + i);
            if (btn.gameObject.activeSelf) shown.Add(i + " " + btn.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        }
        return string.Join(", ", shown);
    }

    /// <summary>A left turn in play counts a move; a puzzle still in the menu leaves the counter at 0.</summary>
    static void AssertPlayResumes()
    {
        TestHost.Do("click interface/PanelLyuL/stick7");
        TestHost.Wait(1);
        // The counter reaches 1 only if the turn was taken, so play has resumed.
        Assert.Equal("1 / 2", TestHost.Text("interface/PanelLyuAns/Text"));
    }

    [Fact]
    public void EscapeOpensTheMenuJapaneseRelabelsItAndBackToGameResumesPlay()
    {
        Play();
        TestHost.Do("key Escape");
        Assert.True(PanelSys().activeSelf);
        // The menu opens on the Escape frame with English labels, from the words read in Play.
        Assert.Equal("0 Back to game, 1 Language, 2 Button size, 3 Points, 4 Title screen, 5 Delete data", Page());

        TestHost.Wait(1);
        Press(1);
        Press(2);
        // Slot 1 opens the language page and slot 2 picks Japanese. The page stays open, with
        // language names in their own scripts and its other labels now in Japanese.
        Assert.Equal("0 自動, 1 English, 2 日本語, 3 中文, 4 한국어, 5 Français, 6 次へ, 7 戻る", Page());
        Press(7);
        // Slot 7 goes back to the main page, which is now labelled in Japanese.
        Assert.Equal("0 ゲームに戻る, 1 言語, 2 ボタンの大きさ, 3 ポイント, 4 タイトル画面, 5 データ消去", Page());

        Press(0);
        Assert.False(PanelSys().activeSelf);
        AssertPlayResumes();
    }

    [Fact]
    public void SizeChoiceReturnsToPlayAndScalesThePanelAtTheNextOpening()
    {
        OpenMenu();
        Press(2);
        Assert.Equal("0 Medium, 1 Large, 2 Extra large, 7 Back", Page());
        // Choosing Large closes the menu at once.
        Press(1);
        Assert.False(PanelSys().activeSelf);
        AssertPlayResumes();

        TestHost.Do("key Escape");
        TestHost.Do("wait 0.1");
        // At the next opening, the Large choice sets the panel scale to 1.3, checked to three
        // decimals.
        Assert.Equal(1.3f, PanelSys().transform.localScale.x, 3);
    }

    [Fact]
    public void PointsOpensThePointsMenuAndTitleScreenLoadsTheTitle()
    {
        OpenMenu();
        Press(3);
        Assert.True(GameObject.Find("interfacesys").transform.Find("PointMenu").gameObject.activeSelf);

        // OpenMenu starts again from Fresh, so the title test does not depend on the points menu
        // opened before it.
        OpenMenu();
        Press(4);
        Assert.Equal("title", StandIn.CurrentScene);
        Assert.NotNull(GameObject.Find("level").GetComponent<ScriptLevel2>());
    }

    [Fact]
    public void InitdataEmptiesThePrefsAfterTheOpeningDelayAndGivesInitdataOnce()
    {
        TestHost.Fresh("pzl_lyu1_1");    // stage select: the puzzle reads no menu result here
        ScriptLocalize.init();
        PlayerPrefs.SetString("savepoint370", "150");
        ScriptSystemMenu menu = GameObject.Find("level").GetComponent<ScriptSystemMenu>();
        // The menu is opened from code and given the Delete data press, with no Escape or click.
        menu.showMenu();
        ScriptController.sys_btn = 5;

        TestHost.Wait(0.9f);
        // At 0.9 s the press has not yet taken effect: the pref is still there and no result is
        // given.
        Assert.True(PlayerPrefs.HasKey("savepoint370"));
        Assert.Null(menu.isEnd());
        TestHost.Wait(0.2f);
        Assert.False(PlayerPrefs.HasKey("savepoint370"));
        Assert.False(PanelSys().activeSelf);
        // By 1.1 s the prefs are empty, the panel is closed and initdata comes back once.
        Assert.Equal("initdata", menu.isEnd());
        Assert.Null(menu.isEnd());
    }

    [Fact]
    public void FinnishReadsTheSuomiColumnAndALanguageWithoutAColumnKeepsTheKey()
    {
        TestHost.Fresh();
        ScriptLocalize.init();
        ScriptLocalize.setLang(SystemLanguage.Finnish);
        Assert.Equal("Eteenpäin", ScriptLocalize.getWord("Move forward"));
        ScriptLocalize.setLang(SystemLanguage.ChineseSimplified);
        // For a language with no column, the lookup returns the key itself.
        Assert.Equal("Move forward", ScriptLocalize.getWord("Move forward"));
    }

    [Fact]
    public void MsgwShowsMoveForwardInFourteenLanguages()
    {
        TestHost.Fresh("msgw");
        TextMesh text = GameObject.Find("level/ScriptLevel3/ScriptMsgWindow:1/ScriptText:3").GetComponent<TextMesh>();
        // The window text wraps all fourteen words in a size tag, one word per line, with a
        // newline after the last.
        Assert.Equal("<size=12>Move forward\n前進\n前进\nVooruit\nAvancer\nVorwärts\nAvanti\n전진\nFremover\nNaprzód\nAvançar\nAvanzar\nВперёд\nEteenpäin\n</size>", text.text);
    }
}
