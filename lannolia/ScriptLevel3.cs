/*
 * Builds a child object with ScriptADV, ScriptRankIcon and ScriptMsgWindow in Awake. Start hides
 * the ADV part, sets up message window 1 and fills it with one text listing the "Move forward"
 * word in fourteen languages.
 */
using UnityEngine;
using UnityEngine.UI;


namespace lannolia
{
	internal class ScriptLevel3 : MonoBehaviour {
		
		private GameObject me;
		private ScriptADV scriptadv;
		private ScriptRankIcon scriptrankicon;
		private ScriptMsgWindow scriptmsgwindow;
		private void Awake()
		{
			me = new GameObject();
			me.name = "ScriptLevel3";
			me.transform.parent = gameObject.transform;
			
			me.AddComponent<ScriptADV>();
			scriptadv = (ScriptADV)me.GetComponent(typeof(ScriptADV));
			
			me.AddComponent<ScriptRankIcon>();
			scriptrankicon = (ScriptRankIcon)me.GetComponent(typeof(ScriptRankIcon));
			
			me.AddComponent<ScriptMsgWindow>();
			scriptmsgwindow = (ScriptMsgWindow)me.GetComponent(typeof(ScriptMsgWindow));
		}
		
		private void Start ()
		{
			scriptadv.SetActive(false);
			
			scriptmsgwindow.newMesW(1);
			// 1080.0f-720.0f is 360, so the values passed are 720, 360, 560 and 360.
			scriptmsgwindow.setRectMesW(1, 720.0f, 1080.0f-720.0f, 560.0f, 1080.0f-720.0f);
			scriptmsgwindow.setXYZ(1, 4.8f, 0.0f, 147.0f);
			scriptmsgwindow.setFontSize(1, 3);

			// Runs before the getWord calls below, which depend on it.
			ScriptLocalize.init();

			string TMG;
			string TT = "Move forward";

					// Each line fetches the same word for one named language and adds "<br>" after
					// it, building a single text for one addMesW call.
					TMG  = ScriptLocalize.getWord(TT, "ENGLISH")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "JAPANESE")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "CHINESE")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "DUTCH")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "FRENCH")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "GERMAN")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "ITALIAN")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "KOREAN")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "NORWEGIAN")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "POLISH")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "PORTUGUESE")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "SPANISH")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "RUSSIAN")+"<br>";
					TMG += ScriptLocalize.getWord(TT, "SUOMI")+"<br>";

			scriptmsgwindow.addMesW(1, TMG, 0, string.Empty);
		}
		
		//------------------------------------------------------------
		// シーンメイン
		//------------------------------------------------------------
		public void Update () {
		
		}
	}
}
