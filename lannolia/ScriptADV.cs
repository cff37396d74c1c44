/*
 * Runs a tab-separated adventure-scenario script loaded from Resources, drawing pictures through a
 * ScriptCGLayer, playing audio through a ScriptAudioSource and sending text and buttons to panels
 * under the "interface" object. readScenario parses the header sections into three hashtables and
 * leaves the run pointer on the line after the "scenario" marker. runScenario then steps through
 * lines, handling flow commands itself and passing other rows to viewScenario, which looks up a
 * definition by folder and name and shows pictures, sound and dialogue. It stops at a wait, a
 * select, a spoken line or a result line. Update advances fades, timed waits, the eye-blink
 * animation and the message indicator every frame, and polls static ScriptController flags to
 * resume the script. Awake creates the child object holding both components and calls initSystem,
 * so it has to run before the other methods.
 */
using UnityEngine;
using System;
using System.Collections;
using ANCHOR = ScriptHisyo.ANCHOR;

namespace lannolia
{
	/// <summary>
	/// ADVコントローラー
	/// </summary>
	class ScriptADV:MonoBehaviour
	{
		// 定数
		public const string DEFAULT_SCENARIO = "scenario/scenario";	// 初期シナリオファイル名
		/// <summary>
		/// Separates scenario columns, builds compound hashtable keys and values such as
		/// "folder\tname", and joins index and text in messages sent to the UI panels.
		/// </summary>
		public const string KUGIRI = "\t";		// テキストを区切る記号

		/// <summary>
		/// Number of characters with blink state; it sizes animeTimer and gBlinkInterval, and with
		/// LAYERHOSEI it sizes animelayer.
		/// </summary>
		private const int LAYERCHARAMAX = 1;	// キャラアニメＬＡＹＥＲ
		/// <summary>
		/// A scenario layer ID is multiplied by 6 to get its base CG layer, and base to base+5 hold
		/// the parts of one picture. Example: layer ID 3 uses CG layers 18 to 23.
		/// </summary>
		private const int LAYERHOSEI = 6;		// 人物補正
		/// <summary>
		/// Fixed number of timed slots running at once; setTrans logs and drops a request when all
		/// 50 are busy.
		/// </summary>
		private const int TRANSMAX = 50;		// トランジション最大
		/// <summary>
		/// Most select rows kept per select; addSelect drops any row beyond this.
		/// </summary>
		private const int MAXBOTTON = 8;
		private const int SELECTCOLPAL = 2;
		private const int SELECTDECO = 2;

		// インスタンス
		GameObject me;						// gameObject
		/// <summary>
		/// Both components live on the child object made in Awake.
		/// </summary>
		ScriptCGLayer scriptcglayer;		// _cglayerインスタンス
		ScriptAudioSource scriptaudiosource;// _audiosourceインスタンス
		/// <summary>
		/// Set from column 3 of a msgtext definition and passed on to the default decoration call.
		/// </summary>
		int nowfontsize = 20;				// 現在のフォントサイズ
		/// <summary>
		/// Countdown that throttles input polling in Update; starting at 0.33 means input is not
		/// read in the first third of a second.
		/// </summary>
		float gTimer = 0.33f;

		/// <summary>
		/// ゲームデータ格納用（セーブデータそのもの）
		/// </summary>
		Hashtable savedata = new Hashtable();

		/// <summary>
		/// Holds the whole raw line of a マップ, ショップ or バトル command until isEnd reads it once.
		/// </summary>
		string isend_ret = null;			// isEnd用

		/// <summary>
		/// Kept so runScenario can reload the file when an anchor is not found.
		/// </summary>
		string sinafile;					// シナリオファイル
		string[] txtdata;					// シナリオデータ
		/// <summary>
		/// While readScenario parses, counts the lines read; after the scenario marker it is the
		/// index of the first scenario line.
		/// </summary>
		int sinasta;						// シナリオポインター
		/// <summary>
		/// Index into txtdata of the next line runScenario will execute.
		/// </summary>
		int scenacnt;						// シナリオファイルポインター
		/// <summary>
		/// Folder name to layer ID as text; an unparsable ID is stored as "0".
		/// </summary>
		Hashtable sinalayer;				// レイヤーIDハッシュ
		/// <summary>
		/// Folder name to "imagefolder/\tvoicefolder/\tN", where N is the row's position in the
		/// directory section and also serves as the audio layer for sounds in that folder.
		/// </summary>
		Hashtable sinadir;					// ディレクトリ名ハッシュ
		/// <summary>
		/// "folder\tname" to the normalised definition row, whose column 0 holds the section name
		/// viewScenario switches on.
		/// </summary>
		Hashtable sinadef;					// default定義名ハッシュ

		/// <summary>
		/// Base CG layer of the text window (layer ID × 6), used by onMsgW and offMsgW.
		/// </summary>
		int msgw;							// メッセージウィンドウレイヤーID
		int msgwcg;							// メッセージウィンドウＣＧレイヤーID
		/// <summary>
		/// While true the indicator stays hidden and Update does not advance the script; showMsgW
		/// clears it.
		/// </summary>
		bool msgwoff = true;				// メッセージウィンドウの表示状態
		/// <summary>
		/// Edge detection: the window toggles once per press of enableJump, not every poll while it
		/// is held.
		/// </summary>
		bool msgwswitch;					// メッセージウィンドウの入力状態
		string indicatorfile = "system/msgwait";
		/// <summary>
		/// Six CG layer numbers per character: [0] body, [1] eyes shown normally, [2] and [3] the
		/// two hidden blink frames, [4] expression, [5] hidden expression eyes.
		/// </summary>
		int[] animelayer;					// アニメ
		/// <summary>
		/// Base seconds between blinks; initSystem sets 2.0 for character 0.
		/// </summary>
		float[] animeTimer;
		/// <summary>
		/// Countdown to the next blink frame, 0.05 s per frame during a blink.
		/// </summary>
		float gBlinkTimer;
		/// <summary>
		/// Character currently blinking, or -1 when none is.
		/// </summary>
		int gBlinkChara;
		/// <summary>
		/// Per-character countdown until the next blink starts.
		/// </summary>
		float[] gBlinkInterval;
		/// <summary>
		/// Blink frame step from 0 to 3; the frames run base, frame 1, frame 2, frame 1, base.
		/// </summary>
		int gBlinkTimerWork;

		//------------------------------------------
		enum TRANSMODE{
			NONE = 0,
			AUTO,		// 次へ
			WAIT,		// ウエイト
			MOVE_X,		// 移動
			MOVE_Y,
			FADE_IN,	// トランジションフェード
			FADE_OUT,
			SOUND_FADE_IN,	// トランジションフェード
			SOUND_FADE_OUT
		}
		/// <summary>
		/// The four arrays are parallel and indexed by slot number.
		/// </summary>
		int[] transMode;					// 遅延実行コマンド
		float[] gTransTimer;				// 遅延時間
		/// <summary>
		/// Target CG layer for picture fades or audio layer for sound fades; -1 for waits.
		/// </summary>
		int[] transCGLayer;					// 遅延時間対象レイヤー
		/// <summary>
		/// Full duration, kept so Update can compute the remaining fraction.
		/// </summary>
		float[] transTime;					// 遅延時間


		/// <summary>
		/// 0 until a msgwindow row sets it, and showIndicator and hideIndicator do nothing while it
		/// is 0.
		/// </summary>
		int indicatorlayer;					// インジケーターCGレイヤーID(+1)
		float indicator_x,indicator_y;
		/// <summary>
		/// Alpha step per frame; showIndicator flips its sign at the bounds so the indicator
		/// pulses.
		/// </summary>
		float indicator_move = 0.05f;
		float indicator_move_start;

		/// <summary>
		/// Guards runScenario against nested calls from Update while a run is in progress.
		/// </summary>
		bool grunScenario = false;			// runScenarioが実行中か

		//------------------------------------------

		// セレクトイベント
		bool trueselect = false;	// セレクトイベント中
		bool[] btnOn;				// ボタンのオンオフ状態
		int btncur;
		int btncur_save;
		/// <summary>
		/// Raw select rows by button index: column 1 is the anchor to jump to and column 2 the
		/// button label.
		/// </summary>
		string[] btntxtline;

