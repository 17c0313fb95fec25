// Stand-in for the base engine's AttributeSet: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class AttributeSet : net.sf.saxon.expr.instruct.Actor
	{
		public virtual net.sf.saxon.expr.Expression getBody()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeSet.getBody is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getObjectName()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeSet.getObjectName is not available in the engine stand-in");
		}

		public virtual bool isDeclaredStreamable()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeSet.isDeclaredStreamable is not available in the engine stand-in");
		}
	}
}
