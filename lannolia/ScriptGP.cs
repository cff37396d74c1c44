/*
 * Keeps a point total for each index (restored from PlayerPrefs and saved back after every
 * change), shows a point menu on the "interfacesys" canvas, and drives small state machines from
 * Update according to gpmode. Callers call init for each index first, then showMenu. Button
 * presses arrive through ScriptController.gp_btn and are split into a command (hundreds) and an
 * index (last two digits). Choosing a picture loads its panel file from Resources and steps a
 * reveal that hides tiles as thresholds are passed. Choosing an ad shows a Unity Ads video whose
 * result adds points, shown briefly in the GPGet popup before gpmode_next takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;


namespace lannolia
{
	/// <summary>
	/// Record for one index: panelnumber picks both the save key and the panel file, nowscore is
	/// the current total, and viewscore is the total the reveal has already shown.
	/// </summary>
	public class gpkanri
	{
		public int panelnumber;
		public int nowscore;
		public int viewscore;
	}
		
	public class ScriptGP : MonoBehaviour {
		
		// panel file reader
		private const string PANELDIR = "panel";
		/// <summary>
		/// Prefix of the PlayerPrefs key; the panel number is appended, so panel number 7 is saved
		/// under "savepoint7".
		/// </summary>
		private const string SAVEFILE = "savepoint";

		private const string KUGIRI = "\t";
		
		private const string UICANVAS = "interfacesys";
		private const string UIMENU = "PointMenu";
		private const string UICG = "PanelCG";
		private const string UIGPGET = "PanelGPGet";
		
		/// <summary>
		/// Length of panelid and panelscore, and the divisor that splits a button number: 201 gives
		/// command 201 / 100 = 2 and index 201 % 100 = 1.
		/// </summary>
		private const int MAX_PANEL = 100;

		private const string KUGIRI1 = "\t";

		
		
		// Unityads
		private const bool unityads_test = false;
		/// <summary>
		/// Points given for each ad outcome; only a finished view adds points (50).
		/// </summary>
		private const int unityads_failed_gp = 0;
		private const int unityads_skipped_gp = 0;
		private const int unityads_finished_gp = 50;
		
	// インスタンス変数の宣言と初期化--------------------------------------------
	// GPモード
		public enum GPMODE{NONE,MENU,VIEWCG,VIEWADS,VIEWGPGET};
		
		/// <summary>
		/// Keyed by index; init adds entries, and showMenu and setActiveAds show buttons only for
		/// indices 1 to 3.
		/// </summary>
		public Dictionary<int, gpkanri> ggp = new Dictionary<int, gpkanri>();
		/// <summary>
		/// Index whose panel file is loaded; -1 until loadPanelData runs, which is how showMenu
		/// knows to load index 1 on its first open.
		/// </summary>
		private int nowPanelIdx = -1;

		private GPMODE gpmode = GPMODE.NONE;
		/// <summary>
		/// Mode that runGPGet switches to when the popup ends; addScore sets it.
		/// </summary>
		private GPMODE gpmode_next = GPMODE.NONE;
		/// <summary>
		/// Set to "exitmenu" by the exit button; isEnd hands it out once and clears it.
		/// </summary>
		private string isend_ret = null;
		
		private int saveframerate;
		
		/// <summary>
		/// Countdown in seconds that must run out in MENU mode before a pending press is read.
		/// hideMenu sets it to 1.0 and each handled press to 0.2, so presses made just after are
		/// held until then.
		/// </summary>
		private float gTimer = 0.33f;
		
		private bool activeads = false;
		
		// Cutin
		private int panelnowscore = 0;
		/// <summary>
		/// The reveal steps paneloldscore up toward panelnowscore; viewPanelData moves
		/// paneloldscore forward with each step.
		/// </summary>
		private int paneloldscore = 0;
		private float panelwaittime;
		private float panelstarttime;
		private string panelback;
		private string panelcg;
		private string panelfront;
		/// <summary>
		/// Slot j of the picture belongs to threshold entry panelid[j], and entry i unlocks at
		/// panelscore[i]. A slot hides once the shown score reaches its entry's threshold.
		/// </summary>
		private int[] panelid;
		private int[] panelscore;
		
		private enum CUTIN_PHASE{NONE,LOADOK,UPDATE,END};
		/// <summary>
		/// Runs LOADOK, then UPDATE, then END; Update turns END back into LOADOK after the reveal.
		/// </summary>
		private CUTIN_PHASE nowCutinPhase = CUTIN_PHASE.LOADOK;
		
		
		// GPGet
		private float gpgetwaittime;
		private float gpgetstarttime;
		
		// public void init(int idx, int panelnumber)
		// G.Pの管理を初期化する
		public void init(int idx, int panelnumber)
		{
			// 初期化済みならそのまま
			if(ggp.ContainsKey(idx))return;
			
			// 初期化する
			gpkanri gpk = new gpkanri();
			// An index that is already present returns early, so a repeated init keeps its score
			// and panel number.
			ggp.Add(idx, gpk);
			
			// パネル番号をセットする
			ggp[idx].panelnumber = panelnumber;
			// With no save, nowscore and viewscore stay 0.
			if(!loadData(idx))
			{
				// ここではセーブデータがあってもなくても構わない
			}
		}
		
		// public void showMenu()
		// G.P　メニュウ画面を FPS 15で開く
		public void showMenu()
		{
			// Kept so hideMenu can restore it; a call while the menu is open keeps the rate saved
			// when it opened.
			if(gpmode == GPMODE.NONE)
				saveframerate = Application.targetFrameRate;
			// The menu runs at 15 frames per second until hideMenu restores the saved rate.
			Application.targetFrameRate = 15;
			
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			GameObject panelmenu;
			
			panelmenu = canvas.transform.Find(UIMENU).gameObject;
			
			panelmenu.SetActive(true);
			// Each of indices 1 to 3 shows its button with a localized label and its current
			// score; an absent index hides both its button and its score box.
			if(ggp.ContainsKey(1))
			{
				// cg1 menu node
				GameObject btn = panelmenu.transform.Find("btn_cg_1").gameObject;
				GameObject subObj = btn.transform.Find("Text").gameObject;
				Text subTex = subObj.GetComponent<Text>();
				subTex.text = ScriptLocalize.getWord("Illust`1");
				btn.SetActive(true);
				
				panel = panelmenu.transform.Find("point_cg_1").gameObject;
				panel.SetActive(true);
				subObj = panel.transform.Find("Text").gameObject;
				subTex = subObj.GetComponent<Text>();
				subTex.text = ggp[1].nowscore.ToString();
			}
			else
			{
				panel = panelmenu.transform.Find("btn_cg_1").gameObject;
				panel.SetActive(false);
				panel = panelmenu.transform.Find("point_cg_1").gameObject;
				panel.SetActive(false);
			}
			if(ggp.ContainsKey(2))
			{
				// cg2 menu node
				GameObject btn = panelmenu.transform.Find("btn_cg_2").gameObject;
				GameObject subObj = btn.transform.Find("Text").gameObject;
				Text subTex = subObj.GetComponent<Text>();
				subTex.text = ScriptLocalize.getWord("Illust`2");
				btn.SetActive(true);
				
				panel = panelmenu.transform.Find("point_cg_2").gameObject;
				panel.SetActive(true);
				subObj = panel.transform.Find("Text").gameObject;
				subTex = subObj.GetComponent<Text>();
				subTex.text = ggp[2].nowscore.ToString();
			}
			else
			{
				panel = panelmenu.transform.Find("btn_cg_2").gameObject;
				panel.SetActive(false);
				panel = panelmenu.transform.Find("point_cg_2").gameObject;
				panel.SetActive(false);
			}
			if(ggp.ContainsKey(3))
			{
				// cg3 menu node
				GameObject btn = panelmenu.transform.Find("btn_cg_3").gameObject;
				GameObject subObj = btn.transform.Find("Text").gameObject;
				Text subTex = subObj.GetComponent<Text>();
				subTex.text = ScriptLocalize.getWord("Illust`3");
				btn.SetActive(true);
				
				panel = panelmenu.transform.Find("point_cg_3").gameObject;
				panel.SetActive(true);
				subObj = panel.transform.Find("Text").gameObject;
				subTex = subObj.GetComponent<Text>();
				subTex.text = ggp[3].nowscore.ToString();
			}
			else
			{
				panel = panelmenu.transform.Find("btn_cg_3").gameObject;
				panel.SetActive(false);
				panel = panelmenu.transform.Find("point_cg_3").gameObject;
				panel.SetActive(false);
			}
			// exit menu node
			GameObject btnexit = panelmenu.transform.Find("btn_exit").gameObject;
			GameObject btnexitsub = btnexit.transform.Find("Text").gameObject;
			Text btnexittext = btnexitsub.GetComponent<Text>();
			btnexittext.text = ScriptLocalize.getWord("Game resumed");

			// Ad buttons are hidden each time the menu opens; Update in MENU mode shows them again
			// once an ad is ready.
			setActiveAds(false);
			
			// Runs on the first open only, and reads ggp[1], so index 1 must have been initialised
			// by then.
			if(nowPanelIdx < 0)
				loadPanelData(1);

			gpmode = GPMODE.MENU;
		}
		
		// public void hideMenu()
		// G.P　メニュウ画面を閉じる
		public void hideMenu()
		{
			// Restores the rate showMenu saved before switching to 15.
			Application.targetFrameRate = saveframerate;
			
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject menu = canvas.transform.Find(UIMENU).gameObject;
			menu.SetActive(false);
			
			gTimer = 1.0f;
			gpmode = GPMODE.NONE; 
		}
		
		// public void addScore(int idx, int addscore)
		// G.Pを加算する
		public void addScore(int idx, int addscore, bool viescore = false, bool viewcg = false)
		{
			// An unknown index is ignored and opens no menu.
			if(!ggp.ContainsKey(idx))return;
			
			// Opens the menu and sets MENU mode before the score changes; the branches below may
			// replace that mode. For example, 30 plus 50 records paneloldscore 30 and
			// panelnowscore 80, and the new total is saved at once.
			showMenu();
			paneloldscore = ggp[idx].nowscore;
			ggp[idx].nowscore += addscore;
			panelnowscore = ggp[idx].nowscore;
			saveData(idx);
			
			// With viescore the popup shows for 3 seconds, then goes to the reveal or back to the
			// menu. Without it, viewcg starts the reveal at once. With neither flag the mode stays
			// MENU.
			if(viescore)
			{
				if(viewcg)
				{
					// CG表示に飛ぶ
					gpmode_next = GPMODE.VIEWCG;
				}
				else
				{
					gpmode_next = GPMODE.MENU;
				}
					
				showGPGet(addscore, 3.0f);
			}
			else if(viewcg)
			{
				gpmode = GPMODE.VIEWCG;
			}
		}
		
		// public void setActiveAds()
		// Adsを利用していもいいかどうか
		public void setActiveAds(bool var)
		{
			// True shows the ad button only for the indices that exist, labelled with the
			// finished-view points. False hides all three buttons whatever exists.
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panelmenu = canvas.transform.Find(UIMENU).gameObject;
			if(var)
			{
				if(ggp.ContainsKey(1))
				{
					GameObject btn = panelmenu.transform.Find("btn_ads_1").gameObject;
					GameObject subObj = btn.transform.Find("Text").gameObject;
					Text subTex = subObj.GetComponent<Text>();
					subTex.text = ScriptLocalize.getWord("Watch unityads`\n+" + unityads_finished_gp + "`point");
					btn.SetActive(true);
				}
				if(ggp.ContainsKey(2))
				{
					GameObject btn = panelmenu.transform.Find("btn_ads_2").gameObject;
					GameObject subObj = btn.transform.Find("Text").gameObject;
					Text subTex = subObj.GetComponent<Text>();
					subTex.text = ScriptLocalize.getWord("Watch unityads`\n+" + unityads_finished_gp + "`point");
					btn.SetActive(true);
				}
				if(ggp.ContainsKey(3))
				{
					GameObject btn = panelmenu.transform.Find("btn_ads_3").gameObject;
					GameObject subObj = btn.transform.Find("Text").gameObject;
					Text subTex = subObj.GetComponent<Text>();
					subTex.text = ScriptLocalize.getWord("Watch unityads`\n+" + unityads_finished_gp + "`point");
					btn.SetActive(true);
				}
				
				activeads = true;
			}
			else
			{
				panelmenu.transform.Find("btn_ads_1").gameObject.SetActive(false);
				panelmenu.transform.Find("btn_ads_2").gameObject.SetActive(false);
				panelmenu.transform.Find("btn_ads_3").gameObject.SetActive(false);
				activeads = false;
			}			
			return;
		}
		
		public bool getActiveAds()
		{
			return activeads;
		}
		
		// public void isEnd()
		// G.P　メニュウ画面を閉じたかどうか
		public string isEnd()
		{
			// Returns a pending value once and null on every later call until another is set.
			if(isend_ret == null) return null;
			
			string ret = isend_ret;
			isend_ret = null;
			return ret;
		}
		
		
		// save and load for G.P
		public bool saveData(int idx)
		{
			// Only nowscore is stored, as UTF-16 bytes in Base64 text under the panel-number key;
			// idx must already be in ggp.
			string SaveText;
			
			SaveText = string.Join(KUGIRI, new string[] {
				ggp[idx].nowscore.ToString()
			});
					
			PlayerPrefs.SetString(SAVEFILE + ggp[idx].panelnumber, System.Convert.ToBase64String(Encoding.Unicode.GetBytes(SaveText)));
			
			return true;
		}

		public bool loadData(int idx)
		{
			// Returns false when no save exists. Otherwise it reads the first tab field; text that
			// fails to parse gives 0. Both nowscore and viewscore get the value, so loaded points
			// are never replayed as a reveal.
			if(!PlayerPrefs.HasKey(SAVEFILE+ggp[idx].panelnumber))return false;
			
			string LoadText = Encoding.Unicode.GetString(Convert.FromBase64String(PlayerPrefs.GetString(SAVEFILE+ggp[idx].panelnumber)));
			string[] splitText = LoadText.Split(KUGIRI[0]);
			
			int s;
			int.TryParse(splitText[0], out s);
			
			ggp[idx].nowscore = s;
			ggp[idx].viewscore = s;
			
			return true;
		}
		
		
	// シーンスクリプトルーチン-----------------------------------------------
		// スプライトの初期化
		void Start () {
	
		}
		
		
		// ゲームプログラムのパターン選択
		void Update () {
			// The first block acts on the current mode. The second block handles buttons only if
			// the mode is MENU after that, so a reveal that ends can take input in the same frame.
			if(gpmode == GPMODE.MENU)
			{
				// adsv出来るか確認
				if(!getActiveAds() && unityads_isReady())
					setActiveAds(true);
			}
			else if(gpmode == GPMODE.VIEWCG)
			{
				
				// パネルのカットインを動かす
				if(nowCutinPhase == CUTIN_PHASE.LOADOK)
				{
					// Restarts the reveal from viewscore to nowscore; runCutin then shows the
					// starting state and moves to UPDATE.
					runPanel(ggp[nowPanelIdx].viewscore, ggp[nowPanelIdx].nowscore, 0.5f);
					runCutin();
				}
				else if(nowCutinPhase == CUTIN_PHASE.END)
				{
					// viewscore catches up so the same points are not revealed again. hideMenu
					// then showMenu rebuild the menu with the new score text and save the frame
					// rate afresh.
					ggp[nowPanelIdx].viewscore = ggp[nowPanelIdx].nowscore;
					nowCutinPhase = CUTIN_PHASE.LOADOK;
					hideMenu();
					showMenu();
					gpmode = GPMODE.MENU;
				}
				else
				{
					runCutin();
				}
			}
			else if(gpmode == GPMODE.VIEWADS)
			{
				// ADSを見て得点を得る
				int res = unityads_getRes();
				// unityads_show sets -1 before the ad plays, and the callback replaces it with the
				// ShowResult value.
				if(res < 0)
				{
					//待機中
				}
				else
				{
					// Even 0 points go through addScore, so a failed or skipped ad still shows the
					// popup and then the reveal.
					int gp = 0;
					if(res == (int)ShowResult.Failed) gp = unityads_failed_gp;
					else if(res == (int)ShowResult.Skipped) gp = unityads_skipped_gp;
					else if(res == (int)ShowResult.Finished) gp = unityads_finished_gp;
					addScore(nowPanelIdx, gp, true, true);
				}
			}
			else if(gpmode == GPMODE.VIEWGPGET)
			{
				runGPGet();
			}
			
			
			if(gpmode == GPMODE.MENU)
			{
				gTimer -= Time.deltaTime;
				if(gTimer < 0.0f)
				{
					// Nonnegative means a press is pending; it is reset to -1 so each press is
					// handled once.
					if(0 <= ScriptController.gp_btn)
					{
						int btnnum = ScriptController.gp_btn;
						ScriptController.gp_btn = -1;
						
						// 百の位が命令
						int choice = btnnum / MAX_PANEL;
						
						// 下二桁が番号
						int idx = btnnum % MAX_PANEL;
						
						// Button 0 is exit; it takes the whole number, not the split parts.
						if(btnnum == 0)
						{
							isend_ret = "exitmenu";
							hideMenu();
						}
						else if(choice == 1)
						{
							// cg
							if(nowPanelIdx != idx)
								loadPanelData(idx);
							// The phase is normally LOADOK here. On the next frame, Update's
							// VIEWCG branch calls runPanel again with viewscore then nowscore, so
							// the reveal runs upward from viewscore. If the phase is not LOADOK,
							// the mode stays MENU.
							if(nowCutinPhase == CUTIN_PHASE.LOADOK)
							{
								gpmode = GPMODE.VIEWCG;
								runPanel(ggp[idx].nowscore, ggp[idx].viewscore, 0.5f);
							}
						}
						else if(choice == 2)
						{
							// ads
							if(nowPanelIdx != idx)
								loadPanelData(idx);
							gpmode = GPMODE.VIEWADS;
							// When no ad is ready, unityads_show reports Failed at once, so
							// VIEWADS gives 0 points on the next frame.
							unityads_show(true);
						}
						gTimer = 0.2f;
					}
				}
			}
		}
		
		
		// panel script runner
		
			
		// ファイルからポイントをロードする
		public void loadPanelData(int idx)
		{
			// Resets the reveal data and reads the text asset "panel" plus the panel number from
			// Resources.
			string resname;
			string[] kArray;
			TextAsset txt = null;
			
			string tex;
			string[] sp;
			
			string cmd = string.Empty;
			
			int num, val;
			int panelidcount = 0;
			
			paneloldscore = 0;
			panelcg = null;
			panelfront = null;
			panelid = new int[MAX_PANEL];
			panelscore = new int[MAX_PANEL];
	
			resname = PANELDIR + ggp[idx].panelnumber;
			
			try
			{
				txt = (TextAsset)Resources.Load(resname, typeof(TextAsset)); 
			}
			catch
			{
				;
			}
			// Set before parsing, so the index counts as loaded from here on.
			nowPanelIdx = idx;
			
			// Lines are tab separated. Empty lines and lines starting with "//" are skipped.
			// "marker<TAB>name" switches the section to cg, panelid, score or ads.
			kArray = txt.text.Split(new char[] { '\n' });
				
			// カットインデータを作成する
			foreach(var k in kArray)
			{
				tex = k;
				
				// Lines starting with "//" or empty are skipped.
				if(tex.IndexOf("//")==0 || tex.Length == 0)continue;
				
				sp = tex.Split(KUGIRI1.ToCharArray());
				
				if(sp[0] == "marker")
				{
					// マーカータブ
					cmd = sp[1];
					continue;
				}
				
				// In "cg", column 1 is "cg" or "front" and column 3 the name. Each "panelid" line
				// appends ten numbers from columns 1 to 10, so a second line fills slots 10 to 19.
				// "score" puts the threshold in column 2 at the entry in column 1. "ads" stores
				// the game id in column 2.
				if(cmd == "cg"){
					if(sp[1] == "cg")
					{
						panelcg = sp[3];
					}else
					if(sp[1] == "front")
					{
						panelfront = sp[3];
					}
				}
				else if(cmd == "panelid")
				{
					for(int i=0; i<10; i++)
					{
						int.TryParse(sp[i+1], out num);
						panelid[panelidcount++] = num;
					}
				}
				else if(cmd == "score")
				{
					int.TryParse(sp[1], out num);
					int.TryParse(sp[2], out val);
					panelscore[num] = val;
				}
				else if(cmd == "ads")
				{
					if(sp[1] == "unityads_android")
					{
						unityads_gameid = sp[2];
					}
				}
				nowCutinPhase = CUTIN_PHASE.LOADOK;
			}
			
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			
			panel = canvas.transform.Find(UICG).gameObject;
			// ここまではアクティブじゃないと変数を取れない
			panel.SetActive(true);
			// initCG receives the cg and front names joined by a tab.
			panel.SendMessage("initCG", panelcg+"\t"+panelfront);
			panel.SetActive(false);
		}
		
		/////////////////////////////////////////////////////////////////
		//	cutin 類                                                   //
		/////////////////////////////////////////////////////////////////
		// カットインアクションを作る
		public void runPanel(int score_a, int score_b, float wait)
		{
			// panelstarttime is wait seconds ahead, and UPDATE steps once another wait has passed.
			// With wait 0.5 the first step comes after 1 second, and later steps every 0.5
			// seconds.
			paneloldscore = score_a;
			panelnowscore = score_b;
			panelwaittime = wait;				// カットイン時間
			
			panelstarttime = Time.time + panelwaittime;
			
			nowCutinPhase = CUTIN_PHASE.LOADOK;
			return;
		}
		
		// カットインアクションを作る
		public void runPanel(int score_b, float wait)
		{
			// Keeps the current paneloldscore as the start.
			runPanel(paneloldscore, score_b, wait);
		}		
		
		// ADVカットインを隠す
		public void hidePanel()
		{
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			
			panel = canvas.transform.Find(UICG).gameObject;
			panel.SetActive(false);
		}
		
		//カットイン制御
		private void runCutin()
		{
			
			//カットイン開始
			if(nowCutinPhase == CUTIN_PHASE.LOADOK)
			{
				// １個目のスコア表示
				viewPanelData(paneloldscore);
				
				// カットイン開始
				nowCutinPhase = CUTIN_PHASE.UPDATE;
			}
			//カットイン仕草
			else if(nowCutinPhase == CUTIN_PHASE.UPDATE)
			{
				// Each step jumps to the first score below panelnowscore where fewer entries stay
				// locked, or to panelnowscore itself. With thresholds 40 and 100, going from 30 to
				// 120 stops at 40, then 100, then 120.
				float utimer = Time.time - panelstarttime;
				// waittime が経過したら次へ
				if(panelwaittime <= utimer)
				{
					// パネルの点数合わせ
					if(paneloldscore < panelnowscore)
					{
						// 現在のスコアで未解除のパネル数
						int oldlocked = countPanelData(paneloldscore);
						
						// 次のパネル候補を探す
						int p = paneloldscore + 1;
						for(; p < panelnowscore; p++)
						{
							if(countPanelData(p) < oldlocked)break;
						}
						
						viewPanelData(p);
						
						panelstarttime = Time.time;
					}
					else
					{
						// カットインパネルを隠す
						hidePanel();

						// カットイン終了
						nowCutinPhase = CUTIN_PHASE.END;
					}
				}
			}
		}
		
		
		// スコアに応じてパネルを開く
		private void viewPanelData(int score)
		{
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			panel = canvas.transform.Find(UICG).gameObject;
			
			panel.SetActive(true);
			
			// When going below the shown score, the picture is rebuilt first, so tiles that were
			// hidden reappear before hiding restarts.
			if(score < paneloldscore)
			{
				panel.SendMessage("initCG", panelcg+"\t"+panelfront);
			}
			
			// IDのセットを消す
			for(int i=0; i<panelscore.Length; i++)
			{
				// Hides every slot whose entry threshold is at or under score.
				if(panelscore[i] <= score)
				{
					for(int j=0; j<MAX_PANEL; j++)
					{
						if(i == panelid[j])
						{
							panel.SendMessage("hideCGpanel", j);
						}
					}
				}
			}
			
			paneloldscore = score;
		}
		
		/// <summary>
		/// Counts entries whose threshold is above score; entries left at 0 never count for a score
		/// of 0 or more.
		/// </summary>
		private int countPanelData(int score)
		{
			int sum = 0;
			
			for(int i=0; i<panelscore.Length; i++)
			{
				if(score < panelscore[i])
				{
					sum++;
				}
			}
			return sum;
		}
		
		
		
		/////////////////////////////////////////////////////////////////
		//	GPGet類                                                   //
		/////////////////////////////////////////////////////////////////
		// G.Pの加算メニュウを現在の画面上に処理を止めて表示する
		public void showGPGet(int getscore, float wait)
		{
			string pt;
			int score = getscore;
			
			if(0 < score)
				pt = "+ ";
			else if(score < 0)
				pt = "- ";
			else
				pt = string.Empty;
				
			// Puts one digit per place with spaces between: 50 gives "+ 5 0", 123 gives "+ 1 2 3",
			// and 0 gives "0".
			if(99 < score)
			{
				int o = score/100;
				pt += o.ToString()+" ";
				score -= o*100;
			}
			
			if(9 < score)
			{
				int o = score/10;
				pt += o.ToString()+" ";
				score -= o*10;
			}
			
			int i = score%10;
			pt += i.ToString();
			
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			
			// GPGetオブジェクトをオンにして子供に有効を伝える
			panel = canvas.transform.Find(UIGPGET).gameObject;
			panel.SetActive(true);
			panel.SendMessage("initGPGet", pt);

			gpgetwaittime = wait;
			gpgetstarttime = Time.time;
			gpmode = GPMODE.VIEWGPGET;
			
			return;
		}
		
		//GPGET制御
		private void runGPGet()
		{
			float timer = Time.time - gpgetstarttime;
			
			// waittime が経過したら終了
			if(gpgetwaittime <= timer)
			{
				// GPGET終了
				hideGPGet();
				// Pending mode set by addScore; until it is set it is NONE.
				gpmode = gpmode_next;
			}
		}
		
		// GPGETを隠す
		public void hideGPGet()
		{
			GameObject canvas = GameObject.Find(UICANVAS);
			GameObject panel;
			
			panel = canvas.transform.Find(UIGPGET).gameObject;
			panel.SetActive(false);
		}
		
		/////////////////////////////////////////////////////////////////
		//	Ads類                                                      //
		/////////////////////////////////////////////////////////////////
		private string unityads_gameid;
		
		/// <summary>
		/// Time of the last init, used for the retry delay.
		/// </summary>
		private float unityads_inittime;
		private int unityads_initretry = 0;
		
		// 表示結果
		private int unityads_showresult = 0;
		private float unityads_showtime = 0.0f;
		
		public void unityads_init()
		{
			// Advertisementクラスの初期化
			// 第一引数にGameIDを渡す 
			// 第二引数はテストモード（ここでは使わない）
			Advertisement.Initialize(unityads_gameid, false);
			unityads_inittime = Time.time;
			
			// Retry count is capped at 5, so the delay tops out at 300 seconds.
			unityads_initretry++;
			if(5 < unityads_initretry)
				unityads_initretry = 5;
		}
		
		public bool unityads_isReady()
		{
			// Update calls this every frame in MENU mode. When no ad is ready, init runs at once
			// after a success or at start, and otherwise only after count × 60 seconds: 60, 120
			// and so on up to 300.
			if(Advertisement.isReady())
			{
				unityads_initretry = 0;
				return true;
			}
			
			// リトライ間隔 60秒 × リトライ回数（最大5回）
			if(unityads_initretry == 0)
			{
				unityads_init();
			}
			else if((unityads_initretry * 60.0f) < (Time.time - unityads_inittime))
			{
				unityads_init();
			}
			
			return false;
		}
		
		// (ADS) 広告を表示する-------------------------------------
		public void unityads_show(bool flagpause = true)
		{
			// Show with a null placement; the result arrives later through unityads_result.
			if(unityads_isReady())
			{
				var options = new ShowOptions
				{
					pause = flagpause,
					// コールバックハンドラの作成
					resultCallback = unityads_result
				};
				
				// 広告の表示
				unityads_showresult = -1;
				unityads_showtime = Time.time;
				Advertisement.Show(null, options);
			}
			else
			{
				unityads_result(ShowResult.Failed);
			}
		}
		
		// 広告の結果を取得
		// ハンドラと結果の取得関数
		private void unityads_result(ShowResult res)
		{
			unityads_showresult = (int)res;
		}
		
		public int unityads_getRes()
		{
			return unityads_showresult;
		}
		
		public float unityads_getShowTime()
		{
			return unityads_showtime;
		}
	}
}
