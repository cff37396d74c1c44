// The example scene's one script (scene `sample`): calls each library part once and logs what it got.
using UnityEngine;
using UnityEngine.UI;
using STA = lannolia.ScriptStatusNormal;

namespace lannolia
{
	/// <summary>
	/// Scene "sample": calls each library part once and logs what it got. The select board then
	/// waits for two answers: a click on a button plane, then DownArrow and Return.
	/// </summary>
	internal class ScriptSample : MonoBehaviour {

		/// <summary>
		/// All of these components are created in Awake as children of this object, so they exist
		/// before Start uses them.
		/// </summary>
		private STA status;
		private ScriptModelData model;
		private ScriptSampleMacro macro;
		private ScriptCGLayer cglayer;
		private ScriptRankIcon rankicon;
		private ScriptParticle particle;
		/// <summary>
		/// Indexes returned by newModel and newTransition, kept for the check at frame 40.
		/// </summary>
		private int walker, walkertran;
		/// <summary>
		/// Counts Update calls, and the first Update sees 1; the checks in Update fire at frames 2,
		/// 9, 10, 32 and 40.
		/// </summary>
		private int frame = 0;
		/// <summary>
		/// Number of select answers logged so far, capped at 2.
		/// </summary>
		private int selectcnt = 0;

		// 子オブジェクトを作る / 作って部品を付ける
		private GameObject child(string name)
		{
			GameObject obj = new GameObject(name);
			obj.transform.parent = gameObject.transform;
			return obj;
		}
		/// <summary>
		/// Creates a child named name, attaches T to it and returns the component.
		/// </summary>
		private T add<T>(string name) where T : Component
		{
			return child(name).AddComponent<T>();
		}

		private void Awake()
		{
			// Loaded first, because runStatus passes battle messages through
			// ScriptLocalize.getWord.
			ScriptLocalize.init();
			status = add<STA>("status");
			model = add<ScriptModelData>("modeldata");
			macro = add<ScriptSampleMacro>("macro");
			cglayer = add<ScriptCGLayer>("cglayer");
			rankicon = add<ScriptRankIcon>("rankicon");
			particle = add<ScriptParticle>("particle");
			// Added without a field; nothing in this class calls it afterwards.
			add<ScriptAI>("ai");
		}

