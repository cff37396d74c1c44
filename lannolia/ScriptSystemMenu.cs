/*
 * Runs an in-game system menu from a tab-separated text resource. Awake parses that resource into
 * button labels and menu layouts, and showMenu opens the UI panel at the "top" menu. Update then
 * polls ScriptController.sys_btn and moves through the menus. Picking an end entry stores a result
 * string, restores the frame rate and hides the panel, and the caller reads that result once
 * through isEnd. Language entries switch the localization and redraw the current menu.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace lannolia{
	public class ScriptSystemMenu : MonoBehaviour {
		private GameObject me;
		private Camera mecamera;
		private Camera nowcamera;

		//シナリオ表示
		private ScriptCGLayer scriptcglayer;
		const string DEFAULT_SCENARIO = "system/systemmenu";
		
		private int saveframerate;
		
		/// <summary>
		/// Maps a button key to the word that ScriptLocalize.getWord turns into its label. It is
		/// filled from rows in the "bottom" section, using column 1 as the key and column 2 as the
		/// word.
		/// </summary>
		Hashtable sinabot;
		/// <summary>
		/// Maps a menu name to its eight slot keys joined by tabs. Each key is either another menu
		/// name or an action name that setMenuMode handles.
		/// </summary>
		Hashtable sinamenu;
		enum MENU{
			HAIKEI    =0,
			TITLE     =1,
			BOTTOM1   =2,
			BOTTOM2   =3,
			BOTTOM3   =4,
			BOTTOM4   =5,
			BOTTOM5   =6,
			BOTTOM6   =7,
			BOTTOM7   =8,
			BOTTOM8   =9
		};

		const string KUGIRI = "\t";
		const string STARTMENU = "top";
		/// <summary>
		/// Every menu row must supply exactly this many slots, in columns 2 through 9.
		/// </summary>
		const int MAXBOTTON = 8;

		const int STARTLAYER = 72;
		const int STARTMSGW = 10;	//表示文字数
		const int MENUCOLPAL = 0;
		const int MENUDECO = 0;

		const string UICANVAS = "interfacesys";
		const string UIMENU = "PanelSys";

		//ボタン制御
		bool[] btnOn;
		int btncur;
		int[] btnx1;
		int[] btny1;
		int[] btnx2;
		int[] btny2;

		String isend_ret;
		
		/// <summary>
		/// Works as a debounce. A press is handled only after this drops below zero. showMenu and
		/// hideMenu reset it to 1.0, and each handled press resets it to 0.2.
		/// </summary>
		float gTimer = 0.33f; // Countdown timer.
		
		string menumode = String.Empty;

		void Awake (){
			readScenario(DEFAULT_SCENARIO);
		}

		void Update (){
			if(sysmenu==true){
				gTimer -= Time.deltaTime;
				// A value of -1 means no press is pending. The value is cleared before it is
				// handled, so one press causes one transition. For example, fno 2 picks the third
				// slot key of the current menu.
				if(gTimer < 0  && -1 < ScriptController.sys_btn) {
					int fno = ScriptController.sys_btn;
					ScriptController.sys_btn = -1;

					string sinar = (string)sinamenu[menumode];
					Debug.Log(sinar);
					string[] ws = sinar.Split(KUGIRI[0]);
					string mode = ws[fno];
					Debug.Log(mode);
					setMenuMode(mode);
					gTimer = 0.2f;
				}
			}
		}

		public void setActive(bool var){
			me.gameObject.SetActive (var);
		}
		public bool getActive(){
			return me.gameObject.activeSelf;
		}

		/// <summary>
		/// Is the end.
		/// </summary>
		/// <returns>The end.</returns>
		public String isEnd(){
			// The result is consumed on read, so later calls return null until another action
			// finishes.
			if(isend_ret==null){
				return null;
			}
			string r = isend_ret;
			isend_ret = null;
			return r;
		}
		
		bool sysmenu = false;
		
		/// <summary>
		/// Shows the menu.
		/// </summary>
		public void showMenu(){
			// The menu runs at 10 fps while it is open, and hideMenu restores the saved rate.
			saveframerate = Application.targetFrameRate;
			Application.targetFrameRate = 10;
			
			//ヒエラルキーから
			GameObject oya_obj=GameObject.Find(UICANVAS);
			Debug.Log ("oya_obj=" + oya_obj);
			// GameObject.Find only finds active objects, so the panel, which may be inactive, is
			// reached through the parent's transform.Find.
			GameObject systemObject = oya_obj.transform.Find (UIMENU).gameObject;
			systemObject.SetActive(true);
			systemObject.SendMessage("initSysMenu");
			setMenuMode (STARTMENU);
			sysmenu = true;
			gTimer = 1.0f;
		}

		/// <summary>
		/// Hides the menu.
		/// </summary>
		public void hideMenu(){
			Application.targetFrameRate = saveframerate;
			
			sysmenu = false;

			//ヒエラルキーから
			GameObject oya_obj=GameObject.Find(UICANVAS);
			GameObject systemObject = oya_obj.transform.Find (UIMENU).gameObject;
			systemObject.SetActive(false);
			
			gTimer = 1.0f;
		}

		/// <summary>
		/// Sets the menu mode.
		/// </summary>
		/// <param name="mode">Mode.</param>
		void setMenuMode(String mode){
			// A known menu name redraws the buttons. A terminal action stores the result and hides
			// the menu. A language entry, or any other unknown non-empty name, redraws the current
			// menu unchanged. An empty string does nothing.
			if(sinamenu[mode]!=null){
				menumode = mode;
				string sinar = (string)sinamenu[mode];
				string[] ws = sinar.Split(KUGIRI[0]);
				//すでにあるシナリオを書き換えてメニュー言語を再取得
				GameObject systemObject = GameObject.Find(UIMENU);
				systemObject.SendMessage("initSysMenu");
				for(var i=0; i<MAXBOTTON; i++){
					// A slot whose key has at most one character stays blank, and so does a key
					// with no "bottom" entry. A button is sent as "index\tlabel", for example
					// "0\tSave".
					if(1<ws[i].Length){
						string w = (string)sinabot[ws[i]];
						if(w != null){
							w = ScriptLocalize.getWord (w);
							systemObject.SendMessage("addSysBtn", i.ToString() + KUGIRI + w);
						}
					}
				}
			}else if(mode == "exitmenu"){
				isend_ret = "exitmenu";
				hideMenu();
			}else if(mode == "save1"){
				isend_ret = "save1";
				hideMenu();
			}else if(mode == "save2"){
				isend_ret = "save2";
				hideMenu();
			}else if(mode == "save3"){
				isend_ret = "save3";
				hideMenu();
			}else if(mode == "save4"){
				isend_ret = "save4";
				hideMenu();
			}else if(mode == "save5"){
				isend_ret = "save5";
				hideMenu();
			}else if(mode == "load1"){
				isend_ret = "load1";
				hideMenu();
			}else if(mode == "load2"){
				isend_ret = "load2";
				hideMenu();
			}else if(mode == "load3"){
				isend_ret = "load3";
				hideMenu();
			}else if(mode == "load4"){
				isend_ret = "load4";
				hideMenu();
			}else if(mode == "load5"){
				isend_ret = "load5";
				hideMenu();
			}else if(mode == "initdata"){
				// Erases every PlayerPrefs entry before reporting the result.
				PlayerPrefs.DeleteAll();
				isend_ret = "initdata";
				hideMenu();
			}else if(mode == "medium"){
				// The size indices are 0 for medium, 1 for large and 2 for extralarge.
				setBotSize(0);
				isend_ret = "medium";
				hideMenu();
			}else if(mode == "large"){
				setBotSize(1);
				isend_ret = "large";
				hideMenu();
			}else if(mode == "extralarge"){
				setBotSize(2);
				isend_ret = "extralarge";
				hideMenu();
			}else if(mode == "guildpoint"){
				isend_ret = "guildpoint";
				hideMenu();
			}else if(mode == "backtitle"){
				isend_ret = "backtitle";
				hideMenu();
			}else if(mode == "auto"){
				// Falls back to the language that the device reports.
				ScriptLocalize.setLang(ScriptLocalize.getDevLang());
				setMenuMode(menumode);
			}else if(mode == "english"){
				ScriptLocalize.setLang(SystemLanguage.English);
				setMenuMode(menumode);
			}else if(mode == "japanese"){
				ScriptLocalize.setLang(SystemLanguage.Japanese);
				setMenuMode(menumode);
			}else if(mode == "chinese"){
				ScriptLocalize.setLang(SystemLanguage.Chinese);
				setMenuMode(menumode);
			}else if(mode == "korean") {
				ScriptLocalize.setLang(SystemLanguage.Korean);
				setMenuMode(menumode);
			}else if(mode == "french") {
				ScriptLocalize.setLang(SystemLanguage.French);
				setMenuMode(menumode);
			}else if(mode == "german") {
				ScriptLocalize.setLang(SystemLanguage.German);
				setMenuMode(menumode);
			}else if(mode == "spanish") {
				ScriptLocalize.setLang(SystemLanguage.Spanish);
				setMenuMode(menumode);
			}else if(mode == "italian") {
				ScriptLocalize.setLang(SystemLanguage.Italian);
				setMenuMode(menumode);
			}else if(mode == "dutch") {
				ScriptLocalize.setLang(SystemLanguage.Dutch);
				setMenuMode(menumode);
			}else if(mode == "swedish") {
				ScriptLocalize.setLang(SystemLanguage.Swedish);
				setMenuMode(menumode);
			}else if(mode == "portuguese") {
				ScriptLocalize.setLang(SystemLanguage.Portuguese);
				setMenuMode(menumode);
			}else if(mode == "polish") {
				ScriptLocalize.setLang(SystemLanguage.Polish);
				setMenuMode(menumode);
			}else if(mode == "russian") {
				ScriptLocalize.setLang(SystemLanguage.Russian);
				setMenuMode(menumode);
			}else if(mode == "suomi") {
				ScriptLocalize.setLang(SystemLanguage.Finnish);
				setMenuMode(menumode);
			}else if(mode == "norwegian") {
				ScriptLocalize.setLang(SystemLanguage.Norwegian);
				setMenuMode(menumode);
			}else if(mode == "danish") {
				ScriptLocalize.setLang(SystemLanguage.Danish);
				setMenuMode(menumode);
			}else if(mode == "romanian") {
				ScriptLocalize.setLang(SystemLanguage.Romanian);
				setMenuMode(menumode);
			}else if(mode == ""){
				//何もしない
			}else{
				//前のメニューモードを継続
				setMenuMode(menumode);
			}
		}

		void readScenario(String filename){
			//シナリオファイルを読み込みセット
			TextAsset csvFile = null;
			try {
				csvFile = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
			} catch {
			}
			string[] ss = csvFile.text.Split ('\n');

			sinabot = new Hashtable();
			sinamenu = new Hashtable();

			String sinar = String.Empty;
			foreach(string sin in ss) {
				string sina = sin;
				//読み飛ばし系
				if(sina.IndexOf("//") == 0){
					continue;
				}
				//シナリオを種類ごとに分ける
				string[] ws = sina.Split(KUGIRI[0]);
				if(ws.Length<2){
					continue;
				}
				// A "marker\tname" row starts a section, and the rows after it belong to that
				// section until the next marker. Rows before the first marker, or in other
				// sections, are ignored.
				if(ws[0]=="marker"){
					sinar = ws[1];
				}else if(sinar=="bottom"){
					// Hashtable.Add throws an ArgumentException if a key is added twice.
					sinabot.Add(ws[1],ws[2]);
				}else if(sinar=="menu"){
					// For example, the row "menu\ttop\tA\tB\t\t\t\t\t\t" stores key "top" with the
					// value "A\tB\t\t\t\t\t\t", which has eight fields. A shorter row throws an
					// IndexOutOfRangeException.
					string[] wss = new string[MAXBOTTON];
					for(int fno=0; fno<MAXBOTTON; fno++){
						wss[fno] = ws[2 + fno];
					}
					sina = String.Join(KUGIRI,wss);
					sinamenu.Add(ws[1],sina);
				}
			}
		}

		/// <summary>
		/// フォントサイズを中断大と切り替える
		/// </summary>
		/// <param name="botsize">Button size.</param>
		public void setBotSize(int botsize){
			GameObject oya_obj=GameObject.Find(UICANVAS);

			// Only direct children of the canvas whose names start with one of the five prefixes
			// receive the size.
			foreach(Transform go in oya_obj.transform) {
				String na = go.name;
				if(na.IndexOf("PanelMove") == 0 || na.IndexOf("PanelMenu") == 0 || na.IndexOf("PanelAdv") == 0 || na.IndexOf("PanelSta") == 0  || na.IndexOf(UIMENU) == 0 ){
					bool active = go.gameObject.activeSelf;
					// SendMessage does not reach inactive objects, so a hidden panel is switched
					// on for the call and then switched off again.
					if(!active){
						go.gameObject.SetActive(true);
					}
					go.SendMessage("setBotSize",botsize);
					if(!active){
						go.gameObject.SetActive(false);
					}
				}
			}
		}
		
	}
}
