/*
 * Writes the given string unchanged into the panel's child Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    public class ScriptPanelGPGet : MonoBehaviour
    {
        // 加算ポイントの表示 ("+ 1 5 0" など)
        public void initGPGet(string var)
        {
            Text txt = transform.Find("Text").GetComponent<Text>();
            txt.text = var;
        }
    }
}
