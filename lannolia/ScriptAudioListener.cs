using UnityEngine;

namespace lannolia
{
    /// <summary>
    /// Keeps the one AudioListener of the game on the object last set.
    /// </summary>
    static class ScriptAudioListener
    {
        private static GameObject gobj = null;

        public static void setObj(GameObject obj)
        {
            // 前のオブジェクトのリスナーを外して一つにする
            if (gobj != null)
            {
                Object.Destroy(gobj.GetComponent<AudioListener>());
            }
            obj.AddComponent<AudioListener>();
            gobj = obj;
        }

        public static GameObject getObj()
        {
            return gobj;
        }
    }
}
