// Stand-in for the base engine's AccumulatorRegistry: the members that the files call or override.
namespace net.sf.saxon.expr.accum
{
	public class AccumulatorRegistry : java.lang.Object
	{
		public virtual java.lang.Iterable getAllAccumulators()
		{
			throw new net.sf.saxon.trans.XPathException("AccumulatorRegistry.getAllAccumulators is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence getStreamingAccumulatorValue(net.sf.saxon.om.NodeInfo node, net.sf.saxon.expr.accum.Accumulator accumulator, net.sf.saxon.functions.AccumulatorFn.Phase phase)
		{
			throw new net.sf.saxon.trans.XPathException("AccumulatorRegistry.getStreamingAccumulatorValue is not available in the engine stand-in");
		}
	}
}
