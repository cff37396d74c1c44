/*
 * Keeps a game's runtime state in one Unity component: character stats, parties with 24 formation
 * slots, flag records and quest records, each held in an int-keyed dictionary. Character and party
 * rows come from a tab-separated text asset that initStart caches and indexes. loadParty calls
 * loadSta for each member, and loadSta scales base stats by level into max, then copies max into
 * now. A battle turn goes from setLine through runLine into the randomised attack and defence
 * calculators, which build a message log. saveData and loadData pack the dictionaries into a
 * delimiter-nested string in PlayerPrefs, and quest appearance and clearance are decided by
 * looking up flag records by tag.
 */
using UnityEngine;
using System.Collections.Generic;

namespace lannolia {
	/// <summary>
	/// initStart has to run before loadSta or loadParty, because both read charadata_txt and the
	/// header row indices that initStart sets; the flag and quest tables are filled by
	/// initFlagDataAll and initQuestDataAll, which loadData calls.
	/// </summary>
	class ScriptStatusNormal : MonoBehaviour {
		// アイテム最大数
		public const int ITEM_SOUBI_MAX = 2;
		/// <summary>
		/// Besides its name, this value also sizes the field array that saveSystemData joins and
		/// loadSystemData declares.
		/// </summary>
		public const int ITEM_SOUKO_MAX = 100;
		// 区切り記号
		private const string KUGIRI1 = "\t";
		private const string KUGIRI2 = "\v";
		private const string KUGIRI3 = "\a";
		private const string KUGIRI4 = "\b";
		private const string KUGIRI5 = "\f";

		// ステータス管理
		private class statuskanri {
			public	string			name;
			public	string			icon;
			/// <summary>
			/// Set by setPartyTairetu when the character is put in a slot, and read by getTarget to
			/// find which party's TARGET value applies.
			/// </summary>
			public	int				partyid;
			/// <summary>
			/// bsc, now and max are indexed by (int)STATUS, whose 27 members fit in 100 cells. bsc
			/// holds values read from the text asset, max is bsc scaled by level in setCharaLevel,
			/// and now is the working copy that battles, addNowSta and the level-up check change.
			/// </summary>
			public	int[]			bsc = new int[100];
			public	int[]			now = new int[100];
			public	int[]			max = new int[100];
			public	int[]			equip = new int[30];
			/// <summary>
			/// Only line[0] is used here: setLine writes a KOUDOU value into it, and runLine and
			/// calcBougyo read it back.
			/// </summary>
			public	int[]			line = new int[10];
		}
		/// <summary>
		/// Keyed by character id; most lookups go through the dictionary indexer, so an unknown id
		/// throws unless the method first checks ContainsKey.
		/// </summary>
		private Dictionary<int, statuskanri>	gstatus = new Dictionary<int, statuskanri>();

		// パーティ管理
		private class partykanri {
			/// <summary>
			/// now is indexed by (int)PARTY. The slots ZENEI1 to SIEN8 hold character ids with 0
			/// meaning empty, and TARGET holds the id of the party this one attacks.
			/// </summary>
			public	int[]			now = new int[100];
			public	int[]			itemid = new int[100];
			public	int[]			itemkosu = new int[100];
		}
		/// <summary>
		/// Keyed by party id; delPartyChara also removes the stats of every character in the
		/// removed party's slots.
		/// </summary>
		private Dictionary<int, partykanri>	gparty = new Dictionary<int, partykanri>();

		// フラグ管理
		private class flagdatakanri {
			/// <summary>
			/// The string fields are copied verbatim from cells 2 to 10 of a flag text row, and
			/// calcFlagData compares them with lowercase keywords such as "result", "kill" or
			/// "add".
			/// </summary>
			public	string			tag;
			public	string			bscactive;
			public	string			jyoken;
			public	string			syurui;
			public	string			databasyo;
			public	string			databasyoid;
			public	string			enzan;
			public	string			atai1;
			public	string			atai2;
			/// <summary>
			/// Starts false only when the bscactive cell is "0"; calcFlagData skips flags whose
			/// active is false.
			/// </summary>
			public	bool			active;
			/// <summary>
			/// Read by tag through getFlagClear, which is how quest appearance and clearance
			/// conditions are tested.
			/// </summary>
			public	bool			flagclear;
			/// <summary>
			/// Counter that calcFlagData increments for kill tracking and compares against the
			/// record's atai2.
			/// </summary>
			public	decimal			data1;
		}
		private Dictionary<int, flagdatakanri>	gflagdata = new Dictionary<int, flagdatakanri>();

		// クエスト管理
		private class questdatakanri {
			/// <summary>
			/// Filled from cells 2 to 19 of a quest text row; only the three switches below are
			/// written to saves.
			/// </summary>
			public	int				charaid;
			public	string			name;
			/// <summary>
			/// syutugen1 and syutugen2 name flag tags that gate appearance, and tassei1 to tassei8
			/// name flag tags that gate clearance; an empty string means no condition.
			/// </summary>
			public	string			syutugen1;
			public	string			syutugen2;
			public	string			tassei1;
			public	string			tassei2;
			public	string			tassei3;
			public	string			tassei4;
			public	string			tassei5;
			public	string			tassei6;
			public	string			tassei7;
			public	string			tassei8;
			public	string			housyu1_syurui;
			public	string			housyu1_atai1;
			public	string			housyu1_atai2;
			public	string			housyu2_syurui;
			public	string			housyu2_atai1;
			public	string			housyu2_atai2;
			public	bool			active;
			public	bool			clear;
			public	bool			reward;
		}
		private Dictionary<int, questdatakanri>	gquestdata = new Dictionary<int, questdatakanri>();

		// システム
		private class systemkanri {
			/// <summary>
			/// system is indexed by (int)SYSTEM_DATA through setSystemdata and getSystemdata; flag
			/// is only saved and loaded in this class.
			/// </summary>
			public	int[]			system = new int[100];
			public	int[]			flag = new int[100];
		}
		private systemkanri		gsystem = new systemkanri();
		/// <summary>
		/// Values index gsystem.system, so BOTTONSIZE reads cell 1.
		/// </summary>
		public enum SYSTEM_DATA {		// SystemData
			LANGUAGE,
			BOTTONSIZE,
		}

		// 装備 種類
		public enum EQUIP_TYPE {		// EquipType
			MAIN,
			SUB,
			HEAD,
			BODY,
			LEGS,
			SHOES,
			BRACELET,
			ANKLET,
		}

		// 配列 アイテム
		public enum ITEM {				// Item
			ID,
			KOSUU,
			LEVEL,
			JYOUTAI,
		}

		// 配列 キャラデータ
		public static readonly string[] MCS_HUE = { // Hue
			"R", "YR", "Y", "GY", "G", "BG", "B", "PB", "P", "RP"
		};
		// 隊列名
		public static readonly string[] TAIRETU = {
			"なし",
			"前衛1", "前衛2", "前衛3", "前衛4", "前衛5", "前衛6", "前衛7", "前衛8",
			"後衛1", "後衛2", "後衛3", "後衛4", "後衛5", "後衛6", "後衛7", "後衛8",
			"支援1", "支援2", "支援3", "支援4", "支援5", "支援6", "支援7", "支援8"
		};
		/// <summary>
		/// Numbering starts at 1 here, unlike the other enums in this class.
		/// </summary>
		public enum CHARADATA {			// CharaData
			IROMEI	= 1,				// 名称
			FURIGANA,					// 読み仮名
			MCS,						// MCS色相
			RGB,						// 色名
			TYPEID,						// 性格・嗜好・傾向
			LEVEL,						// 相応の実力
			ABILITY_1,					// 能力１
			ABILITY_2,					// 能力２
			ABILITY_3,					// 能力３
			ABILITY_4,					// 能力４
			ABILITY_5,					// 能力５
			ABILITY_6,					// 能力６
		}

		// フラグデータ
		public enum FALGDATA_JOKEN {	// FalgData_Joken
			/// <summary>
			/// calcFlagData maps each member to the lowercase keyword used in the flag text's
			/// condition cell, and ALL maps to an empty string rather than "all".
			/// </summary>
			ALL,						// なんでもあり
			RESULT,						// リザルト
			SHOP,						// ショップ
			GUILD,						// ギルド
			MOVE,						// 移動時
			MENU,						// メニューを開く
			QUEST,						// クエスト
		}
		public enum FALGDATA_SYURUI {	// FalgData_Syurui
			/// <summary>
			/// ANCHOR has no keyword in calcFlagData's switch and falls to the empty default; the
			/// "move" branch compares the flag's syurui with the literal "anchor" instead.
			/// </summary>
			ANCHOR,						// アンカーを指定する場合
			ITEM,						// アイテム ID
			MONSTER,					// モンスター ID
			KILL,						// 討伐数
			CLEAR,						// クリア回数
			EQUIP,						// 装備
			NOW_HP,						// Status.Now系
			NOW_ATK,
			NOW_DEF,
			NOW_AGI,
			NOW_DEX,
			NOW_VIT,
			NOW_LUC,
			NOW_MP,
			NOW_IQ,
			NOW_KAZE,
			NOW_HI,
			NOW_MIZU,
			NOW_TUTI,
			NOW_EMO0,
			NOW_EMO1,
			NOW_EMO2,
			NOW_EMO3,
			NOW_EMO4,
			NOW_EMO5,
			NOW_EMO6,
			NOW_LEVEL,
			MAX_HP,						// Status.Max系
			MAX_ATK,
			MAX_DEF,
			MAX_AGI,
			MAX_DEX,
			MAX_VIT,
			MAX_LUC,
			MAX_MP,
			MAX_IQ,
			MAX_KAZE,
			MAX_HI,
			MAX_MIZU,
			MAX_TUTI,
			MAX_EMO0,
			MAX_EMO1,
			MAX_EMO2,
			MAX_EMO3,
			MAX_EMO4,
			MAX_EMO5,
			MAX_EMO6,
			MAX_LEVEL,
			AREAID,						// Party.now系
			POS_X,
			POS_Y,
			POS_Z,
			ROT_X,
			ROT_Y,
			ROT_Z,
			GOLD,
			TARGET,
		}
		public enum DATABASYO {			// DataBasyo
			/// <summary>
			/// calcFlagData turns these into the lowercase names "status", "party", "flagdata" and
			/// "questdata".
			/// </summary>
			NONE,
			STATUS,
			PARTY,
			FLAGDATA,
			QUESTDATA,
		}

		// クエストデータ
		public enum QUESTDATA {			// QuestData
			/// <summary>
			/// Chooses which field getQuestData and setQuestData read or write; the last three
			/// members map to bool switches and are converted through strings.
			/// </summary>
			NAME,
			HOUSYU1_SYURUI,				// 報酬
			HOUSYU1_ATAI1,
			HOUSYU1_ATAI2,
			HOUSYU2_SYURUI,
			HOUSYU2_ATAI1,
			HOUSYU2_ATAI2,
			ACTIVE,						// スイッチ
			CLEAR,
			REWARD,
		}

		// ステータス
		public enum STATUS {			// Status
			/// <summary>
			/// Indexes the stat arrays of each character. The order matters to setCharaLevel and
			/// initNow only through these names, but all 27 values must stay below the 100-cell
			/// array size.
			/// </summary>
			HP,
			ATK,
			DEF,
			AGI,
			DEX,
			VIT,
			LUC,
			MP,
			IQ,
			KAZE,						// 風
			HI,							// 炎
			MIZU,						// 水
			TUTI,						// 土
			EMO0,
			EMO1,
			EMO2,
			EMO3,
			EMO4,
			EMO5,
			EMO6,
			LEVEL,
			EXP,						// 現在のEXP
			OPTION1,
			OPTION2,
			OPTION3,
			OPTION4,
			OPTION5,
		}

