// Stand-in for the base engine's RuleSearchState: the members that the files call or override.
namespace net.sf.saxon.trans.rules
{
	public class RuleSearchState : java.lang.Object
	{
		protected internal net.sf.saxon.trans.SimpleMode mode;

		protected internal int calls;

		public RuleSearchState()
		{
		}

		public RuleSearchState(net.sf.saxon.trans.SimpleMode mode)
		{
			this.mode = mode;
		}

		public virtual int count()
		{
			return calls;
		}

		public virtual void resetBasic()
		{
		}

		public virtual void otherProperties(global::net.sf.saxon.trace.ExpressionPresenter d)
		{
		}
	}
}
