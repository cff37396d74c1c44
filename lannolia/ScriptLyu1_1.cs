/*
 * Runs a Unity puzzle in which two 5×5 boards, each held as a 25-character string of digits, are
 * changed by turning 3×3 blocks, and a stage clears when both boards equal a target string. Start
 * reads the problem lines from a tab-separated text resource into gmondai and overlays saved clear
 * grades from PlayerPrefs; Update then acts on gamemode. pushStage picks a stage, initGamen loads
 * its boards, and pushStickL/pushStickR move two cursors and request turns through the mx/my/mr
 * fields. In PLAY, Update animates the cursors and turntables, permutes nowA or nowB, counts moves
 * and checks isClear. CLEAR records the grade, saves, awards points and returns to the stage
 * select.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text;

namespace lannolia
{
    /// <summary>
    /// Game state lives in fields declared at the end of the class, and the public push methods
    /// write the same fields that Update reads each frame.
    /// </summary>
    public class ScriptLyu1_1 : MonoBehaviour
    {
        /// <summary>
        /// The number is appended to the resource name and the save key, so the problem file loads
        /// as "mondai370" and the grades are saved under "saveclear370"; it is also passed to
        /// scriptgp.init.
        /// </summary>
        const int MYPANELNUMBER = 370; // パネルNo
        const string MYMONDAI = "mondai"; // 難易度
        const string MYFONT = "font/font1"; // ゲーム用フォント
        const string SAVEFILE = "saveclear"; // savedataファイル名
        /// <summary>
        /// Separator used by saveData to join grades; loadData splits on the same tab character.
        /// </summary>
        const string KUGIRI1 = "\t";

        /// <summary>
        /// One problem line from the resource: the stage id, starting boards A and B, target board
        /// Z, par move count, the answer field, points and the clear grade.
        /// </summary>
        public class mondaikanri
        {
            /// <summary>
            /// getMondai returns a new object with id 0 when no stage matches, and initGamen tests
            /// for that 0.
            /// </summary>
            public int id = 0;
            public string syokiA;
            public string syokiB;
            public string syokiZ;
            public int tesuu = 0;
            public string kaitou;
            /// <summary>
            /// Passed to scriptgp.addScore each time the stage is cleared.
            /// </summary>
            public int point = 0;
            /// <summary>
            /// 0 not cleared, 1 cleared over par, 2 cleared within par; set in the CLEAR branch and
            /// persisted by saveData.
            /// </summary>
            public int clear = 0;
        }
        /// <summary>
        /// Keys are line positions 0..maxmondai-1 in file order, not stage ids; lookups by id scan
        /// the values.
        /// </summary>
        Dictionary<int, mondaikanri> gmondai = new Dictionary<int, mondaikanri>();

        /// <summary>
        /// Only NORMAL produces text in toDispMoji; any other value gives an empty string.
        /// </summary>
        public enum UNICODENAME : int
        {
            NORMAL = 0,				// 標準
            DINGBAT_NEGATIVE_CIRCLED = 1, // DINGBATS ネガティブ丸数字
        }


        /// <summary>
        /// Update has branches for START, PLAY, CLEAR, SYSTEMMENU and GPMENU; in any other mode it
        /// does nothing.
        /// </summary>
        public enum GAMEMODE : int
        {
            NONE = 0, ADV, DRPG_START, DRPG, DRPG_MOVE, DRPG_CUTIN, BATTLE, CAMPMENU, SYSTEMMENU, GPMENU, SHOP, START, PLAY, CLEAR, STAGESELECT
        };
        /// <summary>
        /// While NONE, Update does nothing, until Start sets START.
        /// </summary>
        GAMEMODE gamemode = GAMEMODE.NONE;

        /// <summary>
        /// Both helpers are created in Awake on this same GameObject.
        /// </summary>
        ScriptSystemMenu scriptsystemmenu;
        ScriptGP scriptgp;
        /// <summary>
        /// Awake runs before Start, so the helper references exist by the time Start calls
        /// scriptgp.init.
        /// </summary>
        private void Awake()
        {
            // The frame rate is capped at 30, but every animation step is scaled by
            // Time.deltaTime, so speeds are in units or degrees per second rather than per frame.
            Application.targetFrameRate = 30;

            gameObject.AddComponent<ScriptSystemMenu>();
            scriptsystemmenu = (ScriptSystemMenu)gameObject.GetComponent(typeof(ScriptSystemMenu));

            gameObject.AddComponent<ScriptGP>();
            scriptgp = (ScriptGP)GetComponent(typeof(ScriptGP));

        }
        /// <summary>
        /// Order matters: loadData walks keys 0..maxmondai-1, so loadMondai must fill gmondai first
        /// or no grades are restored. With no save present, loadData returns false and all grades
        /// stay 0.
        /// </summary>
        private void Start()
        {
            scriptgp.init(1, MYPANELNUMBER);

            loadMondai();
            // If maxmondai were still 0 here, the restore loop would not run at all.
            loadData();
            // Stage 1 is shown first; setting START makes the next Update draw that board and open
            // the stage select.
            now_id = 1;
            gamemode = GAMEMODE.START;
        }

        /// <summary>
        /// A per-frame state machine: START draws once and moves to STAGESELECT, PLAY animates and
        /// checks for a clear, CLEAR runs a timed result, and the two menu modes poll their helpers
        /// until they report a result.
        /// </summary>
        private void Update()
        {
            // 初期化
            if (gamemode == GAMEMODE.START)
            {
                // Draws the boards for now_id behind the stage select, so the panels hold valid
                // text before any stage is picked.
                initGamen(); // 画面を初期化
                viewStageSelect();
                // Update has no STAGESELECT branch; the mode leaves it only when pushStage sets
                // PLAY.
                gamemode = GAMEMODE.STAGESELECT;
            }
            else if (gamemode == GAMEMODE.PLAY)
            {

                // メニュー
                if ((!ScriptController.menu_up) && (0.1f >= ScriptController.stick_ud))
                {
                    // Together with the enclosing check, the menu button is honoured only when no
                    // direction flag is set and both stick axes are within ±0.1, so a press while
                    // steering is ignored.
                    if ((!ScriptController.menu_left) && (ScriptController.stick_lr >= -0.1f))
                    {
                        if ((!ScriptController.menu_right) && (0.1f >= ScriptController.stick_lr))
                        {
                            if ((!ScriptController.menu_down) && (ScriptController.stick_ud >= -0.1f))
                            {
                                // menu押した
                                if (ScriptController.menu_switch)
                                {
                                    // Clears the press flag so that one press opens the menu only
                                    // once.
                                    ScriptController.menu_switch = false;
                                    // While the menu is open the PLAY branch does not run, so a
                                    // turn in progress pauses with mr1 or mr2 unchanged and
                                    // carries on after "exitmenu".
                                    scriptsystemmenu.showMenu();
                                    gamemode = GAMEMODE.SYSTEMMENU;
                                }
                            }
                        }
                    }
                }

                // カーソルの移動
                {
                    // GameObject.Find looks the root up by name on every frame and only finds an
                    // active object; the transform.Find calls below also reach inactive children.
                    var gui = GameObject.Find("interface");
                    // Each board panel must contain a "cursor", a "turntable" with children
                    // t0..t8, and cells b0..b24 with a "Text" child.
                    GameObject gui2 = gui.transform.Find("PanelLyuL").gameObject;
                    GameObject gui3 = gui2.transform.Find("cursor").gameObject;
                    RectTransform gui3RectTransform = gui3.GetComponent<RectTransform>();

                    // Cursor glides at 300 units per second toward column mx1's target x (mx1*68 -
                    // 180 + 8, for example mx1 = 2 gives -36) and snaps to it once within the
                    // 8-unit band, which keeps it from overshooting back and forth.
                    if (gui3RectTransform.localPosition.x + 8 < (mx1 * 68 - 180 + 8))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x + 300 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else if ((mx1 * 68 - 180 + 8) < gui3RectTransform.localPosition.x - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x - 300 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3((mx1 * 68 - 180 + 8), gui3RectTransform.localPosition.y, 0);
                    }
                    // The y target is -my1*68 - 8; for example my1 = 1 gives -76.
                    if (gui3RectTransform.localPosition.y + 8 < (-my1 * 68 - 8))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y + 300 * Time.deltaTime, 0);
                    }
                    else if ((-my1 * 68 - 8) < gui3RectTransform.localPosition.y - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y - 300 * Time.deltaTime, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, (-my1 * 68 - 8), 0);
                    }
                    // The right panel cursor follows mx2 and my2 with the same formulas; the
                    // starting block (2,2) gives (-36, -144).
                    gui2 = gui.transform.Find("PanelLyuR").gameObject;
                    gui3 = gui2.transform.Find("cursor").gameObject;
                    gui3RectTransform = gui3.GetComponent<RectTransform>();

                    // The bands are 16 units wide in total, so a step of 300 × deltaTime (about 10
                    // units at 30 fps) lands inside one and then snaps.
                    if (gui3RectTransform.localPosition.x + 8 < (mx2 * 68 - 180 + 8))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x + 300 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else if ((mx2 * 68 - 180 + 8) < gui3RectTransform.localPosition.x - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x - 300 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3((mx2 * 68 - 180 + 8), gui3RectTransform.localPosition.y, 0);
                    }
                    // The y target for my2 = 0 is -8 and for my2 = 2 is -144.
                    if (gui3RectTransform.localPosition.y + 8 < (-my2 * 68 - 8))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y + 300 * Time.deltaTime, 0);
                    }
                    else if ((-my2 * 68 - 8) < gui3RectTransform.localPosition.y - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y - 300 * Time.deltaTime, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, (-my2 * 68 - 8), 0);
                    }



                    // The answer panel shows both cursors, cursorL for the left block and cursorR
                    // for the right, over the target board.
                    gui2 = gui.transform.Find("PanelLyuAns").gameObject;
                    gui3 = gui2.transform.Find("cursorL").gameObject;
                    gui3RectTransform = gui3.GetComponent<RectTransform>();

                    // The small cursor on the answer panel uses a 45-unit grid at 200 units per
                    // second; mx1 = 1 gives x = -70.
                    if (gui3RectTransform.localPosition.x + 8 < (mx1 * 45 - 120 + 5))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x + 200 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else if ((mx1 * 45 - 120 + 5) < gui3RectTransform.localPosition.x - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x - 200 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3((mx1 * 45 - 120 + 5), gui3RectTransform.localPosition.y, 0);
                    }

                    // The y target is -my1*45 - 5; my1 = 2 gives -95.
                    if (gui3RectTransform.localPosition.y + 8 < (-my1 * 45 - 5))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y + 200 * Time.deltaTime, 0);
                    }
                    else if ((-my1 * 45 - 5) < gui3RectTransform.localPosition.y - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y - 200 * Time.deltaTime, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, (-my1 * 45 - 5), 0);
                    }

                    // cursorR uses mx2 and my2 on the same 45-unit grid; mx2 = 2 gives x = -25.
                    gui3 = gui2.transform.Find("cursorR").gameObject;
                    gui3RectTransform = gui3.GetComponent<RectTransform>();

                    if (gui3RectTransform.localPosition.x + 8 < (mx2 * 45 - 120 + 5))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x + 200 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else if ((mx2 * 45 - 120 + 5) < gui3RectTransform.localPosition.x - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x - 200 * Time.deltaTime, gui3RectTransform.localPosition.y, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3((mx2 * 45 - 120 + 5), gui3RectTransform.localPosition.y, 0);
                    }
                    if (gui3RectTransform.localPosition.y + 8 < (-my2 * 45 - 5))
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y + 200 * Time.deltaTime, 0);
                    }
                    else if ((-my2 * 45 - 5) < gui3RectTransform.localPosition.y - 8)
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, gui3RectTransform.localPosition.y - 200 * Time.deltaTime, 0);
                    }
                    else
                    {
                        gui3RectTransform.localPosition = new Vector3(gui3RectTransform.localPosition.x, (-my2 * 45 - 5), 0);
                    }


                    // The left turntable animates a turn of block (mx1, my1) on nowA; the right
                    // one below does the same for nowB.
                    gui2 = gui.transform.Find("PanelLyuL").gameObject;
                    gui3 = gui2.transform.Find("turntable").gameObject;
                    gui3RectTransform = gui3.GetComponent<RectTransform>();

                    // mr1 is 0 when idle; 7 and 9 select the two turn directions, and the value
                    // stays set across frames until the turn finishes.
                    if (mr1 == 7)
                    {
                        // The angle is exactly 0 only on the first frame of a turn, because the
                        // turntable is reset to 0 when the turn finishes; the board string is
                        // permuted once here and the animation then runs over later frames.
                        if (gui3RectTransform.localEulerAngles.z == 0)
                        {
                            // Places the turntable over block (mx1, my1); the middle block (1,1)
                            // gives (0, -180), and each step moves it 68 units.
                            gui3RectTransform.localPosition = new Vector3((mx1 - 1) * 68, (my1 - 1) * -68 - 180, 0);
                            // Starting at 1 degree rather than 0 keeps the "== 0" check above from
                            // being true again on the next frame, which would apply the rotation
                            // to the string a second time.
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 1);
                            // The turntable shows nine copies (t0..t8) of the block's cells and
                            // spins them in place of the real cells.
                            gui3.SetActive(true);


                            int[] a1;
                            int[] a2;

                            // The block's top-left cell is my1*5 + mx1, and the other eight follow
                            // at +1, +2, +5 and so on; for example (2,1) starts at 7, giving 7, 8,
                            // 9, 12, 13, 14, 17, 18, 19.
                            if ((mx1 == 0) && (my1 == 0))
                            {
                                // For block origin (0,0), a1 lists the nine cells row by row
                                // (index = row*5 + col) and a2 gives where each lands; cell 0 goes
                                // to 10 and cell 2 goes to 0 after one step, which is the mapping
                                // for this turn direction.
                                a1 = new int[9] { 0, 1, 2, 5, 6, 7, 10, 11, 12 };
                                // In block coordinates the cell at row r, column c moves to row 2
                                // - c, column r; cell 1 (row 0, column 1) goes to row 1, column 0,
                                // which is board index 5.
                                a2 = new int[9] { 10, 5, 0, 11, 6, 1, 12, 7, 2 };
                            }
                            else if ((mx1 == 1) && (my1 == 0))
                            {
                                a1 = new int[9] { 1, 2, 3, 6, 7, 8, 11, 12, 13 };
                                a2 = new int[9] { 11, 6, 1, 12, 7, 2, 13, 8, 3 };
                            }
                            else if ((mx1 == 2) && (my1 == 0))
                            {
                                a1 = new int[9] { 2, 3, 4, 7, 8, 9, 12, 13, 14 };
                                a2 = new int[9] { 12, 7, 2, 13, 8, 3, 14, 9, 4 };
                            }
                            else if ((mx1 == 0) && (my1 == 1))
                            {
                                a1 = new int[9] { 5, 6, 7, 10, 11, 12, 15, 16, 17 };
                                a2 = new int[9] { 15, 10, 5, 16, 11, 6, 17, 12, 7 };
                            }
                            else if ((mx1 == 1) && (my1 == 1))
                            {
                                a1 = new int[9] { 6, 7, 8, 11, 12, 13, 16, 17, 18 };
                                a2 = new int[9] { 16, 11, 6, 17, 12, 7, 18, 13, 8 };
                            }
                            else if ((mx1 == 2) && (my1 == 1))
                            {
                                a1 = new int[9] { 7, 8, 9, 12, 13, 14, 17, 18, 19 };
                                a2 = new int[9] { 17, 12, 7, 18, 13, 8, 19, 14, 9 };
                            }
                            else if ((mx1 == 0) && (my1 == 2))
                            {
                                a1 = new int[9] { 10, 11, 12, 15, 16, 17, 20, 21, 22 };
                                a2 = new int[9] { 20, 15, 10, 21, 16, 11, 22, 17, 12 };
                            }
                            else if ((mx1 == 1) && (my1 == 2))
                            {
                                a1 = new int[9] { 11, 12, 13, 16, 17, 18, 21, 22, 23 };
                                a2 = new int[9] { 21, 16, 11, 22, 17, 12, 23, 18, 13 };
                            }
                            else if ((mx1 == 2) && (my1 == 2))
                            {
                                a1 = new int[9] { 12, 13, 14, 17, 18, 19, 22, 23, 24 };
                                a2 = new int[9] { 22, 17, 12, 23, 18, 13, 24, 19, 14 };
                            }
                            else
                            {
                                // pushStickL, pushStickR and initGamen keep both coordinates in
                                // 0..2, so one of the nine cases above always matches on those
                                // paths.
                                a1 = new int[1] { 0 };
                                a2 = new int[1] { 0 };
                            }

                            // Rotates the 3×3 block by copying each source cell a1[i] into
                            // destination a2[i] of a char array built from the current board;
                            // reading from nowA and writing into the copy keeps cells moved
                            // earlier in the loop from being read again.
                            var gui2chars = nowA.ToCharArray();
                            for (int a0 = 0; a0 < 9; a0++)
                            {
                                GameObject gui2x;

                                // Copy t-i shows source cell a1[i], so the nine copies start out
                                // as the block looked before the turn and the spin carries them to
                                // the new layout.
                                gui2x = gui3.transform.Find("t" + a0).gameObject;

                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                // A character that does not parse leaves x at 0, which toDispMoji
                                // shows as an empty cell.
                                int.TryParse(nowA.Substring(a1[a0], 1), out x);

                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                // The nine real cells under the turntable are hidden while its
                                // copies spin, and all 25 are shown again when the turn ends.
                                gui2x = gui2.transform.Find("b" + a1[a0]).gameObject;
                                gui2x.SetActive(false);
                                gui2chars[a2[a0]] = nowA[a1[a0]];
                            }
                            // The board string already holds the turned block here, before any of
                            // the spin is shown, so the redraw and isClear at the end read the new
                            // state.
                            nowA = new string(gui2chars);
                        }

                        // The turn ends once the angle is within 8 degrees of 90; the visual then
                        // snaps back, because the board string has already been updated.
                        if (gui3RectTransform.localEulerAngles.z + 8 < 90)
                        {
                            // At 200 degrees per second, going from 1 to 82 degrees takes about
                            // 0.4 seconds.
                            gui3RectTransform.Rotate(0, 0, 200 * Time.deltaTime);
                        }
                        else
                        {
                            // The move counter goes up once a turn has finished.
                            now_tesuu++;
                            // Redraws all 25 real cells from the updated nowA and shows them
                            // again, replacing the nine that were hidden.
                            for (int a0 = 0; a0 < 25; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui2.transform.Find("b" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowA.Substring(a0, 1), out x);
                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x.SetActive(true);
                            }
                            gui3.SetActive(false);
                            // Going back to exactly 0 is what lets the "== 0" check start the next
                            // turn.
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 0);
                            // Setting mr1 back to 0 is what lets pushStickL accept the next turn
                            // request; until then any press of 7 or 9 is ignored.
                            mr1 = 0;

                            gui2 = gui.transform.Find("PanelLyuAns").gameObject;
                            GameObject gui2a = gui2.transform.Find("Text").gameObject;
                            Text gui2t2 = gui2a.GetComponent<Text>();
                            // For example, after three moves on a stage with par 5 the label reads
                            // "3 / 5".
                            gui2t2.text = now_tesuu.ToString() + " / " + mondaitesuu.ToString();

                            // 正解したか？
                            if (isClear())
                            {
                                // The CLEAR branch starts on the next frame; the PLAY branch, and
                                // with it further turns, stops until the mode changes back.
                                gamemode = GAMEMODE.CLEAR;
                            }


                        }
                    }
                    else if (mr1 == 9)
                    {
                        // Same start-of-turn step as the 7 branch, with the turntable set to 359
                        // degrees instead of 1.
                        if (gui3RectTransform.localEulerAngles.z == 0)
                        {
                            gui3RectTransform.localPosition = new Vector3((mx1 - 1) * 68, (my1 - 1) * -68 - 180, 0);
                            // 359 degrees serves the same purpose for the other direction: the
                            // angle leaves 0 at once and then counts down toward 270.
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 359);
                            gui3.SetActive(true);


                            int[] a1;
                            int[] a2;

                            // For this direction, the cell at row r, column c moves to row c,
                            // column 2 - r; cell 1 (row 0, column 1) goes to row 1, column 2,
                            // which is index 7.
                            if ((mx1 == 0) && (my1 == 0))
                            {
                                // Opposite direction to the mr1 == 7 tables: for block origin
                                // (0,0), cell 0 goes to 2 and cell 2 goes to 12, so applying this
                                // table after the other one returns the board unchanged.
                                a1 = new int[9] { 0, 1, 2, 5, 6, 7, 10, 11, 12 };
                                a2 = new int[9] { 2, 7, 12, 1, 6, 11, 0, 5, 10 };
                            }
                            else if ((mx1 == 1) && (my1 == 0))
                            {
                                a1 = new int[9] { 1, 2, 3, 6, 7, 8, 11, 12, 13 };
                                a2 = new int[9] { 3, 8, 13, 2, 7, 12, 1, 6, 11 };
                            }
                            else if ((mx1 == 2) && (my1 == 0))
                            {
                                a1 = new int[9] { 2, 3, 4, 7, 8, 9, 12, 13, 14 };
                                a2 = new int[9] { 4, 9, 14, 3, 8, 13, 2, 7, 12 };
                            }
                            else if ((mx1 == 0) && (my1 == 1))
                            {
                                a1 = new int[9] { 5, 6, 7, 10, 11, 12, 15, 16, 17 };
                                a2 = new int[9] { 7, 12, 17, 6, 11, 16, 5, 10, 15 };
                            }
                            else if ((mx1 == 1) && (my1 == 1))
                            {
                                a1 = new int[9] { 6, 7, 8, 11, 12, 13, 16, 17, 18 };
                                a2 = new int[9] { 8, 13, 18, 7, 12, 17, 6, 11, 16 };
                            }
                            else if ((mx1 == 2) && (my1 == 1))
                            {
                                a1 = new int[9] { 7, 8, 9, 12, 13, 14, 17, 18, 19 };
                                a2 = new int[9] { 9, 14, 19, 8, 13, 18, 7, 12, 17 };
                            }
                            else if ((mx1 == 0) && (my1 == 2))
                            {
                                a1 = new int[9] { 10, 11, 12, 15, 16, 17, 20, 21, 22 };
                                a2 = new int[9] { 12, 17, 22, 11, 16, 21, 10, 15, 20 };
                            }
                            else if ((mx1 == 1) && (my1 == 2))
                            {
                                a1 = new int[9] { 11, 12, 13, 16, 17, 18, 21, 22, 23 };
                                a2 = new int[9] { 13, 18, 23, 12, 17, 22, 11, 16, 21 };
                            }
                            else if ((mx1 == 2) && (my1 == 2))
                            {
                                a1 = new int[9] { 12, 13, 14, 17, 18, 19, 22, 23, 24 };
                                a2 = new int[9] { 14, 19, 24, 13, 18, 23, 12, 17, 22 };
                            }
                            else
                            {
                                a1 = new int[1] { 0 };
                                a2 = new int[1] { 0 };
                            }

                            // Same copy-by-table step as above, reading from the unchanged nowA
                            // and writing into the copy.
                            var gui2chars = nowA.ToCharArray();
                            for (int a0 = 0; a0 < 9; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui3.transform.Find("t" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowA.Substring(a1[a0], 1), out x);

                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x = gui2.transform.Find("b" + a1[a0]).gameObject;
                                gui2x.SetActive(false);
                                gui2chars[a2[a0]] = nowA[a1[a0]];
                            }
                            nowA = new string(gui2chars);
                        }

                        // localEulerAngles.z is reported in 0..360, so this turn runs from 359
                        // down and ends when it gets within 8 degrees of 270.
                        if ((gui3RectTransform.localEulerAngles.z - 8) > 270)
                        {
                            // Negative rotation makes the reported angle fall from 359 toward 278.
                            gui3RectTransform.Rotate(0, 0, -200 * Time.deltaTime);
                        }
                        else
                        {
                            // Each finished turn adds one move whichever direction it went.
                            now_tesuu++;
                            for (int a0 = 0; a0 < 25; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui2.transform.Find("b" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowA.Substring(a0, 1), out x);
                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x.SetActive(true);
                            }
                            gui3.SetActive(false);
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 0);
                            mr1 = 0;

                            gui2 = gui.transform.Find("PanelLyuAns").gameObject;
                            GameObject gui2a = gui2.transform.Find("Text").gameObject;
                            Text gui2t2 = gui2a.GetComponent<Text>();
                            gui2t2.text = now_tesuu.ToString() + " / " + mondaitesuu.ToString();

                            // 正解したか？
                            if (isClear())
                            {
                                gamemode = GAMEMODE.CLEAR;
                            }


                        }
                    }

                    // The right turntable repeats the left logic with mx2, my2, mr2 and nowB; both
                    // can be running during the same frame.
                    gui2 = gui.transform.Find("PanelLyuR").gameObject;
                    gui3 = gui2.transform.Find("turntable").gameObject;
                    gui3RectTransform = gui3.GetComponent<RectTransform>();

                    if (mr2 == 7)
                    {
                        // As on the left, the angle is 0 only on the first frame of a turn, and
                        // that is when nowB is permuted.
                        if (gui3RectTransform.localEulerAngles.z == 0)
                        {
                            gui3RectTransform.localPosition = new Vector3((mx2 - 1) * 68, (my2 - 1) * -68 - 180, 0);
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 1);
                            gui3.SetActive(true);


                            int[] a1;
                            int[] a2;

                            // Uses the same counter-turn tables as the left panel's 7 branch,
                            // indexed by the right cursor's block.
                            if ((mx2 == 0) && (my2 == 0))
                            {
                                a1 = new int[9] { 0, 1, 2, 5, 6, 7, 10, 11, 12 };
                                a2 = new int[9] { 10, 5, 0, 11, 6, 1, 12, 7, 2 };
                            }
                            else if ((mx2 == 1) && (my2 == 0))
                            {
                                a1 = new int[9] { 1, 2, 3, 6, 7, 8, 11, 12, 13 };
                                a2 = new int[9] { 11, 6, 1, 12, 7, 2, 13, 8, 3 };
                            }
                            else if ((mx2 == 2) && (my2 == 0))
                            {
                                a1 = new int[9] { 2, 3, 4, 7, 8, 9, 12, 13, 14 };
                                a2 = new int[9] { 12, 7, 2, 13, 8, 3, 14, 9, 4 };
                            }
                            else if ((mx2 == 0) && (my2 == 1))
                            {
                                a1 = new int[9] { 5, 6, 7, 10, 11, 12, 15, 16, 17 };
                                a2 = new int[9] { 15, 10, 5, 16, 11, 6, 17, 12, 7 };
                            }
                            else if ((mx2 == 1) && (my2 == 1))
                            {
                                a1 = new int[9] { 6, 7, 8, 11, 12, 13, 16, 17, 18 };
                                a2 = new int[9] { 16, 11, 6, 17, 12, 7, 18, 13, 8 };
                            }
                            else if ((mx2 == 2) && (my2 == 1))
                            {
                                a1 = new int[9] { 7, 8, 9, 12, 13, 14, 17, 18, 19 };
                                a2 = new int[9] { 17, 12, 7, 18, 13, 8, 19, 14, 9 };
                            }
                            else if ((mx2 == 0) && (my2 == 2))
                            {
                                a1 = new int[9] { 10, 11, 12, 15, 16, 17, 20, 21, 22 };
                                a2 = new int[9] { 20, 15, 10, 21, 16, 11, 22, 17, 12 };
                            }
                            else if ((mx2 == 1) && (my2 == 2))
                            {
                                a1 = new int[9] { 11, 12, 13, 16, 17, 18, 21, 22, 23 };
                                a2 = new int[9] { 21, 16, 11, 22, 17, 12, 23, 18, 13 };
                            }
                            else if ((mx2 == 2) && (my2 == 2))
                            {
                                a1 = new int[9] { 12, 13, 14, 17, 18, 19, 22, 23, 24 };
                                a2 = new int[9] { 22, 17, 12, 23, 18, 13, 24, 19, 14 };
                            }
                            else
                            {
                                a1 = new int[1] { 0 };
                                a2 = new int[1] { 0 };
                            }

                            // Reads from nowB and writes into its copy so that moved cells are not
                            // read twice.
                            var gui2chars = nowB.ToCharArray();
                            for (int a0 = 0; a0 < 9; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui3.transform.Find("t" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowB.Substring(a1[a0], 1), out x);

                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x = gui2.transform.Find("b" + a1[a0]).gameObject;
                                gui2x.SetActive(false);
                                gui2chars[a2[a0]] = nowB[a1[a0]];
                            }
                            nowB = new string(gui2chars);
                        }

                        // Same 90-degree end test as on the left, at 200 degrees per second.
                        if (gui3RectTransform.localEulerAngles.z + 8 < 90)
                        {
                            gui3RectTransform.Rotate(0, 0, 200 * Time.deltaTime);
                        }
                        else
                        {
                            // Redraws the right board from the updated nowB and makes all 25 cells
                            // visible again.
                            for (int a0 = 0; a0 < 25; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui2.transform.Find("b" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowB.Substring(a0, 1), out x);
                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x.SetActive(true);
                            }
                            gui3.SetActive(false);
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 0);
                            // Clearing mr2 lets pushStickR accept the next turn; now_tesuu is
                            // raised before the label is redrawn, as on the left.
                            mr2 = 0;
                            now_tesuu++;

                            gui2 = gui.transform.Find("PanelLyuAns").gameObject;
                            GameObject gui2a = gui2.transform.Find("Text").gameObject;
                            Text gui2t2 = gui2a.GetComponent<Text>();
                            gui2t2.text = now_tesuu.ToString() + " / " + mondaitesuu.ToString();

                            // 正解したか？
                            if (isClear())
                            {
                                gamemode = GAMEMODE.CLEAR;
                            }


                        }
                    }
                    else if (mr2 == 9)
                    {
                        // The 9 branch on the right starts at 359 degrees and counts down, as on
                        // the left.
                        if (gui3RectTransform.localEulerAngles.z == 0)
                        {
                            gui3RectTransform.localPosition = new Vector3((mx2 - 1) * 68, (my2 - 1) * -68 - 180, 0);
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 359);
                            gui3.SetActive(true);


                            int[] a1;
                            int[] a2;

                            if ((mx2 == 0) && (my2 == 0))
                            {
                                a1 = new int[9] { 0, 1, 2, 5, 6, 7, 10, 11, 12 };
                                a2 = new int[9] { 2, 7, 12, 1, 6, 11, 0, 5, 10 };
                            }
                            else if ((mx2 == 1) && (my2 == 0))
                            {
                                a1 = new int[9] { 1, 2, 3, 6, 7, 8, 11, 12, 13 };
                                a2 = new int[9] { 3, 8, 13, 2, 7, 12, 1, 6, 11 };
                            }
                            else if ((mx2 == 2) && (my2 == 0))
                            {
                                a1 = new int[9] { 2, 3, 4, 7, 8, 9, 12, 13, 14 };
                                a2 = new int[9] { 4, 9, 14, 3, 8, 13, 2, 7, 12 };
                            }
                            else if ((mx2 == 0) && (my2 == 1))
                            {
                                a1 = new int[9] { 5, 6, 7, 10, 11, 12, 15, 16, 17 };
                                a2 = new int[9] { 7, 12, 17, 6, 11, 16, 5, 10, 15 };
                            }
                            else if ((mx2 == 1) && (my2 == 1))
                            {
                                a1 = new int[9] { 6, 7, 8, 11, 12, 13, 16, 17, 18 };
                                a2 = new int[9] { 8, 13, 18, 7, 12, 17, 6, 11, 16 };
                            }
                            else if ((mx2 == 2) && (my2 == 1))
                            {
                                a1 = new int[9] { 7, 8, 9, 12, 13, 14, 17, 18, 19 };
                                a2 = new int[9] { 9, 14, 19, 8, 13, 18, 7, 12, 17 };
                            }
                            else if ((mx2 == 0) && (my2 == 2))
                            {
                                a1 = new int[9] { 10, 11, 12, 15, 16, 17, 20, 21, 22 };
                                a2 = new int[9] { 12, 17, 22, 11, 16, 21, 10, 15, 20 };
                            }
                            else if ((mx2 == 1) && (my2 == 2))
                            {
                                a1 = new int[9] { 11, 12, 13, 16, 17, 18, 21, 22, 23 };
                                a2 = new int[9] { 13, 18, 23, 12, 17, 22, 11, 16, 21 };
                            }
                            else if ((mx2 == 2) && (my2 == 2))
                            {
                                a1 = new int[9] { 12, 13, 14, 17, 18, 19, 22, 23, 24 };
                                a2 = new int[9] { 14, 19, 24, 13, 18, 23, 12, 17, 22 };
                            }
                            else
                            {
                                a1 = new int[1] { 0 };
                                a2 = new int[1] { 0 };
                            }

                            // Permutes nowB in the opposite direction to the mr2 == 7 tables.
                            var gui2chars = nowB.ToCharArray();
                            for (int a0 = 0; a0 < 9; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui3.transform.Find("t" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowB.Substring(a1[a0], 1), out x);

                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x = gui2.transform.Find("b" + a1[a0]).gameObject;
                                gui2x.SetActive(false);
                                gui2chars[a2[a0]] = nowB[a1[a0]];
                            }
                            nowB = new string(gui2chars);
                        }

                        // The turn ends once the angle is 278 or less.
                        if ((gui3RectTransform.localEulerAngles.z - 8) > 270)
                        {
                            gui3RectTransform.Rotate(0, 0, -200 * Time.deltaTime);
                        }
                        else
                        {
                            for (int a0 = 0; a0 < 25; a0++)
                            {
                                GameObject gui2x;
                                gui2x = gui2.transform.Find("b" + a0).gameObject;
                                GameObject gui2z;
                                gui2z = gui2x.transform.Find("Text").gameObject;
                                Text gui2t;
                                gui2t = gui2z.GetComponent<Text>();

                                int x;

                                int.TryParse(nowB.Substring(a0, 1), out x);
                                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
                                gui2x.SetActive(true);
                            }
                            gui3.SetActive(false);
                            gui3RectTransform.localRotation = Quaternion.Euler(0, 0, 0);
                            // Returns the right turntable to idle; the move is then counted and
                            // the label updated.
                            mr2 = 0;
                            now_tesuu++;

                            gui2 = gui.transform.Find("PanelLyuAns").gameObject;
                            GameObject gui2a = gui2.transform.Find("Text").gameObject;
                            Text gui2t2 = gui2a.GetComponent<Text>();
                            gui2t2.text = now_tesuu.ToString() + " / " + mondaitesuu.ToString();

                            // 正解したか？
                            if (isClear())
                            {
                                gamemode = GAMEMODE.CLEAR;
                            }


                        }
                    }



                }

            }
            else if (gamemode == GAMEMODE.CLEAR)
            {
                // clearstarttime == 0 marks the first frame in CLEAR. Everything in this branch
                // runs once, then the panel stays up for clearwaittime seconds (3).
                if (clearstarttime == 0)
                {
                    // First CLEAR frame: the clear panel is shown, the grade is stored and the
                    // timer starts.
                    var gui = GameObject.Find("interface");
                    GameObject gui2 = gui.transform.Find("PanelClear").gameObject;
                    gui2.SetActive(true);

                    // セーブする
                    int key1 = get_gmondai_key(now_id);
                    // Grade 2 is final and is never lowered. A clear within the par move count
                    // gives 2, a clear with more moves gives 1, so a later better clear can raise
                    // 1 to 2.
                    if (gmondai[key1].clear < 2)
                    {
                        // For example, with par 5, a clear in 6 moves stores 1 and a clear in 5 or
                        // fewer stores 2.
                        if (gmondai[key1].tesuu < now_tesuu)
                        {
                            gmondai[key1].clear = 1;
                        }
                        else
                        {
                            gmondai[key1].clear = 2;
                        }
                        // Saving happens whenever the stored grade was below 2, even if it stays
                        // at 1.
                        saveData();
                    }
                    // The non-zero start time both starts the 3-second wait and stops this branch
                    // from running again.
                    clearstarttime = Time.time;
                }
                else
                {

                    // After clearwaittime seconds the panel is hidden and the result is applied
                    // once.
                    if (Time.time - clearstarttime >= clearwaittime)
                    {
                        var gui = GameObject.Find("interface");
                        GameObject gui2 = gui.transform.Find("PanelClear").gameObject;
                        gui2.SetActive(false);

                        // ギルドポイントの加算
                        mondaikanri mk1 = getMondai(now_id);
                        // Points are awarded on every clear of the stage, not only on the first
                        // one.
                        scriptgp.addScore(1, mk1.point, true, true);


                        // Resetting to 0 lets the next clear run its first-frame branch again.
                        clearstarttime = 0;
                        // Moves on to the next id; if that id does not exist, initGamen falls back
                        // to stage 1.
                        now_id++;
                        // The boards are not reloaded here; the select panels are shown, and the
                        // next stage is loaded only when pushStage calls initGamen.
                        viewStageSelect();
                        // Switching to GPMENU waits for that menu's "exitmenu" result before play
                        // resumes.
                        gamemode = GAMEMODE.GPMENU;
                    }
                }
            }
            else if (gamemode == GAMEMODE.SYSTEMMENU)
            {
                // メニューが終了するのを待つ
                string ret_sys = scriptsystemmenu.isEnd();
                // isEnd gives null while the menu is still open, so nothing changes until it
                // returns a string.
                if (ret_sys == "exitmenu")
                {
                    gamemode = GAMEMODE.PLAY;
                }
                else if (ret_sys == "guildpoint")
                {
                    // The GP menu is opened and GPMENU waits for it to report "exitmenu".
                    scriptgp.showMenu();
                    gamemode = GAMEMODE.GPMENU;
                }
                else if (ret_sys == "backtitle")
                {
                    // Loads the scene named "title", which leaves this puzzle.
                    Application.LoadLevel("title");
                }
                else
                {
                    // Any other result ("initdata", a button size) returns to play in the same way as "exitmenu".
                    if (ret_sys != null)
                    {
                        gamemode = GAMEMODE.PLAY;
                    }
                }
            }
            else if (gamemode == GAMEMODE.GPMENU)
            {
                // メニューが終了するのを待つ
                string ret_gp = scriptgp.isEnd();
                // Any other value, null included, keeps waiting in GPMENU.
                if (ret_gp == "exitmenu")
                {
                    gamemode = GAMEMODE.PLAY;
                }
            }

        }


        /// <summary>
        /// Pad directions follow the numeric-keypad layout: 2 moves down, 8 up, 4 left, 6 right,
        /// and 7/9 ask for a turn in either direction. The cursor stays within 0..2 on each axis,
        /// so a 3×3 block always fits the 5×5 board.
        /// </summary>
        public void pushStickL(int var)
        {
            // Only moves and turn requests change state; any other value, such as 0, just falls
            // through to the position log.
            Debug.Log("stickL:" + var);
            //
            //  1 2 3
            //  4 5 6
            //  7 8  9
            if (var == 2)
            {
                // For example, my1 = 2 stays 2 when 2 is pressed again, so the block never goes
                // below row 2 (cells 10..24).
                if (my1 < 2)
                {
                    my1++;
                }
            }
            else if (var == 4)
            {
                if (0 < mx1)
                {
                    mx1--;
                }
            }
            else if (var == 6)
            {
                if (mx1 < 2)
                {
                    mx1++;
                }
            }
            else if (var == 8)
            {
                if (0 < my1)
                {
                    my1--;
                }
            }
            else if (var == 7)
            {
                // A new turn is accepted only while none is running, so a press during the
                // animation is dropped instead of being queued.
                if (mr1 == 0)
                {
                    // Setting 7 or 9 here only marks the request; Update starts the animation on
                    // its next PLAY frame.
                    mr1 = 7;
                }
            }
            else if (var == 9)
            {
                if (mr1 == 0)
                {
                    mr1 = 9;
                }
            }
            Debug.Log("mx1:" + mx1 + ",my1:" + my1);

        }
        /// <summary>
        /// Mirror of pushStickL for the right board, writing mx2, my2 and mr2 under the same 0..2
        /// limits and the same rule that a turn is accepted only when mr2 is 0.
        /// </summary>
        public void pushStickR(int var)
        {
            Debug.Log("stickR:" + var);
            //
            //  1 2 3
            //  4 5 6
            //  7 8  9
            if (var == 2)
            {
                if (my2 < 2)
                {
                    my2++;
                }
            }
            else if (var == 4)
            {
                if (0 < mx2)
                {
                    mx2--;
                }
            }
            else if (var == 6)
            {
                if (mx2 < 2)
                {
                    mx2++;
                }
            }
            else if (var == 8)
            {
                if (0 < my2)
                {
                    my2--;
                }
            }else if (var == 7)
            {
                // As on the left, a turn request is dropped while mr2 shows one in progress.
                if (mr2 == 0)
                {
                    mr2 = 7;
                }
            }else if (var == 9)
            {
                if (mr2 == 0)
                {
                    mr2 = 9;
                }
            }
            Debug.Log("mx2:" + mx2 + ",my2:" + my2);
        }
        /// <summary>
        /// Resets both cursors (left to the top-left block, right to the bottom-right), loads the
        /// boards for now_id and redraws all three panels. Calling pushStick with 0 matches no
        /// branch and only logs the position.
        /// </summary>
        public void initGamen()
        {
            // Only the cursor targets are reset; the cursor objects then glide to the new targets
            // in PLAY.
            mx1 = 0;
            my1 = 0;
            pushStickL(0);

            mx2 = 2;
            my2 = 2;
            pushStickR(0);

            // 出題されるゲームの初期化 ある方式です
            mondaikanri mk = getMondai(now_id);
            // An unknown id gives an empty mondaikanri whose id is 0; falling back to stage 1
            // avoids null board strings. This assumes stage 1 exists.
            if (mk.id == 0)
            {
                now_id = 1;
                mk = getMondai(now_id);
            }
            
            // Strings cannot be changed in place, so turns build new strings for nowA and nowB and
            // the stored starting boards stay untouched, which lets a replay start from the same
            // layout.
            nowA = mk.syokiA;
            nowB = mk.syokiB;
            // nowZ is only compared in isClear and is never changed during play.
            nowZ = mk.syokiZ;

            // Par comes from the problem line and is used both in the move label and in the grade.
            mondaitesuu = mk.tesuu;

            // Moves start at 0 on every load, including a replay of the same stage.
            now_tesuu = 0;


            // 文字列がそっくりそのまま配置されるタイプです
            var gui = GameObject.Find("interface");
            // Fills the left board's 25 cells from syokiA in string order, index = row*5 + column.
            GameObject gui2 = gui.transform.Find("PanelLyuL").gameObject;
            GameObject gui2b;
            GameObject gui2z;
            Text gui2t;

            string txt1 = mk.syokiA;
            // Every board string must be at least 25 characters long or Substring throws. A
            // character other than 1 or 2 parses to 0 or another value and is shown as an empty
            // cell.
            for (var a0 = 0; a0 < 25; a0++)
            {
                gui2b = gui2.transform.Find("b" + a0).gameObject;
                gui2z = gui2b.transform.Find("Text").gameObject;
                gui2t = gui2z.GetComponent<Text>();

                int x;

                int.TryParse(txt1.Substring(a0, 1), out x);

                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
            }


            gui = GameObject.Find("interface");
            // Fills the right board from syokiB in the same way.
            gui2 = gui.transform.Find("PanelLyuR").gameObject;


            txt1 = mk.syokiB;
            for (var a0 = 0; a0 < 25; a0++)
            {
                gui2b = gui2.transform.Find("b" + a0).gameObject;
                gui2z = gui2b.transform.Find("Text").gameObject;
                gui2t = gui2z.GetComponent<Text>();

                int x;

                int.TryParse(txt1.Substring(a0, 1), out x);

                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
            }


            gui = GameObject.Find("interface");
            // Fills the answer panel with the target layout syokiZ.
            gui2 = gui.transform.Find("PanelLyuAns").gameObject;

            txt1 = mk.syokiZ;
            for (var a0 = 0; a0 < 25; a0++)
            {
                gui2b = gui2.transform.Find("b" + a0).gameObject;
                gui2z = gui2b.transform.Find("Text").gameObject;
                gui2t = gui2z.GetComponent<Text>();

                int x;

                int.TryParse(txt1.Substring(a0, 1), out x);

                gui2t.text = toDispMoji(x, UNICODENAME.NORMAL);
            }
            
            // The move label is the "Text" child of the answer panel itself, separate from the
            // "Text" children of its cells.
            gui2z = gui2.transform.Find("Text").gameObject;
            gui2t = gui2z.GetComponent<Text>();

            // At load this reads "0 / " followed by par, for example "0 / 7".
            gui2t.text = now_tesuu.ToString() + " / " + mk.tesuu;

        }

        /// <summary>
        /// Writes a string into cell b{b} of sub-panel p{p} under "PanelNP"; each named object must
        /// exist or Find gives null and .gameObject throws.
        /// </summary>
        public void setMojiGameBan(int p, int b, string var)
        {
            var gui = GameObject.Find("interface");
            GameObject gui2 = gui.transform.Find("PanelNP").gameObject;
            GameObject gui2p = gui2.transform.Find("p" + p).gameObject;
            GameObject gui2b = gui2p.transform.Find("b" + b).gameObject;
            GameObject gui2z = gui2b.transform.Find("Text").gameObject;
            Text gui2t = gui2z.GetComponent<Text>();
            gui2t.text = var;
        }

        /// <summary>
        /// 1 is shown as a white stone, 2 as a black stone, and any other value as an empty string.
        /// </summary>
        public string toDispMoji(int var, UNICODENAME unicodename = UNICODENAME.NORMAL)
        {
            //　○●           
            var moji = string.Empty;
            // Values other than 1 and 2 fall through the switch, so the result stays the empty
            // string set above.
            if (unicodename == UNICODENAME.NORMAL)
            {
                switch (var)
                {
                    case 1:
                        moji = "○";
                        break;
                    case 2:
                        moji = "●";
                        break;
                }
            }
            // The empty string is also returned for any UNICODENAME other than NORMAL.
            return moji;
        }




        //
        // 回答データの読み込み
        //

        public void loadMondai()
        {
            // A missing resource does not throw here; it returns null, and the Split below would
            // then fail with NullReferenceException.
            TextAsset spTextAsset = null;
            // If Resources.Load throws, the method returns with gmondai empty and maxmondai at 0.
            try
            {
                // The resource name is "mondai" plus the panel number, "mondai370".
                spTextAsset = Resources.Load(MYMONDAI + MYPANELNUMBER, typeof(TextAsset)) as TextAsset;
            }
            catch (Exception e)
            {
                return ;
            }

            // 行ごとのリスト
            string[] strs = spTextAsset.text.Split("\n"[0]);
            // g1 counts only kept lines, so comment and blank lines do not use up dictionary keys.
            int g1 = 0;
            // ひとつずつ格納
            foreach (string str in strs)
            {
                // Every line is split first, even one that is skipped below.
                string[] vstrins = str.Split('\t');

                // Lines starting with "//" are comments. Every other non-empty line must have at
                // least 8 tab-separated fields (column 0 unused, then id, A, B, target, par,
                // answer, points) or the indexing throws.
                if (str.IndexOf("//") == 0)
                {
                    continue;
                }
                // A text ending in a newline produces an empty last element, which this check
                // skips.
                if (str.Length < 1)
                {
                    continue;
                }
                Debug.Log("txtline:" + str);
                mondaikanri work1 = new mondaikanri();


                // An id that does not parse stays 0, the same value getMondai uses for "not
                // found".
                int.TryParse(vstrins[1], out work1.id);
                work1.syokiA = vstrins[2];
                work1.syokiB = vstrins[3];
                work1.syokiZ = vstrins[4];
                int.TryParse(vstrins[5], out work1.tesuu);

                // The answer field is stored as text as it stands.
                work1.kaitou = vstrins[6];

                int.TryParse(vstrins[7], out work1.point);
                
                // Keys are consecutive line numbers starting at 0 and separate from the stage id;
                // saveData and loadData depend on keys 0..maxmondai-1 all being present.
                gmondai.Add(g1, work1);
                g1++;
            }

            // maxmondai equals the number of problem lines kept, and the save and paging code both
            // depend on it.
            maxmondai = g1;

            return ;
        }
        /// <summary>
        /// Number of loaded problem lines; also the number of grades written and read.
        /// </summary>
        private int maxmondai = 0;

        /// <summary>
        /// Linear search by stage id. An unknown id returns a new object with id 0 and null
        /// strings, not null.
        /// </summary>
        public mondaikanri getMondai(int id)
        {
            // Starts as an empty object so callers never get null; its id is 0 and its strings are
            // null.
            mondaikanri kresult = new mondaikanri();
            foreach (int key1 in gmondai.Keys)
            {
                // With duplicate ids the first line found by enumeration wins.
                if (id == gmondai[key1].id)
                {
                    kresult = gmondai[key1];
                    break;
                }
            }
            return kresult;
        }

        /// <summary>
        /// Returns the dictionary key for a stage id, or -1 when the id is missing; callers that
        /// index gmondai must check for -1.
        /// </summary>
        public int get_gmondai_key(int id)
        {
            // Scans the dictionary and returns the first key whose stage id matches.
            foreach (int key1 in gmondai.Keys)
            {
                if (id == gmondai[key1].id)
                {
                    return key1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares the current boards with the target using string equality.
        /// </summary>
        public bool isClear()
        {
            bool ret = false;
            // Stage is cleared only when both boards equal the target string exactly, character
            // for character; a board that differs in any of its 25 cells, or in length, does not
            // clear.
            if ((nowZ == nowA) && (nowZ == nowB))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Writes every grade each time, not only the one that changed.
        /// </summary>
        public bool saveData()
        {
            // クリア状況をタブ区切りのStringにしてからBase64で保存する
            string svData = string.Empty;

            // The save holds one clear grade per loaded line, in file order, joined by tabs and
            // stored as Base64 of UTF-16 text; for example three stages give "0\t2\t1".
            string[] newcsv = new string[maxmondai];
            for (int loop1 = 0; loop1 < maxmondai; loop1++)
            {
                // Reads gmondai by position, so every key from 0 to maxmondai-1 has to exist.
                newcsv[loop1] = gmondai[loop1].clear.ToString();
            }
            svData = string.Join(KUGIRI1, newcsv);

            // The text is encoded as UTF-16 bytes, then Base64, and stored under "saveclear370".
            PlayerPrefs.SetString(SAVEFILE + MYPANELNUMBER, Convert.ToBase64String(Encoding.Unicode.GetBytes(svData)));

            return true;
        }

        /// <summary>
        /// Returns false when no save exists, leaving every grade at 0; otherwise it overlays
        /// grades by position and returns true.
        /// </summary>
        public bool loadData()
        {
            if (!PlayerPrefs.HasKey(SAVEFILE + MYPANELNUMBER))
            {
                return false;
            }
            // The save is matched by position, not by id, so reordering the problem file moves
            // grades to other stages.
            var ldData1 = Encoding.Unicode.GetString(Convert.FromBase64String(PlayerPrefs.GetString(SAVEFILE + MYPANELNUMBER)));


            // A save with more fields than maxmondai has its extras ignored by the loop bounds.
            string[] newcsv = ldData1.Split('\t');

            // A save shorter than maxmondai (made before stages were added) leaves the new stages uncleared.
            for (int rloop1 = 0; rloop1 < maxmondai && rloop1 < newcsv.Length; rloop1++)
            {
                int t1;
                // A field that does not parse gives grade 0.
                int.TryParse(newcsv[rloop1], out t1);
                gmondai[rloop1].clear = t1;
            }

            return true;
        }

        // ページ
        int nowPage = 0;
        /// <summary>
        /// Shows the select background and panel, then sets up buttons b1..b50 for the current page
        /// from the stage ids and their grades.
        /// </summary>
        public void viewStageSelect()
        {
            Debug.Log("nowPage:" + nowPage);
            var gui = GameObject.Find("interface");
            GameObject gui2 = gui.transform.Find("PanelSelectBG").gameObject;
            gui2.SetActive(true);

            gui2 = gui.transform.Find("PanelSelect").gameObject;
            GameObject gui3;
            // Buttons are numbered from 1, so page 0 covers stage ids 1..50.
            for (int loop1 = 1; loop1 <= 50; loop1++)
            {
                GameObject gui3z;
                Text gui3t;
                // Each page shows up to 50 buttons; on page 1, button 3 is stage id 53. Buttons
                // whose id is missing are hidden.
                int guikey = get_gmondai_key(loop1 + (50 * nowPage));
                if (guikey == -1)
                {
                    gui3 = gui2.transform.Find("b" + loop1).gameObject;
                    gui3.SetActive(false);
                    continue;
                }
                gui3 = gui2.transform.Find("b" + loop1).gameObject;
                gui3.SetActive(true);
                gui3z = gui3.transform.Find("Text").gameObject;
                gui3t = gui3z.GetComponent<Text>();
                // The button label is the stage id itself, for example "53" for button 3 on page
                // 1.
                gui3t.text = string.Empty + ((loop1 + (50 * nowPage)));

                string work1 = string.Empty;
                // 1 shows ○, 2 shows ◎, and 0 shows nothing.
                if (gmondai[guikey].clear == 1)
                {
                    work1 = "○";
                }
                else if (gmondai[guikey].clear ==2 )
                {
                    work1 = "◎";
                }

                // The mark is written to each visible button's "clear" child, and an empty string
                // is written for grade 0 so an old mark does not stay.
                gui3z = gui3.transform.Find("clear").gameObject;
                gui3t = gui3z.GetComponent<Text>();
                gui3t.text = work1;
            }

            // With 50 or fewer stages the paging buttons are hidden; they are never turned back on
            // here.
            if (maxmondai < 51)
            {
                gui3 = gui2.transform.Find("tugi").gameObject;
                gui3.SetActive(false);
                gui3 = gui2.transform.Find("mae").gameObject;
                gui3.SetActive(false);
            }

            // PanelSelect is already active from the line above that set the background; this
            // makes sure it is shown.
            gui2.SetActive(true);

            return;
        }
        /// <summary>
        /// Called with a button number 1..50; it hides both select panels, loads that stage and
        /// starts play.
        /// </summary>
        public void pushStage(int var)
        {
            var gui = GameObject.Find("interface");
            GameObject gui2 = gui.transform.Find("PanelSelectBG").gameObject;
            gui2.SetActive(false);
            gui2 = gui.transform.Find("PanelSelect").gameObject;
            gui2.SetActive(false);

            // The stage id comes from the page and the button number; it must match how
            // viewStageSelect numbers the buttons.
            now_id = (50 * nowPage) + var;
            // An id with no stage makes initGamen fall back to stage 1.
            initGamen();

            // Setting PLAY enables cursor animation, turns and the menu check on the next Update.
            gamemode = GAMEMODE.PLAY;


            return;

        }
        /// <summary>
        /// 1 pages forward; any other value pages back.
        /// </summary>
        public void pushPage(int var)
        {
            if (var == 1)
            {
                nowPage++;
                // Paging wraps around at both ends. With 120 stages there are 3 pages (0..2), so
                // going forward from page 2 returns to page 0.
                if (Mathf.CeilToInt(maxmondai / 50.0f) - 1 < nowPage)
                {
                    nowPage = 0;
                }
            }
            else
            {
                nowPage--;
                if (nowPage < 0)
                {
                    // For example, with 120 stages going back from page 0 gives page 2; with no
                    // stages loaded the result is -1.
                    nowPage = Mathf.CeilToInt(maxmondai / 50.0f) - 1;
                }
            }

            // Redraws the buttons for the new page right away.
            viewStageSelect();
            return;
        }
        /// <summary>
        /// Seconds the clear panel stays up before the result is applied.
        /// </summary>
        float clearwaittime = 3;
        /// <summary>
        /// 0 means no clear is in progress; otherwise it holds the Time.time at which the clear
        /// started.
        /// </summary>
        float clearstarttime = 0;


        /// <summary>
        /// Block column and row of the left cursor, each kept in 0..2 by pushStickL and initGamen.
        /// </summary>
        int mx1;
        int my1;
        /// <summary>
        /// Block column and row of the right cursor, with the same 0..2 range, reset to (2,2) by
        /// initGamen.
        /// </summary>
        int mx2;
        int my2;



        /// <summary>
        /// Turn state for the left and right boards: 0 idle, 7 or 9 while that turn is animating.
        /// </summary>
        int mr1;
        int mr2;

        /// <summary>
        /// Current stage id, not a dictionary key; it is raised after each clear and set by
        /// pushStage.
        /// </summary>
        int now_id;
        /// <summary>
        /// Current boards, each 25 characters long; they are replaced whole at the start of each
        /// turn.
        /// </summary>
        string nowA;
        string nowB;
        string nowZ;
        /// <summary>
        /// Par for the current stage, shown after the slash in the move label.
        /// </summary>
        int mondaitesuu;
        /// <summary>
        /// Moves made in this attempt, counted when each turn finishes on either board.
        /// </summary>
        int now_tesuu;

        decimal view_mx1;
        decimal view_my1;

        decimal view_mx2;
        decimal view_my2;

    }
}
