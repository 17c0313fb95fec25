// Stand-in for the base engine's WindowClause: the window clause of a FLWOR expression.
namespace net.sf.saxon.expr.flwor
{
	public class WindowClause : net.sf.saxon.expr.flwor.Clause
	{
		public virtual bool isSlidingWindow()
		{
			return slidingWindow;
		}

		private net.sf.saxon.expr.Expression endCondition;

		public virtual void setEndCondition(net.sf.saxon.expr.Expression expression0)
		{
			this.endCondition = expression0;
		}

		private bool includeUnclosedWindows;

		public virtual void setIncludeUnclosedWindows(bool arg0)
		{
			this.includeUnclosedWindows = arg0;
		}

		private bool slidingWindow;

		public virtual void setIsSlidingWindow(bool arg0)
		{
			this.slidingWindow = arg0;
		}

		private net.sf.saxon.expr.Expression sequence;

		public virtual void setSequence(net.sf.saxon.expr.Expression expression0)
		{
			this.sequence = expression0;
		}

		private net.sf.saxon.expr.Expression startCondition;

		public virtual void setStartCondition(net.sf.saxon.expr.Expression expression0)
		{
			this.startCondition = expression0;
		}

		/// <summary>
		/// Ignores the binding here, while the engine keeps it at the given index.
		/// </summary>
		public virtual void setVariableBinding(int arg0, net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding1)
		{
		}
	}
}
