namespace FlowParameters
{
	/// <summary>
	/// Parallel arrays describing a group of single-axis moves; entry i of each array belongs to the
	/// same axis.
	/// </summary>
	internal class AxisParams
	{
		internal uint[] AxisIndex;

		internal double[] AbsPos;

		internal double[] Velocity;

		internal double[] Acc;

		internal double[] Dec;

		internal double[] Jerk;
	}
}
