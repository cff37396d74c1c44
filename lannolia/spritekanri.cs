/*
 * Pairs a GameObject with an integer index and holds data only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    class spritekanri
    {
        public GameObject obj;
        public int idx;
    }
}
