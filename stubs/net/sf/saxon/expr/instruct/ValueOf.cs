// Stand-in for the base engine's ValueOf: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ValueOf : net.sf.saxon.expr.Expression
	{
		public ValueOf()
		{
		}

		public ValueOf(object arg0, bool arg1, bool arg2)
		{
		}

		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ValueOf.getContentExpression is not available in the engine stand-in");
		}

		public virtual int getLocationId()
		{
			throw new net.sf.saxon.trans.XPathException("ValueOf.getLocationId is not available in the engine stand-in");
		}

		public virtual bool getOptions()
		{
			throw new net.sf.saxon.trans.XPathException("ValueOf.getOptions is not available in the engine stand-in");
		}

		public virtual bool isNoNodeIfEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ValueOf.isNoNodeIfEmpty is not available in the engine stand-in");
		}

		public virtual bool isDisableOutputEscaping()
		{
			throw new net.sf.saxon.trans.XPathException("ValueOf.isDisableOutputEscaping is not available in the engine stand-in");
		}
	}
}
