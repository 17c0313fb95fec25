// Stand-in for the base engine's Container: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Container : java.lang.Object
	{
		public virtual int getHostLanguage()
		{
			throw new net.sf.saxon.trans.XPathException("Container.getHostLanguage is not available in the engine stand-in");
		}
	}
}
