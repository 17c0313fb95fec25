// Stand-in for the base engine's IAccumulatorManager: the type of an executable's accumulator manager.
namespace net.sf.saxon.trans
{
	public interface IAccumulatorManager
	{
		// The accumulator and its data are types of the layer above the engine: the engine holds them as objects.
		void addAccumulatorData(net.sf.saxon.tree.tiny.TinyTree tinyTree0, object accumulator1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("IAccumulatorManager.addAccumulatorData is not available in the engine stand-in");
		}
	}
}