		// オプションのセレクトイベント
		bool opt_trueselect = false;	// セレクトイベント中


		// スクリプトACTIVE
		/// <summary>
		/// スクリプトのＯＮ／ＯＦＦ
		/// </summary>
		/// <param name="var">If set to <c>true</c> then var.</param>
		public void SetActive(bool var)
		{
			// Toggles the child object, not this component; Update checks the same state through
			// GetActive, so turning it off pauses all timing and input here.
			me.gameObject.SetActive(var);
		}

		/// <summary>
		/// スクリプトのＯＮ／ＯＦＦ状態の取得
		/// </summary>
		/// <returns>ＯＮならｔｒｕｅ</returns>
		public bool GetActive()
		{
			return me.gameObject.activeSelf;
		}

		/// <summary>
		/// スクリプト変数初期化
		/// </summary>
		void Awake()
		{
			// ゲームオブジェクト生成
			me = new GameObject();
			me.name = "ScriptADV";
			// This chain resolves to this object's transform, so the child sits directly under it.
			me.transform.parent = gameObject.transform.gameObject.transform;

			// ＣＧ
			me.AddComponent<ScriptCGLayer>();
			// AddComponent already returns the instance; the lookup fetches that same component.
			scriptcglayer = (ScriptCGLayer)me.GetComponent(typeof(ScriptCGLayer));

			// オーディオ
			me.AddComponent<ScriptAudioSource>();
			scriptaudiosource = (ScriptAudioSource)me.GetComponent(typeof(ScriptAudioSource));

			// initSystem uses both components, so it has to follow their creation.
			initSystem();
		}

		/// <summary>
		/// Runs in a fixed order each frame: blink animation, timed slots, indicator, then input
		/// polling gated by gTimer.
		/// </summary>
		void Update()
		{
			if(!GetActive()) return;

			// まばたき
			gBlinkTimer -= Time.deltaTime;
			// When a blink is running, one frame is stepped per expiry; otherwise the interval
			// countdowns are checked for a character due to blink.
			if(gBlinkTimer < 0){
				if(gBlinkChara >=0 ){
					int basech = animelayer[gBlinkChara * LAYERHOSEI + 1];
					int a1 = animelayer[gBlinkChara * LAYERHOSEI + 2];
					int a2 = animelayer[gBlinkChara * LAYERHOSEI + 3];
					if(gBlinkTimerWork == 0){
						scriptcglayer.hideLayer(basech);
						scriptcglayer.showLayer(a1);
						gBlinkTimerWork = 1;
						gBlinkTimer = 0.05f;
					}else if(gBlinkTimerWork == 1){
						scriptcglayer.hideLayer(a1);
						scriptcglayer.showLayer(a2);
						gBlinkTimerWork = 2;
						gBlinkTimer = 0.05f;
					}else if(gBlinkTimerWork == 2){
						scriptcglayer.hideLayer(a2);
						scriptcglayer.showLayer(a1);
						gBlinkTimerWork = 3;
						gBlinkTimer = 0.05f;
					}else if(gBlinkTimerWork == 3){
						scriptcglayer.hideLayer(a1);
						scriptcglayer.showLayer(basech);
						// Next interval is the base plus a random 0 to 1 s; for example 2.0 + 0.4
						// gives 2.4 s.
						gBlinkInterval[gBlinkChara] = animeTimer[gBlinkChara]+ UnityEngine.Random.value;
						gBlinkChara =-1;
					}
				}else{
					// min starts at 0 and the int cast truncates toward zero, so an interval of
					// -0.7 leaves min at 0 and no blink starts; one of -1.02 gives min -1 and
					// starts it.
					int min = 0;
					int idx = 0;
					for(int ii=0; ii<LAYERCHARAMAX; ii++){
						gBlinkInterval[ii] -= Time.deltaTime;
						if(gBlinkInterval[ii] < min){
							min = (int)gBlinkInterval[ii];
							idx = ii;
						}
					}
					if(min < 0){
						// A negative timer makes the first blink frame run on the next Update.
						gBlinkTimer = min;
						gBlinkChara = idx;
						gBlinkTimerWork = 0;
					}
				}
			}

			// トランジションチェック
			for(int ii=0; ii<TRANSMAX; ii++){
				if(transMode[ii] == (int)TRANSMODE.NONE) {
					continue;
				}
				// Timers count down only while their slot is in use.
				gTransTimer[ii] -= Time.deltaTime;

				if( transMode[ii] == (int)TRANSMODE.SOUND_FADE_IN ){
					// 音フェードイン
					if(0 < gTransTimer[ii]){
						// Volume ramps from 0 to 1; with a 2 s fade and 0.5 s left the volume is 1
						// − 0.5/2 = 0.75.
						scriptaudiosource.setVolume(transCGLayer[ii],1.0f - gTransTimer[ii] / transTime[ii] );
					}else{
						transMode[ii] = (int)TRANSMODE.NONE;
					}
				}else if( transMode[ii] == (int)TRANSMODE.SOUND_FADE_OUT ){
					// 音フェードアウト
					if(0 < gTransTimer[ii]){
						scriptaudiosource.setVolume(transCGLayer[ii],gTransTimer[ii]/transTime[ii]);
					}else{
						transMode[ii] = (int)TRANSMODE.NONE;
						// A sound fade-out ends by stopping the sound on that audio layer.
						scriptaudiosource.stopSound(transCGLayer[ii]);
					}
				}else if( transMode[ii] == (int)TRANSMODE.FADE_IN ){
					// 背景フェードイン
					if(0 < gTransTimer[ii]){
						// Alpha rises the same way as the sound fade-in; the end branch sets it
						// fully opaque.
						scriptcglayer.setColor(transCGLayer[ii],1.0f,1.0f,1.0f,1.0f - gTransTimer[ii] / transTime[ii]);
					}else{
						transMode[ii] = (int)TRANSMODE.NONE;
						scriptcglayer.setColor(transCGLayer[ii],1.0f,1.0f,1.0f,1.0f);
					}
					
				}else if( transMode[ii] == (int)TRANSMODE.FADE_OUT ){
					// 背景フェードアウト
					if(0 < gTransTimer[ii]){
						scriptcglayer.setColor(transCGLayer[ii],1.0f,1.0f,1.0f,gTransTimer[ii] / transTime[ii]);
					}else{
						transMode[ii] = (int)TRANSMODE.NONE;
						// A picture fade-out ends by hiding the layer; this removes the old
						// picture after a crossfade.
						scriptcglayer.hideLayer(transCGLayer[ii]);
					}
				}else if(transMode[ii] == (int)TRANSMODE.WAIT) {
					// キー入力待ち
					if(0 < gTransTimer[ii]){
						// Leaves Update for this frame, so while a wait is pending the later
						// slots, the indicator and input are not processed.
						return;
					}
					transMode[ii] = (int)TRANSMODE.NONE;
					// An empty anchor makes runScenario continue from scenacnt.
					runScenario(string.Empty);
				}
			}

			// メッセージ送りインジケーター表示
			if(msgwoff){
				hideIndicator();
			}else if(scriptcglayer.getAddTextLenMesW(1) == 0) {
				showIndicator();
			}else{
				hideIndicator();
			}

			gTimer -= Time.deltaTime;
			if(gTimer < 0){
				// While an option select is active, none of the input handling below runs.
				if(opt_trueselect){
				}else{
					if(trueselect){
						// セレクトイベント中
						if(ScriptController.adv_btn != -1){
							// The click is taken and reset at once so it is acted on only once.
							int btnmytemp = ScriptController.adv_btn;
							ScriptController.adv_btn = -1;
							// Split before endSelect, because endSelect sets btntxtline to null.
							string[] txtcolumnsbtn = btntxtline[btnmytemp].Split(KUGIRI.ToCharArray());
							endSelect(12*LAYERHOSEI);
							runScenario(txtcolumnsbtn[1]);
						}
						// Returns without resetting gTimer, so a pending select is polled every
						// frame.
						return;
					}
	
					// メッセージＯＦＦボタン
					if(ScriptController.enableJump){
						if (!msgwswitch){
							if(msgwoff){
								onMsgW();
								msgwoff = false;
							}else{
								offMsgW();
								msgwoff = true;
							}
						}
						msgwswitch = true;
					}else{
						msgwswitch = false;
					}
					
					// タイムチェック
					if(!msgwoff){
						// One press first finishes text still being typed; next it finishes any
						// running timed slots; only when none were running does the script
						// advance, so a press during a fade ends the fade.
						if (ScriptController.reading){
							if(0 < scriptcglayer.getAddTextLenMesW(1)){
								scriptcglayer.drawAllMesW(1);
							}else{
								if(skipTransAll() == 0){
									runScenario(string.Empty);
								}
							}
							// Keeps at least 0.2 s between advances; for example a deltaTime of
							// 0.016 becomes 0.2. With the scroll wheel it is 0.033 s.
							gTimer = Time.deltaTime;
							if(ScriptController.enableMouseScrollWheel){
								gTimer = 0.033f;
							}else if(gTimer < 0.2f){
								gTimer = 0.2f;
							}
						}else if(ScriptController.menu_switch){
							// While the menu switch is on, input is polled again only after one
							// second.
							gTimer = 1.0f;
						}
					}
				}
			}
		}

