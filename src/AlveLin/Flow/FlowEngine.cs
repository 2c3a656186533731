/*
 * Runs an ordered list of steps on a background thread, controlled and reported through a FlowData
 * block in shared memory. AddDigitalOutput, AddDelayUs and AddSingleAxis add steps whose handler
 * is SetAct, and Start then calls Process in a loop with a 1 ms sleep between ticks. Process reads
 * the start, stop, pause, mask, single-step and next-step commands from the block and calls the
 * current step's handler. It advances on FINISH, ends the run on ERROR and calls the same step
 * again on WAIT. stepTick, shared by Process, Advance and SetAct, marks when the current step
 * began.
 */
using System.Collections.Generic;

using System.Diagnostics;
using System.Runtime.CompilerServices;
using AlveLin.Model;
using FlowActions;
using FlowParameters;
using YKCat2;

namespace AlveLin.Flow
{
    /// <summary>
    /// 流程引擎
    /// </summary>
    public class FlowEngine
    {
        /// <summary>
        /// Static, so every FlowEngine instance reads and writes the block passed to the most
        /// recently constructed one.
        /// </summary>
        static unsafe FlowData* configData;
        public static unsafe FlowData* config
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return configData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                configData = value;
            }
        }

        private List<FlowAction> actions;//动作缓存
        /// <summary>
        /// Written into flow_name on every tick, cut to at most NAME_LEN - 1 UTF-8 bytes.
        /// </summary>
        public string Name;
        public bool Mask;
        public bool Finish;
        /// <summary>
        /// curTip and nextTip hold the names of the step at stepIndex and of the one after it, and
        /// are empty past the end of the list.
        /// </summary>
        public string curTip;
        public string nextTip;
        public bool error;        
        private int stepIndex;
        private int stepCount;
        private bool running;
        private Thread thread;
        /// <summary>
        /// Stopwatch ticks at which SetAct began the current step: 0 before it begins, -1 once it
        /// has finished and waits for next_step.
        /// </summary>
        private long stepTick;

        /// <param name="data">FlowData</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe FlowEngine(FlowData* data)
        {
            // Only stores the pointer; the thread starts in Start, and no step runs until the host
            // sets start_cmd.
            config = data;
            actions = new List<FlowAction>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe void Process()
        {
            FlowData* data = config;
            // Start command: rewinds to step 0, takes the current list length as the run length,
            // clears both error flags and acknowledges by zeroing start_cmd.
            if (data->start_cmd != 0)
            {
                stepIndex = 0;
                stepCount = actions.Count;
                stepTick = 0;
                Finish = false;
                error = false;
                data->error = 0;
                data->start_cmd = 0;
            }
            // Stop shrinks stepCount to stepIndex so the step condition below fails; the index
            // stays where it was and Finish is not set.
            if (data->stop_cmd != 0)
            {
                stepCount = stepIndex;
                data->stop_cmd = 0;
            }
            // A masked flow still walks its steps, but handlers get enable false, and SetAct then
            // returns FINISH at once.
            Mask = data->mask != 0;
            // Pausing leaves stepIndex and stepTick untouched; since stepTick is a timestamp, a
            // delay keeps counting through the pause.
            if (stepIndex < stepCount && data->pause_cmd == 0)
            {
                FlowAction act = actions[stepIndex];
                // A negative stepTick means the step already finished in single mode, so the step
                // is not run again while it waits for next_step.
                FlowRet ret = stepTick < 0 ? FlowRet.FINISH : act.Handler(!Mask, stepIndex, act.Argument);
                // ERROR ends the run as stop does and raises error both locally and in the block;
                // WAIT falls through, so the same step is called on the next tick.
                if (ret == FlowRet.ERROR)
                {
                    error = true;
                    data->error = 1;
                    stepCount = stepIndex;
                }
                else if (ret == FlowRet.FINISH && data->single_mode != 0 && data->next_step == 0)
                    stepTick = -1;
                else if (ret == FlowRet.FINISH)
                {
                    // Single-step trace: step 0 finishes with single_mode 1 and next_step 0, so
                    // stepTick becomes -1. Later ticks take the FINISH shortcut until the host
                    // sets next_step to 1, which leads here; next_step is cleared and Advance
                    // moves to step 1 with stepTick 0.
                    data->next_step = 0;
                    Advance();
                }
            }
            data->cur_phase = stepIndex;
            curTip = stepIndex < actions.Count ? actions[stepIndex].ActionName : "";
            nextTip = stepIndex + 1 < actions.Count ? actions[stepIndex + 1].ActionName : "";
            // Each name field is filled to exactly NAME_LEN bytes and ends with a zero byte.
            MemOper.StrToByte(Name, data->flow_name.FixedElementField, MemOper.NAME_LEN);
            MemOper.StrToByte(curTip, data->cur_name.FixedElementField, MemOper.NAME_LEN);
            MemOper.StrToByte(nextTip, data->next_name.FixedElementField, MemOper.NAME_LEN);
        }

        #region 流程引擎
        /// <summary>
        /// 流程核心程序设置refresh ms
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WorkHeart()
        {
            // Only running is checked; Stop clears it, and the Process call in progress completes
            // first.
            while (running)
            {
                Process();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// 开启线程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            running = true;
            thread = new Thread(WorkHeart) { IsBackground = true };
            thread.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Advance()
        {
            // Resetting stepTick makes the next SetAct call begin afresh. With 3 steps, Finish
            // becomes true once the third FINISH brings stepIndex to 3.
            stepTick = 0;
            if (++stepIndex >= stepCount)
                Finish = true;
        }

        /// <summary>
        /// 线程是否结束
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            // Join blocks until WorkHeart sees running false; if Start was never called, thread is
            // null and Join is skipped.
            running = false;
            thread?.Join();
        }
        #endregion

        #region 添加动作
        /// <summary>
        /// 最近添加流程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddAct(string name, FlowType fun, object para)
        {
            // Only the handler is checked; name and argument may be null. Steps run in the order
            // they were added.
            if (fun == null)
                return false;
            actions.Add(new FlowAction(name, fun, para));
            return true;
        }

        /// <summary>
        /// 清除最近添加的动作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAct()
        {
            actions.Clear();
        }
        #endregion

        #region 驱动功能流程
        /// <summary>
        /// 设置动作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        FlowRet SetAct(bool enable, int index, object para)
        {
            // enable is false when the flow is masked, so the step counts as done without touching
            // any device.
            if (!enable)
                return FlowRet.FINISH;
            // Moves and outputs are issued only on a step's first call; later calls only poll.
            bool begin = stepTick == 0;
            if (begin)
                stepTick = Stopwatch.GetTimestamp();
            FlowRet ret = FlowRet.FINISH;
            // A multi-axis step finishes only when every axis reports in place. Any failed move or
            // status read returns ERROR, even if earlier axes have already started moving.
            if (para is AxisParams axis)
            {
                for (int i = 0; i < axis.AxisIndex.Length; i++)
                {
                    uint a = axis.AxisIndex[i];
                    if (begin && Device.MoveAbs(a, axis.AbsPos[i], axis.Velocity[i], axis.Acc[i], axis.Dec[i], axis.Jerk[i]) != RetCode.Ok
                        || Device.InPlace(a, out bool inPlace) != RetCode.Ok)
                        return FlowRet.ERROR;
                    if (!inPlace)
                        ret = FlowRet.WAIT;
                }
                return ret;
            }
            // Any argument that is not AxisParams must be FlowParams, or the cast throws.
            FlowParams p = (FlowParams)para;
            for (int i = 0; i < p.DelayUs.Length; i++)
            {
                // Outputs are set only at begin and only where Enabled is true; the short-circuit
                // leaves OutputIndex unread in delay-only steps, where it is null.
                if (begin && p.Enabled[i] && Device.SetOutput(p.OutputIndex[i], p.OutputValue[i]) != RetCode.Ok)
                    return FlowRet.ERROR;
                // Every delay counts from the same start time, so the step lasts as long as its
                // longest delay. With {500, 2000}, it still returns WAIT at 1200 µs and returns
                // FINISH from 2000 µs on.
                if (Stopwatch.GetElapsedTime(stepTick).TotalMicroseconds < p.DelayUs[i])
                    ret = FlowRet.WAIT;
            }
            return ret;
        }
        #endregion

        #region BASE
        /// <summary>
        /// PLC数字输出
        /// </summary>
        /// <param name="name"></param>
        /// <param name="outIndex"></param>
        /// <param name="outValue"></param>
        /// <param name="delayUs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDigitalOutput(string name, uint outIndex, uint outValue, ulong delayUs)
        {
            return AddDigitalOutput(name, new[] { outIndex }, new[] { outValue }, new[] { delayUs });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDigitalOutput(string name, uint[] outIndex, uint[] outValue, ulong[] delayUs)
        {
            // All three arrays must be the same length, since SetAct indexes them with the same i.
            if (outValue.Length != outIndex.Length || delayUs.Length != outIndex.Length)
                return false;
            bool[] enabled = new bool[outIndex.Length];
            Array.Fill(enabled, true);
            return AddAct(name, SetAct, new FlowParams { OutputIndex = outIndex, OutputValue = outValue, DelayUs = delayUs, Enabled = enabled });
        }

        /// <summary>
        /// 增加动作时间(延时用)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="delayUs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDelayUs(string name, ulong delayUs)
        {
            // A pure wait: Enabled false means no output is set, and OutputIndex stays null.
            return AddAct(name, SetAct, new FlowParams { DelayUs = new[] { delayUs }, Enabled = new[] { false } });
        }

        /// <summary>
        /// 单轴绝对位置运动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSingleAxis(string name, uint axisIndex, double absPos, double velocity, double acc, double dec, double jerk)
        {
            return AddSingleAxis(name, new[] { axisIndex }, new[] { absPos }, new[] { velocity }, new[] { acc }, new[] { dec }, new[] { jerk });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSingleAxis(string name, uint[] axisIndex, double[] absPos, double[] velocity, double[] acc, double[] dec, double[] jerk)
        {
            int n = axisIndex.Length;
            // The arrays describe one step that moves every listed axis together and waits for all
            // of them.
            if (absPos.Length != n || velocity.Length != n || acc.Length != n || dec.Length != n || jerk.Length != n)
                return false;
            return AddAct(name, SetAct, new AxisParams { AxisIndex = axisIndex, AbsPos = absPos, Velocity = velocity, Acc = acc, Dec = dec, Jerk = jerk });
        }
        #endregion
    }
}
