// Stand-in for the base engine's IAccumulatorData: the values of one accumulator for the nodes of one document.
namespace net.sf.saxon.expr.accum
{
	public interface IAccumulatorData
	{
		net.sf.saxon.expr.accum.Accumulator getAccumulator();

		net.sf.saxon.om.Sequence getValue(net.sf.saxon.om.NodeInfo node, bool postDescent);
	}
}