		/// <summary>
		/// 状態取得用変数
		/// 返却時にクリアされ"null"になる
		/// </summary>
		public string isEnd()
		{
			// Each result is returned once; the next call gives null until another result line
			// runs.
			if(isend_ret == null) return null;
			string ret = isend_ret;
			isend_ret = null;
			return ret;
		}

		/// <summary>
		/// カメラの初期化
		/// </summary>
		public void initCamera()
		{
			scriptcglayer.initCamera();
		}

		/// <summary>
		/// カメラオブジェクトを取得
		/// </summary>
		/// <returns>カメラオブジェクト</returns>
		public Camera getCamera()
		{
			return scriptcglayer.getCamera();
		}

		/// <summary>
		/// 背景画像合成回路
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="layer">レイヤーID</param>
		/// <param name="x">ｘ座標</param>
		/// <param name="y">ｙ座標</param>
		/// <param name="trans">トランジション</param>
		public void showCG(string filename, int layer, int x, int y, string trans)
		{
			Debug.Log("showCG:"+filename);

			// The plain name fades over 2 s; the names ending in １, ２ and ３ fade over 1, 2 and 3
			// s.
			if(trans == "フェードイン"
			   || trans == "フェードイン１"
			   || trans == "フェードイン２"
			   || trans == "フェードイン３"){
				float timer = 2.0f;
				if(trans == "フェードイン１"){
					timer = (float)1.0;
				}else if(trans == "フェードイン２"){
					timer = (float)2.0;
				}else if(trans == "フェードイン３"){
					timer = (float)3.0;
				}
				
				// A layer that holds no picture gets the new image alone, faded in from alpha 0.
				if(!scriptcglayer.isLayer(layer)){
					// Script coordinates map to (x + 640, 720 − y) with a lower-centre anchor; for
					// example (0,0) becomes (640,720).
					scriptcglayer.showCGLayer(filename,layer, (float)(x + 640), (float)(720 - y),
					                          ANCHOR.LOWER_CENTER);
					scriptcglayer.resizeCGLayer(layer,1280,720);
						
					setTrans((int)TRANSMODE.FADE_IN,timer,layer);
					// Alpha is set to 0 after the slot is registered, so the next Update starts
					// the ramp from transparent.
					scriptcglayer.setColor(layer,1.0f,1.0f,1.0f,0.0f);
				}else{
					// Crossfade. The old image is copied to layer+1 and faded out while the new
					// one is drawn at layer. This relies on each layer ID owning LAYERHOSEI (6)
					// consecutive layer numbers. The layer keeps only the picture's own name, so the
					// old one is loaded from the new one's folder.
					string namae = filename.Substring(0, filename.LastIndexOf('/') + 1) + scriptcglayer.getCGLayerFilename(layer);
					scriptcglayer.hideLayer(layer);
						
					scriptcglayer.showCGLayer(namae, layer + 1, (float)(x + 640), (float)(720 - y),
					                          ANCHOR.LOWER_CENTER);
					scriptcglayer.resizeCGLayer(layer + 1,1280,720);
					setTrans((int)TRANSMODE.FADE_OUT,timer,layer+1);
						
					scriptcglayer.showCGLayer(filename, layer, (float)(x + 640), (float)(720 - y),
					                          ANCHOR.LOWER_CENTER);
					// An empty filename clears the layer, and there is no image to resize.
					if(filename != string.Empty){
						scriptcglayer.resizeCGLayer(layer,1280,720);
					}
				}
			}else{
				scriptcglayer.showCGLayer(filename,layer, (float)(x + 640), (float)(720 - y),
				                          ANCHOR.LOWER_CENTER);
				if(filename != string.Empty){
					scriptcglayer.resizeCGLayer(layer,1280,720);
				}
			}
		}

		/// <summary>
		/// ３Ｄモデル表示回路
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="layer">レイヤーID</param>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="z">Z座標</param>
		/// <param name="trans">トランジション</param>
		public void showModel(string filename, int layer, int x, int y, int z,string trans)
		{
		
		}

		/// <summary>
		/// ＣＧレイヤーメッセージウィンドウブロック
		/// 
		/// クリックで表示非表示切り替え
		/// テキストは非表示ＯＮ時に解除される
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="layer">レイヤーID</param>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="w">幅</param>
		/// <param name="h">高さ</param>
		public void showCGMsgW(string filename, int layer, int x, int y, int w, int h)
		{
			// Kept so onMsgW and offMsgW can show and hide the frame later.
			msgwcg = layer;
	
			scriptcglayer.showCGLayer(filename, msgwcg, (float)(x + 640), (float)(720 - y),
			                          ANCHOR.LOWER_CENTER);
			
			if(filename != string.Empty){
				scriptcglayer.resizeCGLayer(msgwcg,w,h);
			}
		}

		/// <summary>
		/// ＣＧレイヤーメッセージウィンドウを非表示にする
		/// </summary>
		public void offMsgW()
		{
			scriptcglayer.hideLayer(msgwcg);
			// The frame picture and the text layer are switched together.
			scriptcglayer.offCGLayerMesW(msgw);
		}

		/// <summary>
		/// ＣＧレイヤーメッセージウィンドウを表示する
		/// </summary>
		public void onMsgW()
		{
			scriptcglayer.showLayer(msgwcg);
			scriptcglayer.onCGLayerMesW(msgw);
		}

		/// <summary>
		/// ＣＧレイヤーキャラクター画像表示
		/// </summary>
		/// <param name="filename">ファイルのディレクトリ名</param>
		/// <param name="layer">レイヤーＩＤ</param>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="hiritu">表示割合</param>
		public void showCGChara(string filename, int layer, int x, int y,float hiritu)
		{
			// The scale is a single value, unlike the fixed 1280×720 size used for backgrounds.
			scriptcglayer.showCGLayer(filename,layer, (float)(x + 640), (float)(720- y),
			                          ANCHOR.LOWER_CENTER);
			if(filename != string.Empty){
				scriptcglayer.resizeCGLayer(layer,hiritu);
			}
		}

		/// <summary>
		/// ＣＧレイヤーキャラクター画像表示（左右反転可能）
		/// </summary>
		/// <param name="filename">ファイルのディレクトリ名</param>
		/// <param name="baselayer">親レイヤーＩＤ</param>
		/// <param name="layer">レイヤーＩＤ</param>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="hiritu">表示割合</param>
		public void showCGChara2(string filename, int baselayer,int layer, int x, int y,float hiritu)
		{
			// Draws at layer with the same coordinates and scale as showCGChara.
			showCGChara(filename,layer,x,y,hiritu);
		}

		/// <summary>
		/// ＣＧレイヤーキャラクター画像表示（左右反転可能）
		/// </summary>
		/// <param name="filename">ファイルのディレクトリ名</param>
		/// <param name="baselayer">親レイヤーＩＤ</param>
		/// <param name="layer">レイヤーＩＤ</param>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="hiritu">表示割合</param>
		public void loadCGChara2(string filename, int baselayer,int layer, int x, int y,float hiritu)
		{
			// Loaded like showCGChara2 but left hidden, for the blink in Update to show.
			showCGChara2(filename,baselayer,layer,x,y,hiritu);
			scriptcglayer.hideLayer(layer);
		}