		// パーティメンバー
		public enum PARTY {				// Party
			/// <summary>
			/// Indexes the now array of each party; AREAID to TARGET are shared state, and the
			/// later members describe formation and random encounters.
			/// </summary>
			AREAID,						// 所属エリア
			POS_X,
			POS_Y,
			POS_Z,
			ROT_X,
			ROT_Y,
			ROT_Z,
			GOLD,						// 所持金
			TARGET,						// ターゲット リーダーの指定
			LEADER,						// リーダー
			/// <summary>
			/// ZENEI1 through SIEN8 must remain 24 consecutive members in the same order as
			/// PARTY_TAIRETU, because slots are addressed as (int)PARTY.ZENEI1 plus a slot number
			/// from 0 to 23.
			/// </summary>
			ZENEI1,
			ZENEI2,
			ZENEI3,
			ZENEI4,
			ZENEI5,
			ZENEI6,
			ZENEI7,
			ZENEI8,
			KOUEI1,
			KOUEI2,
			KOUEI3,
			KOUEI4,
			KOUEI5,
			KOUEI6,
			KOUEI7,
			KOUEI8,
			SIEN1,
			SIEN2,
			SIEN3,
			SIEN4,
			SIEN5,
			SIEN6,
			SIEN7,
			SIEN8,
			PANEL_SCORE,				// メンバーボタンの表示数
			/// <summary>
			/// The SYUTUGEN values are filled by loadParty from the RAND, LV and SU cells of a
			/// party row.
			/// </summary>
			SYUTUGEN_RITU,				// 出現率
			SYUTUGEN_LV_MIN,			// 出現レベル
			SYUTUGEN_LV_MAX,
			SYUTUGEN_SU_MIN,			// 出現数
			SYUTUGEN_SU_MAX,
		}
		public enum PARTY_TAIRETU {		// PartyTairetu
			/// <summary>
			/// Member n maps to party cell ZENEI1 + n; for example KOUEI1 is 8 and SIEN8 is 23.
			/// </summary>
			ZENEI1,
			ZENEI2,
			ZENEI3,
			ZENEI4,
			ZENEI5,
			ZENEI6,
			ZENEI7,
			ZENEI8,
			KOUEI1,
			KOUEI2,
			KOUEI3,
			KOUEI4,
			KOUEI5,
			KOUEI6,
			KOUEI7,
			KOUEI8,
			SIEN1,
			SIEN2,
			SIEN3,
			SIEN4,
			SIEN5,
			SIEN6,
			SIEN7,
			SIEN8,
		}

		// 戦闘 命中
		public enum ATTACK_TYPE {		// AttackType
			/// <summary>
			/// calcKougeki and calcBougyo read a stat only for BUTURI and the four single elements,
			/// so the combined types roll from 0.
			/// </summary>
			NONE,						// なし
			BUTURI,						// 物理
			MAHOU_KAZE,					// 魔法（風）
			MAHOU_HI,					// 魔法（炎）
			MAHOU_MIZU,					// 魔法（水）
			MAHOU_TUTI,					// 魔法（土）
			MAHOU_KAZE_MIZU,			// 魔法（風水）
			MAHOU_HI_TUTI,				// 魔法（炎土）
		}

		// 戦闘 ターゲット指定
		public enum SELECT_TARGET {		// SelectTarget
			/// <summary>
			/// ZENEI makes calcSelectTarget search only the first eight slots.
			/// </summary>
			ZENEI,						// 前衛
		}

		// 戦闘 行動
		public enum KOUDOU {			// Koudou
			/// <summary>
			/// runLine attacks only for BUTURI and the four single elements; BOUGYO and NIGERU do
			/// nothing there, and the remaining members add a "did nothing" line.
			/// </summary>
			NONE,						// なし
			BUTURI,						// 物理
			MAHOU_KAZE,					// 魔法（風）
			MAHOU_HI,					// 魔法（炎）
			MAHOU_MIZU,					//〃（水）
			MAHOU_TUTI,					//〃（土）
			MAHOU_KAZE_MIZU,			//〃（風水）
			MAHOU_HI_TUTI,				//〃（炎土）
			BOUGYO,						// 防御
			NIGERU,						// 逃げる
		}

		// 戦闘 ターン数
		private int						battle_turn;
		// 行動メッセージ
		private string					linemsg;

		// データファイル
		private string[]				charadata_txt = null;
		/// <summary>
		/// Index of the header row under the status marker, found by initStart and read by loadSta
		/// for column names.
		/// </summary>
		private int						charadata_head = 0;
		/// <summary>
		/// Index of the header row under the party marker, read by loadParty for column names.
		/// </summary>
		private int						partydata_head = 0;
		/// <summary>
		/// Cached split lines of the flag and quest text assets; each is loaded once, when it is
		/// still null.
		/// </summary>
		private string[]				flagdata_txt = null;
		private string[]				questdata_txt = null;

		private string[]				charatype = null;
		private string[]				charaability = null;
		private string[]				charalevel = null;

		//======================================================================
		// 初期設定			
		public void initStart() {
			// Clears the four dictionaries but not gsystem, battle_turn or the cached text, so
			// system settings survive a restart of the game state.
			gstatus.Clear();
			gparty.Clear();
			gflagdata.Clear();
			gquestdata.Clear();

			// The character text is parsed only once per component, so later calls keep the cached
			// lines and header indices.
			if (charadata_txt == null) {
				int		linesu;
				int		charatabhead = 0;
				int		partytabhead = 0;

				TextAsset txttmp = null;
				try {
					txttmp = Resources.Load("data/charadata", typeof(TextAsset)) as TextAsset;
				} catch {
				}
				charadata_txt = txttmp.text.Split("\n"[0]);

				linesu = 0;
				charadata_head = 0;
				partydata_head = 0;
				// A single pass finds both tables; linesu is the index of the current line.
				foreach (string charraline in charadata_txt) {
					string[] charradata = charraline.Split(KUGIRI1[0]);
					if (charatabhead == 0) {
						if (charradata[0] == "marker" && charradata[1] == "status") {
							charatabhead = linesu;
						}
					} else {
						if (charadata_head == 0 && charradata[0] == string.Empty) {
							charadata_head = linesu;
						}
					}

					// Same search for the party table: the first line with an empty first cell
					// after the "marker"/"party" line becomes partydata_head.
					if (partytabhead == 0) {
						if (charradata[0] == "marker" && charradata[1] == "party") {
							partytabhead = linesu;
						}
					} else {
						if (partydata_head == 0 && charradata[0] == string.Empty) {
							partydata_head = linesu;
						}
					}

					linesu++;
				}
			}
		}

		//======================================================================
		// システムデータを保存
		public	bool saveSystemData() {
			string[]	strTmp;
			// Only cells 0 and 1 are filled; Join writes the 98 null cells as empty strings, so
			// the stored text is the system cells, \v, the flag cells, then 98 trailing \v
			// separators.
			string[]	strData = new string[ITEM_SOUKO_MAX];

			strTmp = System.Array.ConvertAll<int, string>(gsystem.system, delegate (int value) {
				return (value).ToString();
			});
			strData[0] = string.Join(KUGIRI1, strTmp);
			strTmp = System.Array.ConvertAll<int, string>(gsystem.flag, delegate (int value) {
				return (value).ToString();
			});
			strData[1] = string.Join(KUGIRI1, strTmp);
			string strText = string.Join(KUGIRI2, strData);
			// The text is encoded as UTF-16 bytes, Base64-encoded and stored under the PlayerPrefs
			// key "sysdata", which loadSystemData reverses.
			PlayerPrefs.SetString("sysdata", System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(strText)));

