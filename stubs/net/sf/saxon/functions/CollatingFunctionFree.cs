// Stand-in for the base engine's CollatingFunctionFree: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CollatingFunctionFree : net.sf.saxon.functions.SystemFunction
	{
		public virtual net.sf.saxon.functions.DeepEqual bindCollation(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("CollatingFunctionFree.bindCollation is not available in the engine stand-in");
		}
	}
}
