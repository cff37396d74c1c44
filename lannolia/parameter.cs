/*
 * A record of fields only: a run flag, two time floats, object and macro IDs, transition and
 * inspector modes, a lock flag and a float array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace lannolia
{
    class parameter
    {
        public bool exec_on;      //true=実行中/false=実行終了
        public float startTime;
        public float execTime;
        public int objid;
        public TRANSITION_MODE tranmode;
        public INSPECTOR_MODE insmode;
        public int macroid;
        public bool lock_on; //自動実行停止
        public float[] data;
    }
}
