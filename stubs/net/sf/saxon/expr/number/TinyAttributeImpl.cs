// Stand-in for the base engine's TinyAttributeImpl: the members that the files call or override.
namespace net.sf.saxon.expr.number
{
	public class TinyAttributeImpl : java.lang.Object
	{
		public virtual bool isDefaultedAttribute()
		{
			throw new net.sf.saxon.trans.XPathException("TinyAttributeImpl.isDefaultedAttribute is not available in the engine stand-in");
		}
	}
}
