// Stand-in for the base engine's RegularExpression: the members that the files call or override.
namespace net.sf.saxon.regex
{
	public class RegularExpression : java.lang.Object
	{
		public virtual bool matches(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("RegularExpression.matches is not available in the engine stand-in");
		}
	}
}
