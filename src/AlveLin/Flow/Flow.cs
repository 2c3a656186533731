/*
 * Defines the value-type block that describes a flow: integer command and status words, then three
 * inline name buffers, along with the step return codes and the step handler delegate. With fixed
 * byte arrays in place of strings, the struct holds no references.
 */
using System.Runtime.InteropServices;
using System.IO.Ports;
using AlveLin.Model;

namespace AlveLin.Flow
{
    public struct FlowData
    {
        public int start_cmd;
        public int stop_cmd;
        public int rst_cmd; // not use
        public int pause_cmd;
        public int mask;
        public int single_mode;
        public int next_step;
        public int cur_phase;
        public int error;

        /// <summary>
        /// Each name buffer is exactly NAME_LEN raw bytes stored inline, so text encoding and any
        /// terminator depend on whatever code fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = MemOper.NAME_LEN)]
        public unsafe struct FlowNameBuffer
        {
            public fixed byte FixedElementField[MemOper.NAME_LEN];
        }
        public FlowNameBuffer flow_name;

        [StructLayout(LayoutKind.Sequential, Size = MemOper.NAME_LEN)]
        public unsafe struct CurNameBuffer
        {
            public fixed byte FixedElementField[MemOper.NAME_LEN];
        }
        public CurNameBuffer cur_name;

        [StructLayout(LayoutKind.Sequential, Size = MemOper.NAME_LEN)]
        public unsafe struct NextNameBuffer
        {
            public fixed byte FixedElementField[MemOper.NAME_LEN];
        }
        public NextNameBuffer next_name;
    }

    /// <summary>
    /// ERROR is the only negative value, so a sign test separates failure from FINISH (0) and WAIT
    /// (1).
    /// </summary>
    public enum FlowRet : int { ERROR = -1, FINISH = 0, WAIT = 1 };

    /// <summary>
    /// The handler of one queued step, called each cycle until it returns FINISH or ERROR.
    /// </summary>
    public delegate FlowRet FlowType(bool enable, int index, object para);
}
