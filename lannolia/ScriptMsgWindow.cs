/*
 * Manages message windows and selection menus keyed by integer window ids, each backed by a child
 * GameObject that the base class tracks by index and that carries a ScriptText and a ScriptPlane.
 * Text and buttons are drawn on those components under layer ids derived from the window id:
 * msgwid * NEEDFIELDS for body text and msgwid + buttonid * NEEDFIELDS for buttons. A selection
 * runs newSelect, then addSelectBtn for each choice, then waitSelect, which makes the window the
 * active one; Update then turns a click or the ScriptController menu keys into a button number
 * stored in selectbot, which getSelectBtn returns. Many methods index gmsgw directly and expect
 * the window to exist, while others call newMesW first to create it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace lannolia {
  class ScriptMsgWindow : ScriptTransition {

    /// <summary>
    /// Stride between layer ids; with 3, window 2 draws its text on layer 6 and its button 1 on
    /// layer 2 + 1 * 3 = 5.
    /// </summary>
    private const int NEEDFIELDS = 3;
    private const int MAXBOTTON = 100;
    private const string CURSOR_PREFAB = "system/cursor";

    /// <summary>
    /// Window whose selection last went through waitSelect; Update, viewCursor and hideCursor index
    /// gmsgw by it, and -1 means none.
    /// </summary>
    private int saveactiveid = -1;
    private Dictionary<int, msgwkanri> gmsgw = new Dictionary<int, msgwkanri>();
    /// <summary>
    /// Countdown that gates input; it is reset to 0.2 after a cursor move and to 0.33 after Enter,
    /// so a held key acts at most that often.
    /// </summary>
    private float gTimerBot = 0.33f;

    private string[] TAGKUGIRI = new string[] { "<", ">" };

    /// <summary>
    /// Countdown for the periodic nextMesW pass in Update.
    /// </summary>
    private float gTimer = 0.038f;

    public ScriptMsgWindow() {
    }

    public int getNewMesW() {
      // Lowest unused window id starting from 0; unlike newSelect() it does not create the window.
      int i = 0;
      while(gmsgw.ContainsKey(i)) {
        i++;
      }
      return i;
    }

    public void newMesW(int msgwid) {
      if(gmsgw.ContainsKey(msgwid)) {
        return;
      }
      msgwkanri _msgw = new msgwkanri();

      // The window object comes from the base class by index and is parented under this
      // component's GameObject.
      int idx = newObj();
      _msgw.idx = idx;
      _msgw.obj = getObj(idx);
      _msgw.obj.name = "ScriptMsgWindow:" + msgwid;
      _msgw.obj.transform.parent = gameObject.transform;

      _msgw.scripttext = _msgw.obj.AddComponent<ScriptText>();
      _msgw.scriptplane = _msgw.obj.AddComponent<ScriptPlane>();

      gmsgw.Add(msgwid, _msgw);
    }

    public void delMesW(int msgwid) {
      if(!gmsgw.ContainsKey(msgwid)) {
        return;
      }
      // Text and planes are cleared before the object is deleted, and only then is the id removed
      // from the table.
      gmsgw[msgwid].scripttext.delAllText();
      gmsgw[msgwid].scriptplane.delAllPlane();
      delObj(gmsgw[msgwid].idx);
      gmsgw[msgwid].obj = null;
      gmsgw.Remove(msgwid);
    }

    public void addHtml5MesW(int msgwid, string moji) {
      moji += "<>";
      // Splitting on both brackets with empty pieces dropped gives text and tag contents in turn;
      // "a<b>c" plus "<>" becomes "a", "b", "c".
      string[] tag = moji.Split(TAGKUGIRI, System.StringSplitOptions.RemoveEmptyEntries);

      for (int tagi = 0; tagi < tag.Length; tagi++) {
      }
    }

    public void setRectMesW(int msgwid, float x, float y, float w, float h) {

      newMesW(msgwid);

      gmsgw[msgwid].gmsgwX = x;
      gmsgw[msgwid].gmsgwY = y;
      gmsgw[msgwid].gmsgwW = w;
      gmsgw[msgwid].gmsgwH = h;

      // The scale is a fixed value here; the stored rectangle does not feed into it.
      setScale(msgwid, 138.744f, 138.744f);
    }

    public void clearMesW(int msgwid) {
      newMesW(msgwid);

      // Redraws the text layer with an empty string so the old text disappears from screen too.
      gmsgw[msgwid].gaddText = string.Empty;
      gmsgw[msgwid].scripttext.viewText(msgwid * NEEDFIELDS, gmsgw[msgwid].gaddText);
    }

    public void setFontColor(int msgwid, float r, float g, float b, float a) {
      gmsgw[msgwid].fontColor = new Color(r, g, b, a);
    }

    public void setFontColor(int msgwid, float r, float g, float b) {
      setFontColor(msgwid, r, g, b, 1.0f);
    }

    public void setFontSize(int msgwid, int size) {
      // Stored at four times the given size; a size of 10 becomes <size=40> in addMesW.
      gmsgw[msgwid].fontSize = size * 4;
    }

    public void setFontLineSpacing(int msgwid, float linespacing) {
      gmsgw[msgwid].scripttext.setLineSpacing(msgwid * NEEDFIELDS, linespacing);
    }

    public void setFontShadow(int msgwid, bool shadow) {
      gmsgw[msgwid].fontShadow = shadow;
    }

    public void addMesW(int msgwid, string moji, int decoid, string rubi) {
      newMesW(msgwid);

      string o = moji;
      // "<br>" becomes a newline and the whole text is wrapped in a rich-text size tag, so
      // "a<br>b" at fontSize 40 gives "<size=40>a\nb</size>".
      o = o.Replace("<br>", "\n");

      o = "<size=" + gmsgw[msgwid].fontSize + ">" + o + "</size>";
      // Replaces rather than appends to the window's stored text.
      gmsgw[msgwid].gaddText = o;
      gmsgw[msgwid].scripttext.viewText(msgwid * NEEDFIELDS, gmsgw[msgwid].gaddText);
      gmsgw[msgwid].scripttext.setXYZ(msgwid * NEEDFIELDS, 0.1f, 0.1f, -110.0f);
      gmsgw[msgwid].scripttext.setScale(msgwid * NEEDFIELDS, 0.009f, 0.05f);
    }

    public int getAddTextLenMesW(int msgwid) {
      return 0;
    }

    public void drawAllMesW(int msgwid) {
    }

    public void nextMesW(int msgwid) {
    }

    public void setCGLayerMesW(int msgwid, int layer) {
    }

    public void offCGLayerMesW(int msgwid) {
    }

    public void onCGLayerMesW(int msgwid) {
    }

    /// <summary>
    /// Every 0.038 s nextMesW runs for every window. Input handling below only runs once a select
    /// has set saveactiveid. Id -1 counts as having no active select.
    /// </summary>
    void Update() {
      gTimer -= Time.deltaTime;
      if(gTimer < 0.0f) {
        foreach(var item in gmsgw) {
          nextMesW(item.Key);
        }
        gTimer = 0.038f;
      }

      if(saveactiveid == -1) {
        return;
      }

      // Clicks and menu keys are read only once this countdown falls below zero.
      gTimerBot -= Time.deltaTime;
      if(gTimerBot < 0.0f) {
        // A clicked object named "buttonN" is turned back into a button id using the number after
        // the prefix. Only the waiting window that holds the clicked button takes it.
        if(ScriptController.click_obj != null && ScriptController.click_obj.name.IndexOf("button") == 0) {
          foreach(var item in gmsgw) {
            if(gmsgw[item.Key].selectwait == true && ScriptController.click_obj.transform.parent == gmsgw[item.Key].obj.transform) {
              // For window 1, "button7" gives 7 and getSelectIdToBtn turns it into (7 - 1) / 3 =
              // 2.
              string no = ScriptController.click_obj.name.Replace("button", string.Empty);
              int btn;
              int.TryParse(no, out btn);
              gmsgw[item.Key].selectbot = getSelectIdToBtn(item.Key, btn);
              gmsgw[item.Key].selectwait = false;
              ScriptController.resetSelect();
              break;
            }
          }
        }

        // Down, up and Enter are checked one after another, so several can apply in the same pass.
        if(ScriptController.menu_down == true) { // 下カーソル
          Debug.Log("menu_down");
          gmsgw[saveactiveid].cursor++;
          // Wraps past the last button back to the first; with 3 buttons, cursor 2 becomes 3 and
          // then 0.
          if((gmsgw[saveactiveid].btnlayercnt-1) < gmsgw[saveactiveid].cursor) {
            gmsgw[saveactiveid].cursor = 0;
          }
          viewCursor();
          gTimerBot = 0.2f;
        }
        if(ScriptController.menu_up == true) { // 上カーソル
          gmsgw[saveactiveid].cursor--;
          // Moving up from the first button wraps to the last, btnlayercnt - 1.
          if(gmsgw[saveactiveid].cursor < 0) {
            gmsgw[saveactiveid].cursor = gmsgw[saveactiveid].btnlayercnt-1;
          }
          viewCursor();
          gTimerBot = 0.2f;
        }
        if(ScriptController.menu_enter == true) { // 決定
          // btnlayers holds layer ids in the order they were added; for "4_7_10" with cursor 1 the
          // layer is 7, which for window 1 is button (7 - 1) / 3 = 2.
          string[] spstr = gmsgw[saveactiveid].btnlayers.Split('_');
          string no = spstr[gmsgw[saveactiveid].cursor];
          int btn;
          int.TryParse(no, out btn);
          gmsgw[saveactiveid].selectbot = getSelectIdToBtn(saveactiveid, btn);
          gmsgw[saveactiveid].selectwait = false;
          ScriptController.resetSelect();
          gTimerBot = 0.33f;
        }
      }
    }

    public void newIcon(int msgwid, float x, float y, float w, float h) {
      newMesW(msgwid);

      gmsgw[msgwid].scriptplane.fillRect(msgwid, w, h, null);
    }

    public void newIcon(int msgwid, string filename, float x, float y, float w, float h) {
      newMesW(msgwid);
      gmsgw[msgwid].scriptplane.newPlane(msgwid,filename);
      gmsgw[msgwid].scriptplane.newCollider(msgwid);
      gmsgw[msgwid].scriptplane.showPlane(msgwid);

      // Scale is the requested size over the texture size, then adjusted; w 200 on a 100-wide
      // texture gives 2, then 1.9.
      float xw = w / gmsgw[msgwid].scriptplane.getTexWidth(msgwid);
      float yh = h / gmsgw[msgwid].scriptplane.getTexHeight(msgwid);

      xw -= 0.1f;
      yh += 0.1f;

      gmsgw[msgwid].scriptplane.setScale(msgwid, xw, yh);

      x = -0.03f;
      y = -1.11f;
      gmsgw[msgwid].scriptplane.setXYZ(msgwid, x, y, 0);
    }

    /// <summary>
    /// Reusing an existing id clears its buttons and sets up a fresh wait and cursor. A new id
    /// creates the window and its cursor.
    /// </summary>
    public void newSelect(int msgwid) {
      if(gmsgw.ContainsKey(msgwid)) {
        delAllSelectBtn(msgwid);
        resetSelectBtn(msgwid);
        return;
      }

      newMesW(msgwid);
      newCursor(msgwid);
    }

    public int newSelect() {
      // Takes the lowest free window id and builds a new selection there.
      int msgwid = getNewMesW();
      newSelect(msgwid);

      return msgwid;
    }

    public void delSelect(int msgwid) {
      if(!gmsgw.ContainsKey(msgwid)) {
        return;
      }

      // Clearing the active id stops Update and viewCursor from indexing a window that is about to
      // be removed.
      if (msgwid == saveactiveid) {
        saveactiveid = -1;
      }

      if(gmsgw[msgwid].selectwait == true) {
        gmsgw[msgwid].selectwait = false;
      }
      delMesW(msgwid);
    }

    public bool getSelectActive(int msgwid) {
      if(!gmsgw.ContainsKey(msgwid)) {
        return false;
      }
      // True exactly when the window exists; the waiting state is not checked.
      return true;
    }

    public void setSelectBaseXY(int msgwid, float x, float y) {
      if(gmsgw.ContainsKey(msgwid)) {
        setXY(msgwid, x, y);
      }
    }

    public void addSelectMsg(int msgwid, string txt, float x, float y) {

    }

    /// <summary>
    /// Inverse of getSelectIdToBtn; window 1, button 3 gives 1 + 9 = 10, and (10 - 1) / 3 gives 3
    /// back.
    /// </summary>
    private int getSelectIdBtn(int msgwid, int buttonid) {
      return msgwid + (buttonid * NEEDFIELDS);
    }

    private int getSelectIdToBtn(int msgwid, int btnlayer) {
      return (btnlayer - msgwid) / NEEDFIELDS;
    }

    public void addSelectBtn(int msgwid, int buttonid, string txt, float x, float y, float z, float w, float h) {
      // Button ids start at 1, matching countSelectBtn, which probes from 1 upward.
      if(buttonid < 1) {
        return;
      }

      txt = ScriptLocalize.getWord(txt);
      int btn = getSelectIdBtn(msgwid, buttonid);

      // btnlayers is an underscore-joined list of layer ids and btnlayercnt its length; Update and
      // viewCursor index it by the cursor.
      if(gmsgw[msgwid].btnlayers == null) {
        gmsgw[msgwid].btnlayers = btn.ToString();
      } else {
        gmsgw[msgwid].btnlayers += "_" + btn.ToString();
      }

      gmsgw[msgwid].btnlayercnt++;
      gmsgw[msgwid].scriptplane.fillRect(btn, w, h, "guimat");
      gmsgw[msgwid].scriptplane.newCollider(btn);
      // Plane scale is size over 80, so w 160 gives 2.
      gmsgw[msgwid].scriptplane.setScale(btn, w / 80, h / 80, 0.0f);
      gmsgw[msgwid].scriptplane.setXYZ(btn, x, y, z);
      gmsgw[msgwid].scriptplane.showPlane(btn);
      gmsgw[msgwid].scriptplane.setName(btn, "button" + btn);
      gmsgw[msgwid].scriptplane.setColor(btn, 0.50f, 0.40f, 0.15f, 0.8f);

      // Text size is 0.8 of the height; h 30 gives <size=24>.
      txt = "<size=" + h * 0.8f + ">" + txt + "</size>";
      gmsgw[msgwid].scripttext.viewText(btn, txt);

      gmsgw[msgwid].scripttext.setXYZ(btn, x + 0.2f, y + 0.1f, -1);
      gmsgw[msgwid].scripttext.setScale(btn, 1.0f, 1.0f);
      gmsgw[msgwid].scripttext.setAnchor(btn, TextAnchor.LowerLeft);
    }

    public void addSelectBtn(int msgwid, int buttonid, string txt, float x, float y, float w, float h) {
      if(buttonid < 1) {
        return;
      }
      int btn = getSelectIdBtn(msgwid, buttonid);

      if(gmsgw[msgwid].btnlayers == null) {
        gmsgw[msgwid].btnlayers = btn.ToString();
      } else {
        gmsgw[msgwid].btnlayers += "_" + btn.ToString();
      }

      gmsgw[msgwid].btnlayercnt++;
      gmsgw[msgwid].scriptplane.fillRect(btn, w, h, null);
      gmsgw[msgwid].scriptplane.newCollider(btn);
      // The plane's y is mapped as -0.54 - 1.2 * y while the text uses y as given; y -2.9 puts the
      // plane at 2.94.
      gmsgw[msgwid].scriptplane.setXYZ(btn, x, -0.54f - (y) * 1.2f, 0f);
      gmsgw[msgwid].scriptplane.showPlane(btn);
      gmsgw[msgwid].scriptplane.setName(btn, "button" + btn);
      gmsgw[msgwid].scriptplane.setColor(btn, 0.9f, 0.8f, 0.3f, 1.0f);

      txt = "<size=" + (h) + ">" + txt + "</size>";
      gmsgw[msgwid].scripttext.viewText(btn, txt);

      gmsgw[msgwid].scripttext.setXYZ(btn, x + 0.1f, y, -1f);
      gmsgw[msgwid].scripttext.setAnchor(btn, TextAnchor.LowerLeft);
    }

    public void addSelectBtn(int msgwid, string txt) {
      // The new button takes the next id after the existing ones and sits 0.3 higher per button;
      // with 2 buttons it gets id 3 at y -2.3.
      int cnt = countSelectBtn(msgwid);
      if(cnt == 0) {
        addSelectBtn(msgwid, 1, txt, 0.1f, -2.9f, 3, 3);
      } else {
        addSelectBtn(msgwid, cnt + 1, txt, 0.1f, -2.9f + 0.3f * cnt, 3, 3);
      }
    }

    public int countSelectBtn(int msgwid)
    {
      int no;
      int buttonid = 1;
      int cnt = 0;
      no = getSelectIdBtn(msgwid, buttonid);
      // Counts only consecutive ids from 1, so a missing plane stops the count.
      while (gmsgw[msgwid].scriptplane.isPlaneID(no)) {
        cnt++;
        buttonid++;
        no = getSelectIdBtn(msgwid, buttonid);
      }

      return cnt;
    }

    public void delAllSelectBtn(int msgwid) {
      gmsgw[msgwid].scripttext.delAllText();
      gmsgw[msgwid].scriptplane.delAllPlane();
      // The old cursor object is deleted and cursor_idx set to -1, so newCursor creates a new one.
      delObj(gmsgw[msgwid].cursor_idx);
      gmsgw[msgwid].cursor_idx = -1;
      gmsgw[msgwid].cursor = 0;
      gmsgw[msgwid].btnlayers = null;
      gmsgw[msgwid].btnlayercnt = 0;
    }

    public void waitSelect(int msgwid, bool cursor = true) {

      gmsgw[msgwid].selectbot = 0;
      ScriptController.resetSelect();
      gmsgw[msgwid].selectwait = true;

      // Makes this window the active one; with the cursor on, viewCursor splits btnlayers, so at
      // least one button must already be added.
      saveactiveid = msgwid;
      if(cursor == true) {
        gmsgw[msgwid].cursorsw = true;
      } else {
        gmsgw[msgwid].cursorsw = false;
      }
      viewCursor();

    }

    public int getSelectBtn(int msgwid) {
      return gmsgw[msgwid].selectbot;
    }

    public void resetSelectBtn(int msgwid) {
      if(!gmsgw.ContainsKey(msgwid)) {
        return;
      }

      // Creates a cursor only when cursor_idx is -1, as after delAllSelectBtn.
      newCursor(msgwid);

      gmsgw[msgwid].selectbot = 0;
      ScriptController.resetSelect();
      gmsgw[msgwid].selectwait = true;
    }

    public void pauseSelectBtn(int msgwid) {
      // saveactiveid is left as it is, so Update still reads menu keys for this window.
      gmsgw[msgwid].selectbot = 0;
      ScriptController.resetSelect();
      gmsgw[msgwid].selectwait = false;
    }

    public void newCursor(int msgwid) {
      if(gmsgw[msgwid].cursor_idx == -1) {
        try {
          // Any exception while loading, registering or parenting the prefab is caught; if it
          // happens before newObj, cursor_idx stays -1.
          GameObject cursor = (GameObject)Instantiate(Resources.Load(CURSOR_PREFAB));
          gmsgw[msgwid].cursor_idx = newObj(cursor);
          cursor.transform.parent = gmsgw[msgwid].obj.gameObject.transform;
        } catch {
          ;
        }
      }
    }

    public void viewCursor() {
      if(!gmsgw[saveactiveid].cursorsw) {
        hideCursor();
        return;
      }

      int btn;
      string[] spstr = gmsgw[saveactiveid].btnlayers.Split('_');
      string no = spstr[gmsgw[saveactiveid].cursor];
      int.TryParse(no, out btn);

      float x = gmsgw[saveactiveid].scripttext.getX(btn);
      float y = gmsgw[saveactiveid].scripttext.getY(btn);
      float z = gmsgw[saveactiveid].scripttext.getZ(btn);
      // The cursor sits 0.8 to the left of and 0.5 above the chosen button's text.
      x += -0.8f;
      y += 0.5f;

      // base.setXYZ is called directly because cursor_idx is already a base index, whereas this
      // class's setXYZ takes a window id.
      base.setXYZ(gmsgw[saveactiveid].cursor_idx, x, y, z);
      setScaleX(gmsgw[saveactiveid].cursor_idx, 1.0f);
      setScaleY(gmsgw[saveactiveid].cursor_idx, 1.0f);
      setActive(gmsgw[saveactiveid].cursor_idx, true);
    }

    public void hideCursor() {
      if(gmsgw[saveactiveid].cursor_idx != -1) {
        setActive(gmsgw[saveactiveid].cursor_idx, false);
      }
    }

    private int getIdx(int myidx) {
      return gmsgw[myidx].idx;
    }

    /* ここから基底クラスの関数 */
    public int findName(string name) {
      int idx;
      int msgwid = -1;

      // Turns the base object index found by name back into the window id that owns it, or -1 if
      // no window does.
      idx = base.findName(name);
      foreach(var item in gmsgw) {
        if(idx == gmsgw[item.Key].idx) {
          msgwid = item.Key;
          break;
        }
      }
      return msgwid;
    }

    /// <summary>
    /// These take a window id and translate it through getIdx into the base class index before
    /// calling the base class.
    /// </summary>
    public void setXYZ(int myidx, float pos_x, float pos_y, float pos_z) {
      base.setXYZ(getIdx(myidx), pos_x, pos_y, pos_z);
    }
    public void setXY(int myidx, float pos_x, float pos_y) {
      base.setXY(getIdx(myidx), pos_x, pos_y);
    }
    public float getX(int myidx) {
      return base.getX(getIdx(myidx));
    }
    public float getY(int myidx) {
      return base.getY(getIdx(myidx));
    }

    public float getZ(int myidx) {
      return base.getZ(getIdx(myidx));
    }

    public void setScale(int myidx, float scale_x, float scale_y) {
      base.setScale(getIdx(myidx), scale_x, scale_y);
    }

    public float getScaleX(int myidx) {
      return base.getScaleX(getIdx(myidx));
    }

    public float getScaleY(int myidx) {
      return base.getScaleY(getIdx(myidx));
    }
  }
}
