// Stand-in for the base engine's AccumulatorRule: the action of one accumulator rule, the expression giving the new value.
namespace net.sf.saxon.expr.accum
{
	public class AccumulatorRule : java.lang.Object, net.sf.saxon.trans.rules.RuleTarget
	{
		private net.sf.saxon.expr.Expression newValueExpression;

		private net.sf.saxon.expr.instruct.SlotManager stackFrameMap;

		private bool postDescent;

		private bool capturing;

		public AccumulatorRule(net.sf.saxon.expr.Expression newValueExpression, net.sf.saxon.expr.instruct.SlotManager stackFrameMap, bool postDescent)
		{
			this.newValueExpression = newValueExpression;
			this.stackFrameMap = stackFrameMap;
			this.postDescent = postDescent;
		}

		public virtual net.sf.saxon.expr.Expression getNewValueExpression()
		{
			return newValueExpression;
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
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
	}
}
