/*
 * Scales, positions and tilts a UI panel so that it follows the current screen size and
 * orientation, and fills a menu of up to seven buttons. Start sets the font on child and
 * grandchild texts, saves the panel's starting scale and applies the initial tilt. Update then
 * rebuilds the scale and position whenever the screen size differs from the last size it stored.
 * setScale and setBotSize change the scale inputs and clear the stored width, so that the next
 * Update redoes the layout. Menu buttons are hidden by initMenu, filled from tab-separated strings
 * by addMenuBtn, and report clicks through a static field on ScriptController.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace lannolia
{
    public class ScriptPanelTitle : MonoBehaviour
    {
        public const int SCREEN_WIDTH = 1280;
        public const int SCREEN_HEIGHT = 720;

        /// <summary>
        /// Position factors used in the landscape branch of Update (the branch taken when width is
        /// not below height); the tate_ pair is used when width is below height.
        /// </summary>
        public float yoko_perX;
        public float yoko_perY;
        public float tate_perX;
        public float tate_perY;
        public float rot_x;
        public float rot_y;
        public float rot_time;
        public bool fullscreen;

        /// <summary>
        /// Last screen size that the layout was built for; zero forces a rebuild on the next
        /// Update.
        /// </summary>
        private int save_width;
        private int save_height;
        /// <summary>
        /// Base scale that every screen-ratio and button-size factor is multiplied against, so the
        /// factors never compound across resizes.
        /// </summary>
        private float save_sca_x;
        private float save_sca_y;
        private float rot_time_save;
        /// <summary>
        /// Values 1 and 2 enlarge the panel by 1.3 and 1.4; any other value leaves it at its base
        /// size.
        /// </summary>
        private int save_botsize;

        // Use this for initialization
        void Start()
        {
            //フォント設定
            Font myFont = Resources.Load("font/font1", typeof(Font)) as Font;
            // Only two levels are walked, so Text components nested deeper keep their own font.
            foreach (Transform child in transform){
                Text txt = child.GetComponent<Text>();
                if (txt != null) {
                    txt.font = myFont;
                }

                foreach (Transform child2 in child)
                {
                    txt = child2.GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.font = myFont;
                    }
                }
            }

            //ローカルスケール退避
            RectTransform rtmy = GetComponent<RectTransform>();
            save_sca_x = rtmy.localScale.x;
            save_sca_y = rtmy.localScale.y;

            //初期回転
            rtmy.rotation = Quaternion.Euler(rot_x, rot_y, 0f);
        }

        // Update is called once per frame
        void Update()
        {
            RectTransform rt = GetComponent<RectTransform>();

            //画面サイズが変更された？
            if (save_width != Screen.width || save_height != Screen.height)
            {
                float per = 1f;
                float perX = 1f;
                float perY = 1f;

                //縦
                if (Screen.width < Screen.height)
                {
                    // For a 720x1280 portrait screen this gives 720/720 = 1, so the short side is
                    // matched to the 720 reference.
                    per = (float)Screen.width / (float)SCREEN_HEIGHT;
                    if (name == "PanelMsgW")
                    {
                        per = (float)Screen.width / (float)SCREEN_WIDTH;
                    }
                    else if (name == "PanelCG")
                    {
                        per = (float)Screen.width / 2048f;
                    }
                    perX = tate_perX;
                    perY = tate_perY;
                }
                //横
                else
                {
                    // For a 1920x1080 screen this gives 1920/1280 = 1.5.
                    per = (float)Screen.width / (float)SCREEN_WIDTH;
                    if (name == "PanelCG")
                    {
                        // In landscape the CG panel follows the height instead, for example
                        // 1080/2048 ≈ 0.53.
                        per = (float)Screen.height / 2048f;
                    }
                    perX = yoko_perX;
                    perY = yoko_perY;
                }

                //setScale	
                if (save_botsize == 1)
                {
                    rt.localScale = new Vector3(save_sca_x * per * 1.3f, save_sca_y * per * 1.3f, 1f);
                }
                else if (save_botsize == 2)
                {
                    rt.localScale = new Vector3(save_sca_x * per * 1.4f, save_sca_y * per * 1.4f, 1f);
                }
                else
                {
                    rt.localScale = new Vector3(save_sca_x * per, save_sca_y * per, 1f);
                }
                
                // A fullscreen panel gets the reference size with its width and height swapped in
                // portrait, and its position is left unchanged.
                if (fullscreen){
                    //縦
                    if (Screen.width < Screen.height)
                    {
                        rt.sizeDelta = new Vector2(SCREEN_HEIGHT, SCREEN_WIDTH);
                    }
                    //横
                    else
                    {
                        rt.sizeDelta = new Vector2(SCREEN_WIDTH, SCREEN_HEIGHT);
                    }
                }
                else{
                    //座標
                    rt.anchoredPosition = new Vector2(
                        (Screen.width - rt.sizeDelta.x * per) / 100 * perX,
                        -(Screen.height - rt.sizeDelta.y * per) / 100 * perY);
                }

                //画面サイズを保存しておきます
                save_width = Screen.width;
                save_height = Screen.height;
            }

            //回転
            if (rt.rotation.y != 0f || rt.rotation.x != 0f){
                // A timer of zero restarts the countdown from rot_time.
                if (rot_time_save == 0f) {
                    rot_time_save = rot_time;
                }
                rot_time_save -= Time.deltaTime;
                if (rot_time_save < 0f)
                {
                    rot_time_save = 0f;
                }

                // The tilt shrinks linearly to zero: with rot_y 90 and rot_time 0.5, after 0.25
                // seconds the Y angle is 45.
                rt.rotation = Quaternion.Euler(
                    rot_x / 100f * rot_time_save / rot_time * 100f,
                    rot_y / 100f * rot_time_save / rot_time * 100f,
                    0f);
            }
        }

        /// <summary>
        /// size is a percentage: 100 gives scale 1 and 150 gives 1.5.
        /// </summary>
        public void setScale(float size) {
            RectTransform rt = GetComponent<RectTransform>();
            rt.localScale = new Vector3(size/100f, size/100f, 1f);
            // Update の画面比率とボタンサイズはこのスケールに掛ける
            save_sca_x = size/100f;
            save_sca_y = size/100f;

            //画面サイズを保存しておきます
            save_width = 0;
        }

        public void setBotSize(int botsize)
        {
            save_botsize = botsize;

            //画面サイズを保存しておきます
            save_width = 0;
        }

        public void initMenu()
        {
            for (int j = 0; j < 7; j++)
            {
                // Expects children named btn_menu_0 to btn_menu_6 to exist; Find also returns
                // inactive children, so buttons hidden earlier can be found again.
                GameObject btn = transform.Find("btn_menu_" + j).gameObject;
                btn.SetActive(false);
            }
        }

        public void addMenuBtn(string var)
        {
            int id;
            string[] datas;
            string name_msg;

            // The input is "id<TAB>word key", for example "3\tstart" sets button 3 to the
            // localized word for "start".
            datas = var.Split('\t');

            // If the text fails to parse, id is left at 0 and the first button is used.
            int.TryParse(datas[0], out id);
            name_msg = datas[1];

            if (id < 0 || 6 < id)
            {
                return;
            }

            GameObject btn = transform.Find("btn_menu_" + id).gameObject;
            GameObject txt = btn.transform.Find("Text").gameObject;
            Text txt_data = txt.GetComponent<Text>();
            txt_data.text = ScriptLocalize.getWord(name_msg);
            btn.SetActive(true);
        }

        /// <summary>
        /// The chosen button id goes into a static field on ScriptController, which keeps only the
        /// most recent click.
        /// </summary>
        public void pushMenuBtn(int id) {
            ScriptController.menu_btn = id;
        }
    }
}
