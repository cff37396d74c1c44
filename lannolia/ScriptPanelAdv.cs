using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    /// <summary>
    /// 選択肢パネル（PanelAdv）: ScriptADV のセレクトのボタン btn_adv_0～btn_adv_7
    /// </summary>
    public class ScriptPanelAdv : MonoBehaviour
    {
        public const string KUGIRI = "\t";

        public void initADV()
        {
            // The panel holds buttons btn_adv_0 to btn_adv_7; a missing one throws.
            for (int j = 0; j < 8; j++)
            {
                GameObject btn = transform.Find("btn_adv_" + j).gameObject;
                btn.SetActive(false);
            }
        }

        public void addADVBtn(string var)
        {
            int id;
            string[] datas;

            // Expects "button<TAB>label"; the label is the scenario's own text, shown as is.
            datas = var.Split(KUGIRI.ToCharArray());

            int.TryParse(datas[0], out id);

            if (id < 0 || 7 < id)
            {
                return;
            }

            GameObject btn = transform.Find("btn_adv_" + id).gameObject;
            GameObject txt = btn.transform.Find("Text").gameObject;
            Text txt_data = txt.GetComponent<Text>();
            txt_data.text = datas[1];
            btn.SetActive(true);
        }

        public void pushADVBtn(int id)
        {
            // Only records the choice; ScriptADV.Update reads and clears it.
            ScriptController.adv_btn = id;
        }
    }
}
