// Stand-in for the base engine's IAccumulatorManager: the type of an executable's accumulator manager.
namespace net.sf.saxon.trans
{
	public interface IAccumulatorManager
	{
		void addAccumulatorData(net.sf.saxon.tree.tiny.TinyTree tinyTree0, net.sf.saxon.expr.accum.Accumulator accumulator1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("IAccumulatorManager.addAccumulatorData is not available in the engine stand-in");
		}
	}
}