		private void Start()
		{
			// Fills the parties that Update reads at frame 2 for the rank icons.
			runStatus();

			//--- ScriptModelData
			model.showMap(0, "map/", "map/sample", 0, 0, 0);
			Debug.Log("map: cell(1,1)=" + model.getCellData(1, 1) + " cell(1,2)=" + model.getCellData(1, 2) + " cell(2,2)=" + model.getCellData(2, 2));
			Debug.Log("map: j1 (" + model.getX(6) + "," + model.getY(6) + "," + model.getZ(6) + ")"
				+ " coords (" + model.getX(8) + "," + model.getY(8) + "," + model.getZ(8) + ")"
				+ " rot (" + model.getRotX(9) + "," + model.getRotY(9) + "," + model.getRotZ(9) + ")");
			// The model is registered under the GameObject's name, which findName then looks up.
			walker = model.newModel(new GameObject("walker"));
			Debug.Log("model: findName(walker)=" + model.findName("walker") + " visible=" + model.isVisible(walker));
			// Moves walker's X linearly from 0 to 3 over 1.0 s. At the host's 1/30 s frames, frame
			// 40 comes about 40/30 ≈ 1.33 s later, so the frame-40 log shows x and whether the
			// transition still runs.
			walkertran = model.newTransition(1.0f, walker, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_POSITION_X, new float[] { 0, 3 });

			//--- ScriptTransition マクロ
			macro.build();
			// build must come first, because start uses the macro id that build stores.
			macro.start();
			Debug.Log("macro: started running=" + macro.running());

			//--- 3D セレクトボード
			cglayer.newSelect(1);
			// Board 1 gets buttons 1 to 3, and Update polls getSelectBtn(1) for the answers.
			cglayer.addSelectBtn(1, 1, "Attack", 100, 200, 200, 40);
			cglayer.addSelectBtn(1, 2, "Guard", 100, 260, 200, 40);
			cglayer.addSelectBtn(1, 3, "Run", 100, 320, 200, 40);
			cglayer.resetSelectBtn(1);
			cglayer.waitSelect(1);
			Debug.Log("select: waiting on " + cglayer.countSelectBtn(1) + " buttons");

			//--- ScriptSprite
			ScriptSprite sprite = add<ScriptSprite>("sprite");
			sprite.fillRect(0, 100, 50);
			sprite.newSprite(1, "icon/icon_hero_10");
			sprite.showSprite(1);
			Debug.Log("sprite: fillRect " + sprite.getName(0) + " scale " + sprite.getScaleX(0) + "," + sprite.getScaleY(0)
				+ "; " + sprite.getName(1) + " shown=" + sprite.getObj(1).activeSelf);

			//--- ScriptText
			ScriptText text = add<ScriptText>("text");
			text.viewText(0, "Hello");
			text.setXYZ(0, 1, 2, 0);
			// Reads the TextMesh through the public gtext array to log the text that viewText set.
			Debug.Log("text: " + text.gtext[0].obj.GetComponent<TextMesh>().text + " at " + text.getX(0) + "," + text.getY(0));

			//--- ScriptCamera, ScriptAudioSource, ScriptAudioListener
			GameObject camobj = child("samplecam");
			int camidx = add<ScriptCamera>("camera").newCamera(camobj);
			ScriptAudioSource audio = add<ScriptAudioSource>("audio");
			// Logs which object holds the listener by reading getListener().name.
			audio.setListener(camobj);
			Debug.Log("camera: idx=" + camidx + " camera=" + (camobj.GetComponent<Camera>() != null) + " listener=" + audio.getListener().name);
			audio.playSound(0, "sound/sample", true);
			audio.setVolume(0, 0.5f);
			// loop and volume are read back from the AudioSource itself to show what playSound and
			// setVolume(0, 0.5f) applied.
			AudioSource src = audio.getObj(0).GetComponent<AudioSource>();
			Debug.Log("audio: " + audio.getName(0) + " loop=" + src.loop + " volume=" + src.volume);
			audio.stopSound(0);
			// Logs whether the slot's object is still active after stopSound.
			Debug.Log("audio: stopped active=" + audio.getObj(0).activeSelf);

			//--- ScriptParticle (各モード)
			particle.newParticle(0, child("p0"), PARTICLE_MODE.PARTICLE);
			particle.newParticle(1, child("p1"), PARTICLE_MODE.TRAIL);
			particle.newParticle(2, child("p2"), PARTICLE_MODE.LINE);
			// Each slot is checked through the public gparticl array: slot 0 for a particle
			// system, slot 1 for the trail width, slot 2 for the line's world-space flag.
			Debug.Log("particle: system=" + (particle.gparticl[0].particle != null) + " trail width=" + particle.gparticl[1].trail.startWidth
				+ " line worldspace=" + particle.gparticl[2].line.useWorldSpace);
		}

