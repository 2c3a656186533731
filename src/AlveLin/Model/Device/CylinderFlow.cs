using System.Runtime.CompilerServices;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// 气缸流程
    /// </summary>
    public class CylinderFlow
    {
        /// <summary>
        /// Static, so all CylinderFlow instances share the most recently assigned CylinderData
        /// pointer.
        /// </summary>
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
        }


        #region IBaseDevice 成员

        /// <summary>
        /// OutputA and OutputB drive the cylinder's two output states.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OutputA()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OutputB()
        {
        }

        #endregion
    }
}
