using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.trans.rules;

namespace com.weldelia.xslt3.instruct
{
	/// <summary>
	/// The action of one xsl:accumulator-rule: the expression giving the new value, which reads
	/// the previous value from local slot 0.
	/// </summary>
	public class AccumulatorRule : java.lang.Object, RuleTarget
	{
		private Expression newValueExpression;

		private SlotManager stackFrameMap;

		private bool postDescent;

		private bool capturing;

		public AccumulatorRule(Expression newValueExpression, SlotManager stackFrameMap, bool postDescent)
		{
			this.newValueExpression = newValueExpression;
			this.stackFrameMap = stackFrameMap;
			this.postDescent = postDescent;
		}

		public virtual Expression getNewValueExpression()
		{
			return newValueExpression;
		}

		public virtual void setNewValueExpression(Expression newValueExpression)
		{
			this.newValueExpression = newValueExpression;
		}

		public virtual SlotManager getStackFrameMap()
		{
			return stackFrameMap;
		}

		public virtual bool isPostDescent()
		{
			return postDescent;
		}

		public virtual bool isCapturing()
		{
			return capturing;
		}

		public virtual void setCapturing(bool capturing)
		{
			this.capturing = capturing;
		}

		public virtual void registerRule(Rule rule)
		{
		}

		public virtual void export(ExpressionPresenter @out)
		{
			newValueExpression.export(@out);
		}
	}
}