		// ScriptStatusNormal: パーティ、戦闘、レベルアップ、フラグ、クエスト、セーブ
		private void runStatus()
		{
			// Fixed seed, so any UnityEngine.Random draws in the battle repeat from run to run.
			Random.InitState(1);
			status.initStart();
			status.initFlagDataAll();
			status.initQuestDataAll();
			status.loadParty(1);
			status.loadParty(2);
			// Each party targets the other; the members are addressed below by ids 11 and 12 in
			// party 1 and 21 and 22 in party 2.
			status.setPartyTarget(1, 2);
			status.setPartyTarget(2, 1);
			Debug.Log("party: 1 = " + status.getName(status.getPartyTairetu(1, 0)) + "," + status.getName(status.getPartyTairetu(1, 1))
				+ "; 2 = " + status.getName(status.getPartyTairetu(2, 0)) + "," + status.getName(status.getPartyTairetu(2, 1)) + "; Hero targets party " + status.getTarget(11));

			// Taken before the move event, so the log compares calcActive before and after it.
			string active = status.calcActive();
			status.calcFlagData(STA.FALGDATA_JOKEN.MOVE, STA.FALGDATA_SYURUI.ANCHOR, STA.DATABASYO.NONE, string.Empty, "town", string.Empty);
			Debug.Log("quest: calcActive=" + active + ", after the move to town " + status.calcActive());

			// 1ターン目だけ Slime が防御する
			status.setBattleTurn(0);
			// Runs until one party has no living member; each turn first sets all four actions,
			// then runs them in the order 11, 12, 21, 22.
			while (status.isAliveParty(1) && status.isAliveParty(2)) {
				int turn = status.nextBattleTurn();
				status.setLine(11, STA.KOUDOU.BUTURI);
				status.setLine(12, STA.KOUDOU.MAHOU_KAZE);
				status.setLine(21, turn == 1 ? STA.KOUDOU.BOUGYO : STA.KOUDOU.BUTURI);
				status.setLine(22, STA.KOUDOU.BUTURI);
				foreach (int id in new int[] { 11, 12, 21, 22 }) {
					// A null message is skipped; any other message is a localize key, and its
					// newlines become " / " to keep each log on one line.
					string msg = status.runLine(id);
					if (msg != null) {
						Debug.Log("battle " + turn + ": " + ScriptLocalize.getWord(msg).Replace("\n", " / "));
					}
				}
			}
			Debug.Log("battle: monsters alive=" + status.isAliveParty(2) + " Hero HP " + status.getNowSta(11, STA.STATUS.HP) + "/" + status.getMaxSta(11, STA.STATUS.HP));

			int exp = 0;
			foreach (int id in new int[] { 21, 22 }) {
				// A monster below 1 HP counts as killed: a KILL flag is recorded with its id as
				// text, and its OPTION1 value is added to exp.
				if (status.getNowSta(id, STA.STATUS.HP) < 1) {
					status.calcFlagData(STA.FALGDATA_JOKEN.RESULT, STA.FALGDATA_SYURUI.KILL, STA.DATABASYO.FLAGDATA, string.Empty, id.ToString(), string.Empty);
					exp += status.getNowSta(id, STA.STATUS.OPTION1);	// DROP_EXP
				}
			}
			Debug.Log("quest: after the kills calcActive=" + status.calcActive());

			// The summed exp goes to id 11 before runLevelUp, so the log shows HP after any level
			// gain.
			status.addNowSta(11, STA.STATUS.EXP, exp);
			Debug.Log("levelup: Hero EXP " + exp + " runLevelUp=" + status.runLevelUp(11) + " HP " + status.getNowSta(11, STA.STATUS.HP) + "/" + status.getMaxSta(11, STA.STATUS.HP));

			Debug.Log("quest: calcClear=" + status.calcClear());
			// Calls calcReward again until it returns 0, marking each quest it names as rewarded
			// before the next call.
			for (int q = status.calcReward(); q != 0; q = status.calcReward()) {
				Debug.Log("quest: reward " + q + " " + status.getQuestData(q, STA.QUESTDATA.HOUSYU1_SYURUI) + " " + status.getQuestData(q, STA.QUESTDATA.HOUSYU1_ATAI1));
				status.setQuestDataReward(q, true);
			}

			status.saveData(1);
			// Resetting with initStart before loadData(1) means the logged HP, level and reward
			// flag come from the save and not from what is still in memory.
			status.initStart();
			Debug.Log("save: saveData(1), initStart, loadData(1)=" + status.loadData(1) + " Hero HP " + status.getNowSta(11, STA.STATUS.HP) + "/" + status.getMaxSta(11, STA.STATUS.HP)
				+ " level " + status.getNowSta(11, STA.STATUS.LEVEL) + " quest 2 reward " + status.getQuestDataReward(2));

			status.setSystemdata(STA.SYSTEM_DATA.LANGUAGE, 2);
			status.setSystemdata(STA.SYSTEM_DATA.BOTTONSIZE, 1);
			status.saveSystemData();
			// Overwritten with 0 after saving, so a LANGUAGE of 2 and BOTTONSIZE of 1 in the log
			// can only come from loadSystemData.
			status.setSystemdata(STA.SYSTEM_DATA.LANGUAGE, 0);
			status.setSystemdata(STA.SYSTEM_DATA.BOTTONSIZE, 0);
			Debug.Log("system: loadSystemData=" + status.loadSystemData() + " LANGUAGE " + status.getSystemdata(STA.SYSTEM_DATA.LANGUAGE)
				+ " BOTTONSIZE " + status.getSystemdata(STA.SYSTEM_DATA.BOTTONSIZE));
		}

