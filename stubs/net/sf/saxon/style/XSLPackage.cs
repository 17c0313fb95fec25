// Stand-in for the base engine's XSLPackage: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLPackage : java.lang.Object
	{
		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XSLPackage.iterateAxis is not available in the engine stand-in");
		}
	}
}
