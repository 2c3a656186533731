/*
 * Drives a two-output cylinder by writing enable flags into a CylinderData block, reached through
 * a static pointer that the constructor sets.
 */
using System.Runtime.CompilerServices;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// 气缸流程
    /// </summary>
    public class CylinderFlow
    {
        static unsafe CylinderData* configData;
        public static unsafe CylinderData* config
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
        public unsafe CylinderFlow(CylinderData* data)
        {
            config = data;
        }


        #region IBaseDevice 成员

        /// <summary>
        /// Writes both flags, so after the call only outA_ena is 1; the constructor must have set
        /// config first, because the pointer is dereferenced directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void OutputA()
        {
            config->outA_ena = 1;
            config->outB_ena = 0;
        }
        /// <summary>
        /// Counterpart of OutputA: after the call only outB_ena is 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void OutputB()
        {
            config->outA_ena = 0;
            config->outB_ena = 1;
        }

        #endregion
    }
}
