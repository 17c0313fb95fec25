// Stand-in for the base engine's StandardURIChecker: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardURIChecker : java.lang.Object
	{
		public static net.sf.saxon.lib.StandardURIChecker getInstance()
		{
			throw new net.sf.saxon.trans.XPathException("StandardURIChecker.getInstance is not available in the engine stand-in");
		}

		public virtual bool isValidURI(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("StandardURIChecker.isValidURI is not available in the engine stand-in");
		}
	}
}
