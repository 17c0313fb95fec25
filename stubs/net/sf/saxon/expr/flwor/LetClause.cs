// Stand-in for the base engine's LetClause: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class LetClause : java.lang.Object
	{
		private net.sf.saxon.expr.flwor.LocalVariableBinding rangeVariable;

		public virtual void setRangeVariable(net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding0)
		{
			this.rangeVariable = localVariableBinding0;
		}

		private net.sf.saxon.expr.Expression sequence;

		public virtual void setSequence(net.sf.saxon.expr.Expression expression0)
		{
			this.sequence = expression0;
		}
	}
}
