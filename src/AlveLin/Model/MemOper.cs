using NoLib;
using YKCat2;
using System.Runtime.CompilerServices;

namespace AlveLin.Model
{
    /// <summary>
    /// 内存映射操作类
    /// </summary>
    public class MemOper
    {
        /// <summary>
        /// Fixed byte length for names copied into shared memory.
        /// </summary>
        public const int NAME_LEN = 64;

        static string shareName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoCode CreateShareMemory(int size, bool rtMode, out ulong addr)
        {
            // addr is set to zero and Ok is returned, so a zero address can come back alongside
            // success.
            addr = 0;
            return NoCode.Ok;
        }

        /// <summary>
        /// 打开实时内存
        /// </summary>
        /// <param name="nodeIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoCode OpenShareMemory(uint nodeIndex, bool rtMode, ref ulong addr)
        {
            // Returns the default NoCode value and leaves addr as passed in.
            return default(NoCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RetCode LoadNotimeApp(YKM_NODE nodeIndex, string fullname, string filename)
        {
            return default(RetCode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void StrToByte(string str, byte* data, int num)
        {
        }
    }
}
