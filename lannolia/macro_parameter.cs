/*
 * A record of fields only: two flags, three counters, and arrays of IDs and MACRO_NEXTMODE values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    class macro_parameter
    {
        public bool set_on;
        public bool exec_on;
        public int execCnt;
        public int[] tranId;
        public MACRO_NEXTMODE[] nextmode;
        public int headCnt;
        public int footCnt;
    }
}
