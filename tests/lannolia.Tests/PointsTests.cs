using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using lannolia;

// Scene `pzl_lyu1_1`: after a clear ScriptGP shows the points overlay, the illustration cut-in (cover pieces of panel370
// vanish as the total passes their unlock scores) and the points menu. Piece id k sits on slot p((k * 73) % 100).
public class PointsTests
{
    const string MENU = "interfacesys/PointMenu/";

    static GameObject Sys(string path)
    {
        return GameObject.Find("interfacesys").transform.Find(path).gameObject;
    }

    static List<int> Gone()
    {
        return Enumerable.Range(0, 100).Where(j => !Sys("PanelCG/p" + j).activeSelf).ToList();
    }

    /// <summary>Runs frames until the cut-in opens, closes and gives back the menu: the pieces gone when it opened, then those each step took away.</summary>
    static List<string> CutIn()
    {
        GameObject cg = Sys("PanelCG");
        for (int f = 0; f < 300 && !cg.activeSelf; f++) Program.Step();
        List<int> gone = Gone();
        List<string> steps = new List<string> { string.Join(" ", gone) };
        for (int f = 0; f < 900 && cg.activeSelf; f++)
        {
            Program.Step();
            List<int> now = Gone();
            if (now.Count != gone.Count) steps.Add(string.Join(" ", now.Except(gone)));
            gone = now;
        }
        Assert.False(cg.activeSelf);
        Program.Step();
        return steps;
    }

    [Fact]
    public void AClearAddsItsPointsThroughOverlayCutInAndMenuAndTheTotalIsKept()
    {
        TestHost.Fresh("pzl_lyu1_1");
        foreach (string c in new[] { "click interface/PanelSelect/b1", "click interface/PanelLyuL/stick6", "click interface/PanelLyuL/stick7", "wait 1", "click interface/PanelLyuR/stick9", "wait 1" })
            TestHost.Do(c);
        TestHost.Wait(3);
        Assert.Equal("+ 1 5 0", TestHost.Text("interfacesys/PanelGPGet/Text"));
        Assert.Equal("MQA1ADAA", PlayerPrefs.GetString("savepoint370"));    // "150", saved before the overlay ends

        // one piece a step, in the order of their unlock scores 10, 20 … 150
        Assert.Equal(new[] { "", "0", "73", "46", "19", "92", "65", "38", "11", "84", "57", "30", "3", "76", "49", "22" }, CutIn());
        Assert.True(Sys("PointMenu/btn_cg_1").activeSelf);
        Assert.Equal("150", TestHost.Text(MENU + "point_cg_1/Text"));

        TestHost.Wait(1);
        TestHost.Do("click " + MENU + "btn_exit");
        ScriptGP gp = GameObject.Find("level").GetComponent<ScriptGP>();
        Assert.Equal("exitmenu", gp.isEnd());
        Assert.Null(gp.isEnd());
        Assert.False(Sys("PointMenu").activeSelf);

        TestHost.Load("pzl_lyu1_1");
        gpkanri read = GameObject.Find("level").GetComponent<ScriptGP>().ggp[1];
        Assert.Equal(150, read.nowscore);
        Assert.Equal(150, read.viewscore);
    }

    [Fact]
    public void AFinishedAdAddsFiftyThroughTheSameOverlayAndCutIn()
    {
        TestHost.Fresh();
        PlayerPrefs.SetString("savepoint370", "MQA4ADUA");     // "185": ids 0..17 unlocked
        TestHost.Load("pzl_lyu1_1");
        TestHost.Do("click interface/PanelSelect/b1");
        TestHost.Do("key Escape");
        TestHost.Wait(1.1f);
        TestHost.Do("click interfacesys/PanelSys/btn_sys_3");   // Points
        TestHost.Wait(0.5f);
        Assert.Equal("185", TestHost.Text(MENU + "point_cg_1/Text"));
        Assert.False(Sys("PointMenu/btn_ads_1").activeSelf);   // the stand-in's ads are not ready
        try
        {
            Advertisement.ready = true;
            Advertisement.result = ShowResult.Finished;
            Program.Step();
            Assert.True(Sys("PointMenu/btn_ads_1").activeSelf);
            TestHost.Do("click " + MENU + "btn_ads_1");
            TestHost.Wait(0.1f);
            Assert.Equal("+ 5 0", TestHost.Text("interfacesys/PanelGPGet/Text"));
            Assert.Equal("MgAzADUA", PlayerPrefs.GetString("savepoint370"));    // "235"

            // the 18 pieces already unlocked are gone at once; then 190, 200, 220, and the step to 235 takes none
            Assert.Equal(new[] { "0 3 11 19 22 30 38 41 46 49 57 65 68 73 76 84 92 95", "14", "87", "60" }, CutIn());
            Assert.Equal("235", TestHost.Text(MENU + "point_cg_1/Text"));

            // the menu had been opened at the game's 30 fps: leaving it restores 30, not the menu's 15
            TestHost.Wait(1);
            TestHost.Do("click " + MENU + "btn_exit");
            Assert.Equal(30, Application.targetFrameRate);
        }
        finally
        {
            Advertisement.ready = false;
        }
    }

    [Fact]
    public void APanelFileWithBlankLinesAndAFinalNewlineLoads()
    {
        TestHost.Fresh("pzl_lyu1_1");
        StandIn.ResourceRoots.Add(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"));
        ScriptGP gp = GameObject.Find("level").GetComponent<ScriptGP>();
        gp.init(2, 9);      // panel9.txt
        gp.loadPanelData(2);
        Assert.Equal("front370", Sys("PanelCG/front").GetComponent<UnityEngine.UI.RawImage>().texture.name);
    }
}
