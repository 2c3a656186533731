// Stand-in for YKCat2, the EtherCAT master library of the realtime runtime, and its devices, which
// these machines lack. It holds only what AlveLin calls: loading an app file onto a node, and one
// plain device with an image of digital outputs and single axes. An axis moves at its velocity in a
// straight line (acc, dec and jerk are taken but not modelled) and is in place once it arrives.
using System.Diagnostics;

namespace YKCat2
{
    public enum RetCode { Ok, FileNotFound, OutOfRange }

    public enum YKM_NODE : uint { Node0, Node1, Node2, Node3 }

    public static class Master
    {
        static readonly Dictionary<YKM_NODE, string> apps = new();

        /// <summary>Loads the app file at fullname onto the node, where it runs as filename.</summary>
        public static RetCode LoadApp(YKM_NODE node, string fullname, string filename)
        {
            if (!File.Exists(fullname)) return RetCode.FileNotFound;
            lock (apps) apps[node] = filename;
            return RetCode.Ok;
        }

        public static string LoadedApp(YKM_NODE node)
        {
            lock (apps) return apps.GetValueOrDefault(node);
        }
    }

    public static class Device
    {
        public const int Outputs = 64;
        public const int Axes = 8;

        record Move(double From, double To, double Velocity, long Start);

        static readonly uint[] outputs = new uint[Outputs];
        static readonly Move[] moves = new Move[Axes];

        public static RetCode SetOutput(uint index, uint value)
        {
            if (index >= Outputs) return RetCode.OutOfRange;
            outputs[index] = value;
            return RetCode.Ok;
        }

        public static RetCode GetOutput(uint index, out uint value)
        {
            value = index < Outputs ? outputs[index] : 0;
            return index < Outputs ? RetCode.Ok : RetCode.OutOfRange;
        }

        public static RetCode MoveAbs(uint axis, double absPos, double velocity, double acc, double dec, double jerk)
        {
            if (axis >= Axes) return RetCode.OutOfRange;
            GetPosition(axis, out double from);
            moves[axis] = new Move(from, absPos, velocity, Stopwatch.GetTimestamp());
            return RetCode.Ok;
        }

        public static RetCode GetPosition(uint axis, out double pos)
        {
            pos = 0;
            if (axis >= Axes) return RetCode.OutOfRange;
            Move m = moves[axis];
            if (m == null) return RetCode.Ok;
            double way = Math.Abs(m.To - m.From);
            double gone = m.Velocity * Stopwatch.GetElapsedTime(m.Start).TotalSeconds;
            pos = gone >= way ? m.To : m.From + Math.Sign(m.To - m.From) * gone;
            return RetCode.Ok;
        }

        public static RetCode InPlace(uint axis, out bool inPlace)
        {
            RetCode ret = GetPosition(axis, out double pos);
            inPlace = ret == RetCode.Ok && pos == (moves[axis]?.To ?? 0);
            return ret;
        }
    }
}
