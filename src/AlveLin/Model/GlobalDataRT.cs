/*
 * Keeps the program-wide runtime state as one value type: an exit flag, timing counters, and a
 * batch request made of command, status, address, length and inline data.
 */
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace AlveLin.Model
{
    public struct GlobalDataRT
    {
        public uint sys_exit;
        public int size_win;
        public int size_notime;
        public ulong tick_us;
        public ulong loop_cnt;
        public int bat_cmd;
        public int bat_status;
        public int bat_addr;
        public int bat_len;

        /// <summary>
        /// The 32768 bytes are inline, so every copy of GlobalDataRT carries the whole buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 32768)]
        public unsafe struct BatDataBuffer
        {
            public fixed byte FixedElementField[32768];
        }
        public BatDataBuffer bat_data;
    }
}
