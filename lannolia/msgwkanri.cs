/*
 * Holds public state with no behavior: a GameObject and its index, optional ScriptText and
 * ScriptPlane helpers, four gmsgw floats, font settings, pending text, and selection and cursor
 * fields.
 */
using UnityEngine;

namespace lannolia
{
    internal class msgwkanri
    {
        public GameObject obj;              //gameobject
        public int idx;                     //id
        public ScriptText scripttext = null;
        public ScriptPlane scriptplane = null;
        public float gmsgwX;
        public float gmsgwY;
        public float gmsgwW;
        public float gmsgwH;
        public int fontSize = 288;
        public Color fontColor;
        public bool fontShadow;
        public string gaddText;
        public bool selectwait = false;
        public int selectbot;
        public string btnlayers;
        public int btnlayercnt;
        public int cursor;
        public bool cursorsw;
        /// <summary>
        /// Starts at -1, and selectwait starts false; other fields take the language defaults.
        /// </summary>
        public int cursor_idx = -1;
    }
}
