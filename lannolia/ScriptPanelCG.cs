/*
 * Shows a picture under a 10 by 10 grid of cover panels and uncovers it piece by piece. initCG
 * loads both textures from Resources and turns every cover p0..p99 back on, and hideCGpanel turns
 * off one cover.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    public class ScriptPanelCG : MonoBehaviour
    {
        private const int MAX_PANEL = 100;

        // "cg<TAB>front" の画像をのせて、カバーパネル p0..p99 を全部表示する
        public void initCG(string var)
        {
            // Needs at least two tab-separated fields; a string with no tab makes datas[1] throw.
            string[] datas = var.Split('\t');

            RawImage cg = transform.Find("cg").GetComponent<RawImage>();
            cg.texture = Resources.Load<Texture2D>(datas[0]);
            RawImage front = transform.Find("front").GetComponent<RawImage>();
            front.texture = Resources.Load<Texture2D>(datas[1]);

            for (int j = 0; j < MAX_PANEL; j++)
            {
                transform.Find("p" + j).gameObject.SetActive(true);
            }
        }

        // カバーパネル p_j を消す
        public void hideCGpanel(int j)
        {
            // A j outside 0..99 finds no child and throws.
            transform.Find("p" + j).gameObject.SetActive(false);
        }
    }
}
