/*
 * Holds parallel arrays for one output-and-delay step; SetAct reads entry i of each array as it
 * loops over DelayUs.
 */
using System.Runtime.CompilerServices;

namespace FlowParameters
{
	internal class FlowParams
	{
		internal uint[] OutputIndex;

		internal uint[] OutputValue;

		internal ulong[] DelayUs;

		internal bool[] Enabled;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FlowParams()
		{
		}
	}
}
