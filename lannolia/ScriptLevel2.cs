/*
 * Opens "PanelMenu" on the "interface" canvas with one "New Game" button and a localized title.
 * Update turns ScriptController.menu_btn into a scene load.
 */
using UnityEngine;
using UnityEngine.UI;


namespace lannolia
{
	internal class ScriptLevel2 : MonoBehaviour {
		private const string KUGIRI = "\t";
	
		private GameObject me;
		
		private void Awake()
		{
			me = new GameObject();
			me.name = "ScriptLevel2";
			me.transform.parent = gameObject.transform;
		}
		
		private void Start ()
		{
			// Dividing the long side in pixels by dpi gives inches; a dpi of 0 means unknown and
			// skips this. For example, 1920 pixels at 400 dpi is 4.8, which is below 5.2.
			if(0 < Screen.dpi)
			{
				float longs;
				if(Screen.width < Screen.height)
				{
					longs = (float)Screen.height;
				}
				else
				{
					longs = (float)Screen.width;
				}
				
				
				// pocket device !!
				if(longs / Screen.dpi < 5.2f)
				{
				}
			}
			
			//空っぽシーン
			GameObject canvas = GameObject.Find("interface");
			GameObject menu = canvas.transform.Find("PanelMenu").gameObject;
			menu.SetActive(true);
			
			menu.SendMessage("initMenu", null);
			// Message argument is the button number and its label joined by a tab.
			menu.SendMessage("addMenuBtn", "0"+KUGIRI+"New Game");

			{
				string title = "ネコミトリ` `りうるうり`\n～`フリー版`～";
				GameObject panel = menu.transform.Find("titlecg").gameObject;
				GameObject subObj = panel.transform.Find("Text").gameObject;
				Text subTex = subObj.GetComponent<Text>();
				subTex.text = ScriptLocalize.getWord(title);
			}
		}
		
		private void Update ()
		{
		
			// -1 means no press; the value is reset so each press is read once. Numbers 0 to 3
			// each load one scene by name, and any other number is ignored.
			if(ScriptController.menu_btn != -1)
			{
				int btnnum = ScriptController.menu_btn;
				
				//なんでも良いので押したら
				ScriptController.menu_btn = -1;
				
				if(btnnum == 0)
				{
					Application.LoadLevel("pzl_lyu1_1");
				}
				else if(btnnum == 1)
				{
					Application.LoadLevel("pzl_lyu1_2");
				}
				else if(btnnum == 2)
				{
					Application.LoadLevel("pzl_lyu1_3");
				}
				else if(btnnum == 3)
				{
					Application.LoadLevel("pzl_lyu1_4");
				}
				else
				{

				}
			}
		}
	}
}
