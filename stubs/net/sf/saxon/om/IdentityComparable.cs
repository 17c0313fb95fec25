// Stand-in for the base engine's IdentityComparable: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class IdentityComparable : java.lang.Object
	{
		public virtual bool isIdentical(net.sf.saxon.om.IdentityComparable identityComparable0)
		{
			throw new net.sf.saxon.trans.XPathException("IdentityComparable.isIdentical is not available in the engine stand-in");
		}
	}
}
