using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    /// <summary>
    /// メッセージパネル（PanelMsgW）: ScriptADV が SendMessage で行 Text0～Text3 を書き換えます
    /// </summary>
    public class ScriptPanelMsgW : MonoBehaviour
    {
        public const string KUGIRI = "\t";

        public void clsMSG()
        {
            // The panel holds Text0 to Text3; a missing one throws.
            for (int j = 0; j < 4; j++)
            {
                Text txt_data = transform.Find("Text" + j).GetComponent<Text>();
                txt_data.text = string.Empty;
            }
        }

        public void setMSG(string var)
        {
            int id;
            string[] datas;

            // Expects "line<TAB>text", as ScriptADV.addTextMsgW sends one per <br> piece.
            datas = var.Split(KUGIRI.ToCharArray());

            int.TryParse(datas[0], out id);

            if (id < 0 || 3 < id)
            {
                return;
            }

            Text txt_data = transform.Find("Text" + id).GetComponent<Text>();
            txt_data.text = datas[1];
        }
    }
}
