using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    /// <summary>
    /// システムメニューパネル（PanelSys）: ScriptSystemMenu のボタン btn_sys_0～btn_sys_7
    /// </summary>
    public class ScriptPanelSys : MonoBehaviour
    {
        public const string KUGIRI = "\t";

        public void initSysMenu()
        {
            // The panel holds buttons btn_sys_0 to btn_sys_7; a missing one throws.
            for (int j = 0; j < 8; j++)
            {
                GameObject btn = transform.Find("btn_sys_" + j).gameObject;
                btn.SetActive(false);
            }
        }

        public void addSysBtn(string var)
        {
            int id;
            string[] datas;

            // Expects "button<TAB>label"; ScriptSystemMenu has already looked the label up in
            // ScriptLocalize, so it is shown as is.
            datas = var.Split(KUGIRI.ToCharArray());

            int.TryParse(datas[0], out id);

            if (id < 0 || 7 < id)
            {
                return;
            }

            GameObject btn = transform.Find("btn_sys_" + id).gameObject;
            GameObject txt = btn.transform.Find("Text").gameObject;
            Text txt_data = txt.GetComponent<Text>();
            txt_data.text = datas[1];
            btn.SetActive(true);
        }

        public void pushSysBtn(int id)
        {
            // Only records the choice; ScriptSystemMenu.Update reads and clears it.
            ScriptController.sys_btn = id;
        }
    }
}
