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

		public AccumulatorRule(Expression newValueExpression, SlotManager stackFrameMap)
		{
			this.newValueExpression = newValueExpression;
			this.stackFrameMap = stackFrameMap;
		}

		public virtual Expression getNewValueExpression()
		{
			return newValueExpression;
		}

		public virtual SlotManager getStackFrameMap()
		{
			return stackFrameMap;
		}

		public virtual void registerRule(Rule rule)
		{
		}
	}
}
