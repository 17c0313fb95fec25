// Stand-in for the base engine's QuantifiedExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class QuantifiedExpression : net.sf.saxon.expr.Expression, net.sf.saxon.expr.Binding
	{
		/// <summary>
		/// Throws in this stub, whereas Saxon returns the satisfies-clause expression.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression getAction()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getAction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Operand getActionOp()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getActionOp is not available in the engine stand-in");
		}

		public virtual int getLocalSlotNumber()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getLocalSlotNumber is not available in the engine stand-in");
		}

		public virtual int getOperator()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getOperator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSequence()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getSequence is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Operand getSequenceOp()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getSequenceOp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getVariableQName is not available in the engine stand-in");
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.evaluateVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			throw new net.sf.saxon.trans.XPathException("QuantifiedExpression.getRequiredType is not available in the engine stand-in");
		}
	}
}
