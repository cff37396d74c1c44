/*
 * Fills the 24 slots s0..s23 of an icon panel from tab-separated strings: icon texture and name,
 * or an HP reading. The M methods serve the second panel and only forward to the same code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    public class ScriptPanelIcon : MonoBehaviour
    {
        private const int MAX_SLOT = 24;
        public const string KUGIRI = "\t";

        // 隊列スロット s0..s23 を全部隠す (PanelIcon)
        public void initIcon()
        {
            for (int j = 0; j < MAX_SLOT; j++)
            {
                transform.Find("s" + j).gameObject.SetActive(false);
            }
        }

        // PanelIconM
        public void initIconM()
        {
            initIcon();
        }

        // "pos<TAB>iconfile<TAB>name" : スロット pos にアイコンと名前をのせて表示する
        public void addIcon(string var)
        {
            // For example "3\ticon/icon_hero_10\tHero" fills s3 and shows it; a pos outside 0..23
            // or fewer than three fields throws.
            string[] datas = var.Split(KUGIRI[0]);

            Transform slot = transform.Find("s" + datas[0]);
            slot.Find("icon").GetComponent<RawImage>().texture = Resources.Load<Texture2D>(datas[1]);
            slot.Find("name").GetComponent<Text>().text = datas[2];
            slot.gameObject.SetActive(true);
        }

        public void addIconM(string var)
        {
            addIcon(var);
        }

        // "pos<TAB>hp<TAB>hpmax" : スロット pos の HP を "hp/hpmax" にする
        public void setIcon(string var)
        {
            string[] datas = var.Split(KUGIRI[0]);

            // Leaves visibility alone: "5\t12\t30" turns s5/hp into "12/30" whether or not s5 is
            // shown.
            Text hp = transform.Find("s" + datas[0] + "/hp").GetComponent<Text>();
            hp.text = datas[1] + "/" + datas[2];
        }

        public void setIconM(string var)
        {
            setIcon(var);
        }
    }
}
