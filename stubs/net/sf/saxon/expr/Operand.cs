// Stand-in for the base engine's Operand: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Operand : java.lang.Object
	{
		private net.sf.saxon.expr.Expression parentExpression;

		private net.sf.saxon.expr.OperandRole operandRole;

		public Operand()
		{
		}

		public Operand(object arg0, object arg1, net.sf.saxon.expr.OperandRole operandRole2)
		{
			this.parentExpression = arg0 as net.sf.saxon.expr.Expression;
			this.childExpression = arg1;
			this.operandRole = operandRole2;
		}

		public Operand(net.sf.saxon.expr.Expression expression0, object arg1)
		{
			this.parentExpression = expression0;
			this.childExpression = arg1;
		}

		public net.sf.saxon.expr.Expression ChildExpression;

		public virtual net.sf.saxon.expr.Expression getChildExpression()
		{
			return (net.sf.saxon.expr.Expression)childExpression;
		}

		public virtual net.sf.saxon.expr.OperandRole getOperandRole()
		{
			return operandRole;
		}

		public virtual net.sf.saxon.expr.Expression getParentExpression()
		{
			return parentExpression;
		}

		public virtual net.sf.saxon.expr.OperandUsage getUsage()
		{
			return (net.sf.saxon.expr.OperandUsage)usage;
		}

		public virtual bool hasSameFocus()
		{
			throw new net.sf.saxon.trans.XPathException("Operand.hasSameFocus is not available in the engine stand-in");
		}

		public virtual bool hasSpecialFocusRules()
		{
			throw new net.sf.saxon.trans.XPathException("Operand.hasSpecialFocusRules is not available in the engine stand-in");
		}

		public virtual bool isEvaluatedRepeatedly()
		{
			throw new net.sf.saxon.trans.XPathException("Operand.isEvaluatedRepeatedly is not available in the engine stand-in");
		}

		public virtual bool isInChoiceGroup()
		{
			throw new net.sf.saxon.trans.XPathException("Operand.isInChoiceGroup is not available in the engine stand-in");
		}

		private object childExpression;

		public virtual void setChildExpression(object arg0)
		{
			this.childExpression = arg0;
		}

		public virtual bool setsNewFocus()
		{
			throw new net.sf.saxon.trans.XPathException("Operand.setsNewFocus is not available in the engine stand-in");
		}

		private object usage;

		public virtual void setUsage(object arg0)
		{
			this.usage = arg0;
		}

		/// <summary>
		/// Does nothing in this stub, whereas in Saxon it type-checks the child expression and puts
		/// the checked result in its place.
		/// </summary>
		public virtual void typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo1)
		{
		}

		public static net.sf.saxon.expr.OperandUsage typeDeterminedUsage(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Operand.typeDeterminedUsage is not available in the engine stand-in");
		}
	}
}
