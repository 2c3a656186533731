/*
 * Holds a pointer to a GCodeData block in a static field that each constructor call overwrites,
 * and declares a list of strings.
 */
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace AlveLin.Model.Device
{
    /// <summary>
    /// GCODE流程
    /// </summary>
    public class GCodeFlow
    {
        static unsafe GCodeData* configData;
        public static unsafe GCodeData* config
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
        /// Not assigned by the constructor, so it starts as null.
        /// </summary>
        private List<string> lines;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe GCodeFlow(GCodeData* data)
        {
            config = data;
        }
    }
}
