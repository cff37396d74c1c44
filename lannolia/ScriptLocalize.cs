using System;
using System.Collections.Generic;
using UnityEngine;

namespace lannolia
{
    /// <summary>
    /// Word table from Resources "system/localize": "//" lines are comments, the row whose first
    /// cell is KEY names the language columns, every other row is a key and its words.
    /// </summary>
    static class ScriptLocalize
    {
        private const string LOCALIZEFILE = "system/localize";
        private const string KUGIRI = "\t";
        private const string KUGIRI2 = "`";

        private static string[] glangs = new string[0];
        private static Dictionary<string, string[]> gwords = new Dictionary<string, string[]>();
        private static string glang = "ENGLISH";

        // 表を読み込み、端末の言語にする
        public static void init()
        {
            TextAsset csvFile = Resources.Load(LOCALIZEFILE, typeof(TextAsset)) as TextAsset;
            gwords = new Dictionary<string, string[]>();
            foreach (string line in csvFile.text.Split('\n'))
            {
                if (line.IndexOf("//") == 0)
                {
                    continue;
                }
                string[] ws = line.Split(KUGIRI[0]);
                if (ws[0] == "KEY")
                {
                    glangs = ws;
                }
                else
                {
                    gwords[ws[0]] = ws;
                }
            }
            setLang(getDevLang());
        }

        public static string getWord(string key)
        {
            return getWord(key, glang);
        }

        /// <summary>
        /// Splits key on the backtick and joins the pieces' words. A piece with no word in that
        /// language (no row, or an empty cell) is kept as written.
        /// </summary>
        public static string getWord(string key, string langname)
        {
            int col = Array.IndexOf(glangs, langname);
            string ret = string.Empty;
            foreach (string w in key.Split(KUGIRI2[0]))
            {
                string[] ws;
                if (0 < col && gwords.TryGetValue(w, out ws) && col < ws.Length && ws[col] != string.Empty)
                {
                    ret += ws[col];
                }
                else
                {
                    ret += w;
                }
            }
            return ret;
        }

        // 言語の列名にする (Finnish は SUOMI、表に無い言語はキーのまま)
        public static void setLang(SystemLanguage lang)
        {
            glang = lang.ToString().ToUpperInvariant();
            if (lang == SystemLanguage.Finnish)
            {
                glang = "SUOMI";
            }
        }

        public static SystemLanguage getDevLang()
        {
            return Application.systemLanguage;
        }
    }
}
