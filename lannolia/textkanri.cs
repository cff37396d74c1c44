/*
 * Pairs a text GameObject with its base object index; ScriptText keeps one per text ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    class textkanri
    {
        public GameObject obj;
        public int idx;
    }
}
