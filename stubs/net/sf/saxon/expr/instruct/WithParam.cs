// Stand-in for the base engine's WithParam: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class WithParam : java.lang.Object
	{
		private net.sf.saxon.om.StructuredQName variableQName;

		private net.sf.saxon.value.SequenceType requiredType;

		private net.sf.saxon.expr.Expression selectExpression;

		private int slotNumber;

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}

		public static net.sf.saxon.expr.instruct.WithParam[] copy(net.sf.saxon.expr.instruct.Instruction nextIteration0, net.sf.saxon.expr.instruct.WithParam[] withParams1, net.sf.saxon.expr.parser.RebindingMap rebindingMap2)
		{
			throw new net.sf.saxon.trans.XPathException("WithParam.copy is not available in the engine stand-in");
		}

		public static void exportParameters(net.sf.saxon.expr.instruct.WithParam[] withParams0, net.sf.saxon.trace.ExpressionPresenter expressionPresenter1, bool arg2)
		{
		}

		public static void gatherOperands(object arg0, net.sf.saxon.expr.instruct.WithParam[] withParams1, global::java.util.List list2)
		{
		}

		public virtual int getEvaluationMode()
		{
			throw new net.sf.saxon.trans.XPathException("WithParam.getEvaluationMode is not available in the engine stand-in");
		}

		public virtual int getParameterId()
		{
			throw new net.sf.saxon.trans.XPathException("WithParam.getParameterId is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return selectExpression;
		}

		public virtual net.sf.saxon.om.Sequence getSelectValue(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("WithParam.getSelectValue is not available in the engine stand-in");
		}

		public virtual int getSlotNumber()
		{
			return slotNumber;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		public virtual bool isTypeChecked()
		{
			throw new net.sf.saxon.trans.XPathException("WithParam.isTypeChecked is not available in the engine stand-in");
		}

		public static void promoteParams(net.sf.saxon.expr.instruct.WithParam[] withParams0, net.sf.saxon.expr.parser.PromotionOffer promotionOffer1)
		{
		}

		public static void promoteParams(object arg0, object arg1, net.sf.saxon.expr.parser.PromotionOffer promotionOffer2)
		{
		}

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			requiredType = sequenceType0;
		}

		/// <summary>
		/// The first argument is ignored here. In Saxon it is the parent instruction that the
		/// select operand belongs to.
		/// </summary>
		public virtual void setSelectExpression(object arg0, object arg1)
		{
			selectExpression = (net.sf.saxon.expr.Expression)arg1;
		}

		public virtual void setSlotNumber(int arg0)
		{
			slotNumber = arg0;
		}

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			variableQName = structuredQName0;
		}

		public static void simplify(net.sf.saxon.expr.instruct.WithParam[] withParams0)
		{
		}

		/// <summary>
		/// Empty in this stub. Saxon type-checks each parameter's select expression against its
		/// required type.
		/// </summary>
		public static void typeCheck(net.sf.saxon.expr.instruct.WithParam[] withParams0, net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor1, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo2)
		{
		}
	}
}
