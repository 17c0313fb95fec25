// Stand-in for the base engine's LetExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class LetExpression : net.sf.saxon.expr.Expression, net.sf.saxon.expr.LocalBinding, net.sf.saxon.expr.Binding
	{
		public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("LetExpression.evaluateVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence eval(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("LetExpression.eval is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getAction()
		{
			return (net.sf.saxon.expr.Expression)action;
		}

		public virtual int getEvaluationMode()
		{
			return evaluationMode;
		}

		private net.sf.saxon.expr.parser.Evaluator evaluator;

		public virtual void setEvaluator(net.sf.saxon.expr.parser.Evaluator evaluator0)
		{
			this.evaluator = evaluator0;
		}

		public override string getExpressionName()
		{
			return "let";
		}

		public virtual net.sf.saxon.expr.parser.Evaluator getEvaluator()
		{
			return evaluator;
		}

		public virtual int getLocalSlotNumber()
		{
			return slotNumber;
		}

		private int nominalReferenceCount;

		// The engine counts the references when it binds them; a tree built by hand says how many.
		public virtual void setNominalReferenceCount(int count)
		{
			this.nominalReferenceCount = count;
		}

		public virtual int getNominalReferenceCount()
		{
			return nominalReferenceCount;
		}

		public virtual net.sf.saxon.expr.Expression getSequence()
		{
			return (net.sf.saxon.expr.Expression)sequence;
		}

		public virtual net.sf.saxon.expr.Operand getSequenceOp()
		{
			// Throws in this stub; the engine returns the operand that holds the bound sequence.
			throw new net.sf.saxon.trans.XPathException("LetExpression.getSequenceOp is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		public virtual bool isIndexedVariable()
		{
			return indexedVariable;
		}

		/// <summary>
		/// Empty in this stub; the engine rebuilds its list of references to the variable.
		/// </summary>
		public virtual void rebuildReferenceList(bool arg0)
		{
		}

		private object action;

		public virtual void setAction(object arg0)
		{
			this.action = arg0;
		}

		private int evaluationMode;

		public virtual void setEvaluationMode(int arg0)
		{
			this.evaluationMode = arg0;
		}

		private bool indexedVariable;

		public virtual void setIndexedVariable()
		{
			this.indexedVariable = true;
		}

		private bool needsLazyEvaluation;

		public virtual void setNeedsLazyEvaluation(bool arg0)
		{
			this.needsLazyEvaluation = arg0;
		}

		private net.sf.saxon.value.SequenceType requiredType;

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.requiredType = sequenceType0;
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}

		private object sequence;

		public virtual void setSequence(object arg0)
		{
			this.sequence = arg0;
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public virtual net.sf.saxon.expr.Operand getActionOp()
		{
			throw new net.sf.saxon.trans.XPathException("LetExpression.getActionOp is not available in the engine stand-in");
		}

		public virtual bool isNeedsLazyEvaluation()
		{
			return needsLazyEvaluation;
		}
	}
}
