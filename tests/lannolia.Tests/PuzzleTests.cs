/*
 * Drives stage 1 of the puzzle through the test host: it clicks stage buttons and sticks, reads
 * each board as a 25-digit string from its cell labels, and compares those strings. Each test
 * begins with TestHost.Fresh, which empties the prefs. Reload goes through TestHost.Load, which
 * does not clear them, so the grade saved at a clear is what the stage select shows after the
 * reload. A test can also write the save key itself before loading, to check how an existing save
 * is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// boot → title → New Game → pzl_lyu1_1 (ScriptLyu1_1): stage select, turns, clear and its saved grade.
// Stage 1 of mondai370: par 2, solved by L6 L7 R9 from the start cursors L (0,0), R (2,2).
public class PuzzleTests
{
    const string UI = "interface/";

    /// <summary>A board as its 25 cells, ○ = 1, ● = 2 (the file's digits).</summary>
    static string Board(string panel)
    {
        // A cell reads '1' only when its label is exactly "○"; any other label, a blank one
        // included, reads '2'.
        return string.Concat(Enumerable.Range(0, 25).Select(i =>
            TestHost.Text(UI + panel + "/b" + i + "/Text") == "○" ? '1' : '2'));
    }

    /// <summary>Clicks the buttons in turn; after a turn (7 or 9) waits until it has finished.</summary>
    static void Play(params string[] buttons)
    {
        foreach (string b in buttons)
        {
            TestHost.Do("click " + UI + b);
            // Only the last character is checked, so stage buttons such as PanelSelect/b1 and the
            // stick6 cursor move run on without a wait. The one second is 30 frames, enough for
            // the turn to end before the next click.
            if (b.EndsWith("7") || b.EndsWith("9")) TestHost.Wait(1);
        }
    }

    static void Reload()
    {
        TestHost.Load("pzl_lyu1_1");
    }

    [Fact]
    public void NewGameOnTheTitleLoadsThePuzzleStageSelect()
    {
        TestHost.Fresh("boot");
        Assert.Equal("title", StandIn.CurrentScene);
        TestHost.Do("click interface/PanelMenu/btn_menu_0");
        Assert.Equal("pzl_lyu1_1", StandIn.CurrentScene);
        // The select page has exactly five stage buttons: b5 exists, b6 does not, and neither the
        // tugi nor the mae button is created.
        Assert.Equal("5", TestHost.Text(UI + "PanelSelect/b5/Text"));
        Assert.Equal("", TestHost.Text(UI + "PanelSelect/b1/clear"));
        Assert.Null(GameObject.Find(UI + "PanelSelect/b6"));
        Assert.Null(GameObject.Find(UI + "PanelSelect/tugi"));
        Assert.Null(GameObject.Find(UI + "PanelSelect/mae"));
    }

    [Fact]
    public void AStageTurnedToItsTargetIsClearedAndItsGradeIsReadBack()
    {
        TestHost.Fresh("pzl_lyu1_1");
        TestHost.Do("click " + UI + "PanelSelect/b1");
        Assert.Null(GameObject.Find(UI + "PanelSelect"));
        // The counter reads moves made over par, here 0 of 2.
        Assert.Equal("0 / 2", TestHost.Text(UI + "PanelLyuAns/Text"));

        Play("PanelLyuL/stick6", "PanelLyuL/stick7", "PanelLyuR/stick9");
        Assert.NotNull(GameObject.Find(UI + "PanelClear"));
        Assert.Equal("2 / 2", TestHost.Text(UI + "PanelLyuAns/Text"));
        // A clear leaves both boards equal to the answer board, and the clear panel shows.
        Assert.Equal(Board("PanelLyuAns"), Board("PanelLyuL"));
        Assert.Equal(Board("PanelLyuAns"), Board("PanelLyuR"));

        Reload();
        // A clear within par shows ◎ after the reload; stage 2 stays blank because only stage 1
        // was played.
        Assert.Equal("◎", TestHost.Text(UI + "PanelSelect/b1/clear"));
        Assert.Equal("", TestHost.Text(UI + "PanelSelect/b2/clear"));
    }

    [Fact]
    public void ASaveFromBeforeStagesWereAddedKeepsItsGradesAndLeavesTheNewStagesUncleared()
    {
        TestHost.Fresh();
        // The save is the Base64 of UTF-16 text "2\t1", one grade per stage separated by tabs.
        // Grade 2 shows ◎ for stage 1 and grade 1 shows ○ for stage 2. Stage 3 has no entry, so
        // its mark is blank.
        PlayerPrefs.SetString("saveclear370", System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes("2\t1")));
        Reload();
        Assert.Equal("◎", TestHost.Text(UI + "PanelSelect/b1/clear"));
        Assert.Equal("○", TestHost.Text(UI + "PanelSelect/b2/clear"));
        Assert.Equal("", TestHost.Text(UI + "PanelSelect/b3/clear"));
    }

    [Fact]
    public void OverParGivesOneWithinParRaisesItToTwoAndTwoIsNeverLowered()
    {
        // Two extra left turns that undo each other: 4 moves, par 2.
        string[] overPar = { "PanelSelect/b1", "PanelLyuL/stick9", "PanelLyuL/stick7",
            "PanelLyuL/stick6", "PanelLyuL/stick7", "PanelLyuR/stick9" };
        TestHost.Fresh("pzl_lyu1_1");
        Play(overPar);
        // Four moves against a par of 2 still clear the stage, but only with grade 1.
        Assert.Equal("4 / 2", TestHost.Text(UI + "PanelLyuAns/Text"));
        Assert.NotNull(GameObject.Find(UI + "PanelClear"));
        Reload();
        Assert.Equal("○", TestHost.Text(UI + "PanelSelect/b1/clear"));

        Play("PanelSelect/b1", "PanelLyuL/stick6", "PanelLyuL/stick7", "PanelLyuR/stick9");
        Reload();
        // Solving in two moves raises the stored grade from 1 to 2.
        Assert.Equal("◎", TestHost.Text(UI + "PanelSelect/b1/clear"));

        Play(overPar);
        Reload();
        // A later over-par clear would give 1, but the stored 2 is kept.
        Assert.Equal("◎", TestHost.Text(UI + "PanelSelect/b1/clear"));
    }

    [Theory]
    [InlineData("stick7", "1211122221112121121111211")]
    [InlineData("stick9", "2111122221121121121111211")]
    public void OneLeftTurnPermutesTheCursorBlockAndCountsAMove(string stick, string after)
    {
        TestHost.Fresh("pzl_lyu1_1");
        TestHost.Do("click " + UI + "PanelSelect/b1");
        // This is the fixed starting left board of stage 1, so the expected strings below come
        // from a known state.
        Assert.Equal("1211112221221121121111211", Board("PanelLyuL"));
        string right = Board("PanelLyuR");

        Play("PanelLyuL/" + stick);
        Assert.Equal(after, Board("PanelLyuL"));
        // A left stick turns only the left board, and the right one is left unchanged.
        Assert.Equal(right, Board("PanelLyuR"));
        Assert.Equal("1 / 2", TestHost.Text(UI + "PanelLyuAns/Text"));
        // One move is not a solution, so no clear panel appears.
        Assert.Null(GameObject.Find(UI + "PanelClear"));
    }
}