		/// <summary>
		/// キャラ画像の補正
		/// </summary>
		/// <param name="baselayer">親レイヤーＩＤ</param>
		/// <param name="layer">レイヤーＩＤ</param>
		/// <param name="x2">Ｘ座標</param>
		/// <param name="y2">Ｙ座標</param>
		public void hoseiCGChara(int baselayer, int layer, int x2, int y2)
		{
		}

		/// <summary>
		/// メッセージウィンドウ初期化
		/// </summary>
		/// <param name="msgwid">メッセージウィンドウＩＤ</param>
		/// <param name="layer">レイヤーＩＤ</param>
		/// <param name="x">Ｘ座標</param>
		/// <param name="y">Ｙ座標</param>
		/// <param name="w">幅</param>
		/// <param name="h">高さ</param>
		public void showMsgW(int msgwid,int layer, int x, int y, int w, int h)
		{
			// Records the text layer and clears msgwoff, which lets Update show the indicator and
			// advance the script.
			msgw = layer;

			// GameObject.Find needs an active object named interface; transform.Find also finds
			// the PanelMsgW child when it is inactive.
			GameObject interfaceobj = GameObject.Find("interface");
			GameObject panelobj = interfaceobj.transform.Find("PanelMsgW").gameObject;
			if(panelobj.activeSelf){
				panelobj.SendMessage("clsMSG",null);
			}
			msgwoff = false;
		}

		/// <summary>
		/// メッセージウィンドウの装飾を設定
		/// フォントは未サポート
		/// ゴシック体
		/// </summary>
		/// <param name="deco">メッセージウィンドウ装飾ＩＤ</param>
		/// <param name="pal">背景のパレットＩＤ</param>
		/// <param name="col">色</param>
		/// <param name="size">フォントサイズ</param>
		/// <param name="shadow">影</param>
		public void setDecoMsgW(int deco, int pal, int col, float size,bool shadow)
		{
		}

		/// <summary>
		/// メッセージウィンドウの装飾を設定
		/// </summary>
		/// <param name="deco">メッセージウィンドウ装飾ＩＤ</param>
		/// <param name="pal">背景のパレットＩＤ</param>
		/// <param name="col">色</param>
		/// <param name="size">フォントサイズ</param>
		/// <param name="shadow">影</param>
		public void setDecoMsgW(int deco, int pal, string col, float size,bool shadow)
		{
		}

		/// <summary>
		/// メッセージウィンドウの装飾を設定
		/// </summary>
		public void setDecoMsgW()
		{
			// Default decoration used when no decolation row matches.
			setDecoMsgW(1,1,0x00cfbfff,nowfontsize,true);
		}

		public void setTextMsgW(int msgwid, string moji, int deco)
		{
			GameObject interfaceobj = GameObject.Find("interface");
			GameObject panelobj = interfaceobj.transform.Find("PanelMsgW").gameObject;
			// Clears the panel before adding, so the new text replaces the old; addTextMsgW alone
			// appends.
			if(panelobj.activeSelf){
				panelobj.SendMessage("clsMSG",null);
			}
			addTextMsgW(msgw,moji,deco);
		}
		
		/// <summary>
		/// メッセージテキストを追加
		/// </summary>
		/// <param name="msgwid">メッセージウィンドウＩＤ</param>
		/// <param name="moji">文字ストリング</param>
		/// <param name="deco">装飾ＩＤ</param>
		public void addTextMsgW(int msgwid, string moji, int deco)
		{
			// Splits on the literal "<br>" and sends each piece with its row index; "A<br>B" sends
			// "0\tA" and "1\tB". Nothing is sent while the panel is inactive.
			string[] tmps = moji.Split(new string[]{"<br>"},StringSplitOptions.None);
			GameObject interfaceobj = GameObject.Find("interface");
			GameObject panelobj = interfaceobj.transform.Find("PanelMsgW").gameObject;
			if(panelobj.activeSelf){
				for(int ii=0; ii<tmps.Length; ii++){
					panelobj.SendMessage("setMSG",ii.ToString()+KUGIRI+tmps[ii]);
				}
			}
			return;
		}
		
		/// <summary>
		/// 点滅アニメインジケーター表示を表示
		/// </summary>
		public void showIndicator()
		{
			int x = (int)indicator_x;
			int y = (int)indicator_y;
			
			if(0 < indicatorlayer){
				// The indicator image is loaded only once, and later calls just pulse its alpha.
				if(!scriptcglayer.isLayer(indicatorlayer)){
					scriptcglayer.showCGLayer(indicatorfile, indicatorlayer,
					                          (float)x, (float)(720 - y),
					                          ANCHOR.LOWER_CENTER);
				}
				float ca = scriptcglayer.getA(indicatorlayer);
				// Alpha bounces between 0.5 and 1.0 in steps of 0.05 per frame; at 1.0 the step
				// turns to -0.05.
				if(ca <= 0.5f || 1.0f <= ca){
					indicator_move = indicator_move * -1.0f;
				}
				scriptcglayer.setA(indicatorlayer,ca + indicator_move);
	
			}
		}
		
		/// <summary>
		/// インジケーター表示を非表示
		/// </summary>
		public void hideIndicator()
		{
			// An empty filename is the way a layer is cleared here. Before a message-window row has
			// set the indicator layer there is none to clear.
			if(0 < indicatorlayer){
				scriptcglayer.showCGLayer(string.Empty, indicatorlayer,0,0,ANCHOR.LOWER_CENTER);
			}
		}
		
		/// <summary>
		/// 音
		/// </summary>
		/// <param name="layer">レイヤーID</param>
		/// <param name="filename">ファイル名</param>
		/// <param name="loop">ループ回数</param>
		/// <param name="trans">トランジション</param>
		public void showSound(int layer,string filename, int loop, string trans)
		{
			// loop
			bool loopbool;
			// A loop count of 0 means looping; any other count plays without looping.
			if(loop == 0){
				loopbool = true;
			}else{
				loopbool = false;
			}
			
			if(trans == "フェードイン"
			   || trans == "フェードイン１"
			   || trans == "フェードイン２"
			   || trans == "フェードイン３"){
				float timer = 2.0f;
				if(trans == "フェードイン１"){
					timer = (float)1.0;
				}else if(trans == "フェードイン２"){
					timer = (float)2.0;
				}else if(trans == "フェードイン３"){
					timer = (float)3.0;
				}
				
				// A looping track already playing under the same name keeps playing instead of
				// restarting.
				if(loopbool){
					if(filename == scriptaudiosource.getName(layer)){
						return;
					}
				}
				setTrans((int)TRANSMODE.SOUND_FADE_IN,timer,layer);
				// Full volume is set before the position and then dropped to 0, so the fade-in
				// ramp starts from silence.
				scriptaudiosource.playSound(layer,filename,loopbool);
				scriptaudiosource.setVolume(layer,1.0f);
				scriptaudiosource.setXYZ(layer,0,-2.0f,0);
				scriptaudiosource.setVolume(layer,0);
			}else if(trans == "フェードアウト"
			   || trans == "フェードアウト１"
			   || trans == "フェードアウト２"
			   || trans == "フェードアウト３"){
				float timer = 2.0f;
				if(trans == "フェードアウト１"){
					timer = (float)1.0;
				}else if(trans == "フェードアウト２"){
					timer = (float)2.0;
				}else if(trans == "フェードアウト３"){
					timer = (float)3.0;
				}
				// A fade-out takes no new file; it lowers and then stops whatever is already on
				// that audio layer.
				setTrans((int)TRANSMODE.SOUND_FADE_OUT,timer,layer);
			}else{
				scriptaudiosource.playSound(layer,filename,loopbool);
				scriptaudiosource.setVolume(layer,1.0f);
				scriptaudiosource.setXYZ(layer,0,-2.0f,0);
			}
		}
		
		/// <summary>
		/// 音を止める
		/// </summary>
		/// <param name="layer">レイヤー</param>
		public void hideSound(int layer)
		{
			scriptaudiosource.stopSound(layer);
		}

