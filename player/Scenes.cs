// The host's scene list: plays the Unity player's part by laying out each scene's objects that the scripts look up,
// plus the buttons a person presses. Not game logic.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using lannolia;

/// <summary>
/// Each scene builder creates only the names and hierarchy that the scripts find with Find or
/// GameObject.Find, so renaming a child here breaks the lookup in the script that uses it.
/// </summary>
static class Scenes
{
    /// <summary>Registers the Resources folder (found above the running program) and every scene.</summary>
    public static void Register()
    {
        // Climbs from the program's folder to the first parent that holds lannolia/Resources; if
        // none does, dir ends null and Path.Combine throws.
        string dir = AppContext.BaseDirectory;
        while (dir != null && !Directory.Exists(Path.Combine(dir, "lannolia", "Resources"))) dir = Path.GetDirectoryName(dir);
        // Cleared first so that calling Register again still leaves exactly one root.
        StandIn.ResourceRoots.Clear();
        StandIn.ResourceRoots.Add(Path.Combine(dir, "lannolia", "Resources"));

        StandIn.AddScene("boot", () => { Root("controller").AddComponent<ScriptController>(); Root("Hisyo").AddComponent<ScriptHisyo>(); });
        StandIn.AddScene("title", Title);
        StandIn.AddScene("pzl_lyu1_1", Puzzle);
        StandIn.AddScene("adv", Adv);
        StandIn.AddScene("msgw", Msgw);
        // Besides ScriptSample, this scene needs the icon panels, which ScriptSample reads back at
        // its frame 2.
        StandIn.AddScene("sample", () => { Controller(); Root("sample").AddComponent<ScriptSample>(); Icons(Ui(null, "interface")); });
    }

    static GameObject Root(string name) { return new GameObject(name); }