			return true;
		}
		//======================================================================
		// システムデータを読込
		public	bool loadSystemData() {
			string[]	strTmp;
			string[]	strData = new string[ITEM_SOUKO_MAX];

			// キーが無しならロードしない
			if (!PlayerPrefs.HasKey("sysdata")) {
				// Without the key, nothing is changed and false is returned, so the current
				// gsystem values remain.
				return false;
			}

			string strText = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("sysdata")));
			strData = strText.Split(KUGIRI2[0]);
			strTmp = strData[0].Split(KUGIRI1[0]);
			// The array is replaced by one as long as the saved cell count, and any cell that
			// fails to parse becomes 0.
			gsystem.system = System.Array.ConvertAll<string, int>(strTmp, delegate (string value) {
				int num;
				int.TryParse(value, out num);
				return num;
			});
			// Guards against text that has no second field, in which case gsystem.flag keeps its
			// current contents.
			if (1 < strData.Length) {
				strTmp = strData[1].Split(KUGIRI1[0]);
				gsystem.flag = System.Array.ConvertAll<string, int>(strTmp, delegate (string value) {
					int num;
					int.TryParse(value, out num);
					return num;
				});
			}

			return true;
		}
		//======================================================================
		// セーブ データを保存
		public	bool saveData(int num) {	// num:セーブ番号
			string[]	strTmp;
			// For status records the eight slots are bsc, now, max, name, icon, equip, line and
			// partyid. Party, flag and quest records overwrite only slots 0 to 2, so slots 3 to 7
			// still hold the last status record's text, and loadData ignores them.
			string[]	strData = new string[8];

			string	strTmp2, strTmp3;
			string[]	strTmp4;
			int		intTmp2;
			string[]	data = new string[4];

			strTmp3 = string.Empty;
			strTmp4 = new string[gstatus.Count];
			intTmp2 = 0;
			// Each character becomes "id\a" followed by its \v-joined fields, and the records are
			// joined with \b.
			foreach (int key in gstatus.Keys) {
				strTmp = System.Array.ConvertAll<int, string>(gstatus[key].bsc, delegate (int value) {
					return (value).ToString();
				});
				strData[0] = string.Join(KUGIRI1, strTmp);
				strTmp = System.Array.ConvertAll<int, string>(gstatus[key].now, delegate (int value) {
					return (value).ToString();
				});
				strData[1] = string.Join(KUGIRI1, strTmp);
				strTmp = System.Array.ConvertAll<int, string>(gstatus[key].max, delegate (int value) {
					return (value).ToString();
				});
				strData[2] = string.Join(KUGIRI1, strTmp);
				strData[3] = gstatus[key].name;
				strData[4] = gstatus[key].icon;
				strTmp = System.Array.ConvertAll<int, string>(gstatus[key].equip, delegate (int value) {
					return (value).ToString();
				});
				strData[5] = string.Join(KUGIRI1, strTmp);
				strTmp = System.Array.ConvertAll<int, string>(gstatus[key].line, delegate (int value) {
					return (value).ToString();
				});
				strData[6] = string.Join(KUGIRI1, strTmp);
				// partyid is stored as text and parsed back with int.TryParse on load.
				strData[7] = string.Empty + gstatus[key].partyid;
				strTmp2 = string.Join(KUGIRI2, strData);

				strTmp3 = key + KUGIRI3 + strTmp2;
				strTmp4[intTmp2++] = strTmp3;
			}
			data[0] = string.Join(KUGIRI4, strTmp4);

			strTmp3 = string.Empty;
			strTmp4 = new string[gparty.Count];
			intTmp2 = 0;
			foreach (int key in gparty.Keys) {
				strTmp = System.Array.ConvertAll<int, string>(gparty[key].now, delegate (int value) {
					return (value).ToString();
				});
				strData[0] = string.Join(KUGIRI1, strTmp);
				strTmp = System.Array.ConvertAll<int, string>(gparty[key].itemid, delegate (int value) {
					return (value).ToString();
				});
				strData[1] = string.Join(KUGIRI1, strTmp);
				strTmp = System.Array.ConvertAll<int, string>(gparty[key].itemkosu, delegate (int value) {
					return (value).ToString();
				});
				strData[2] = string.Join(KUGIRI1, strTmp);
				strTmp2 = string.Join(KUGIRI2, strData);

				strTmp3 = key + KUGIRI3 + strTmp2;
				strTmp4[intTmp2++] = strTmp3;
			}
			data[1] = string.Join(KUGIRI4, strTmp4);

			strTmp3 = string.Empty;
			strTmp4 = new string[gflagdata.Count];
			intTmp2 = 0;
			foreach (int key in gflagdata.Keys) {
				// Only active, flagclear and data1 are saved; loadData rebuilds the other flag
				// fields from the flag text asset.
				if (gflagdata[key].active) {
					strData[0] = "1";
				} else {
					strData[0] = "0";
				}
				if (gflagdata[key].flagclear) {
					strData[1] = "1";
				} else {
					strData[1] = "0";
				}
				strData[2] = gflagdata[key].data1.ToString();
				strTmp2 = string.Join(KUGIRI2, strData);

				strTmp3 = key + KUGIRI3 + strTmp2;
				strTmp4[intTmp2++] = strTmp3;
			}
			data[2] = string.Join(KUGIRI4, strTmp4);

			strTmp3 = string.Empty;
			strTmp4 = new string[gquestdata.Count];
			intTmp2 = 0;
			foreach (int key in gquestdata.Keys) {
				// Quests store only the active, clear and reward switches as "1" or "0".
				if (gquestdata[key].active) {
					strData[0] = "1";
				} else {
					strData[0] = "0";
				}
				if (gquestdata[key].clear) {
					strData[1] = "1";
				} else {
					strData[1] = "0";
				}
				if (gquestdata[key].reward) {
					strData[2] = "1";
				} else {
					strData[2] = "0";
				}
				strTmp2 = string.Join(KUGIRI2, strData);

				strTmp3 = key + KUGIRI3 + strTmp2;
				strTmp4[intTmp2++] = strTmp3;
			}
			data[3] = string.Join(KUGIRI4, strTmp4);

			// セーブデータの保存
			string	strText = string.Join(KUGIRI5, data);

			// Stored under "save" plus the slot number, for example "save2" for num 2, with the
			// same UTF-16 and Base64 encoding as the system data.
			PlayerPrefs.SetString("save" + num, System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(strText)));

			return true;
		}
		//======================================================================
		// セーブ データを読込
		public	bool loadData(int num) {	// num:セーブ番号
			string[]	strList;
			string[]	strData = new string[8];
			string strTmp;
			string[]	data = new string[4];

			// キーが無しならロードしない
			if (!PlayerPrefs.HasKey("save" + num)) {
				// A missing slot returns false before anything is cleared, so the current state is
				// kept.
				return false;
			}

			string strText = System.Text.Encoding.Unicode.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("save" + num)));
			// The four \f-separated sections are, in order, status, party, flag and quest.
			data = strText.Split(KUGIRI5[0]);
			gstatus.Clear();
			// RemoveEmptyEntries drops empty record strings, so an empty table yields no records.
			strList = data[0].Split(KUGIRI4.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in strList) {
				string[] midasi = list.Split(KUGIRI3[0]);
				int key;
				// An id that fails to parse becomes key 0.
				int.TryParse(midasi[0], out key);
				strTmp = midasi[1];
				strData = strTmp.Split(KUGIRI2[0]);

				statuskanri tmp = new statuskanri();

				string[] cells = strData[0].Split(KUGIRI1[0]);
				// Each restored array takes the saved cell count rather than the default size.
				tmp.bsc = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				cells = strData[1].Split(KUGIRI1[0]);
				tmp.now = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				cells = strData[2].Split(KUGIRI1[0]);
				tmp.max = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				tmp.name = strData[3];
				tmp.icon = strData[4];
				cells = strData[5].Split(KUGIRI1[0]);
				tmp.equip = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				cells = strData[6].Split(KUGIRI1[0]);
				tmp.line = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				int.TryParse(strData[7], out tmp.partyid);

				// gstatus was cleared above, so each saved id is added once.
				gstatus.Add(key, tmp);
			}
			gparty.Clear();
			strList = data[1].Split(KUGIRI4.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in strList) {
				string[] midasi = list.Split(KUGIRI3[0]);
				int key;
				int.TryParse(midasi[0], out key);
				strTmp = midasi[1];
				strData = strTmp.Split(KUGIRI2[0]);

				partykanri	tmp = new partykanri();
				string[] cells = strData[0].Split(KUGIRI1[0]);
				tmp.now = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				cells = strData[1].Split(KUGIRI1[0]);
				tmp.itemid = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});
				cells = strData[2].Split(KUGIRI1[0]);
				tmp.itemkosu = System.Array.ConvertAll<string, int>(cells, delegate (string value) {
					int parsed;
					int.TryParse(value, out parsed);
					return parsed;
				});

				gparty.Add(key, tmp);
			}
			gflagdata.Clear();
			// The flag table is first rebuilt from the text asset, then the saved switches are
			// laid over it.
			initFlagDataAll();
			strList = data[2].Split(KUGIRI4.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in strList) {
				string[] midasi = list.Split(KUGIRI3[0]);
				int key;
				int.TryParse(midasi[0], out key);
				strTmp = midasi[1];
				// Saved ids that are missing from the current flag text are skipped without a
				// message.
				if (!gflagdata.ContainsKey(key)) {
					continue;
				}
				strData = strTmp.Split(KUGIRI2[0]);
				// Only "1" is applied; a saved "0" leaves the value initFlagDataAll set, so a flag
				// whose bscactive is not "0" stays active after loading.
				if (strData[0] == "1") {
					gflagdata[key].active = true;
				}
				if (strData[1] == "1") {
					gflagdata[key].flagclear = true;
				}
				// If the saved counter fails to parse, TryParse writes 0 into data1.
				decimal.TryParse(strData[2], out gflagdata[key].data1);
			}
			gquestdata.Clear();
			// Quest switches are laid over a fresh table in the same way, but unknown ids are
			// logged before they are skipped.
			initQuestDataAll();
			strList = data[3].Split(KUGIRI4.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string list in strList) {
				string[] midasi = list.Split(KUGIRI3[0]);
				int key;
				int.TryParse(midasi[0], out key);
				strTmp = midasi[1];
				if (!gquestdata.ContainsKey(key)) {
					Debug.LogError("Key not found:gquestdata[" + key + "]");
					continue;
				}
				strData = strTmp.Split(KUGIRI2[0]);
				if (strData[0] == "1") {
					gquestdata[key].active = true;
				}
				if (strData[1] == "1") {
					gquestdata[key].clear = true;
				}
				if (strData[2] == "1") {
					gquestdata[key].reward = true;
				}
			}

			return true;
		}

		//======================================================================
		// システムデータを設定
		public	void setSystemdata(SYSTEM_DATA key, int data) {
			// There is no bounds check; the key's integer value indexes the array directly.
			gsystem.system[(int) key] = data;
		}
		//======================================================================
		// システムデータを取得
		public	int getSystemdata(SYSTEM_DATA key) {
			return gsystem.system[(int) key];
		}
		//======================================================================
		// ボタンの縦サイズ取得(0なら1とする)
		public	int getSysBtnSize() {
			// A stored 0, which is also the value before any save is loaded, is reported as 1.
			int		bottonsize = gsystem.system[(int) SYSTEM_DATA.BOTTONSIZE];
			if (bottonsize == 0) {
				bottonsize = 1;
			}
			return bottonsize;
		}
		//======================================================================
		// ステータス情報初期化
		public	void initSta(int charaid) {
			// Replaces any existing entry with a zeroed record, which also drops its partyid.
			if (gstatus.ContainsKey(charaid)) {
				gstatus.Remove(charaid);
			}

			statuskanri	tmp = new statuskanri();
			gstatus.Add(charaid, tmp);
		}
		//======================================================================
		// ステータス情報読込
		public	void loadSta(int charaid) {
			// The entry is reset even when no row is found later, leaving an all-zero record in
			// that case.
			initSta(charaid);

			int				key, i;
			string[]		temp_array;

			// The header row located by initStart supplies the column names, and the position of
			// "ID" gives the column that holds character ids.
			string[]		charadatahead = charadata_txt[charadata_head].Split(KUGIRI1[0]);
			int				charaid_head = -1;
			for (int head = 0; head < charadatahead.Length; head++) {
				if (charadatahead[head] == "ID") {
					charaid_head = head;
					break;
				}
			}
			// Without an ID column, the zeroed record from initSta is kept.
			if (charaid_head < 0) {
				return;
			}

			key = 0;
			int				charatabhead = 0;
			string[]		charadata = null;
			// The file is scanned again from the top; key counts lines here and is reused below as
			// a parse target.
			foreach (string charraline in charadata_txt) {
				temp_array = charraline.Split(KUGIRI1[0]);
				if(charatabhead == 0) {
					if(temp_array[0] == "marker" && temp_array[1] == "status") {
						charatabhead = key;
					}
				} else {
					// Rows after the status marker with an empty first cell are candidates. The
					// header row itself also matches, but int.Parse("ID") throws and is caught, as
					// is a row too short for the ID column.
					if(temp_array[0] == string.Empty) {
						try {
							if (int.Parse(temp_array[charaid_head]) == charaid) {
								charadata = temp_array;
								break;
							}
						}catch {
							// エラー処理・無処理
						}
					}
				}
				key++;
			}
			// If no row matched, the character keeps the zeroed record.
			if (charadata == null) {
				return;
			}

			// Defaults set before the row overrides them: 50 for most stats, 0 for KAZE, HI, MIZU
			// and TUTI, level 1 and EXP 0.
			gstatus[charaid].bsc[(int)STATUS.HP] = 50;
			gstatus[charaid].bsc[(int)STATUS.ATK] = 50;
			gstatus[charaid].bsc[(int)STATUS.DEF] = 50;
			gstatus[charaid].bsc[(int)STATUS.AGI] = 50;
			gstatus[charaid].bsc[(int)STATUS.DEX] = 50;
			gstatus[charaid].bsc[(int)STATUS.VIT] = 50;
			gstatus[charaid].bsc[(int)STATUS.LUC] = 50;
			gstatus[charaid].bsc[(int)STATUS.MP] = 50;
			gstatus[charaid].bsc[(int)STATUS.IQ] = 50;
			gstatus[charaid].bsc[(int)STATUS.KAZE] = 0;
			gstatus[charaid].bsc[(int)STATUS.HI] = 0;
			gstatus[charaid].bsc[(int)STATUS.MIZU] = 0;
			gstatus[charaid].bsc[(int)STATUS.TUTI] = 0;
			gstatus[charaid].bsc[(int)STATUS.EMO0] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO1] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO2] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO3] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO4] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO5] = 50;
			gstatus[charaid].bsc[(int)STATUS.EMO6] = 50;
			gstatus[charaid].bsc[(int)STATUS.LEVEL] = 1;
			gstatus[charaid].bsc[(int)STATUS.EXP] = 0;
			// Each header column is matched by name. Unknown columns are ignored, and a cell that
			// fails to parse leaves the default in place.
			for (i = 0; i < charadatahead.Length; i++) {
				string str = charadatahead[i];
				if (str == "NAME") {
					gstatus[charaid].name = charadata[i];
				} else if (str == "ICON") {
					gstatus[charaid].icon = charadata[i];
				} else if (str == "HP") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.HP] = key;
					}
				} else if (str == "ATK") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.ATK] = key;
					}
				} else if (str == "DEF") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.DEF] = key;
					}
				} else if (str == "AGI") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.AGI] = key;
					}
				} else if (str == "DEX") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.DEX] = key;
					}
				} else if (str == "VIT") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.VIT] = key;
					}
				} else if (str == "LUC") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.LUC] = key;
					}
				} else if (str == "MP") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.MP] = key;
					}
				} else if (str == "IQ") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.IQ] = key;
					}
				} else if (str == "KAZE") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.KAZE] = key;
					}
				} else if (str == "HI") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.HI] = key;
					}
				} else if (str == "MIZU") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.MIZU] = key;
					}
				} else if (str == "TUTI") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.TUTI] = key;
					}
				} else if (str == "EMO0") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO0] = key;
					}
				} else if (str == "EMO1") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO1] = key;
					}
				} else if (str == "EMO2") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO2] = key;
					}
				} else if (str == "EMO3") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO3] = key;
					}
				} else if (str == "EMO4") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO4] = key;
					}
				} else if (str == "EMO5") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO5] = key;
					}
				} else if (str == "EMO6") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.EMO6] = key;
					}
				} else if (str == "LEVEL") {
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.LEVEL] = key;
					}
				} else if (str == "DROP_EXP") {	// 報酬 : 経験値
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.OPTION1] = key;
					}
				} else if (str == "DROP_GOLD") {	// 報酬 : 所持金
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.OPTION2] = key;
					}
				} else if (str == "NPCAI") {	// NPC CHRAID
					if (int.TryParse(charadata[i], out key)) {
						gstatus[charaid].bsc[(int)STATUS.OPTION3] = key;
					}
				}
			}

			// For example, HP 50 with LEVEL 3 gives max HP 150, and initNow then sets now HP to
			// 150.
			setCharaLevel(charaid, gstatus[charaid].bsc[(int)STATUS.LEVEL]);

			initNow(charaid);

			return;
		}

		//======================================================================
		// 戦闘 現在のターン数
		public	void setBattleTurn(int var) {
			battle_turn = var;
		}
		//======================================================================
		// 戦闘 現在のターン数
		public	int nextBattleTurn() {
			// Increments first and returns the new count; battle_turn is subtracted from both
			// evasion and defence rolls, so later turns favour the attacker.
			battle_turn++;
			return battle_turn;
		}
		//======================================================================
		// 戦闘 現在のターン数
		public	int getBattleTurn() {
			return battle_turn;
		}

		//======================================================================
		// 戦闘 行動
		public	void setLine(int charaid, KOUDOU koudou) {
			// Stores the chosen action for runLine; calcBougyo doubles defence while it equals
			// BOUGYO.
			gstatus[charaid].line[0] = (int) koudou;
		}
		//======================================================================
		public	int getLine(int charaid) {
			return gstatus[charaid].line[0];
		}

		//======================================================================
		public	string runLine(int charaid) {
			//-----------------------------------------------------------
			linemsg = null;
			// The actor's party TARGET cell is used as the id of the opposing party.
			int targetid = getTarget(charaid);
			int targetid_sel;

			// The combined magic types and NONE reach the final else and only add a "did nothing"
			// line.
			if (gstatus[charaid].line[0] == (int) KOUDOU.BUTURI) {
				//-----------------------------------------------------------
				// 物理攻撃
				if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
					// A defeated actor does nothing; otherwise the target is the first living
					// character in the opposing party's front eight slots, and 0 means none was
					// found.
					targetid_sel = calcSelectTarget(targetid, SELECT_TARGET.ZENEI);
					// ターゲットが存在してたら
					if (0<targetid_sel) {
						calcKougeki(ATTACK_TYPE.BUTURI, charaid, targetid_sel);
					}
				}
			} else if (gstatus[charaid].line[0] == (int) KOUDOU.BOUGYO
					|| gstatus[charaid].line[0] == (int) KOUDOU.NIGERU) {
				//-----------------------------------------------------------
				// 防御・逃げる
			} else if (gstatus[charaid].line[0] == (int) KOUDOU.MAHOU_KAZE) {
				//-----------------------------------------------------------
				// 魔法__風
				if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
					targetid_sel = calcSelectTarget(targetid, SELECT_TARGET.ZENEI);
					// ターゲットが存在してたら
					if (0<targetid_sel) {
						calcKougeki(ATTACK_TYPE.MAHOU_KAZE, charaid, targetid_sel);
					}
				}
			} else if (gstatus[charaid].line[0] == (int) KOUDOU.MAHOU_HI) {
				//-----------------------------------------------------------
				// 魔法__炎
				if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
					targetid_sel = calcSelectTarget(targetid, SELECT_TARGET.ZENEI);
					// ターゲットが存在してたら
					if (0<targetid_sel) {
						calcKougeki(ATTACK_TYPE.MAHOU_HI, charaid, targetid_sel);
					}
				}
			} else if (gstatus[charaid].line[0] == (int) KOUDOU.MAHOU_MIZU) {
				//-----------------------------------------------------------
				// 魔法__水
				if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
					targetid_sel = calcSelectTarget(targetid, SELECT_TARGET.ZENEI);
					// ターゲットが存在してたら
					if (0<targetid_sel) {
						calcKougeki(ATTACK_TYPE.MAHOU_MIZU, charaid, targetid_sel);
					}
				}
			} else if (gstatus[charaid].line[0] == (int) KOUDOU.MAHOU_TUTI) {
				//-----------------------------------------------------------
				// 魔法__土
				if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
					targetid_sel = calcSelectTarget(targetid, SELECT_TARGET.ZENEI);
					// ターゲットが存在してたら
					if (0<targetid_sel) {
						calcKougeki(ATTACK_TYPE.MAHOU_TUTI, charaid, targetid_sel);
					}
				}
			} else {
				//-----------------------------------------------------------
				// 攻撃以外
				addLineMsg(gstatus[charaid].name + "は何もしなかった");
			}

			// Returns null when no line was added, for example when the actor is defeated, no
			// target is alive, or the action is BOUGYO or NIGERU.
			return linemsg;
		}

		//======================================================================
		private void addLineMsg(string s) {
			// Lines added during one runLine are joined with a newline, and runLine starts each
			// turn from null.
			if (linemsg == null) {
				linemsg = s;
			} else {
				linemsg = linemsg + "\n" + s;
			}
		}

		//======================================================================
		// 戦闘 攻撃
		public	int calcKougeki(ATTACK_TYPE	attacktype, int charaid_A, int charaid_B) {
			//-----------------------------------------------------------
			if (attacktype == ATTACK_TYPE.BUTURI) {
				// 物理行動の場合
				// 命中 : 器用さ
				int meityu	= calcMeityuu(attacktype, charaid_A);
				// 回避 : 素早さ
				int kaihi 	= calcKaihi(attacktype, charaid_B);
				// 回避上下
				kaihi 		-= battle_turn;
				// 回避判定
				if (meityu < kaihi) {
					// Reached when the hit roll is strictly below evasion. For example, DEX 100
					// rolls 70 to 100 and AGI 120 rolls 84 to 120; on turn 5 evasion becomes 79 to
					// 115, so a hit roll of 80 against an evasion of 90 misses and returns 0
					// damage.
					addLineMsg(gstatus[charaid_A].name + "` `Attack`:`回避された` !?");
					return 0;
				}
			} else {
			//----------------------------------------------------------
				// 物理以外の行動の場合
			}

			// Non-physical types skip the hit check and always reach this point.
			addLineMsg(gstatus[charaid_A].name + "` `Attack`:`命中` !");

			//-----------------------------------------------------------
			// 攻撃値
			int kougeki	= calcKougeki(attacktype, charaid_A);

			//-----------------------------------------------------------
			// 防御値
			int bougyo	= calcBougyo(attacktype, charaid_B);
			//-----------------------------------------------------------
			// 防御上下
			bougyo		-= battle_turn;

			//-----------------------------------------------------------
			// ダメージ
			int dameeji = kougeki - bougyo;
			// For example, an attack roll of 55 against a defence roll of 40 on turn 2 gives 55 -
			// (40 - 2) = 17; any result below 1, including negatives, becomes 0.
			if (dameeji < 1) {
				dameeji = 0;
			}
			// addDameeji clamps HP at 0, so the defeat check below triggers exactly when HP
			// reaches 0.
			addDameeji(charaid_B, dameeji);
			addLineMsg(gstatus[charaid_B].name + "` `HP:-" + dameeji);

			//-----------------------------------------------------------
			// やられ
			if (gstatus[charaid_B].now[(int) STATUS.HP] < 1) {
				// Only a message is added; the defeated character stays in its slot and is skipped
				// by later HP checks.
				addLineMsg(gstatus[charaid_B].name + "` `戦闘不能` !");
			}

			return dameeji;
		}

		//======================================================================
		// ステータス 増減
		public int addNowSta(int charaid, STATUS status, int var) {
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}
			// Unlike addDameeji there is no clamping. An unknown id returns 0, which callers
			// cannot tell apart from a real 0.
			int result = gstatus[charaid].now[(int) status];
			result += var;
			gstatus[charaid].now[(int) status] = result;
			return result;
		}
		// ステータス 取得
		public int getNowSta(int charaid, STATUS status) {
			// Returns 0 for an unknown character id rather than throwing.
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}
			return gstatus[charaid].now[(int) status];
		}
		// ステータス 取得(最大)
		public int getMaxSta(int charaid, STATUS status) {
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}
			return gstatus[charaid].max[(int) status];
		}
		//======================================================================
		// ステータス 名前 取得
		public string getName(int charaid) {
			// Uses the dictionary indexer directly, so an unknown id throws KeyNotFoundException;
			// getIcon behaves the same.
			return gstatus[charaid].name;
		}
		//======================================================================
		// ステータス アイコン 取得
		public string getIcon(int charaid) {
			return gstatus[charaid].icon;
		}
		//======================================================================
		// ステータス アイコン から ID 取得
		public int getIconToCharaid(string icon) {
			// Returns the first character in dictionary enumeration order whose icon matches, or 0
			// when none does.
			foreach (int charaid in gstatus.Keys) {
				if (gstatus[charaid].icon == icon) {
					return charaid;
				}
			}
			return 0;
		}

		//======================================================================
		// ステータスから ターゲット情報を取得
		public	int getTarget(int charaid) {
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			// 所属パーティのターゲットを返す
			int	partyid = gstatus[charaid].partyid;
			// The character's partyid must name an existing party, because the indexer throws
			// otherwise.
			return gparty[partyid].now[(int) PARTY.TARGET];
		}
		//======================================================================
		// ダメージ
		public	void addDameeji(int charaid, int dameeji) {
			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return ;
			}

			// HP is floored at 0 after subtracting, so negative HP never persists.
			gstatus[charaid].now[(int) STATUS.HP] -= dameeji;
			if (gstatus[charaid].now[(int) STATUS.HP] < 0) {
				gstatus[charaid].now[(int) STATUS.HP] = 0;
			}
		}

		//======================================================================
		// 素早さ 算出
		public	int calcSubayasa(int charaid) {
			int	result = 0;

			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			result = gstatus[charaid].now[(int) STATUS.AGI];
			// Unity's integer Random.Range excludes its upper bound, so result + 1 makes the roll
			// 70% to 100% inclusive; for AGI 15, 15 * 7 / 10 truncates to 10, giving 10 to 15.
			result = Random.Range(result * 7 / 10, result + 1);
			return result;
		}

		//======================================================================
		// 命中値 : 命中 算出
		public	int calcMeityuu(ATTACK_TYPE attacktype, int charaid) {
			int	result = 0;

			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			// Only physical attacks read DEX; any other type rolls Range(0, 1), which is always 0.
			if (attacktype == ATTACK_TYPE.BUTURI) {
				result = gstatus[charaid].now[(int) STATUS.DEX];
			}
			result = Random.Range(result * 7 / 10, result + 1);
			return result;
		}

		//======================================================================
		// 回避値 : 素早さ 算出
		public	int calcKaihi(ATTACK_TYPE attacktype, int charaid) {
			int result = 0;

			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			// Evasion likewise reads AGI only for physical attacks and is 0 otherwise.
			if (attacktype == ATTACK_TYPE.BUTURI) {
				result = gstatus[charaid].now[(int) STATUS.AGI];
			}
			result = Random.Range(result * 7 / 10, result + 1);
			return result;
		}

		//======================================================================
		// 攻撃値 : タイプ毎に指定 算出 (初期値 攻撃)
		public	int calcKougeki(ATTACK_TYPE attacktype, int charaid) {
			int	result = 0;

			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			// Magic attacks use the attacker's matching element stat, and the defender's same
			// element stat is used as defence in calcBougyo.
			if (attacktype == ATTACK_TYPE.BUTURI) {
				result = gstatus[charaid].now[(int) STATUS.ATK];
			} else if (attacktype == ATTACK_TYPE.MAHOU_KAZE) {
				result = gstatus[charaid].now[(int) STATUS.KAZE];
			} else if (attacktype == ATTACK_TYPE.MAHOU_HI) {
				result = gstatus[charaid].now[(int) STATUS.HI];
			} else if (attacktype == ATTACK_TYPE.MAHOU_MIZU) {
				result = gstatus[charaid].now[(int) STATUS.MIZU];
			} else if (attacktype == ATTACK_TYPE.MAHOU_TUTI) {
				result = gstatus[charaid].now[(int) STATUS.TUTI];
			}
			result = Random.Range(result * 7 / 10, result + 1);
			return result;
		}

		//======================================================================
		// 防御値 : タイプ毎に指定 算出 (初期値 守備)
		public	int calcBougyo(ATTACK_TYPE attacktype, int charaid) {
			int	result = 0;

			// キーが無ければ処理しない
			if (gstatus.ContainsKey(charaid) == false) {
				return 0;
			}

			// The element stat is read from the defender, so a character with high KAZE both hits
			// and resists wind strongly.
			if (attacktype == ATTACK_TYPE.BUTURI) {
				result = gstatus[charaid].now[(int) STATUS.DEF];
			} else if (attacktype == ATTACK_TYPE.MAHOU_KAZE) {
				result = gstatus[charaid].now[(int) STATUS.KAZE];
			} else if (attacktype == ATTACK_TYPE.MAHOU_HI) {
				result = gstatus[charaid].now[(int) STATUS.HI];
			} else if (attacktype == ATTACK_TYPE.MAHOU_MIZU) {
				result = gstatus[charaid].now[(int) STATUS.MIZU];
			} else if (attacktype == ATTACK_TYPE.MAHOU_TUTI) {
				result = gstatus[charaid].now[(int) STATUS.TUTI];
			}

			// 防御時は 防御値2倍
			if (gstatus[charaid].line[0] == (int) KOUDOU.BOUGYO) {
				result = result * 2;
			}
			result = Random.Range(result * 7 / 10, result + 1);
			return result;
		}

		// 攻撃
		private void runAttack(int charaid) {
		}

		// レベルアップ
		public	int runLevelUp(int charaid) {
			// 判定 : 指定経験値が足りてなければ処理しない
			if (isLevelUp(charaid) == false) {
				// Returns 0 without changing anything when the experience check fails.
				return 0;
			}

			// レベル上昇
			int level = gstatus[charaid].max[(int) STATUS.LEVEL];
			// The new level comes from max LEVEL plus one, and the methods below rebuild max and
			// then copy it into now. Because max EXP is 0, current EXP resets to 0 and surplus
			// experience is dropped, while HP and every other now stat are refilled.
			level++;

			// レベル 最大値
			setCharaLevel(charaid, level);

			// レベル 実数
			initNow(charaid);

			return level;
		}

		// レベルアップ判定
		public	bool isLevelUp(int charaid) {
			bool result = false;

			// レベル
			int level = gstatus[charaid].now[(int) STATUS.LEVEL];
			// 保有経験値
			int exp = gstatus[charaid].now[(int) STATUS.EXP];

			// 判定 : 指定経験値が足りていれば
			if (level * 100 <= exp) {
				// The threshold is now LEVEL times 100; for example, level 3 needs at least 300
				// EXP.
				result = true;
			}

			return result;
		}

		// レベル設定
		private void setCharaLevel(int charaid, int level){
			// The nine combat stats and four elements scale linearly with level; for example, bsc
			// ATK 40 at level 4 gives max ATK 160.
			gstatus[charaid].max[(int) STATUS.HP] = gstatus[charaid].bsc[(int) STATUS.HP] * level;
			gstatus[charaid].max[(int) STATUS.ATK] = gstatus[charaid].bsc[(int) STATUS.ATK] * level;
			gstatus[charaid].max[(int) STATUS.DEF] = gstatus[charaid].bsc[(int) STATUS.DEF] * level;
			gstatus[charaid].max[(int) STATUS.AGI] = gstatus[charaid].bsc[(int) STATUS.AGI] * level;
			gstatus[charaid].max[(int) STATUS.DEX] = gstatus[charaid].bsc[(int) STATUS.DEX] * level;
			gstatus[charaid].max[(int) STATUS.VIT] = gstatus[charaid].bsc[(int) STATUS.VIT] * level;
			gstatus[charaid].max[(int) STATUS.LUC] = gstatus[charaid].bsc[(int) STATUS.LUC] * level;
			gstatus[charaid].max[(int) STATUS.MP] = gstatus[charaid].bsc[(int) STATUS.MP] * level;
			gstatus[charaid].max[(int) STATUS.IQ] = gstatus[charaid].bsc[(int) STATUS.IQ] * level;
			gstatus[charaid].max[(int) STATUS.KAZE] = gstatus[charaid].bsc[(int) STATUS.KAZE] * level;
			gstatus[charaid].max[(int) STATUS.HI] = gstatus[charaid].bsc[(int) STATUS.HI] * level;
			gstatus[charaid].max[(int) STATUS.MIZU] = gstatus[charaid].bsc[(int) STATUS.MIZU] * level;
			gstatus[charaid].max[(int) STATUS.TUTI] = gstatus[charaid].bsc[(int) STATUS.TUTI] * level;
			// The EMO values and OPTION values are copied without scaling.
			gstatus[charaid].max[(int) STATUS.EMO0] = gstatus[charaid].bsc[(int) STATUS.EMO0];
			gstatus[charaid].max[(int) STATUS.EMO1] = gstatus[charaid].bsc[(int) STATUS.EMO1];
			gstatus[charaid].max[(int) STATUS.EMO2] = gstatus[charaid].bsc[(int) STATUS.EMO2];
			gstatus[charaid].max[(int) STATUS.EMO3] = gstatus[charaid].bsc[(int) STATUS.EMO3];
			gstatus[charaid].max[(int) STATUS.EMO4] = gstatus[charaid].bsc[(int) STATUS.EMO4];
			gstatus[charaid].max[(int) STATUS.EMO5] = gstatus[charaid].bsc[(int) STATUS.EMO5];
			gstatus[charaid].max[(int) STATUS.EMO6] = gstatus[charaid].bsc[(int) STATUS.EMO6];
			gstatus[charaid].max[(int) STATUS.LEVEL] = level;
			// max EXP is always 0, so the EXP copy in initNow clears current experience.
			gstatus[charaid].max[(int) STATUS.EXP] = 0;
			gstatus[charaid].max[(int) STATUS.OPTION1] = gstatus[charaid].bsc[(int) STATUS.OPTION1];
			gstatus[charaid].max[(int) STATUS.OPTION2] = gstatus[charaid].bsc[(int) STATUS.OPTION2];
			gstatus[charaid].max[(int) STATUS.OPTION3] = gstatus[charaid].bsc[(int) STATUS.OPTION3];
			gstatus[charaid].max[(int) STATUS.OPTION4] = gstatus[charaid].bsc[(int) STATUS.OPTION4];
			gstatus[charaid].max[(int) STATUS.OPTION5] = gstatus[charaid].bsc[(int) STATUS.OPTION5];
		}

		// レベル更新
		private void initNow(int charaid) {
			// Every stat with a max counterpart is overwritten, including HP and EXP, so calling
			// this during a battle fully heals the character.
			gstatus[charaid].now[(int) STATUS.HP] = gstatus[charaid].max[(int) STATUS.HP];
			gstatus[charaid].now[(int) STATUS.ATK] = gstatus[charaid].max[(int) STATUS.ATK];
			gstatus[charaid].now[(int) STATUS.DEF] = gstatus[charaid].max[(int) STATUS.DEF];
			gstatus[charaid].now[(int) STATUS.AGI] = gstatus[charaid].max[(int) STATUS.AGI];
			gstatus[charaid].now[(int) STATUS.DEX] = gstatus[charaid].max[(int) STATUS.DEX];
			gstatus[charaid].now[(int) STATUS.VIT] = gstatus[charaid].max[(int) STATUS.VIT];
			gstatus[charaid].now[(int) STATUS.LUC] = gstatus[charaid].max[(int) STATUS.LUC];
			gstatus[charaid].now[(int) STATUS.MP] = gstatus[charaid].max[(int) STATUS.MP];
			gstatus[charaid].now[(int) STATUS.IQ] = gstatus[charaid].max[(int) STATUS.IQ];
			gstatus[charaid].now[(int) STATUS.KAZE] = gstatus[charaid].max[(int) STATUS.KAZE];
			gstatus[charaid].now[(int) STATUS.HI] = gstatus[charaid].max[(int) STATUS.HI];
			gstatus[charaid].now[(int) STATUS.MIZU] = gstatus[charaid].max[(int) STATUS.MIZU];
			gstatus[charaid].now[(int) STATUS.TUTI] = gstatus[charaid].max[(int) STATUS.TUTI];
			gstatus[charaid].now[(int) STATUS.EMO0] = gstatus[charaid].max[(int) STATUS.EMO0];
			gstatus[charaid].now[(int) STATUS.EMO1] = gstatus[charaid].max[(int) STATUS.EMO1];
			gstatus[charaid].now[(int) STATUS.EMO2] = gstatus[charaid].max[(int) STATUS.EMO2];
			gstatus[charaid].now[(int) STATUS.EMO3] = gstatus[charaid].max[(int) STATUS.EMO3];
			gstatus[charaid].now[(int) STATUS.EMO4] = gstatus[charaid].max[(int) STATUS.EMO4];
			gstatus[charaid].now[(int) STATUS.EMO5] = gstatus[charaid].max[(int) STATUS.EMO5];
			gstatus[charaid].now[(int) STATUS.EMO6] = gstatus[charaid].max[(int) STATUS.EMO6];
			gstatus[charaid].now[(int) STATUS.LEVEL] = gstatus[charaid].max[(int) STATUS.LEVEL];
			gstatus[charaid].now[(int) STATUS.EXP] = gstatus[charaid].max[(int) STATUS.EXP];
			gstatus[charaid].now[(int) STATUS.OPTION1] = gstatus[charaid].max[(int) STATUS.OPTION1];
			gstatus[charaid].now[(int) STATUS.OPTION2] = gstatus[charaid].max[(int) STATUS.OPTION2];
			gstatus[charaid].now[(int) STATUS.OPTION3] = gstatus[charaid].max[(int) STATUS.OPTION3];
			gstatus[charaid].now[(int) STATUS.OPTION4] = gstatus[charaid].max[(int) STATUS.OPTION4];
			gstatus[charaid].now[(int) STATUS.OPTION5] = gstatus[charaid].max[(int) STATUS.OPTION5];
		}

		//======================================================================
		// パーティ情報初期化
		public	void initParty(int partyid) {
			// Replaces any existing party with a zeroed one; characters that were in the old slots
			// stay in gstatus.
			if (gparty.ContainsKey(partyid)) {
				gparty.Remove(partyid);
			}

			partykanri	tmp = new partykanri();
			gparty.Add(partyid, tmp);
		}
		//======================================================================
		// パーティ情報読込
		public	void loadParty(int partyid) {
			// The party is reset before the search, so a missing row leaves an empty party.
			initParty(partyid);

			int				charaid, leaderid;
			string[]		temp_array;
			int				key, i;

			// パーティIDから行を指定する
			string[]		partydatahead = charadata_txt[partydata_head].Split(KUGIRI1[0]);
			// The header row found by initStart supplies the column names, and the position of
			// "PID" gives the column that holds party ids.
			int				party_head = -1;
			for (int head = 0; head < partydatahead.Length; head++) {
				if (partydatahead[head] == "PID") {
					party_head = head;
					break;
				}
			}
			if (party_head < 0) {
				return;
			}

			string[]		partydata = null;
			// The scan starts just after the party header and stops at the next "marker" row.
			for (int line = partydata_head + 1; line < charadata_txt.Length; line++) {
				temp_array = charadata_txt[line].Split(KUGIRI1[0]);
				// Only rows with an empty first cell are parsed; non-numeric PID cells throw and
				// are caught.
				if (temp_array[0] == string.Empty) {
					try {
						if (int.Parse(temp_array[party_head]) == partyid) {
							partydata = temp_array;
							break;
						}
					}catch {
						// エラー処理・無処理
					}
				}
				if (temp_array[0] == "marker") {
					break;
				}
			}
			if (partydata == null) {
				return;
			}

			for (i = 0; i < partydatahead.Length; i++) {
				string head = partydatahead[i];
				string cell = partydata[i];
				// 未設定なら次にいく
				if (cell == string.Empty) {
					continue;
				}
				if (head == "RAND") {	// ランダム出現率
					if (int.TryParse(cell, out key)) {
						// RAND fills the appearance-rate cell as a plain integer.
						gparty[partyid].now[(int) PARTY.SYUTUGEN_RITU] = key;
					}
				} else if (head == "LV") {	// ランダム出現時のレベル
					// Level range is written "min_max"; a single value is used as both, as for SU.
					temp_array = cell.Split('_');
					if (temp_array.Length == 1) {
						temp_array = new string[] { temp_array[0], temp_array[0] };
					}
					if (int.TryParse(temp_array[0], out charaid)) {
						gparty[partyid].now[(int) PARTY.SYUTUGEN_LV_MIN] = charaid;
					}
					if (int.TryParse(temp_array[1], out charaid)) {
						gparty[partyid].now[(int) PARTY.SYUTUGEN_LV_MAX] = charaid;
					}
				} else if (head == "SU") {	// ランダム出現時の人数
					temp_array = cell.Split('_');
					if (temp_array.Length == 1) {
						temp_array = new string[] { temp_array[0], temp_array[0] };
					}
					if (int.TryParse(temp_array[0], out charaid)) {
						gparty[partyid].now[(int) PARTY.SYUTUGEN_SU_MIN] = charaid;
					}
					if (int.TryParse(temp_array[1], out charaid)) {
						gparty[partyid].now[(int) PARTY.SYUTUGEN_SU_MAX] = charaid;
					}
				} else if (head == "LEADER") {	// リーダーの指定
					// The LEADER cell is stored as given; getPartyLeader falls back to the first
					// filled slot when this is 0.
					if (int.TryParse(cell, out leaderid)) {
						gparty[partyid].now[(int) PARTY.LEADER] = leaderid;
					}
				} else if (head == "CID") {
					// A header may hold several CID columns, and each adds one member. A plain
					// "12" loads character 12 and places it in the first slot, scanning front,
					// back and then support slots, whose value is below 1. With a suffix such as
					// "12_3", the stats are loaded but this code places nothing.
					temp_array = cell.Split('_');
					if (int.TryParse(temp_array[0], out charaid)) {
						// ステータス情報読込
						loadSta(charaid);

						if (temp_array.Length == 1) {	// パーティ配置指定が無い
							// 空いている隊列に配置する
							for (int num = 0; num < 24; num++) {
								// If all 24 slots are filled, the character is loaded but not
								// placed.
								if (getPartyTairetu(partyid, num) < 1) {
									setPartyTairetu(partyid, charaid, num);
									break;
								}
							}
						}
					}
				}
			}

			return;
		}

		//======================================================================
		// パーティ情報削除
		public	void delPartyChara(int minid, int maxid = -1) {
			// With no maxid only minid is handled, and the range is inclusive.
			if (maxid < 0) {
				maxid = minid;
			}
			for (int partyid = minid; partyid <= maxid; partyid++) {
				if (gparty.ContainsKey(partyid)) {
					// The stats of every character in the party's slots are removed before the
					// party itself, so those ids must not be shared with other parties that are
					// still in use.
					for (int num = 0; num < 24; num++) {
						int charaid = getPartyTairetu(partyid, num);
						if (gstatus.ContainsKey(charaid)) {
							gstatus.Remove(charaid);
						}
					}
					gparty.Remove(partyid);
				}
			}

			return;
		}
		//======================================================================
		// パーティ情報データベース取得
		public	string[] getPartyIds(int minid, int maxid = -1) {
			string	strPart, strBefor;

			strPart = string.Empty;
			strBefor = string.Empty;
			if (maxid < 0) {
				maxid = minid;
			}
			for (int partyid = minid; partyid <= maxid; partyid++) {
				if (gparty.ContainsKey(partyid)) {
					// For example, parties 3 and 5 within 1 to 6 build "3_5" and return {"3",
					// "5"}.
					strPart = strPart + strBefor + partyid;
					strBefor = "_";
				}
			}

			// The null return also prevents strBefor[0] from being read while strBefor is still
			// empty.
			if (strPart == string.Empty) {
				return null;
			}
			return strPart.Split(strBefor[0]);
		}
		//======================================================================
		// パーティ情報設定
		public	void setParty(int partyid, PARTY party, int var) {
			// Unlike addParty, there is no existence check, so an unknown party id throws.
			gparty[partyid].now[(int) party] = var;
		}
		//======================================================================
		// パーティ情報取得
		public	int getParty(int partyid, PARTY party) {
			return gparty[partyid].now[(int) party];
		}
		//======================================================================
		// パーティ：リーダー取得
		public	int getPartyLeader(int partyid) {
			int	charaid = gparty[partyid].now[(int) PARTY.LEADER];
			// A LEADER of 0 falls back to the first slot holding a positive id; if all slots are
			// empty, the last slot's value is returned.
			if (charaid == 0) {
				for (int num = 0; num < 24; num++) {
					charaid = getPartyTairetu(partyid, num);
					if (0 < charaid) {
						break;
					}
				}
			}
			return charaid;
		}

		//======================================================================
		// パーティ情報 増減
		public	int addParty(int partyid, PARTY party, int var) {
			// キーが無ければ処理しない
			if (gparty.ContainsKey(partyid) == false) {
				return 0;
			}

			// Returns the new value, or 0 for an unknown party.
			int result = gparty[partyid].now[(int) party];
			result += var;
			gparty[partyid].now[(int) party] = result;
			return result;
		}

		//======================================================================
		// パーティ情報 配列設定
		public	void setPartyTairetu(int partyid, int charaid, int tairetu) {
			if (gparty.ContainsKey(partyid) == false) {
				return ;
			}
			if (gstatus.ContainsKey(charaid) == false) {
				return ;
			}

			// Writing a slot does not clear the character from any other slot or reset the
			// previous occupant's partyid.
			gparty[partyid].now[(int) PARTY.ZENEI1 + tairetu] = charaid;
			gstatus[charaid].partyid = partyid;
		}
		public	void setPartyTairetu(int partyid, int charaid, PARTY_TAIRETU tairetu) {
			setPartyTairetu(partyid, charaid, (int) tairetu);
		}
		//======================================================================
		// パーティ情報 配列取得
		public	int getPartyTairetu(int partyid, int tairetu) {
			// キーが無ければ処理しない
			if (gparty.ContainsKey(partyid) == false) {
				return 0;
			}

			return gparty[partyid].now[(int) PARTY.ZENEI1 + tairetu];
		}

		//======================================================================
		// パーティ情報 ターゲット情報を設定
		public	void setPartyTarget(int partyid, int target) {
			// キーが無ければ処理しない
			if (gparty.ContainsKey(partyid) == false) {
				return ;
			}

			// Stores the id of the opposing party that runLine reads through getTarget.
			gparty[partyid].now[(int) PARTY.TARGET] = target;
		}

		//======================================================================
		// パーティ 生存調査
		public	bool isAliveParty(int partyid) {
			// キーが無ければ処理しない
			if (gparty.ContainsKey(partyid) == false) {
				return false;
			}

			int charaid, HP;
			// True as soon as any of the 24 slots holds a character whose current HP is above 0.
			for (int i = 0; i < 24; i++) {
				charaid = getPartyTairetu(partyid, i);
				if (0 < charaid) {
					HP = getNowSta(charaid, STATUS.HP);
					if (0 < HP) {
						return true;
					}
				}
			}

			return false;
		}

		//======================================================================
		// パーティ ターゲットの指定
		public	int calcSelectTarget(int partyid,SELECT_TARGET target) {
			int result = 0;

			// キーが無ければ処理しない
			if (gparty.ContainsKey(partyid) == false) {
				return 0;
			}

			// 前衛から生存者を指定
			if (target == SELECT_TARGET.ZENEI) {
				// Only the first eight slots are searched, in order, and the first living
				// character wins.
				for (int i = 0; i < 8; i++) {
					int charaid = gparty[partyid].now[(int) PARTY.ZENEI1 + i];
					if (0 < charaid) {
						if (0 < gstatus[charaid].now[(int) STATUS.HP]) {
							result = charaid;
							break;
						}
					}
				}
			}

			return result;
		}

		//======================================================================
		// フラグデータ初期化
		public	void initFlagDataAll() {
			string[]	temp;

			// The flag text asset is loaded and split only once; later calls reuse the cached
			// lines.
			if (flagdata_txt == null) {
				TextAsset txttmp = null;
				try {
					// 標準テキストの読込
					txttmp = Resources.Load("data/flagdata", typeof(TextAsset)) as TextAsset;
				} catch {
				}
				flagdata_txt = txttmp.text.Split("\n"[0]);
			}

			foreach (string flagline in flagdata_txt) {
				temp = flagline.Split(KUGIRI1[0]);
				// Rows whose first cell is not empty, such as marker or labelled header rows, are
				// skipped.
				if (temp[0] != string.Empty) {
					continue;
				}
				// Rows need the 11 cells read below (up to temp[10]).
				if (temp.Length < 11) {
					continue;
				}

				int key;
				// Cell 1 is the flag id; a value that fails to parse becomes 0 and the row is
				// skipped below.
				int.TryParse(temp[1], out key);

				if (key == 0) {
					continue;
				}

				flagdatakanri tmp2 = new flagdatakanri();
				tmp2.tag = temp[2];
				tmp2.bscactive = temp[3];
				tmp2.jyoken = temp[4];
				tmp2.syurui = temp[5];
				tmp2.databasyo = temp[6];
				tmp2.databasyoid = temp[7];
				tmp2.enzan = temp[8];
				tmp2.atai1 = temp[9];
				tmp2.atai2 = temp[10];
				// Any bscactive other than "0", including an empty cell, makes the flag active.
				if (tmp2.bscactive == "0") {
					tmp2.active = false;
				} else {
					tmp2.active = true;
				}
				tmp2.flagclear = false;
				tmp2.data1 = 0;

				// The table is not cleared here, so calling this again without clearing logs every
				// id as a duplicate and keeps the earlier records.
				try {
					gflagdata.Add(key, tmp2);
				} catch {
					Debug.LogError("flagdata id err:" + key);
				}
			}
			return;
		}

		//======================================================================
		// フラグデータのフラグクリア状態
		private bool getFlagClear(string tag) {
			// Returns the flagclear value of the first flag whose tag matches, or false when no
			// tag matches.
			foreach (int id in gflagdata.Keys) {
				if (gflagdata[id].tag == tag) {
					return gflagdata[id].flagclear;
				}
			}
			return false;
		}

		//======================================================================
		// 指定したフラグデータを算出
		public	void calcFlagData (FALGDATA_JOKEN joken, FALGDATA_SYURUI syurui, DATABASYO databasyo, string databasyoid, string atai1, string atai2) {
			// 指定：条件
			string	jokenstr;
			// The keywords must match the flag text's condition cells exactly; ALL becomes an
			// empty string, which only matches flags with an empty condition or "all".
			switch(joken) {
			case FALGDATA_JOKEN.ALL	: jokenstr = string.Empty; break;
			case FALGDATA_JOKEN.RESULT	: jokenstr = "result"; break;
			case FALGDATA_JOKEN.SHOP	: jokenstr = "shop"; break;
			case FALGDATA_JOKEN.GUILD	: jokenstr = "guild"; break;
			case FALGDATA_JOKEN.MOVE	: jokenstr = "move"; break;
			case FALGDATA_JOKEN.MENU	: jokenstr = "menu"; break;
			case FALGDATA_JOKEN.QUEST	: jokenstr = "quest"; break;
			default		: jokenstr = string.Empty; break;
			}

			// 指定：種類
			string	shuruistr;
			// The type keywords are compared with the flag's syurui cell in the "result" branch.
			switch(syurui) {
			case FALGDATA_SYURUI.ITEM	: shuruistr = "item"; break;
			case FALGDATA_SYURUI.MONSTER	: shuruistr = "monster"; break;
			case FALGDATA_SYURUI.KILL	: shuruistr = "kill"; break;
			case FALGDATA_SYURUI.CLEAR	: shuruistr = "clear"; break;
			case FALGDATA_SYURUI.EQUIP	: shuruistr = "equip"; break;
			case FALGDATA_SYURUI.NOW_HP	: shuruistr = "now_hp"; break;
			case FALGDATA_SYURUI.NOW_ATK	: shuruistr = "now_atk"; break;
			case FALGDATA_SYURUI.NOW_DEF	: shuruistr = "now_def"; break;
			case FALGDATA_SYURUI.NOW_AGI	: shuruistr = "now_agi"; break;
			case FALGDATA_SYURUI.NOW_DEX	: shuruistr = "now_dex"; break;
			case FALGDATA_SYURUI.NOW_VIT	: shuruistr = "now_vit"; break;
			case FALGDATA_SYURUI.NOW_LUC	: shuruistr = "now_luc"; break;
			case FALGDATA_SYURUI.NOW_MP	: shuruistr = "now_mp"; break;
			case FALGDATA_SYURUI.NOW_IQ	: shuruistr = "now_iq"; break;
			case FALGDATA_SYURUI.NOW_KAZE	: shuruistr = "now_kaze"; break;
			case FALGDATA_SYURUI.NOW_HI	: shuruistr = "now_hi"; break;
			case FALGDATA_SYURUI.NOW_MIZU	: shuruistr = "now_mizu"; break;
			case FALGDATA_SYURUI.NOW_TUTI	: shuruistr = "now_tuti"; break;
			case FALGDATA_SYURUI.NOW_EMO0	: shuruistr = "now_emo0"; break;
			case FALGDATA_SYURUI.NOW_EMO1	: shuruistr = "now_emo1"; break;
			case FALGDATA_SYURUI.NOW_EMO2	: shuruistr = "now_emo2"; break;
			case FALGDATA_SYURUI.NOW_EMO3	: shuruistr = "now_emo3"; break;
			case FALGDATA_SYURUI.NOW_EMO4	: shuruistr = "now_emo4"; break;
			case FALGDATA_SYURUI.NOW_EMO5	: shuruistr = "now_emo5"; break;
			case FALGDATA_SYURUI.NOW_EMO6	: shuruistr = "now_emo6"; break;
			case FALGDATA_SYURUI.NOW_LEVEL	: shuruistr = "now_level"; break;
			case FALGDATA_SYURUI.MAX_HP	: shuruistr = "max_hp"; break;
			case FALGDATA_SYURUI.MAX_ATK: shuruistr = "max_atk"; break;
			case FALGDATA_SYURUI.MAX_DEF	: shuruistr = "max_def"; break;
			case FALGDATA_SYURUI.MAX_AGI	: shuruistr = "max_agi"; break;
			case FALGDATA_SYURUI.MAX_DEX	: shuruistr = "max_dex"; break;
			case FALGDATA_SYURUI.MAX_VIT	: shuruistr = "max_vit"; break;
			case FALGDATA_SYURUI.MAX_LUC	: shuruistr = "max_luc"; break;
			case FALGDATA_SYURUI.MAX_MP	: shuruistr = "max_mp"; break;
			case FALGDATA_SYURUI.MAX_IQ	: shuruistr = "max_iq"; break;
			case FALGDATA_SYURUI.MAX_KAZE	: shuruistr = "max_kaze"; break;
			case FALGDATA_SYURUI.MAX_HI	: shuruistr = "max_hi"; break;
			case FALGDATA_SYURUI.MAX_MIZU	: shuruistr = "max_mizu"; break;
			case FALGDATA_SYURUI.MAX_TUTI	: shuruistr = "max_tuti"; break;
			case FALGDATA_SYURUI.MAX_EMO0	: shuruistr = "max_emo0"; break;
			case FALGDATA_SYURUI.MAX_EMO1	: shuruistr = "max_emo1"; break;
			case FALGDATA_SYURUI.MAX_EMO2	: shuruistr = "max_emo2"; break;
			case FALGDATA_SYURUI.MAX_EMO3	: shuruistr = "max_emo3"; break;
			case FALGDATA_SYURUI.MAX_EMO4	: shuruistr = "max_emo4"; break;
			case FALGDATA_SYURUI.MAX_EMO5	: shuruistr = "max_emo5"; break;
			case FALGDATA_SYURUI.MAX_EMO6	: shuruistr = "max_emo6"; break;
			case FALGDATA_SYURUI.MAX_LEVEL	: shuruistr = "max_level"; break;
			case FALGDATA_SYURUI.AREAID	: shuruistr = "areaid"; break;
			case FALGDATA_SYURUI.POS_X		: shuruistr = "pos_x"; break;
			case FALGDATA_SYURUI.POS_Y	: shuruistr = "pos_y"; break;
			case FALGDATA_SYURUI.POS_Z	: shuruistr = "pos_z"; break;
			case FALGDATA_SYURUI.ROT_X		: shuruistr = "rot_x"; break;
			case FALGDATA_SYURUI.ROT_Y	: shuruistr = "rot_y"; break;
			case FALGDATA_SYURUI.ROT_Z	: shuruistr = "rot_z"; break;
			case FALGDATA_SYURUI.GOLD	: shuruistr = "gold"; break;
			case FALGDATA_SYURUI.TARGET	: shuruistr = "target"; break;
			default: shuruistr = string.Empty; break;
			}

			// 指定：データ場所
			string	databasyostr;
			switch(databasyo) {
			case DATABASYO.NONE: databasyostr = string.Empty; break;
			case DATABASYO.STATUS: databasyostr = "status"; break;
			case DATABASYO.PARTY: databasyostr = "party"; break;
			case DATABASYO.FLAGDATA: databasyostr = "flagdata"; break;
			case DATABASYO.QUESTDATA: databasyostr = "questdata"; break;
			default: databasyostr = string.Empty; break;
			}

			if (jokenstr == "all") {
				jokenstr = string.Empty;
			}

			// Only the fields of existing records change inside this loop, so enumerating the Keys
			// collection stays valid.
			foreach (int id in gflagdata.Keys) {
				flagdatakanri tmp = gflagdata[id];

				// フラグデータが未開放なら算出しない
				if (!tmp.active) {
					continue;
				}

				// 指定条件＝処理条件か、ALL なら
				if (tmp.jyoken == "all" || tmp.jyoken == jokenstr) {
					// 条件：移動
					if (jokenstr == "move") {
						// For "move", an active anchor flag is cleared when its atai1 equals the
						// passed atai1.
						if (tmp.syurui == "anchor") {
							if (tmp.atai1 == atai1) {
								tmp.flagclear = true;
							}
						}
					}
					// 条件：戻る(リザルト)
					else if (jokenstr == "result") {
						// Only "result" calls with a matching type do work; shop, guild, menu and
						// quest conditions have no branch here.
						if (tmp.syurui == shuruistr) {
							// 種類：討伐
							if (shuruistr == "kill") {
								// For "kill", the flag's databasyoid names a counter flag whose
								// enzan must be "add". Each matching kill adds 1 to the counter's
								// data1; when the counter's atai2 is "3", the third kill clears
								// both the counter and this flag. An atai2 that fails to parse
								// becomes 0, which clears on the first kill.
								int	flagid;
								// 設定：値１＝モンスターID指定、データ場所＝アクセスするデータベース名、データ場所ID＝データベースのアクセスID
								if (tmp.atai1 == atai1
										&& tmp.databasyo == "flagdata" && int.TryParse(tmp.databasyoid, out flagid) && gflagdata[flagid].enzan == "add") {
										// アクセス先のフラグデータの演算が｢add｣ならカウントする
									gflagdata[flagid].data1++;
									int requiredKills;
									int.TryParse(gflagdata[flagid].atai2, out requiredKills);
									if(requiredKills <= gflagdata[flagid].data1) {
										gflagdata[flagid].flagclear = true;	// 達成
										tmp.flagclear = true;			// 達成
									}
								}
							// 種類：最大レベル
							} else if (shuruistr == "max_level") {
								// For "max_level", a party flag with enzan "add" clears when its
								// atai2 is at most the passed atai2; for example, a flag value of
								// "10" against a passed "12" clears it.
								int intAtai2;
								int intTmp1;
								int.TryParse(atai2, out intAtai2);
								int.TryParse(tmp.atai2, out intTmp1);
								if (tmp.databasyo == "party") {
									if (tmp.enzan == "add" && intTmp1 <= intAtai2) {
										tmp.flagclear = true;			// 達成
										Debug.Log("達成！:" + id);
									}
								}
							}
						}
					}
				}
			}
		}
	//======================================================================
	// クエストデータ
		//======================================================================
		// クエストデータ初期化
		public	void initQuestDataAll() {
			string[]	temp;

			// The quest text asset is cached in the same way as the flag text.
			if (questdata_txt == null) {
				TextAsset txttmp = null;
				try {
					// 標準テキストの読込
					txttmp = Resources.Load("data/questdata", typeof(TextAsset)) as TextAsset;
				} catch {
					Debug.Log("questdata load err");
				}
				questdata_txt = txttmp.text.Split("\n"[0]);
			}

			foreach (string questline in questdata_txt) {
				temp = questline.Split(KUGIRI1[0]);
				// The same row filters as for flags apply: the first cell must be empty and the id
				// in cell 1 must be nonzero, and at least 20 cells are needed here.
				if (temp[0] != string.Empty) {
					continue;
				}
				// Rows need the 20 cells read below (up to temp[19]).
				if (temp.Length < 20) {
					continue;
				}

				int key;
				int.TryParse(temp[1], out key);

				if (key == 0) {
					continue;
				}

				questdatakanri tmp2 = new questdatakanri();
				int.TryParse(temp[2], out tmp2.charaid);
				tmp2.name = temp[3];
				tmp2.syutugen1 = temp[4];
				tmp2.syutugen2 = temp[5];
				tmp2.tassei1 = temp[6];
				tmp2.tassei2 = temp[7];
				tmp2.tassei3 = temp[8];
				tmp2.tassei4 = temp[9];
				tmp2.tassei5 = temp[10];
				tmp2.tassei6 = temp[11];
				tmp2.tassei7 = temp[12];
				tmp2.tassei8 = temp[13];
				tmp2.housyu1_syurui = temp[14];
				tmp2.housyu1_atai1 = temp[15];
				tmp2.housyu1_atai2 = temp[16];
				tmp2.housyu2_syurui = temp[17];
				tmp2.housyu2_atai1 = temp[18];
				tmp2.housyu2_atai2 = temp[19];
				// reward is not set and keeps its default of false.
				tmp2.active = false;
				tmp2.clear = false;

				// There is no guard around Add, so a duplicate id or a second call without
				// clearing throws; loadData clears gquestdata first.
				gquestdata.Add(key, tmp2);
			}
			return;
		}
		//======================================================================
		// クエストデータ取得
		public	string getQuestData(int questdataid, QUESTDATA	questdata) {
			// An unknown quest id is logged and returns an empty string instead of throwing.
			string result = string.Empty;

			if (gquestdata.ContainsKey(questdataid) == false) {
				Debug.Log("questdataid not found:" + questdataid);
				return result;
			}

			if (questdata == QUESTDATA.NAME) {
				result = gquestdata[questdataid].name;
			} else if (questdata == QUESTDATA.HOUSYU1_SYURUI) {
				result = gquestdata[questdataid].housyu1_syurui;
			} else if (questdata == QUESTDATA.HOUSYU1_ATAI1) {
				result = gquestdata[questdataid].housyu1_atai1;
			} else if (questdata == QUESTDATA.HOUSYU1_ATAI2) {
				result = gquestdata[questdataid].housyu1_atai2;
			} else if (questdata == QUESTDATA.HOUSYU2_SYURUI) {
				result = gquestdata[questdataid].housyu2_syurui;
			} else if (questdata == QUESTDATA.HOUSYU2_ATAI1) {
				result = gquestdata[questdataid].housyu2_atai1;
			} else if (questdata == QUESTDATA.HOUSYU2_ATAI2) {
				result = gquestdata[questdataid].housyu2_atai2;
			} else if (questdata == QUESTDATA.ACTIVE) {
				// The switches are returned through bool.ToString, so "True" or "False", which
				// setQuestData can parse back.
				result = gquestdata[questdataid].active.ToString();
			} else if (questdata == QUESTDATA.CLEAR) {
				result = gquestdata[questdataid].clear.ToString();
			} else if (questdata == QUESTDATA.REWARD) {
				result = gquestdata[questdataid].reward.ToString();
			}

			return result;
		}
		//======================================================================
		// クエストデータ：出現スイッチ
		public	bool getQuestDataActive(int questdataid) {
			// Unlike getQuestData, these switch accessors use the indexer directly and throw for
			// an unknown id.
			return gquestdata[questdataid].active;
		}
		//======================================================================
		// クエストデータ：クリアスイッチ
		public	bool getQuestDataClear(int questdataid) {
			return gquestdata[questdataid].clear;
		}
		//======================================================================
		// クエストデータ：報酬スイッチ
		public	bool getQuestDataReward(int questdataid) {
			return gquestdata[questdataid].reward;
		}
		//======================================================================
		// クエストデータ書込
		public	void setQuestData(int questdataid, QUESTDATA	questdata, string var) {
			if (gquestdata.ContainsKey(questdataid) == false) {
				Debug.Log("questdataid not found:" + questdataid);
				return ;
			}

			if (questdata == QUESTDATA.NAME) {
				gquestdata[questdataid].name = var;
			} else if (questdata == QUESTDATA.HOUSYU1_SYURUI) {
				gquestdata[questdataid].housyu1_syurui = var;
			} else if (questdata == QUESTDATA.HOUSYU1_ATAI1) {
				gquestdata[questdataid].housyu1_atai1 = var;
			} else if (questdata == QUESTDATA.HOUSYU1_ATAI2) {
				gquestdata[questdataid].housyu1_atai2 = var;
			} else if (questdata == QUESTDATA.HOUSYU2_SYURUI) {
				gquestdata[questdataid].housyu2_syurui = var;
			} else if (questdata == QUESTDATA.HOUSYU2_ATAI1) {
				gquestdata[questdataid].housyu2_atai1 = var;
			} else if (questdata == QUESTDATA.HOUSYU2_ATAI2) {
				gquestdata[questdataid].housyu2_atai2 = var;
			} else if (questdata == QUESTDATA.ACTIVE) {
				// bool.TryParse accepts "True" or "true" in any case; any other text makes
				// TryParse write false.
				bool.TryParse(var, out gquestdata[questdataid].active);
			} else if (questdata == QUESTDATA.CLEAR) {
				bool.TryParse(var, out gquestdata[questdataid].clear);
			} else if (questdata == QUESTDATA.REWARD) {
				bool.TryParse(var, out gquestdata[questdataid].reward);
			}
			return ;
		}
		//======================================================================
		// クエストデータ：出現スイッチ
		public	void setQuestDataActive(int questdataid, bool var) {
			gquestdata[questdataid].active = var;
			return ;
		}
		//======================================================================
		// クエストデータ：クリアスイッチ
		public	void setQuestDataClear(int questdataid, bool var) {
			gquestdata[questdataid].clear = var;
			return ;
		}
		//======================================================================
		// クエストデータ：報酬スイッチ
		public	void setQuestDataReward(int questdataid, bool var) {
			gquestdata[questdataid].reward = var;
			return ;
		}

		//======================================================================
		// クエストデータリストをＩＤで作成
		public	string getQuestList(string syutugen1) {
			string result = string.Empty;
			// Returns a comma-separated list of quests whose first or second appearance tag equals
			// the argument, for example "3,7", or an empty string if none match.
			foreach (int key in gquestdata.Keys) {
				if (gquestdata[key].syutugen1 == syutugen1
						|| gquestdata[key].syutugen2 == syutugen1) {
					if (result == string.Empty) {
						result = key.ToString();
					} else {
						result = result + "," + key.ToString();
					}
				}
			}
			return result;
		}

		//======================================================================
		// 出現条件
		public	bool checkActive(int questid,string musijyoken = null) {
			// Each non-empty appearance tag must name a cleared flag, except a tag equal to
			// musijyoken, which is ignored. For example, with syutugen1 "a" uncleared and
			// musijyoken "a", only syutugen2 is tested.
			string jyoken = gquestdata[questid].syutugen1;
			if (jyoken != string.Empty) {
				if (jyoken != musijyoken) {
					if (!getFlagClear(jyoken)) {
						return false;
					}
				}
			}
			jyoken = gquestdata[questid].syutugen2;
			if (jyoken != string.Empty) {
				if (jyoken != musijyoken) {
					if (!getFlagClear(jyoken)) {
						return false;
					}
				}
			}
			return true;
		}
		//======================================================================
		// クエスト算出
		public	string calcActive() {
			string result = string.Empty;
			// Quests that are already cleared or active are left alone, so the returned list holds
			// only quests activated by this call.
			foreach (int key in gquestdata.Keys) {
				// クリア済みならアクティブ化しない
				if (gquestdata[key].clear) {
					continue;
				}
				// 出現済みならアクティブ化しない
				if (gquestdata[key].active) {
					continue;
				}
				string jyoken = gquestdata[key].syutugen1;
				if (jyoken != string.Empty) {
					if (!getFlagClear(jyoken)) {
						continue;
					}
				}
				jyoken = gquestdata[key].syutugen2;
				if (jyoken != string.Empty) {
					if (!getFlagClear(jyoken)) {
						continue;
					}
				}
				// A quest is activated when each non-empty appearance tag names a cleared flag.
				gquestdata[key].active = true;
				if (result == string.Empty) {
					result = key.ToString();
				} else {
					result = result + "," + key.ToString();
				}
			}
			return result;
		}

		//======================================================================
		// クリア判定
		public	bool calcClear(int questid,string musijyoken = null) {
			// クリア済みならクリア判定しない
			if (gquestdata[questid].clear) {
				// A quest is cleared only once; later calls return false.
				return false;
			}

			// With musijyoken given, the appearance tags are tested directly (ignoring that tag)
			// instead of the active switch, so a quest can clear without first being activated.
			if (musijyoken != null) {
				// 出現条件
				bool active = checkActive(questid, musijyoken);
				if (!active) {
					return false;
				}
			} else if (!gquestdata[questid].active) {
				// 出現してないならクリア条件を飛ばす
				return false;
			}

			// クエスト１
			if (gquestdata[questid].tassei1 != string.Empty) {
				// Every non-empty tassei tag must name a cleared flag; the first one that fails
				// stops the check.
				if (!getFlagClear(gquestdata[questid].tassei1)) {
					return false;
				}
			}
			// クエスト２
			if (gquestdata[questid].tassei2 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei2)) {
					return false;
				}
			}
			// クエスト３
			if (gquestdata[questid].tassei3 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei3)) {
					return false;
				}
			}
			// クエスト４
			if (gquestdata[questid].tassei4 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei4)) {
					return false;
				}
			}
			// クエスト５
			if (gquestdata[questid].tassei5 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei5)) {
					return false;
				}
			}
			// クエスト６
			if (gquestdata[questid].tassei6 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei6)) {
					return false;
				}
			}
			// クエスト７
			if (gquestdata[questid].tassei7 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei7)) {
					return false;
				}
			}
			// クエスト８
			if (gquestdata[questid].tassei8 != string.Empty) {
				if (!getFlagClear(gquestdata[questid].tassei8)) {
					return false;
				}
			}

			// Sets the clear switch itself, so callers receive true only on the call that clears
			// the quest.
			gquestdata[questid].clear = true;
			Debug.Log("クリア:" + questid);
			return true;
		}
		//======================================================================
		// クリアクエスト算出
		public	string calcClear() {
			string result = string.Empty;
			bool bolResult;
			foreach( int key in gquestdata.Keys) {
				// Each quest is tested without an ignored tag, so only active quests can clear
				// here; the result is a comma-separated list of the newly cleared ids.
				bolResult = calcClear(key);
				if (bolResult) {
					gquestdata[key].clear = true;
					if (result == string.Empty) {
						result = key.ToString();
					} else {
						result = result + "," + key.ToString();
					}
				}
			}
			return result;
		}
		//======================================================================
		// 報酬を受け取れるクエストIDを取得
		public	int calcReward() {
			// Returns the first cleared quest whose reward switch is still false, or 0. It does
			// not set the switch, so the same id keeps coming back until setQuestDataReward marks
			// it.
			foreach( int key in gquestdata.Keys) {
				if (gquestdata[key].reward) {
					continue;
				}
				if (!gquestdata[key].clear) {
					continue;
				}
				return key;
			}
			return 0;
		}
	}
}
