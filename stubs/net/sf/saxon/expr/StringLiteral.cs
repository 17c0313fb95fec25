// Stand-in for the base engine's StringLiteral: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StringLiteral : net.sf.saxon.expr.Expression
	{
		public StringLiteral()
		{
		}

		public StringLiteral(global::java.lang.CharSequence charSequence0)
		{
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("StringLiteral.getStringValue is not available in the engine stand-in");
		}

		private object location;

		public virtual void setLocation(object arg0)
		{
			this.location = arg0;
		}
	}
}
