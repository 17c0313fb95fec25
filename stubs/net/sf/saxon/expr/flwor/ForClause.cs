// Stand-in for the base engine's ForClause: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class ForClause : java.lang.Object
	{
		public virtual net.sf.saxon.expr.LocalBinding getRangeVariable()
		{
			throw new net.sf.saxon.trans.XPathException("ForClause.getRangeVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSequence()
		{
			return sequence as net.sf.saxon.expr.Expression;
		}

		private object sequence;

		public virtual void setSequence(object arg0)
		{
			this.sequence = arg0;
		}
	}
}
