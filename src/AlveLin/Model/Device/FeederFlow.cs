/*
 * Holds a pointer to a FeederData block in a static field set by the constructor, so every
 * FeederFlow instance sees the block passed to the most recently constructed one.
 */
using System.Runtime.CompilerServices;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// 进料流程
    /// </summary>
    public class FeederFlow
    {
        static unsafe FeederData* configData;
        public static unsafe FeederData* config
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe FeederFlow(FeederData* data)
        {
            config = data;
        }
    }
}
