// Stand-in for the base engine's AccumulatorRegistry: the members that the files call or override.
namespace net.sf.saxon.expr.accum
{
	public class AccumulatorRegistry : java.lang.Object
	{
		private readonly java.util.ArrayList accumulators = new java.util.ArrayList();

		public virtual java.lang.Iterable getAllAccumulators()
		{
			return accumulators;
		}

		public virtual net.sf.saxon.om.Sequence getStreamingAccumulatorValue(net.sf.saxon.om.NodeInfo node, net.sf.saxon.expr.accum.Accumulator accumulator, net.sf.saxon.functions.AccumulatorFn.Phase phase)
		{
			throw new net.sf.saxon.trans.XPathException("AccumulatorRegistry.getStreamingAccumulatorValue is not available in the engine stand-in");
		}

		// The accumulators are the layer's own type, held here as objects.
		public virtual net.sf.saxon.om.Sequence getStreamingAccumulatorValue(net.sf.saxon.om.NodeInfo node, object accumulator, net.sf.saxon.functions.AccumulatorFn.Phase phase)
		{
			throw new net.sf.saxon.trans.XPathException("AccumulatorRegistry.getStreamingAccumulatorValue is not available in the engine stand-in");
		}
	}
}
