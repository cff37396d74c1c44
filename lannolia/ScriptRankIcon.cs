/*
 * Records the player and monster units for the unit-icon panels and forwards their display data to
 * those panels as tab-separated messages. Awake creates a helper child object and two 24-slot
 * tables per side, filled with -1 for empty slots. The set methods build the message strings, send
 * them to PanelIcon or PanelIconM under the "interface" object, and store an id and icon file for
 * each slot. view walks both tables as 3-row by 8-column grids, stepping 72 units per cell from
 * the base point that setBaseXY supplies.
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
    class ScriptRankIcon : ScriptTransition
    {
        private const string MYCGGAME = "icon/icon_";
        private const string MYFONT = "font/font1";
        public const string KUGIRI = "\t";

        //メイン処理用
        GameObject me;

        //Debug表示用
        float baseX;
        float baseY;

        /// <summary>
        /// Slot tables indexed by the tairetu argument; the index must be 0 to 23, and -1 marks an
        /// empty slot.
        /// </summary>
        int[] player_iconid;
        string[] player_iconfile;

        int[] monster_iconid;
        string[] monster_iconfile;


        int testflag;

        void Awake()
        {
            me = new GameObject();
            me.name = "ScriptRankIcon";
            // Child object created under this one for main processing.
            me.transform.parent = gameObject.transform;

            player_iconid = new int[24];
            player_iconfile = new string[24];

            monster_iconid = new int[24];
            monster_iconfile = new string[24];

            for(int i = 0; i < 24; i++){
                player_iconid[i] = -1;
                monster_iconid[i] = -1;
            }
        }

        void Start() {
            GameObject interfaceOBJ = GameObject.Find("interface");
            GameObject panelTemp;

            // Found through transform.Find, which can reach an inactive panel; activating it here
            // lets clsPlayer and setPlayer find it later with GameObject.Find, which only sees
            // active objects.
            panelTemp = interfaceOBJ.transform.Find("PanelIcon").gameObject;
            panelTemp.SetActive(true);
        }


        //プレイヤー部隊初期化
        public void clsPlayer()
        {
            GameObject panelTemp;

            panelTemp = GameObject.Find("PanelIcon");
            panelTemp.SendMessage("initIcon");
            
        }

        //モンスター部隊初期化
        public void clsMonster()
        {
            GameObject interfaceOBJ = GameObject.Find("interface");
            GameObject panelTemp;

            // The monster panel is switched on so it can be found and receive initIconM, then
            // hidden again.
            panelTemp = interfaceOBJ.transform.Find("PanelIconM").gameObject;
            panelTemp.SetActive(true);
            panelTemp.SendMessage("initIconM");
            panelTemp.SetActive(false);
        }

        public void setPlayer(string iconfile, int tairetu, string namae, int hp, int hpmax)
        {
            // Player ids start at 13, so tairetu 2 gives id 15.
            int id = 13 + tairetu;
            // For file "abc", slot 2 and name "Ann", this builds "2\ticon/icon_abc_10\tAnn".
            string icon_info = tairetu.ToString() + "\t" + "icon/icon_" + iconfile + "_10" + "\t" + namae;
            string icon_hp = tairetu.ToString() + "\t" + hp.ToString() + "\t" + hpmax.ToString();
            
            GameObject panelTemp;

            panelTemp = GameObject.Find("PanelIcon");
            panelTemp.SendMessage("addIcon", icon_info);
            panelTemp.SendMessage("setIcon", icon_hp);

            player_iconid[tairetu] = id;
            player_iconfile[tairetu] = iconfile;
            
        }

        public void setMonster(string iconfile, int tairetu, string namae, int hp, int hpmax)
        {
            // Monster ids start at 63; unlike clsMonster, this method leaves PanelIconM active.
            int id = 63 + tairetu;
            string icon_info = tairetu.ToString() + "\t" + "icon/icon_" + iconfile + "_10" + "\t" + namae;
            string icon_hp = tairetu.ToString() + "\t" + hp.ToString() + "\t" + hpmax.ToString();

            GameObject interfaceOBJ = GameObject.Find("interface");
            GameObject panelTemp;

            panelTemp = interfaceOBJ.transform.Find("PanelIconM").gameObject;
            panelTemp.SetActive(true);
            panelTemp.SendMessage("addIconM", icon_info);
            panelTemp.SendMessage("setIconM", icon_hp);

            monster_iconid[tairetu] = id;
            monster_iconfile[tairetu] = iconfile;
        }



        public void view()
        {
            int j;
            int i;
            int iconid;
            float x;
            float y;
            
            x = baseX;
            y = baseY;

            i = 0;
            // Monster grid: slot j*8+i is placed at column i and row j, so slot 10 sits at column
            // 2, row 1, which is baseX+144, baseY+72.
            for (j = 0; j < 3; j++)
            {
                for (i = 0; i < 8; i++)
                {
                    iconid = monster_iconid[j * 8 + i];
                    if (-1 < iconid)
                    {
                    }
                    x += 72f;
                }
                x = baseX;
                y += 72f;
            }

            x = baseX;
            // The player grid begins 152 units below the base: two 72-unit rows plus an 8-unit
            // gap.
            y = baseY + 144f + 8f;
            for (j = 0; j < 3; j++)
            {
                for (i = 0; i < 8; i++)
                {
                    iconid = player_iconid[j * 8 + i];
                    if (-1 < iconid)
                    {
                    }
                    x += 72f;
                }
                x = baseX;
                y += 72f;
            }
        }

        /// <summary>
        /// view is run straight away so the grid walk uses the new base point.
        /// </summary>
        public void setBaseXY(float pos_x, float pos_y)
        {
            baseX = pos_x;
            baseY = pos_y;

            view();
        }
    }
}
