// Stand-in for NoLib, the Notime kernel library of the realtime runtime, which these machines lack.
// It holds only what AlveLin calls: named shared memory blocks, made of real zeroed memory in this
// process and opened again at the same address. Realtime and plain blocks are kept apart; nodes are
// not modelled, and creating a name again makes a new block.
using System.Runtime.InteropServices;

namespace NoLib
{
    public enum NoCode { Ok, BadSize, NotFound }

    public static unsafe class ShareMem
    {
        static readonly Dictionary<(bool, string), ulong> blocks = new();

        public static NoCode Create(string name, int size, bool rt, out ulong addr)
        {
            addr = 0;
            if (size <= 0) return NoCode.BadSize;
            addr = (ulong)NativeMemory.AllocZeroed((nuint)size);
            lock (blocks) blocks[(rt, name)] = addr;
            return NoCode.Ok;
        }

        /// <summary>Sets addr to the block, or leaves it as passed in where there is none.</summary>
        public static NoCode Open(uint node, string name, bool rt, ref ulong addr)
        {
            lock (blocks)
            {
                if (!blocks.TryGetValue((rt, name), out ulong found)) return NoCode.NotFound;
                addr = found;
                return NoCode.Ok;
            }
        }
    }
}