    /// <summary>
    /// An object made with active false stays hidden until a script switches it on.
    /// </summary>
    static GameObject Ui(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(GameObject parent, string name = "Text")
    {
        return Ui(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// The listener gets the button's parent, the panel, so a callback can reach the panel's script
    /// with p.GetComponent.
    /// </summary>
    static GameObject Btn(GameObject parent, string name, Action<GameObject> onClick)
    {
        GameObject go = Ui(parent, name);
        go.AddComponent<Button>().onClick.AddListener(() => onClick(parent));
        return go;
    }

    static void Controller() { Root("controller").AddComponent<ScriptController>(); }

    static void Title()
    {
        Controller();
        Root("level").AddComponent<ScriptLevel2>();
        GameObject ui = Ui(null, "interface");
        GameObject menu = Ui(ui, "PanelMenu", false);
        menu.AddComponent<ScriptPanelTitle>();
        for (int i = 0; i <= 6; i++)
        {
            // A for loop shares one variable across iterations, so without this copy every button
            // would call pushMenuBtn(7).
            int n = i;
            Label(Btn(menu, "btn_menu_" + i, p => p.GetComponent<ScriptPanelTitle>().pushMenuBtn(n)));
        }
        Label(Ui(menu, "titlecg"));
    }

    static void Puzzle()
    {
        Controller();
        ScriptLyu1_1 lyu = Root("level").AddComponent<ScriptLyu1_1>();
        GameObject ui = Ui(null, "interface");
        foreach (string side in new[] { "L", "R" })
        {
            GameObject panel = Ui(ui, "PanelLyu" + side);
            Ui(panel, "cursor");
            // The turntable starts hidden and holds nine labels t0..t8; the 25 labels b0..b24 sit
            // directly on the panel.
            GameObject table = Ui(panel, "turntable", false);
            for (int i = 0; i < 9; i++) Label(Ui(table, "t" + i));
            for (int i = 0; i < 25; i++) Label(Ui(panel, "b" + i));
            // These buttons call the level script directly, pushStickL for the left panel and
            // pushStickR for the right, rather than going through a panel script.
            foreach (int n in new[] { 2, 4, 6, 8, 7, 9 })
            {
                int k = n;
                if (side == "L") Btn(panel, "stick" + n, p => lyu.pushStickL(k));
                else Btn(panel, "stick" + n, p => lyu.pushStickR(k));
            }
        }
        GameObject ans = Ui(ui, "PanelLyuAns");
        Ui(ans, "cursorL");
        Ui(ans, "cursorR");
        for (int i = 0; i < 25; i++) Label(Ui(ans, "b" + i));
        // Adds the answer panel's own "Text" label next to its 25 cells.
        Label(ans);
        Ui(ui, "PanelClear", false);
        Ui(ui, "PanelSelectBG");
        GameObject select = Ui(ui, "PanelSelect");
        // Stage buttons b1..b50 each carry a "Text" label and a "clear" label.
        for (int i = 1; i <= 50; i++)
        {
            int n = i;
            GameObject b = Btn(select, "b" + i, p => lyu.pushStage(n));
            Label(b);
            Label(b, "clear");
        }
        // tugi calls pushPage(1) and mae calls pushPage(0).
        Label(Btn(select, "tugi", p => lyu.pushPage(1)));
        Label(Btn(select, "mae", p => lyu.pushPage(0)));
        InterfaceSys();
    }

    static void InterfaceSys()
    {
        GameObject sys = Ui(null, "interfacesys");
        GameObject panelSys = Ui(sys, "PanelSys", false);
        // Both scripts sit on PanelSys, and its buttons call pushSysBtn, which sets
        // ScriptController.sys_btn.
        panelSys.AddComponent<ScriptPanelTitle>();
        panelSys.AddComponent<ScriptPanelSys>();
        for (int i = 0; i <= 7; i++)
        {
            int n = i;
            Label(Btn(panelSys, "btn_sys_" + i, p => p.GetComponent<ScriptPanelSys>().pushSysBtn(n)));
        }
        GameObject point = Ui(sys, "PointMenu", false);
        point.AddComponent<ScriptPanelPoint>();
        // The codes come out as 101..103 for btn_cg_1..3, 0 for btn_exit and 201..203 for
        // btn_ads_1..3.
        Action<int> gp = code => point.GetComponent<ScriptPanelPoint>().pushGPBtn(code);
        for (int i = 1; i <= 3; i++)
        {
            int n = i;
            Label(Btn(point, "btn_cg_" + i, p => gp(100 + n)));
            Label(Ui(point, "point_cg_" + i));
        }
        Label(Btn(point, "btn_exit", p => gp(0)));
        for (int i = 1; i <= 3; i++)
        {
            int n = i;
            Label(Btn(point, "btn_ads_" + i, p => gp(200 + n)));
        }
        GameObject cg = Ui(sys, "PanelCG", false);
        cg.AddComponent<ScriptPanelCG>();
        // initCG fetches RawImage from both children, so both must carry one.
        Ui(cg, "cg").AddComponent<RawImage>();
        Ui(cg, "front").AddComponent<RawImage>();
        // the cover pieces are images (one tile of a 10x10 grid), so `show` lists the ones still covering the picture
        Texture2D piece = new Texture2D(128, 72) { name = "piece" };
        // Exactly 100 covers, because initCG activates p0..p99 and would throw on a missing one;
        // all of them share a single texture instance.
        for (int i = 0; i < 100; i++) Ui(cg, "p" + i).AddComponent<RawImage>().texture = piece;
        GameObject get = Ui(sys, "PanelGPGet", false);
        get.AddComponent<ScriptPanelGPGet>();
        // The "Text" child that initGPGet writes to.
        Label(get);
    }

    static void Adv()
    {
        Controller();
        Root("level").AddComponent<ScriptLevel1>();
        GameObject ui = Ui(null, "interface");
        GameObject msgw = Ui(ui, "PanelMsgW", false);
        msgw.AddComponent<ScriptPanelMsgW>();
        // Four lines Text0..Text3 directly on the panel, as clsMSG and setMSG look them up.
        for (int i = 0; i <= 3; i++) Label(msgw, "Text" + i);
        GameObject adv = Ui(ui, "PanelAdv", false);
        adv.AddComponent<ScriptPanelAdv>();
        // Eight buttons, matching the btn_adv_0..7 that initADV hides and addADVBtn fills.
        for (int i = 0; i <= 7; i++)
        {
            int n = i;
            Label(Btn(adv, "btn_adv_" + i, p => p.GetComponent<ScriptPanelAdv>().pushADVBtn(n)));
        }
    }

    static void Msgw()
    {
        Controller();
        Root("level").AddComponent<ScriptLevel3>();
        Icons(Ui(null, "interface"));
    }

    static void Icons(GameObject ui)
    {
        // Both panels are built alike and start hidden, each with 24 slots carrying the icon, name
        // and hp children that addIcon and setIcon find.
        foreach (string name in new[] { "PanelIcon", "PanelIconM" })
        {
            GameObject panel = Ui(ui, name, false);
            panel.AddComponent<ScriptPanelIcon>();
            for (int i = 0; i < 24; i++)
            {
                GameObject slot = Ui(panel, "s" + i);
                Ui(slot, "icon").AddComponent<RawImage>();
                Label(slot, "name");
                Label(slot, "hp");
            }
        }
    }
}