		/// <summary>
		/// アンカー位置を求める
		/// </summary>
		/// <param name="anchor">飛びたいアンカー名</param>
		/// <returns>アンカーのファイルポインター</returns>
		public int findAnchor(string anchor)
		{
			// Returns the index of the line after the anchor, because ii has already been
			// incremented; for an anchor at txtdata[10] it returns 11. 0 means not found, since a
			// match returns at least 1. The last line is never checked.
			int ii = 0;
			string temp;
			string[] txtcolumns;
			for(int ll=txtdata.Length-1; ii<ll; ){
				temp = txtdata[ii++];
				// Comment lines are skipped before splitting.
				if(temp.IndexOf("//") == 0 ) continue; // コメント
				txtcolumns = temp.Split(KUGIRI.ToCharArray());
				if(txtcolumns[0] == "アンカー" && txtcolumns[1] == anchor){
					return ii;
				}
			}
			return 0;
		}

		/// <summary>
		/// シナリオデータ保存
		/// </summary>
		public void saveGameData(int num)
		{
		}
		

		/// <summary>
		/// シナリオセーブデータ読み込み
		/// </summary>
		public void loadGameData(int num)
		{
		}
		

		/// <summary>
		/// 初期化
		/// </summary>
		public void initGameData()
		{
		}

		/// <summary>
		/// システム初期化
		/// </summary>
		public void initSystem()
		{
			// Clears all pictures and sounds and reallocates the arrays, so any pending fades and
			// waits are lost.
			scriptcglayer.hideLayerAll();
			scriptaudiosource.stopSoundAll();

			animelayer = new int[LAYERCHARAMAX * LAYERHOSEI];
			animeTimer = new float[LAYERCHARAMAX];
			gBlinkInterval = new float[LAYERCHARAMAX];
			gBlinkChara = -1;

			transMode = new int[TRANSMAX];
			gTransTimer = new float[TRANSMAX];
			transCGLayer = new int[TRANSMAX];
			transTime = new float[TRANSMAX];
			for(int ii=0;ii<TRANSMAX;ii++){
				// Every slot starts free.
				transMode[ii] = (int)TRANSMODE.NONE;
			}

			animeTimer[0] = 2.0f;
		}

