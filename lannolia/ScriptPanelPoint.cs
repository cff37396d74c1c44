using UnityEngine;

namespace lannolia
{
    public class ScriptPanelPoint : MonoBehaviour
    {
        // PointMenu のボタン: 0 = exit, 100+n = illust n, 200+n = ads n
        public void pushGPBtn(int code)
        {
            // Only records the press; ScriptGP.Update reads it and sets it back to -1.
            ScriptController.gp_btn = code;
        }
    }
}
