/*
 * Creates a child object carrying ScriptADV in Awake, then in Start reads "scenario/scenario" and
 * runs it with an empty argument.
 */
using UnityEngine;
using UnityEngine.UI;


namespace lannolia
{
	internal class ScriptLevel1 : MonoBehaviour {
		
		private GameObject me;
		private ScriptADV scriptadv;
		
		private void Awake()
		{
			me = new GameObject();
			me.name = "ScriptLevel1";
			me.transform.parent = gameObject.transform;
			
			me.AddComponent<ScriptADV>();
			scriptadv = (ScriptADV)me.GetComponent(typeof(ScriptADV));
		}
		
		private void Start ()
		{
			scriptadv.readScenario("scenario/scenario");
			scriptadv.runAdv(string.Empty);
		}
		
		
		public void Update () {
		
		}
	}
}
