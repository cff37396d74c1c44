/*
 * Manages text objects keyed by caller-chosen text IDs; each one is a TextMesh on an object
 * created through the base class and parented under this component. newText has to run, directly
 * or through viewText, before any anchor, line-spacing, position or scale call, because those
 * index gtext directly and throw for an unknown ID. Each entry pairs the ID with the base object
 * index that the transform wrappers pass on to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    //文字クラス
    class ScriptText : ScriptTransition
    {
        /// <summary>
        /// Maps a text ID to its entry. The map is public, so outside code can read or change
        /// entries directly.
        /// </summary>
        public Dictionary<int, textkanri> gtext = new Dictionary<int, textkanri>();

        public ScriptText()
        {
        }

        //文字列代入
        public void setStr(int idx, string moji)
        {
            dep_setText(idx, moji);
        }

        //色代入
        public void setCol(int idx, Color col)
        {
            dep_setColor(idx, col);
        }


        //Ａの状態をＢにコピー
        public void copyAtoB(int idx_a, int idx_b)
        {
            dep_copyAtoB(idx_a, idx_b);
        }


        private void dep_loadVram(int idx)
        {

        }

        private void dep_copyAtoB(int idx_a, int idx_b)
        {
        }

        private void dep_setFont(int idx, string filename, int fontsize)
        {
        }

        private void dep_setColor(int idx, float col_r, float col_g, float col_b, float col_a)
        {
        }

        private void dep_setColor(int idx, Color col)
        {
        }

        private void dep_setText(int idx, string moji)
        {
        }

        /// <summary>
        /// Creates the text on first use, so viewText alone is enough to show a string under a new
        /// ID.
        /// </summary>
        public void viewText( int textid, string text )
        {
            newText(textid);
            TextMesh tm = gtext[textid].obj.GetComponent<TextMesh>();
            tm.text = text;
        }

        public void hideText( int idx )
        {
        }

        public void addText(int idx)
        {
        }

        public string getText(int idx)
        {
            string ret = string.Empty;
            return ret;
        }

        public void newText( int textid )
        {
            // An existing ID is left as it is, so repeated calls keep the current font settings
            // and text.
            if (gtext.ContainsKey(textid)) { return; }
            textkanri tk = new textkanri();
            tk.idx = newObj();
            tk.obj = getObj(tk.idx);
            // The name embeds the text ID, for example "ScriptText:3".
            tk.obj.name = "ScriptText:" + textid;
            tk.obj.transform.parent = this.gameObject.transform;
            TextMesh tm = tk.obj.AddComponent<TextMesh>();
            // The renderer gets the font's own material so the glyphs are drawn from that font's
            // texture.
            MeshRenderer rend = tk.obj.GetComponent<MeshRenderer>();
            rend.castShadows = false;
            rend.receiveShadows = false;
            Font font = Resources.Load("font/font1") as Font;
            rend.material = font.material;
            tm.font = font;
            // A large font size drawn at a small character size gives sharper glyphs at the same
            // size on screen.
            tm.characterSize = 0.1f;
            tm.lineSpacing = 0.85f;
            tm.fontSize = 100;
            gtext.Add(textid, tk);
        }

        public void delText( int textid )
        {
            if (gtext.ContainsKey(textid) && gtext[textid].obj != null)
            {
                base.delObj(gtext[textid].idx);
                gtext[textid].obj = null;
            }
            // The entry is removed even if it never had an object; an unknown ID changes nothing.
            gtext.Remove(textid);
        }

        //全オブジェクト削除
        public void delAllText()
        {
            // The keys are copied first because delText removes entries during the loop.
            int[] key = new int[gtext.Keys.Count];
            gtext.Keys.CopyTo(key, 0);
            foreach (int i in key)
            {
                delText(i);
            }
            gtext.Clear();
        }

        public bool isTextId( int textid )
        {
            if( gtext.ContainsKey(textid) ) {
                return true;
            }
            return false;
        }

        public void setAnchor( int textid, TextAnchor anchor)
        {
            TextMesh tm = gtext[textid].obj.GetComponent<TextMesh>();
            tm.anchor = anchor;
        }

        public void setLineSpacing(int textid, float linespacing)
        {
            TextMesh tm = gtext[textid].obj.GetComponent<TextMesh>();
            tm.lineSpacing = linespacing;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID, so the transform wrappers below need
        /// newText to have run first.
        /// </summary>
        private int getIdx(int myidx)
        {
            return gtext[myidx].idx;
        }

        //名前からIDを検索
        public int findName(string name)
        {
            // Compares the base search result with each entry's index; the result is -1 when the
            // named object is not one of these texts.
            int ret = -1;
            int idx = base.findName(name);
            foreach (int i in gtext.Keys)
            {
                if (idx == gtext[i].idx)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public void setXYZ(int myidx, float pos_x, float pos_y, float pos_z)
        {
            base.setXYZ(getIdx(myidx), pos_x, pos_y, pos_z);
        }

        public void setXY(int myidx, float pos_x, float pos_y)
        {
            base.setXY(getIdx(myidx), pos_x, pos_y);
        }

        public float getX(int myidx)
        {
            return base.getX(getIdx(myidx));
        }
        public float getY(int myidx)
        {
            return base.getY(getIdx(myidx));
        }
        public float getZ(int myidx)
        {
            return base.getZ(getIdx(myidx));
        }

        public void setScale(int myidx, float scale_x, float scale_y)
        {
            base.setScale(getIdx(myidx), scale_x, scale_y);
        }
        public float getScaleX(int myidx)
        {
            return base.getScaleX(getIdx(myidx));
        }
        public float getScaleY(int myidx)
        {
            return base.getScaleY(getIdx(myidx));
        }
    }
}
