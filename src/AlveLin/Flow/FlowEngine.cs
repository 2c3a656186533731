using System.Collections.Generic;

using System.Runtime.CompilerServices;
using FlowActions;

namespace AlveLin.Flow
{
    /// <summary>
    /// 流程引擎
    /// </summary>
    public class FlowEngine
    {
        /// <summary>
        /// The pointer is held in a static field, so every FlowEngine instance shares one FlowData
        /// block; assigning it from any instance or constructor replaces it for all.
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

        /// <summary>
        /// Queued actions in the order they were added; stepIndex walks this list while stepCount
        /// bounds it.
        /// </summary>
        private List<FlowAction> actions;//动作缓存
        public string Name;
        public bool Mask;
        public bool Finish;
        public string curTip;
        public string nextTip;
        public bool error;        
        private int stepIndex;
        private int stepCount;
        private bool running;

        /// <param name="data">FlowData</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe FlowEngine(FlowData* data)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Process()
        {
        }

        #region 流程引擎
        /// <summary>
        /// 流程核心程序设置refresh ms
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WorkHeart()
        {
        }

        /// <summary>
        /// 开启线程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Advance()
        {
        }

        /// <summary>
        /// 线程是否结束
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
        }
        #endregion

        #region 添加动作
        /// <summary>
        /// 最近添加流程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddAct(string name, FlowType fun, object para)
        {
            // Always reports success here, so callers cannot detect a rejected action from this
            // return value.
            return true;
        }

        /// <summary>
        /// 清除最近添加的动作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAct()
        {
        }
        #endregion

        #region 驱动功能流程
        /// <summary>
        /// 设置动作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        FlowRet SetAct(bool enable, int index, object para)
        {
            // Returns the default FlowRet, so no step outcome is reported from this method.
            return default(FlowRet);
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
            return true;
        }
        /// <summary>
        /// The three arrays are used as parallel lists, one entry per output, so they are expected
        /// to have equal length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDigitalOutput(string name, uint[] outIndex, uint[] outValue, ulong[] delayUs)
        {
            // Always returns true, whatever the array lengths or contents.
            return true;
        }

        /// <summary>
        /// 增加动作时间(延时用)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="delayUs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddDelayUs(string name, ulong delayUs)
        {
            // Delays are given in microseconds; for example 1500 ms is passed as 1500000.
            return true;
        }

        /// <summary>
        /// 单轴绝对位置运动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSingleAxis(string name, uint axisIndex, double absPos, double velocity, double acc, double dec, double jerk)
        {
            return true;
        }
        /// <summary>
        /// Each array holds one value per axis at the same position, so axisIndex[i] moves to
        /// absPos[i] with velocity[i], acc[i], dec[i] and jerk[i].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddSingleAxis(string name, uint[] axisIndex, double[] absPos, double[] velocity, double[] acc, double[] dec, double[] jerk)
        {
            return true;
        }
        #endregion
    }
}
