// Stand-in for the base engine's GeneralComparison: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class GeneralComparison : net.sf.saxon.expr.BinaryExpression, net.sf.saxon.expr.ComparisonExpression
	{
		private object parentExpression;

		protected internal virtual global::net.sf.saxon.expr.GeneralComparison getInverseComparison()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.getInverseComparison is not available in the engine stand-in");
		}

		protected internal virtual string tag()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.tag is not available in the engine stand-in");
		}

		public GeneralComparison()
		{
		}

		/// <summary>
		/// The engine's constructor also derives singletonOperator from the operator; this one
		/// leaves it at zero.
		/// </summary>
		public GeneralComparison(net.sf.saxon.expr.Expression expression0, int arg1, object arg2)
		{
			setLhsExpression(expression0);
			this.@operator = arg1;
			setRhsExpression(arg2 as net.sf.saxon.expr.Expression);
		}

		public GeneralComparison(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public net.sf.saxon.expr.sort.AtomicComparer comparer;

		public int comparisonCardinality;

		public const int MANY_TO_MANY = 1;

		public const int MANY_TO_ONE = 2;


		public const int ONE_TO_ONE = 3;

		public net.sf.saxon.expr.Expression operand0;

		public net.sf.saxon.expr.Expression operand1;

		public int @operator;

		public int singletonOperator;

		public static bool compare(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, net.sf.saxon.value.AtomicValue atomicValue2, net.sf.saxon.expr.sort.AtomicComparer atomicComparer3, bool arg4, net.sf.saxon.expr.XPathContext xPathContext5)
		{
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.compare is not available in the engine stand-in");
		}

		public static bool compare(net.sf.saxon.value.AtomicValue atomicValue0, int arg1, net.sf.saxon.value.AtomicValue atomicValue2, net.sf.saxon.expr.sort.AtomicComparer atomicComparer3, bool arg4, net.sf.saxon.expr.XPathContext xPathContext5, object arg6)
		{
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.compare is not available in the engine stand-in");
		}

		protected internal virtual void explainExtraAttributes(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer()
		{
			return (net.sf.saxon.expr.sort.AtomicComparer)atomicComparer;
		}

		public virtual int getComparisonCardinality()
		{
			return comparisonCardinality;
		}

		public virtual net.sf.saxon.expr.Expression[] getOperands()
		{
			// Throws in this stub; the engine returns the two operands.
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.getOperands is not available in the engine stand-in");
		}

		public override int getOperator()
		{
			return @operator;
		}

		public virtual object getParentExpression()
		{
			return base.getParentExpression();
		}

		public virtual int getSingletonOperator()
		{
			return singletonOperator;
		}

		public static void Initialize()
		{
		}

		private bool runtimeCheck;

		public virtual bool needsRuntimeCheck()
		{
			return runtimeCheck;
		}

		private object atomicComparer;

		public virtual void setAtomicComparer(object arg0)
		{
			this.atomicComparer = arg0;
		}

		public virtual void setRetainedStaticContext(object arg0)
		{
			base.setRetainedStaticContext((net.sf.saxon.expr.parser.RetainedStaticContext)arg0);
		}

		public virtual void setComparisonCardinality(int card)
		{
			comparisonCardinality = card;
		}

		public virtual void setNeedsRuntimeCheck(bool needsCheck)
		{
			runtimeCheck = needsCheck;
		}

		public virtual bool convertsUntypedToOther()
		{
			throw new net.sf.saxon.trans.XPathException("GeneralComparison.convertsUntypedToOther is not available in the engine stand-in");
		}
	}
}
