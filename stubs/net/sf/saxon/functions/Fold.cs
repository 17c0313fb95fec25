// Stand-in for the base engine's Fold: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Fold : java.lang.Object
	{
		public bool Finished;

		public virtual bool isFinished()
		{
			throw new net.sf.saxon.trans.XPathException("Fold.isFinished is not available in the engine stand-in");
		}

		public virtual void processItem(net.sf.saxon.om.Item item0)
		{
		}

		public virtual net.sf.saxon.om.Sequence result()
		{
			throw new net.sf.saxon.trans.XPathException("Fold.result is not available in the engine stand-in");
		}
	}
}
