using System.IO.Ports;


namespace AlveLin.Model.Device
{
    /// <summary>
    /// Fields are 4-byte ints in declared order. Adding or moving one changes the shared layout.
    /// </summary>
    public struct CylinderData
    {
        public int outA_ena; // out ena control, default:false
        public int outA_index; // out index
        public int inA_index; // in index
        public int outB_ena; // out ena control, default:false
        public int outB_index; // out index
        public int inB_index; // in index
        public int timeout;  // out ms

        // input status
        public int inA_status; // input status
        public int inb_status; // input b status

        // output
        public int warn; // output warning
    }

    /// <summary>
    /// A single int, 4 bytes, matching the runtime's size.
    /// </summary>
    public struct FeederData
    {
        public int out_index;
    }

    /// <summary>
    /// The G-code flow's shared block; it holds no field yet.
    /// </summary>
    public struct GCodeData
    {
    }
}
