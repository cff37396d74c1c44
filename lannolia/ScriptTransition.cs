/*
 * Animates single transform components of objects referred to by integer ids, and chains those
 * animations into sequences. A transition is an entry in tran_param: a start time, a duration, a
 * mode and a float data array. Each Update call moves every running transition toward its end
 * value. A macro is an entry in macro_param: an ordered list of transition ids, each with a
 * next-mode that says what happens when that step ends. The usual order is to create stopped,
 * locked transitions with newTranMacro, create a macro with newMacro, append steps with addMacro
 * and call startMacro. Update then calls runMacro whenever one of the macro's transitions
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace lannolia
{
    class ScriptTransition : ScriptObject
    {
        protected const int MACRO_MAX = 20;
        /// <summary>
        /// Number of step slots in every macro's tranId and nextmode arrays. addMacro refuses to
        /// append once slot MACRO_LINE_MAX - 2 is used, so runs of SAME steps can look one slot
        /// ahead without leaving the array.
        /// </summary>
        protected const int MACRO_LINE_MAX = 50;
        protected const bool FLAGINIT = true;

        /// <summary>
        /// Copy of Time.time taken at the start of each Update. All start times and elapsed-time
        /// checks use it, so every transition in one pass measures against the same clock.
        /// </summary>
        float syncwat;

        // トランジション情報
        Dictionary<int, parameter> tran_param = new Dictionary<int, parameter>();

        // マクロ情報のクラス
        Dictionary<int, macro_parameter> macro_param = new Dictionary<int, macro_parameter>();

        public ScriptTransition()
        {

        }

        protected float getSyncwat()
        {
            return syncwat; 
        }

        protected void setTimeScale(float ts)
        {
            // Time.time advances at this rate, so this speeds up, slows down or freezes (at 0)
            // every transition and macro together.
            Time.timeScale = ts;
        }

        // 空いてるマクロIDを取得する
        protected int getFreeMacroId()
        {
            // Returns the smallest non-negative id not yet used as a key and reserves it with an
            // empty entry. For example, with keys {0, 1, 3} it returns 2.
            int i = 0;

            while (macro_param.ContainsKey(i))
            {
                i++;
            }

            // 枠がなかったら枠を用意する
            macro_parameter temp = new macro_parameter();
            macro_param.Add(i, temp);

            return i;
        }

        // マクロIDを生成する （マクロIDを指定しないバージョン）
        protected int newMacro()
        {
            int rm = -1;
            // -1 tells the overload to allocate a new id rather than reset an existing one.
            rm = newMacro(-1);

            return rm;
        }

        // マクロIDを生成する
        protected int newMacro(int macroid)
        {
            if (macroid == -1)
            {
                macroid = getFreeMacroId();
                if (macroid == -1)
                {
                    // 空きがないので終了する
                    return macroid;
                }
            }

            // An id passed in must already be a key in macro_param, otherwise the indexer throws
            // KeyNotFoundException. Calling this on an existing id discards its steps.
            macro_param[macroid].set_on = true;
            macro_param[macroid].exec_on = false;
            macro_param[macroid].execCnt = -1;
            // Every slot starts as -1 with NONE, so the first -1 marks the end of the list, and
            // ending on NONE stops the macro.
            macro_param[macroid].tranId = new int[MACRO_LINE_MAX];
            macro_param[macroid].nextmode = new MACRO_NEXTMODE[MACRO_LINE_MAX];
            // -1 means the macro has no head or no footer. headCnt is the last slot of the head;
            // footCnt is the first slot of the footer.
            macro_param[macroid].headCnt = -1;
            macro_param[macroid].footCnt = -1;

            int i;
            for (i = 0; i < MACRO_LINE_MAX; i++)
            {
                macro_param[macroid].tranId[i] = -1;
                macro_param[macroid].nextmode[i] = MACRO_NEXTMODE.NONE;
            }

            return macroid;
        }

        // マクロのテンプレートを用意する
        protected int newMacroTemplate(MACRO_MODE mode)
        {
            int macroid = -1;


            return macroid;
        }

        // マクロの情報を一括して設定する
        protected int setMacroAll(int macroid, MACRO_NEXTMODE nextmode, int tranid)
        {
            macro_param[macroid].set_on = true;


            return macroid;
        }

        // マクロの情報を追加する 末尾に追加したい 前はヘッドとフッタを入れた際に変更される
        protected void addMacro(int macroid, MACRO_NEXTMODE nextmode, int tranid)
        {
            // If the slot before the last one is already used, the step is dropped without any
            // notice.
            int end = -1;

            // 最後の最後が -1 でないなら 追加は失敗
            if (macro_param[macroid].tranId[(MACRO_LINE_MAX - 2)] != -1)
            {
                return;
            }

            // フッタがあったら フッタを退避させる
            int footCnt = macro_param[macroid].footCnt;
            int i;
            if (footCnt != -1)
            {
                // Items from the footer to the end are shifted one slot toward the back. Each
                // slot i-1 is copied into slot i, and the new step goes into the footer's old slot.
                for (i = (MACRO_LINE_MAX - 1); footCnt <  i;i--)
                {
                    macro_param[macroid].tranId[i] = macro_param[macroid].tranId[(i - 1)];
                    macro_param[macroid].nextmode[i] = macro_param[macroid].nextmode[(i - 1)];
                }

                // For example, with footCnt 3, slots 3..48 move to 4..49, the new step lands in 3
                // and the footer now starts at 4. New steps therefore always end up before the
                // footer.
                end = footCnt;
                // 2重実行を防止するため +1 足してずらしておく
                footCnt++;
                macro_param[macroid].footCnt = footCnt;
            }
            else
            {
                // Without a footer, the step goes into the first empty slot.
                for (i = 0; i < MACRO_LINE_MAX; i++)
                {
                    if (macro_param[macroid].tranId[i] == -1)
                    {
                        end = i;
                        break;
                    }
                }
            }

            if (end == -1)
            {
                return;
            }
            macro_param[macroid].tranId[end] = tranid;
            macro_param[macroid].nextmode[end] = nextmode;
            // Records the owning macro on the transition, so that Update calls runMacro when the
            // transition ends. tranid must already exist in tran_param.
            tran_param[tranid].macroid = macroid;
        }


        // マクロを開始する
        protected void startMacro(int macroid, bool execHead)
        {
            if (!macro_param[macroid].set_on)
            {
                // 設定されていないマクロIDなので、終了する
                return;
            }

            if (macro_param[macroid].exec_on)
            {
                // すでに実行中なので終了する
                return;
            }

            // The head is skipped only when execHead is false and a head exists. For example, with
            // headCnt 2 the macro starts at slot 3, and otherwise it starts at slot 0.
            int headCnt = macro_param[macroid].headCnt;
            int useCnt;
            if (execHead)
            {
                useCnt = 0;
            }
            else if (headCnt == -1)
            {
                useCnt = 0;
            }
            else
            {
                useCnt = (headCnt + 1);
            }
            macro_param[macroid].execCnt = useCnt;
            macro_param[macroid].exec_on = true;

            // Only the first step is restarted here. SAME steps that follow it are not started
            // until runMacro handles this step's end.
            restartTransition(macro_param[macroid].tranId[useCnt]);
            return;
        }
        protected void startMacro(int macroid)
        {
            startMacro(macroid, true);
        }

        // マクロを終了する
        protected void stopMacro(int macroid, bool execFoot)
        {
            if (!macro_param[macroid].set_on)
            {
                // 設定されていないマクロIDなので、終了する
                return;
            }

            if (!macro_param[macroid].exec_on)
            {
                // すでに停止中なので終了する
                return;
            }

            // Every slot is visited, and stopTransition ignores -1 slots and idle steps. Each
            // running step jumps to its end value (ratio 1) before it is halted.
            for(int i = 0;i < macro_param[macroid].tranId.Length;i++)
            {
                stopTransition(macro_param[macroid].tranId[i]);  
            }

            int footCnt = macro_param[macroid].footCnt;

            // execFootがtrue
            // かつ フッタ登録がある場合はフッタを実行
            // そうでない場合は 次の実行で停止させる
            if (execFoot && (footCnt != -1))
            {
                // exec_on stays true, so when the footer's transitions finish, runMacro continues
                // from footCnt.
                macro_param[macroid].execCnt = footCnt;
                restartTransition(macro_param[macroid].tranId[footCnt]);
            }
            else
            {
                // Clearing exec_on is what lets a later startMacro run this macro again.
                macro_param[macroid].execCnt = -1;
                macro_param[macroid].exec_on = false;
            }

            return;
        }
        protected void stopMacro(int macroid)
        {
            stopMacro(macroid, true);
        }


        // マクロを再度実行する
        protected void restartMacro(int macroid)
        {
            // Stopping without the footer and then starting with the head sends the macro back to
            // slot 0. The running steps jump to their end values first.
            stopMacro(macroid, false);      // ヘッド/フッタは実行しない
            startMacro(macroid, true);      // ヘッドは実行する
        }

        // マクロを正常終了する
        protected void normalEndMacro(int macroid)
        {

        }

        // マクロを削除する
        // 停止してから削除する
        protected void deleteMacro(int macroid)
        {

            // A running macro is stopped with its footer allowed. Its steps are then unlinked and
            // unlocked, so Update removes each of them the next time it finishes.
            if (!macro_param[macroid].set_on)
            {
                // 設定されていないマクロIDなので、終了する
                return;
            }

            if (macro_param[macroid].exec_on)
            {
                stopMacro(macroid, true);
            }

            for (int i = 0; i < macro_param[macroid].tranId.Length;i++ )
            {
                int tranid = macro_param[macroid].tranId[i];
                if (tranid == -1)
                {
                    continue;
                }

                tran_param[tranid].macroid = -1;

                tran_param[tranid].lock_on = false;
            }
            // With set_on false, the start, stop and query methods return early for this id.
            macro_param[macroid].tranId = null;
            macro_param[macroid].nextmode = null;


            macro_param[macroid].set_on = false;
        }

        // マクロが実行中かどうかを取得する
        protected bool isRunMacro(int macroid)
        {
            if (!macro_param[macroid].set_on)
            {
                // 設定されていなかったら終了する
                return false;
            }

            return macro_param[macroid].exec_on;
        }

        protected void runMacro(int macroid)
        {
            // Steps started together with SAME advance the macro once, when the last of them
            // finishes: while any step is still running, nothing happens.
            for (int i = 0; i < macro_param[macroid].tranId.Length; i++)
            {
                // getTransitionExec returns false for -1 slots and for ids that are not in
                // tran_param, so only live running steps block progress.
                if (getTransitionExec(macro_param[macroid].tranId[i]))
                {
                    return;
                }
            }

            // execCnt must be a valid slot here, because indexing nextmode with -1 throws
            // IndexOutOfRangeException.
            int cnt = macro_param[macroid].execCnt;
            // execCnt holds the last step of the group that has just finished, and its nextmode
            // decides what happens next. For NEXT and SAME, the steps that follow are started for
            // as long as their nextmode is SAME, so they run together. execCnt is then left on the
            // last step that was started.
            switch (macro_param[macroid].nextmode[cnt])
            {
                case MACRO_NEXTMODE.NONE:
                    {
                        // フッタがなかったら終了する
                        if (macro_param[macroid].footCnt == -1)
                        {
                            stopMacro(macroid, false);
                        }
                        else
                        {
                            // フッタがまだ稼働していない
                            if (cnt < macro_param[macroid].footCnt)
                            {
                                // cnt below footCnt means the footer has not run yet, so it starts
                                // together with its SAME successors. Once the footer group
                                // finishes, cnt is at or past footCnt and the macro stops.
                                cnt = macro_param[macroid].footCnt;
                                restartTransition(macro_param[macroid].tranId[cnt]);
                                while (macro_param[macroid].nextmode[cnt] == MACRO_NEXTMODE.SAME)
                                {
                                    cnt++;
                                    restartTransition(macro_param[macroid].tranId[cnt]);
                                }

                                macro_param[macroid].execCnt = cnt;
                            }
                            else
                            {
                                stopMacro(macroid, false);
                            }

                        }
                    }
                    break;
                case MACRO_NEXTMODE.NEXT:
                    {
                        cnt += 1;
                        restartTransition(macro_param[macroid].tranId[cnt]);
                        while (macro_param[macroid].nextmode[cnt] == MACRO_NEXTMODE.SAME)
                        {
                            cnt++;
                            restartTransition(macro_param[macroid].tranId[cnt]);
                        }
                        macro_param[macroid].execCnt = cnt;
                    }
                    break;
                case MACRO_NEXTMODE.LOOP:
                    {
                        // startMacro returns early while exec_on is true, so it is cleared first.
                        // Passing false restarts the loop after the head, which makes the head run
                        // only once.
                        macro_param[macroid].exec_on = false;
                        startMacro(macroid, false);
                    }
                    break;
                case MACRO_NEXTMODE.SAME:
                    {
                        // The current step has already been started. Only its SAME successors are
                        // started here, and execCnt moves to the last of them.
                        while (macro_param[macroid].nextmode[cnt] == MACRO_NEXTMODE.SAME)
                        {
                            cnt++;
                            restartTransition(macro_param[macroid].tranId[cnt]);
                        }
                        macro_param[macroid].execCnt = cnt;
                    }
                    break;
                case MACRO_NEXTMODE.DELETE:
                    // deleteMacro stops the macro first, and the footer may then be restarted
                    // before the step arrays are set to null.
                    deleteMacro(macroid);
                    break;
                default:
                    break;

            }

        }

        // トランジションIDを取得する
        protected int getFreeTranId()
        {
            // Same allocation rule as getFreeMacroId: the smallest free key, for example 2 for
            // keys {0, 1, 3}. The new entry is inserted right away.
            int i = 0;

            while (tran_param.ContainsKey(i))
            {
                i++;
            }

            // 枠がなかったら枠を用意する
            parameter temp = new parameter();
            tran_param.Add(i, temp);

            return i;
        }

        // トランジションの情報を一括して設定する
        protected int setTransitionAll(int tranid, bool exec_on, float startTime, float execTime, int objid,
            TRANSITION_MODE tranmode, INSPECTOR_MODE insmode, int macroid, bool lock_on, float[] data)
        {

            // -1 allocates a fresh transition; any other id overwrites that entry, which must
            // already exist.
            if (tranid == -1)
            {
                tranid = getFreeTranId();
                if (tranid == -1)
                {
                    // 空きがないので終了する
                    return tranid;
                }
            }

            // -1 as startTime means "now", taken from the current syncwat.
            if (startTime == -1)
            {
                startTime = syncwat;
            }

            tran_param[tranid].exec_on = exec_on;
            tran_param[tranid].startTime = startTime;
            tran_param[tranid].execTime = execTime;
            tran_param[tranid].objid = objid;
            tran_param[tranid].tranmode = tranmode;
            tran_param[tranid].insmode = insmode;
            tran_param[tranid].macroid = macroid;
            tran_param[tranid].lock_on = lock_on;
            // data must not be null, since data.Length would throw. It is copied, so later changes
            // to the caller's array have no effect, and an empty array leaves the stored data
            // untouched.
            if(0 < data.Length)
            {
                tran_param[tranid].data = new float[data.Length];
                data.CopyTo(tran_param[tranid].data, 0);

            }
            return tranid;
        }

        // トランジションを開始する
        // トランジションIDを指定しない
        // 間の数字も指定しない(-1に設定してるだけ)
        // データについては、refを除去し、floatの配列にした
        protected int newTransition(float execTime, int objid,
            TRANSITION_MODE tranmode, INSPECTOR_MODE insmode, 
            float[] data)
        {
            int rm = -1;
            // Starts running at once with no macro. Because lock_on is false, Update removes it
            // from the table when it finishes.
            rm = setTransitionAll(-1, true, -1, execTime, objid, tranmode, insmode, -1, false, data);
            return rm;
        }

        // トランジションを設定する
        // マクロに登録するので、停止中の登録
        protected int newTranMacro(float execTime, int objid,
            TRANSITION_MODE tranmode, INSPECTOR_MODE insmode,
            float[] data)
        {
            int rm = -1;
            // Created stopped and locked, so it stays in the table after finishing and a macro can
            // restart it many times.
            rm = setTransitionAll(-1, false, -1, execTime, objid, tranmode, insmode, -1, true, data);
            return rm;
        }

        // トランジションを開始する
        protected void startTransition(int tranid)
        {
            // Unlike restartTransition, this keeps the stored startTime. If that time is already
            // more than execTime in the past, the next Update finishes the transition at once.
            tran_param[tranid].exec_on = true;

        }

        // トランジションを停止する
        protected void stopTransition(int tranid)
        {

            if (tranid < 0)
            {
                // トランジションIDがなかったら終了する 何もしない
                return;
            }

            if (!tran_param[tranid].exec_on)
            {
                // 実行中でないので終了する
                return;
            }

            // Writes the end value before halting, so a stopped transition leaves its object where
            // it would have finished.
            runTransition(tranid, 1);
            tran_param[tranid].exec_on = false;

        }

        // トランジションを再実行する
        protected void restartTransition(int tranid)
        {
            // Resets the clock to the current syncwat, so the full execTime runs again from the
            // start.
            tran_param[tranid].startTime = syncwat;
            tran_param[tranid].exec_on = true;
        }

        // トランジション処理を実行する
        protected void runTransition(int tranid, float wariai)
        {
            float value;

            switch (tran_param[tranid].tranmode)
            {
                case TRANSITION_MODE.LINEAR:
                    // data[0] is the start value and data[1] the total change. For example, with
                    // data {10, 5} and wariai 0.5, the value is 12.5, and wariai 1 gives 15.
                    value = tran_param[tranid].data[0] + (tran_param[tranid].data[1] * wariai);

                    switch (tran_param[tranid].insmode)
                    {
                        case INSPECTOR_MODE.TRANSFORM_POSITION_X:
                            setX(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_POSITION_Y:
                            setY(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_POSITION_Z:
                            setZ(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_ROTATION_X:
                            setRotX(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_ROTATION_Y:
                            setRotY(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_ROTATION_Z:
                            setRotZ(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_SCALE_X:
                            setScaleX(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_SCALE_Y:
                            setScaleY(tran_param[tranid].objid, value);
                            break;
                        case INSPECTOR_MODE.TRANSFORM_SCALE_Z:
                            setScaleZ(tran_param[tranid].objid, value);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        protected bool getTransitionExec(int tranid)
        {
            // Missing ids count as not running instead of throwing, which runMacro depends on for
            // -1 slots.
            if (!tran_param.ContainsKey(tranid))
            {
                return false;
            }
            return tran_param[tranid].exec_on;
        }

        private void Update()
        {
            syncwat = Time.time;

            if (tran_param == null)
            {
                return;
            }

            float sa;
            float wariai;
            // The keys are copied first because entries are removed during the loop, and removing
            // from a Dictionary while enumerating its Keys throws InvalidOperationException.
            int[] key = new int[tran_param.Keys.Count];
            tran_param.Keys.CopyTo(key, 0);
            foreach (int i in key) 
            {

                if (tran_param[i].exec_on)
                {
                    // Elapsed time since the transition's start, measured with the clock shared by
                    // this pass.
                    sa = (syncwat - tran_param[i].startTime);

                    if (tran_param[i].execTime <= sa)
                    {
                        runTransition(i, 1);
                        // exec_on is cleared before runMacro, so runMacro sees this step as
                        // finished when it checks whether its group is done.
                        tran_param[i].exec_on = false;
                        if (tran_param[i].macroid != -1)
                        {
                            // -1以外の時は、マクロの実行
                            runMacro(tran_param[i].macroid);
                        }
                        // Macro steps are locked and stay in the table; stand-alone transitions
                        // are removed after their final write.
                        if (!tran_param[i].lock_on)
                        {
                            // lockonがfalseの時は削除
                            tran_param.Remove(i);
                        }
                    }
                    else
                    {
                        // Fraction of the duration that has passed. For example, startTime 2.0,
                        // syncwat 3.0 and execTime 4 give 0.25.
                        wariai = sa / tran_param[i].execTime;

                        runTransition(i, wariai);
                    }

                }
            }
        }
    }
}
