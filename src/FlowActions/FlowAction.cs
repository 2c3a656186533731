/*
 * Pairs a step name with a handler and its argument; on each tick FlowEngine calls Handler(enable,
 * index, Argument) and shows ActionName as a tip.
 */
using System.Runtime.CompilerServices;

namespace FlowActions
{
	internal class FlowAction
	{
		internal string ActionName;

		internal object Argument;

		internal AlveLin.Flow.FlowType Handler;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal FlowAction(string name, AlveLin.Flow.FlowType type, object para)
		{
			ActionName = name;
			Handler = type;
			Argument = para;
		}
	}
}
