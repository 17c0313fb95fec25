// Stand-in for the base engine's ValueOf: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ValueOf : net.sf.saxon.expr.Expression
	{
		public ValueOf()
		{
		}

		private net.sf.saxon.expr.Expression contentExpression;

		/// <summary>
		/// Keeps only the select expression. Saxon also records both flags.
		/// </summary>
		public ValueOf(object arg0, bool arg1, bool arg2)
		{
			this.contentExpression = arg0 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			return contentExpression;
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
