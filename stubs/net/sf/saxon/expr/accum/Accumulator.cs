// Stand-in for the base engine's Accumulator: the members that the files call or override.
namespace net.sf.saxon.expr.accum
{
	public class Accumulator : java.lang.Object
	{
		/// <summary>
		/// Writes nothing in this stub; the engine writes the accumulator's definition to the
		/// presenter.
		/// </summary>
		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0, global::java.util.Map map1)
		{
		}

		public virtual net.sf.saxon.om.StructuredQName getAccumulatorName()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getAccumulatorName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Component getDeclaringComponent()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getDeclaringComponent is not available in the engine stand-in");
		}

		public virtual object getInitialValueExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getInitialValueExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.SimpleMode getPostDescentRules()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getPostDescentRules is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.SimpleMode getPreDescentRules()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getPreDescentRules is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getSlotManagerForInitialValueExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.getSlotManagerForInitialValueExpression is not available in the engine stand-in");
		}

		public virtual bool isDeclaredStreamable()
		{
			return declaredStreamable;
		}

		public virtual bool isTracing()
		{
			throw new net.sf.saxon.trans.XPathException("Accumulator.isTracing is not available in the engine stand-in");
		}

		private bool declaredStreamable;

		public virtual void setDeclaredStreamable(bool arg0)
		{
			this.declaredStreamable = arg0;
		}
	}
}
