using net.sf.saxon.om;

namespace com.weldelia.xslt3.instruct
{
	/// <summary>
	/// The values of one accumulator for the nodes of one document.
	/// </summary>
	public interface IAccumulatorData
	{
		Accumulator getAccumulator();

		// The value before the node's subtree, or after it when postDescent is true.
		Sequence getValue(NodeInfo node, bool postDescent);
	}
}
