/*
 * Samples the keyboard, mouse and axes once per frame into public static fields that any script
 * can read, and panel scripts write their button presses into the *_btn fields for other scripts
 * to consume. All of this state is static, so every ScriptController instance writes the same
 * fields and the values outlive a scene. A left click becomes click_obj through a physics raycast
 * from the camera handed over by setCamera.
 */
using UnityEngine;

namespace lannolia
{
    /// <summary>
    /// Reads the input every frame into static members that the scripts read. One sits in every
    /// scene on the object "controller".
    /// </summary>
    class ScriptController : MonoBehaviour
    {
        // パネルのボタン (-1 = 押されていない、押した側が設定し読んだ側が戻す)
        public static int menu_btn = -1;
        public static int sys_btn = -1;
        public static int gp_btn = -1;
        public static int adv_btn = -1;

        // 左クリックで当たったオブジェクト (resetSelect まで残る)
        public static GameObject click_obj = null;

        // 矢印キー (押している間)
        public static bool menu_up = false;
        public static bool menu_down = false;
        public static bool menu_left = false;
        public static bool menu_right = false;

        public static float stick_lr = 0.0f;
        public static float stick_ud = 0.0f;

        /// <summary>
        /// True only in the frame Return goes down; reading is true in that frame for Return, Space
        /// or a left-button press.
        /// </summary>
        public static bool menu_enter = false;
        public static bool reading = false;
        // Stays true until a reader clears it.
        public static bool menu_switch = false;
        public static bool enableJump = false;
        /// <summary>
        /// True in any frame the wheel moved, in either direction.
        /// </summary>
        public static bool enableMouseScrollWheel = false;

        /// <summary>
        /// Checked with Unity's overloaded null test, so a camera that has been destroyed also
        /// stops the raycast.
        /// </summary>
        private static Camera gcamera = null;

        public static void setCamera(ref Camera cam)
        {
            gcamera = cam;
        }

        public static void resetSelect()
        {
            click_obj = null;
            menu_enter = false;
        }

        private void Update()
        {
            menu_up = Input.GetKey(KeyCode.UpArrow);
            menu_down = Input.GetKey(KeyCode.DownArrow);
            menu_left = Input.GetKey(KeyCode.LeftArrow);
            menu_right = Input.GetKey(KeyCode.RightArrow);
            stick_lr = Input.GetAxis("Horizontal");
            stick_ud = Input.GetAxis("Vertical");
            menu_enter = Input.GetKeyDown(KeyCode.Return);
            reading = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0);
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                menu_switch = true;
            }
            enableJump = Input.GetKey(KeyCode.LeftControl);
            enableMouseScrollWheel = Input.GetAxis("Mouse ScrollWheel") != 0.0f;

            // クリックしたオブジェクトをカメラから探す (カメラの無いシーンでは UI のボタンだけ)
            if (Input.GetMouseButtonDown(0) && gcamera != null)
            {
                Ray ray = gcamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // A click that hits no collider leaves the previous click_obj in place.
                if (Physics.Raycast(ray, out hit))
                {
                    click_obj = hit.collider.gameObject;
                }
            }
        }
    }
}
