/*
 * Wraps creating and opening a named shared-memory region, loading an app onto a node, and copying
 * strings into the fixed byte fields of the shared blocks, as FlowEngine does for its names.
 */
using NoLib;
using YKCat2;
using System.Runtime.CompilerServices;
using System.Text;

namespace AlveLin.Model
{
    /// <summary>
    /// 内存映射操作类
    /// </summary>
    public class MemOper
    {
        public const int NAME_LEN = 64;

        /// <summary>
        /// Used as the name for both Create and Open, so both calls address the same region.
        /// </summary>
        static string shareName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoCode CreateShareMemory(int size, bool rtMode, out ulong addr)
        {
            return ShareMem.Create(shareName, size, rtMode, out addr);
        }

        /// <summary>
        /// 打开实时内存
        /// </summary>
        /// <param name="nodeIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NoCode OpenShareMemory(uint nodeIndex, bool rtMode, ref ulong addr)
        {
            return ShareMem.Open(nodeIndex, shareName, rtMode, ref addr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RetCode LoadNotimeApp(YKM_NODE nodeIndex, string fullname, string filename)
        {
            return Master.LoadApp(nodeIndex, fullname, filename);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void StrToByte(string str, byte* data, int num)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str ?? "");
            for (int i = 0; i < num; i++)
                data[i] = i < bytes.Length && i < num - 1 ? bytes[i] : (byte)0;
        }
    }
}