		private void Update()
		{
			frame++;

			// セレクトボード: 1つ目の答えのあと、もう一度待つ
			int btn = cglayer.getSelectBtn(1);
			if (btn != 0 && selectcnt < 2) {
				selectcnt++;
				Debug.Log("select: answer " + selectcnt + " = button " + btn);
				if (selectcnt == 1) {
					cglayer.waitSelect(1);
				}
			}

			if (frame == 2) {
				// ScriptRankIcon.Start (PanelIcon を表示) の後
				for (int i = 0; i < 2; i++) {
					// Fills slots 0 and 1 of each side, then reads back PanelIcon/s0 and
					// PanelIconM/s1 from the objects Scenes.Icons built.
					int id = status.getPartyTairetu(1, i);
					rankicon.setPlayer(status.getIcon(id), i, status.getName(id), status.getNowSta(id, STA.STATUS.HP), status.getMaxSta(id, STA.STATUS.HP));
					id = status.getPartyTairetu(2, i);
					rankicon.setMonster(status.getIcon(id), i, status.getName(id), status.getNowSta(id, STA.STATUS.HP), status.getMaxSta(id, STA.STATUS.HP));
				}
				Transform ui = GameObject.Find("interface").transform;
				Debug.Log("rankicon: " + ui.Find("PanelIcon/s0/name").GetComponent<Text>().text + " " + ui.Find("PanelIcon/s0/hp").GetComponent<Text>().text
					+ " [" + ui.Find("PanelIcon/s0/icon").GetComponent<RawImage>().texture.name + "], "
					+ ui.Find("PanelIconM/s1/name").GetComponent<Text>().text + " " + ui.Find("PanelIconM/s1/hp").GetComponent<Text>().text);
				// After clsMonster, the log shows whether PanelIconM is still active.
				rankicon.clsMonster();
				Debug.Log("rankicon: clsMonster PanelIconM active=" + ui.Find("PanelIconM").gameObject.activeSelf);
			} else if (frame == 9) {
				// Frame 9 stops the macro and frame 10 restarts it, each logging position and
				// running state.
				macro.stop();
				Debug.Log("macro: stopped " + macro.pos() + " running=" + macro.running());
			} else if (frame == 10) {
				macro.restart();
				Debug.Log("macro: restarted running=" + macro.running());
			} else if (frame == 32) {
				// LOOP の後: 先頭の X がもう一度動いている
				Debug.Log("macro: looped " + macro.pos());
			} else if (frame == 40) {
				Debug.Log("macro: " + macro.pos());
				// Logs the final position before the macro is deleted; after frame 40 only the
				// select board is still handled.
				macro.delete();
				Debug.Log("macro: deleted running=" + macro.running());
				Debug.Log("model: walker x=" + model.getX(walker) + " transition running=" + model.getTransitionExec(walker, walkertran));
				Debug.Log("ai: " + frame + " frames in step with the worker");
			}
		}
	}

	/// <summary>
	/// The macro calls are protected: this subclass builds one macro and opens them.
	/// </summary>
	internal class ScriptSampleMacro : ScriptTransition {
		/// <summary>
		/// Id from newMacro, used by every forwarding method below, so build must run before any of
		/// them.
		/// </summary>
		private int macroid;
		private GameObject obj;

		// 先頭 X、NEXT で Y、SAME の組で Z と拡大 X、最後に LOOP (各 0.2 秒)
		public void build()
		{
			// newObj returns an index; getObj gives its GameObject, which is renamed and parented
			// under this component's object.
			int idx = newObj();
			obj = getObj(idx);
			obj.name = "macroobj";
			obj.transform.parent = gameObject.transform;
			macroid = newMacro();
			addMacro(macroid, MACRO_NEXTMODE.NEXT, newTranMacro(0.2f, idx, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_POSITION_X, new float[] { 0, 1 }));
			addMacro(macroid, MACRO_NEXTMODE.NEXT, newTranMacro(0.2f, idx, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_POSITION_Y, new float[] { 0, 1 }));
			addMacro(macroid, MACRO_NEXTMODE.SAME, newTranMacro(0.2f, idx, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_POSITION_Z, new float[] { 0, 1 }));
			// Scale X goes from 1 to 1, so it stays constant while this step takes its 0.2 s; at
			// 30 frames a second each step lasts 6 frames.
			addMacro(macroid, MACRO_NEXTMODE.LOOP, newTranMacro(0.2f, idx, TRANSITION_MODE.LINEAR, INSPECTOR_MODE.TRANSFORM_SCALE_X, new float[] { 1, 1 }));
		}
		public void start() { startMacro(macroid); }
		public void stop() { stopMacro(macroid); }
		public void restart() { restartMacro(macroid); }
		public void delete() { deleteMacro(macroid); }
		public bool running() { return isRunMacro(macroid); }
		public string pos()
		{
			// Reports local position and X scale as one string for the log.
			return "x=" + obj.transform.localPosition.x + " y=" + obj.transform.localPosition.y + " z=" + obj.transform.localPosition.z + " scale x=" + obj.transform.localScale.x;
		}
	}
}