		/// <summary>
		/// シナリオ読み込み
		/// </summary>
		public void readScenario(string file)
		{
			TextAsset csvFile = null;
			try{
				// The path is relative to a Resources folder and has no extension.
				csvFile = Resources.Load(file, typeof(TextAsset)) as TextAsset;
			}catch{}
			
			string temp = string.Empty;
			sinafile = file; 
			// Lines are split on '\n' only.
			txtdata = csvFile.text.Split("\n"[0]);
			sinalayer = new Hashtable();
			sinadir = new Hashtable();
			sinadef = new Hashtable();
			string markername = string.Empty;
			sinasta = 0;
			int layerid = 0;
			float fvalue;
			int dirid = 0;
			// Header rows belong to the most recent marker row; parsing stops at the marker named
			// scenario.
			foreach( string starttmp in txtdata ){
				temp = starttmp;
				// Comment lines are counted too, so sinasta stays equal to the index of the next
				// line.
				++sinasta;
				if(temp.IndexOf("//") == 0) continue;	// コメント
				string[] txtcolumns = temp.Split(KUGIRI.ToCharArray());
				if(txtcolumns[0] == "marker"){
					markername = txtcolumns[1];
					if(markername == "scenario") break;
				}else if(markername == "layer"){
					// Unparsable numeric columns are replaced with defaults before storing, so
					// viewScenario can parse them later.
					if(!int.TryParse(txtcolumns[2], out layerid)){
						txtcolumns[2] = "0";
					}
					// Hashtable.Add throws on a duplicate key, so each name may appear only once
					// per table.
					sinalayer.Add(txtcolumns[1],txtcolumns[2]);	// 名前,レイヤーＩＤ
				}else if(markername == "directory"){
					// For the first directory row "x\tname\tchara\tvoice" the value is
					// "chara/\tvoice/\t0".
					sinadir.Add(txtcolumns[1],txtcolumns[2]+"/"+"\t"+txtcolumns[3]+"/" + "\t" + dirid);
					++dirid;
				}else if(markername == "cg"){
					// cg
					if(!float.TryParse(txtcolumns[4], out fvalue)){
						txtcolumns[4] = "0";
					}
					if(!float.TryParse(txtcolumns[5], out fvalue)){
						txtcolumns[5] = "0";
					}
					// Column 0 is overwritten with the section name, which viewScenario reads back
					// to pick a handler.
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);
				}else if(markername == "cgchara"){
					// キャラ画像
					if(!float.TryParse(txtcolumns[7], out fvalue)){
						txtcolumns[7] = "0";
					}
					if(!float.TryParse(txtcolumns[8], out fvalue)){
						txtcolumns[8] = "0";
					}
					if(!float.TryParse(txtcolumns[11], out fvalue)){
						txtcolumns[11] = "0";
					}
					if(!float.TryParse(txtcolumns[12], out fvalue)){
						txtcolumns[12] = "0";
					}
					if(!float.TryParse(txtcolumns[13], out fvalue)){
						txtcolumns[13] = "1.0";
					}
					if(!float.TryParse(txtcolumns[14], out fvalue)){
						txtcolumns[14] = "0";
					}
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);	// 名前,ストリング
				}else if(markername == "model"){
					// ３Dモデル
					if(!float.TryParse(txtcolumns[4], out fvalue)){
						txtcolumns[4] = "0";
					}
					if(!float.TryParse(txtcolumns[5], out fvalue)){
						txtcolumns[5] = "0";
					}
					if(!float.TryParse(txtcolumns[6], out fvalue)){
						txtcolumns[6] = "1.0";
					}
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);	// 名前,ストリング
				}else if(markername == "msgwindow"){
					// A msgwindow row needs its folder defined earlier; otherwise parsing returns
					// at once and the settings at the end of this method are not made.
					string foldername = (string)sinadir[txtcolumns[1]];
					if(foldername == null){
						// 存在しないフォルダーの場合 
						Debug.Log(txtcolumns[1] + "のフォルダー設定が行われていません");
						return;
					}
					if(!float.TryParse(txtcolumns[4], out fvalue)){
						txtcolumns[4] = "0";
					}
					if(!float.TryParse(txtcolumns[5], out fvalue)){
						txtcolumns[5] = "0";
					}
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);	// 名前,ストリング
				}else if(markername == "msgtext"){
					if(!int.TryParse(txtcolumns[3], out layerid)){
						txtcolumns[3] = "0";
					}
					if(!float.TryParse(txtcolumns[4], out fvalue)){
						txtcolumns[4] = "0";
					}
					if(!float.TryParse(txtcolumns[5], out fvalue)){
						txtcolumns[5] = "0";
					}
					if(!float.TryParse(txtcolumns[6], out fvalue)){
						txtcolumns[6] = "0";
					}
					if(!float.TryParse(txtcolumns[7], out fvalue)){
						txtcolumns[7] = "0";
					}
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);	// 名前,ストリング
				}else if(markername == "decolation"){
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					// Keyed by section and folder, "decolation\tfolder"; viewScenario falls back
					// to an empty folder.
					sinadef.Add(markername + KUGIRI + txtcolumns[1], temp);	// 名前,ストリング
				}else if(markername == "sound"){
					// 音
					if(!int.TryParse(txtcolumns[4], out layerid)){
						// A sound row with no valid loop count plays once.
						txtcolumns[4] = "1";
					}
					if(!float.TryParse(txtcolumns[5], out fvalue)){
						txtcolumns[5] = "0";
					}
					if(!float.TryParse(txtcolumns[6], out fvalue)){
						txtcolumns[6] = "0";
					}
					if(!float.TryParse(txtcolumns[7], out fvalue)){
						txtcolumns[7] = "0";
					}
					txtcolumns[0] = markername;
					temp = string.Join(KUGIRI, txtcolumns);
					sinadef.Add(txtcolumns[1] + KUGIRI + txtcolumns[2], temp);	// 名前,ストリング
				}else{
				}
			}
			savedata["sinafile"] = file;		// シナリオファイル保存
			savedata["anchor"] = string.Empty;	// アンカー保存用
			savedata["sinaline"] = "0";			// 開始行
			// Execution starts on the first line after the scenario marker.
			scenacnt = sinasta;					// 開始ポインタ設定
		}

		/// <summary>
		/// 指定したアンカー位置からシナリオ開始
		/// </summary>
		/// <param name="anchorstr">アンカー名</param>
		public void runAdv(string anchorstr)
		{
			// Clears any unread result from the previous run.
			isend_ret = null;
			runScenario(anchorstr);
		}

		/// <summary>
		/// シナリオ進行タイマー
		/// アンカーが指定されてるとその位置からシナリオ進行
		/// </summary>
		/// <param name="anchorstr">アンカー名</param>
		private void runScenario(string anchorstr)
		{
			// 回路中は加入しない
			if(grunScenario){ 
				return;
			}

			grunScenario = true;

			// An empty anchor means continue from scenacnt.
			if(anchorstr != string.Empty){
				scenacnt = findAnchor(anchorstr);
				// For an unknown anchor the file is reloaded, which resets scenacnt to the start
				// of the scenario section, and nothing runs in this call.
				if(scenacnt == 0){
					readScenario(sinafile);
					grunScenario = false;
					return;
				}
			}

			string temp;
			string[] txtcolumns;
			string temp2;

			for(int sta=txtdata.Length-1; scenacnt<sta; ){
				temp = txtdata[scenacnt++];
				temp2 = (string)savedata["sinaline"];
				// Counts lines since the last anchor; an anchor resets it to "0", and three lines
				// later it reads "3".
				savedata["sinaline"] = string.Empty + (int.Parse(temp2)+1);
				if(temp.IndexOf("//") == 0) continue;					// コメント
				txtcolumns = temp.Split(KUGIRI.ToCharArray());
				if(txtcolumns[0] == "アンカー"){
					savedata["anchor"] = txtcolumns[1];
					savedata["sinaline"] = "0";
				}else if(txtcolumns[0] == "キー入力待ち"){	// キー入力待ち
					// Stops here; Update resumes the script on the next advance input.
					break;
				}else if(txtcolumns[0] == "ウェイト"){		// ウェイト
					// Update calls runScenario again when the wait slot expires.
					setTrans((int)TRANSMODE.WAIT,float.Parse(txtcolumns[1]));
					break;
				}else if(txtcolumns[0] == "セレクトスタート"){
					// A select is built from a start row, up to 8 select rows and a wait row;
					// Update then reads the chosen button.
					initSelect((12 * LAYERHOSEI) + 0);
				}else if(txtcolumns[0] == "セレクト"){
					addSelect((12 * LAYERHOSEI) + 0,temp);
				}else if(txtcolumns[0] == "セレクトウェイト"){
					waitSelect((12 * LAYERHOSEI) + 0);
					break;
				}else if(txtcolumns[0] == "移動"){
					// 移動のきっかけは、セレクトをはさまないと無限ループが起こる
					grunScenario = false;
					// The flag is cleared so the nested call is not blocked, and this loop breaks
					// once that call returns.
					runScenario(txtcolumns[1]);
					break;
				}else if(txtcolumns[0] == "マップ"){
					// Result lines stop the script and are handed out through isEnd.
					isend_ret = temp;
					break;
				}else if(txtcolumns[0] == "ショップ"){
					isend_ret = temp;
					break;
				}else if(txtcolumns[0] == "バトル"){
					isend_ret = temp;
					break;
				}else if(txtcolumns[0] == "ミニゲーム１"){
					temp2 = string.Empty;
					// Stops the run without recording anything for isEnd.
					break;
				}else{
					// viewScenario returns true when the row shows dialogue, so each spoken line
					// pauses the script.
					if(viewScenario(txtcolumns)){
						break;
					}
				}
			}
			grunScenario = false;
		}

		/// <summary>
		/// タイマーをセットする
		/// </summary>
		/// <param name="tmode">TIMER_SET::WAIT</param>
		/// <param name="timer">秒</param>
		public void setTrans(int tmode, float timer, int cglayer)
		{
			// トランジションリスト登録
			int ii = -1;
			// Takes the first free slot.
			for(ii=0; ii<TRANSMAX; ++ii){
				if(transMode[ii] == (int)TRANSMODE.NONE){
					break;
				}
			}
			if(ii == TRANSMAX){
				// 溢れた
				Debug.Log("同時トランジションが多すぎます");
				return;
			}
			transMode[ii] = tmode;
			gTransTimer[ii] = timer;
			transCGLayer[ii] = cglayer;
			transTime[ii] = timer;
			
		}
		
		/// <summary>
		/// タイマーをセットする
		/// </summary>
		/// <param name="tmode">TIMER_SET::WAIT</param>
		/// <param name="timer">秒</param>
		public void setTrans(int tmode, float timer) 
		{
			// Waits have no target layer.
			setTrans(tmode,timer,-1);
		}

		/// <summary>
		/// タイマーを全て最小にする
		/// </summary>
		/// <returns>1以上千処理した数</returns>
		public int skipTransAll()
		{
			// Setting the remaining time to 0 lets the next Update finish each slot: fades end and
			// waits resume the script. A return of 0 tells Update that nothing was pending.
			int ret = 0;
			for(int ii=0; ii<TRANSMAX; ++ii){
				if(transMode[ii] != (int)TRANSMODE.NONE){
					gTransTimer[ii] = 0;
					++ret;
				}
			}
			return ret;
		}

		/// <summary>
		/// シナリオ画面表示
		/// </summary>
		/// <param name="txtcolumn">行の各カラムの文字列</param>
		public bool viewScenario(string[] txtcolumn)
		{
			// デフォルト呼び出し
			string movename = string.Empty;
			string[] tmpstrs = null;
			string[] looktmpstrs = null;

			movename = string.Empty;
			// With an empty folder column no definition is used and only the dialogue is handled;
			// an unknown folder returns false and the whole row is skipped.
			if(txtcolumn[1] != string.Empty){
				string foldernamestr = (string)sinadir[txtcolumn[1]];
				if(foldernamestr == null){
					// 存在しないフォルダーの場合 
					return false;
				}
				looktmpstrs = foldernamestr.Split(KUGIRI.ToCharArray());
				if(txtcolumn[2] != string.Empty){
					string temp3 = (string)(sinadef[(txtcolumn[1] + KUGIRI + txtcolumn[2])]);
					tmpstrs = temp3.Split(KUGIRI.ToCharArray());
					// Column 0 of a stored definition is its section name, as written by
					// readScenario.
					movename = tmpstrs[0];
				}
			}
			string filename;
			string items;
			int layerid = 0;
			int x = 0,y = 0,z;
			float hiritu;
			float yhosei;
			int x2,y2;

			if(movename == "cg"){
				if(tmpstrs[3] == string.Empty){
					filename = string.Empty;
				}else{
					// The image path is the folder's image prefix plus the file column.
					filename = looktmpstrs[0]+tmpstrs[3];
				}
				items = tmpstrs[4];
				x = int.Parse(items);
				items = tmpstrs[5];
				y = int.Parse(items);
	
				// The layer is looked up by the folder name, so a folder and its layer share one
				// name.
				items = (string)sinalayer[txtcolumn[1]];
				layerid = int.Parse(items);
				savedata["layer"+layerid]=movename+KUGIRI+txtcolumn[1]+KUGIRI+txtcolumn[2];
				// Example: layer ID 2 draws at CG layer 12, and a crossfade puts the old image at
				// 13.
				showCG(filename,layerid * LAYERHOSEI, x,y,txtcolumn[4]);
			}else if(movename == "cgchara"){
				// Fixed at 0, so only one character's blink is tracked, and a later cgchara row
				// overwrites it.
				int charaid = 0;
	
				// キャラ画像
				if(tmpstrs[3] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0]+tmpstrs[3];
				}
				items = (string)sinalayer[txtcolumn[1]];
				layerid = int.Parse(items);
				savedata["layer"+layerid] = movename+KUGIRI+txtcolumn[1]+KUGIRI+txtcolumn[2];
				items = tmpstrs[13];
				hiritu = float.Parse(items);
				items = tmpstrs[14];
				yhosei = float.Parse(items);
				// The body is drawn at x 0, with column 14 as the y offset and column 13 as the
				// scale.
				showCGChara(filename,layerid * LAYERHOSEI, 0,(int)yhosei,hiritu);
				animelayer[charaid * LAYERHOSEI + 0] = (layerid * LAYERHOSEI) + 0;
	
				// まばたき
				items = tmpstrs[7];
				x2 = int.Parse(items);
				items = tmpstrs[8];
				y2 = int.Parse(items);
				items = tmpstrs[13];
				hiritu = float.Parse(items);
				if(tmpstrs[4] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0]+tmpstrs[4];
				}
				// x and y are still 0 in this branch, so the eyes sit at (x2, yhosei + y2); with
				// yhosei 10 and y2 5 that is y 15.
				showCGChara2(filename,layerid * LAYERHOSEI, (layerid * LAYERHOSEI) + 3, x + x2,(int)(y + yhosei + y2),hiritu);
				animelayer[charaid * LAYERHOSEI + 1] = (layerid * LAYERHOSEI) + 3;
	
				// まばたき目
				if(tmpstrs[5] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0] + tmpstrs[5];
				}
				// Both blink frames are loaded hidden for Update's blink steps to show.
				loadCGChara2(filename,layerid * LAYERHOSEI, (layerid * LAYERHOSEI) + 2, x + x2,(int)(y + yhosei + y2),hiritu);
				animelayer[charaid * LAYERHOSEI + 2] = (layerid * LAYERHOSEI) + 2;
	
				// まばたき
				if(tmpstrs[6] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0] + tmpstrs[6];
				}
				loadCGChara2(filename,layerid * LAYERHOSEI, (layerid * LAYERHOSEI) + 1, x + x2,(int)(y + yhosei + y2),hiritu);
				animelayer[charaid * LAYERHOSEI + 3] = (layerid * LAYERHOSEI) + 1;
				// まばたき設定
				if(filename == string.Empty){
					gBlinkInterval[charaid] = 1000000000;
				}else{
					gBlinkInterval[charaid] = animeTimer[charaid] + UnityEngine.Random.value;
				}
	
	
				// 表情
				items = tmpstrs[11];
				x2 = int.Parse(items);
				items = tmpstrs[12];
				y2 = int.Parse(items);
				items = tmpstrs[13];
				hiritu = float.Parse(items);
				if(tmpstrs[9] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0]+tmpstrs[9];
				}
				// Expression parts use the offsets in columns 11 and 12; the eyes at +5 are loaded
				// hidden.
				showCGChara2(filename,layerid * LAYERHOSEI, (layerid * LAYERHOSEI) + 4, x + x2,(int)(y + yhosei + y2),hiritu);
				animelayer[charaid * LAYERHOSEI + 4] = (layerid * LAYERHOSEI) + 4;
	
	
				// 表情目
				if(tmpstrs[10] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0] + tmpstrs[10];
				}
				loadCGChara2(filename,layerid * LAYERHOSEI, (layerid * LAYERHOSEI) + 5, x + x2,(int)(y + yhosei + y2),hiritu);
				animelayer[charaid * LAYERHOSEI + 5] = (layerid * LAYERHOSEI) + 5;
	
			}else if(movename == "model"){
				if(tmpstrs[3] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0]+tmpstrs[3];
				}
				items = tmpstrs[4];
				x = int.Parse(items);
				items = tmpstrs[5];
				y = int.Parse(items);
				items = tmpstrs[6];
				z = int.Parse(items);
				items = tmpstrs[7];
				hiritu = float.Parse(items);
				items = (string)sinalayer[txtcolumn[1]];
				layerid = int.Parse(items);
				savedata["layer"+layerid]=movename+KUGIRI+txtcolumn[1]+KUGIRI+txtcolumn[2];
				showModel(filename,layerid * LAYERHOSEI, x,y,z,txtcolumn[4]);
			}else if(movename == "msgtext"){
				// メッセージウィンドウ表示
				items = tmpstrs[3];
				// Column 3 sets the font size; columns 4 to 7 give position and size.
				nowfontsize = int.Parse(items);
				items = tmpstrs[4];
				x = int.Parse(items);
				items = tmpstrs[5];
				y = int.Parse(items);
				items = tmpstrs[6];
				x2 = int.Parse(items);
				items = tmpstrs[7];
				y2 = int.Parse(items);
				items = (string)sinalayer[txtcolumn[1]];
				layerid = int.Parse(items);
				savedata["msgtext"]=movename+KUGIRI+txtcolumn[1]+KUGIRI+txtcolumn[2];
				showMsgW(1,layerid * LAYERHOSEI, x,y,x2,y2);
				// A msgtext row with no text clears the panel and returns false, so the script
				// continues.
				if(txtcolumn[5] == string.Empty){
					setTextMsgW(layerid * LAYERHOSEI,string.Empty,1);
					return false;
				}
			}else if(movename == "msgwindow"){
				// メッセージウィンドウＣＧ表示
				if(tmpstrs[3] == string.Empty){
					filename = string.Empty;
				}else{
					filename = looktmpstrs[0] + tmpstrs[3];
				}
				items = tmpstrs[4];
				x = int.Parse(items);
				items = tmpstrs[5];
				y = int.Parse(items);
				items = tmpstrs[6];
				x2 = int.Parse(items);
				items = tmpstrs[7];
				y2 = int.Parse(items);
				items = (string)sinalayer[txtcolumn[1]];
				layerid = int.Parse(items);
				// The indicator uses the layer just above the window's base layer.
				indicatorlayer = layerid * LAYERHOSEI + 1;
				savedata["layer" + layerid] = movename + KUGIRI + txtcolumn[1] + KUGIRI + txtcolumn[2];
				GameObject interfaceobj = GameObject.Find("interface");
				GameObject panelobj = interfaceobj.transform.Find("PanelMsgW").gameObject;
				// An empty window image hides the message panel, and addTextMsgW sends nothing
				// while it is hidden.
				if(filename == string.Empty){
					panelobj.SetActive(false);
				}else{
					panelobj.SetActive(true);
				}
			}else if(movename == "sound"){
				// Sound
				filename = looktmpstrs[0]+tmpstrs[3];
				savedata["sound"]=movename+KUGIRI+txtcolumn[1]+KUGIRI+txtcolumn[2];
				items = tmpstrs[4];
				x2 = int.Parse(items);
				items = looktmpstrs[2];
				layerid = int.Parse(items);
				showSound(layerid,filename,x2,txtcolumn[4]);
			}
			
			// セリフ最後
			if(txtcolumn[5] != string.Empty && txtcolumn[5] != null){
				// メッセージを出力
				string hanasi = txtcolumn[5];
				// The decoration is looked up by the speaker's folder first, then the entry with
				// an empty folder, then the default.
				items = (string)sinadef[("decolation" + KUGIRI + txtcolumn[1])];
				if(items == null){
					items = (string)sinadef["decolation" + KUGIRI];
				}
				if(items == null){
					setDecoMsgW();	// デフォルトのフォントで
				}else{
					tmpstrs = items.Split(KUGIRI.ToCharArray());
					
					int pallet = int.Parse(tmpstrs[2]);
					string col = tmpstrs[3];
					setDecoMsgW(1,pallet,col,(float)nowfontsize,true);
				}
				
				// "add" in column 4 appends to the current text instead of replacing it.
				if(txtcolumn[4] == "add"){
					addTextMsgW(1,hanasi,1);
				}else{
					setTextMsgW(1,hanasi,1);
				}
				
				// 声
				if(txtcolumn[3] != string.Empty){
					// A voice uses the folder's voice prefix and the same audio layer as the
					// folder, and plays once.
					filename = looktmpstrs[1]+txtcolumn[3];
					items = looktmpstrs[2];
					layerid = int.Parse(items);
					showSound(layerid,filename,1,string.Empty);
				}
				// ステータス書き込み
				savedata["msg"] = "msg"+KUGIRI+txtcolumn[1]+KUGIRI+KUGIRI
					+txtcolumn[3]+KUGIRI+KUGIRI+txtcolumn[5];
				// Returning true makes runScenario stop and wait for input.
				return true;
			}
			return false;
		}

		/// <summary>
		/// ＡＤＶセレクトイベントスタート
		/// </summary>
		/// <param name="cglayer"></param>
		public void initSelect(int layer)
		{
			// Clears the button list and shows PanelAdv before any select rows are added.
			trueselect = false;
			btncur = -1;
			btntxtline = new string[MAXBOTTON];

			GameObject interfaceobj = GameObject.Find("interface");
			GameObject panelobj = interfaceobj.transform.Find("PanelAdv").gameObject;
			panelobj.SetActive(true);
			panelobj.SendMessage("initADV",null);

		}

		/// <summary>
		/// ＡＤＶセレクトイベント処理
		/// </summary>
		/// <param name="cglayer"></param>
		/// <param name="txtline"></param>
		public void endSelect(int layer)
		{
			trueselect = false;
			btntxtline = null;

			GameObject interfaceobj = GameObject.Find("interface");
			GameObject panelobj = interfaceobj.transform.Find("PanelAdv").gameObject;
			panelobj.SetActive(false);

		}

		/// <summary>
		/// ＡＤＶセレクトイベント追加
		/// </summary>
		/// <param name="cglayer"></param>
		/// <param name="txtline"></param>
		public void addSelect(int layer,string txtline)
		{
			int ii = 0;
			for(ii=0;ii<MAXBOTTON;++ii){
				if(btntxtline[ii] == null){
					break;
				}
			}
			// When all 8 slots are taken, the row is dropped.
			if(ii >= MAXBOTTON || btntxtline[ii] != null) return;
			
			btntxtline[ii] = txtline;
			string[] txtcolumns = txtline.Split(KUGIRI.ToCharArray());
			// GameObject.Find only finds active objects, so initSelect must already have activated
			// PanelAdv.
			GameObject panelobj = GameObject.Find("PanelAdv");
			// The panel receives "index\tlabel", with the label taken from column 2.
			panelobj.SendMessage("addADVBtn",ii.ToString()+KUGIRI+txtcolumns[2]);
		}

		/// <summary>
		/// ＡＤＶセレクトイベントウェイト
		/// </summary>
		/// <param name="cglayer"></param>
		public void waitSelect(int layer)
		{
			// Clears any stale click so only a choice made after this point counts.
			ScriptController.adv_btn = -1;
			trueselect = true;
		}

		/// <summary>
		/// オプションのＡＤＶセレクトイベントスタート
		/// </summary>
		/// <param name="cglayer"></param>
		public void opt_initSelect(int layer)
		{
			opt_trueselect = true;
			// Setting msgwoff hides the indicator and stops advance input, and while
			// opt_trueselect is set Update skips all input handling.
			msgwoff = true;
		}

		/// <summary>
		/// オプションのセレクトイベント処理
		/// </summary>
		/// <param name="cglayer"></param>
		public void opt_endSelect(int layer, bool trueselect = false)
		{
			// The parameter shadows the field name; the default of false ends the option select.
			opt_trueselect = trueselect;
		}
		
		/// <summary>
		/// ＯＰＴセレクトイベントが起っているか
		/// </summary>
		public bool opt_getSelectActive(int layer)
		{
			return scriptcglayer.getSelectActive(layer);
		}
		
		/// <summary>
		/// ＯＰＴ基準位置を決める
		/// </summary>
		public void opt_setSelectBaseXY(int layer, int x, int y)
		{
			scriptcglayer.setSelectBaseXY(layer, x, y);
		}
		
		/// <summary>
		/// オプションのセレクトイベント追加（ボタンのＩＤは自動選択）
		/// </summary>
		/// <param name="text">ボタンのテキスト</param>
		public void opt_addSelect(int layer, string text)
		{
			// The new button gets the next number after the existing ones; with 2 buttons it
			// becomes 3, using fixed position and size values.
			int buttonid = scriptcglayer.countSelectBtn(layer);
			scriptcglayer.addSelectBtn(layer, buttonid + 1, text, 0.08f,-2.05f,1,3);
		}
		
		/// <summary>
		/// オプションのセレクトイベント追加（ボタンのＩＤ指定後面倒くさい設定）
		/// </summary>
		/// <param name="buttonid">ボタンID</param>
		/// <param name="text">ボタンのテキスト</param>
		public void opt_addSelectBtn(int layer, int buttonid, string text, float x,float y,float w,float h)
		{
			scriptcglayer.addSelectBtn(layer, buttonid, text, x, y, w, h);
		}
		
		/// <summary>
		/// オプションのセレクトイベントウェイト
		/// </summary>
		public void opt_waitSelect(int layer, bool cursor = true)
		{
			scriptcglayer.waitSelect(layer, cursor);
		}
		
		/// <summary>
		/// オプションのセレクトイベントの選択ナンバー返却
		/// </summary>
		public int opt_getSelectBtn(int layer)
		{
			return scriptcglayer.getSelectBtn(layer);
		}
		
		public void opt_resetSelectBtn(int layer)
		{
			scriptcglayer.resetSelectBtn(layer);
		}
		
		public void opt_pauseSelectBtn(int layer)
		{
			scriptcglayer.pauseSelectBtn(layer);
		}
		
		/// <summary>
		/// 背景画像合成回路
		/// </summary>
		/// <param name="filename">ファイル名</param>
		/// <param name="layer">レイヤーID</param>
		/// <param name="x">ｘ座標</param>
		/// <param name="y">ｙ座標</param>
		/// <param name="anchor">アンカー</param>
		public void opt_showCG(string filename, int layer, float x, float y,
		                       ANCHOR anchor)
		{
			scriptcglayer.showCGLayer(filename,
			                          layer,
			                          x, y,
			                          anchor);
		}
		
		/// <summary>
		/// カラーセット
		/// </summary>
		/// <param name="layer">レイヤー</param>
		/// <param name="col_r">０．０～１．０</param>
		/// <param name="col_g">０．０～１．０</param>
		/// <param name="col_b">０．０～１．０</param>
		/// <param name="col_a">０．０～１．０</param>
		public void opt_setColor(int layer, 
		                         float col_r, float col_g, float col_b, float col_a)
		{
			scriptcglayer.setColor(layer,
			                       col_r,  col_g,  col_b,  col_a);
		}
		
		/// <summary>
		/// レイヤーの大きさを変える。
		/// 背景は倍率で、キャラクターは縦の大きさで仕様されることが多い
		/// </summary>
		/// <param name="layer">レイヤー</param>
		/// <param name="hiritu">背景は倍率、キャラクターは指定Ｙピクセル</param>
		public void opt_resizeCGLayer(int layer,float hiritu)
		{
			scriptcglayer.resizeCGLayer(layer, hiritu);
		}
		
		/// <summary>
		/// ＣＧの座標設定
		/// </summary>
		/// <param name="layer">レイヤー</param>
		/// <param name="x">ｘ座標</param>
		/// <param name="y">ｙ座標</param>
		public void opt_setCGLayerXY(int layer, float x, float y)
		{
			scriptcglayer.setCGLayerXY(layer,x, y);
		}
		
		/// <summary>
		/// ＣＧを表示する
		/// </summary>
		/// <param name="layer">レイヤー</param>
		public void opt_showLayer(int layer)
		{
			scriptcglayer.showLayer(layer);
		}
		
		/// <summary>
		/// ＣＧを非表示にする
		/// </summary>
		/// <param name="layer">レイヤー</param>
		public void opt_hideLayer(int layer)
		{
			scriptcglayer.hideLayer(layer);
		}
		
		/// <summary>
		/// ＣＧが表示されているか
		/// </summary>
		/// <param name="layer">レイヤー</param>
		/// <returns>表示されているならｔｒｕｅ</returns>
		public bool opt_isVisible(int layer)
		{
			return scriptcglayer.isVisible(layer);
		}
		
		/// <summary>
		/// 四角バー表示回路
		/// 例）黒で塗りつぶす、または、透明で何もしない（全表示）
		/// </summary>
		/// <param name="layer">レイヤー</param>
		public void opt_showRectLayer(int layer, float x, float y, float w, float h)
		{
			scriptcglayer.showRectLayer(layer,x,y,w,h);
		}

	}
}
