/*
 * Runs the action expression repeatedly while the test expression's effective boolean value is
 * true, sending each pass's output through the context. The test is evaluated before every pass,
 * so a test that is false at the start means the action never runs.
 */
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.xsltextn.instruct
{
	public class While : Instruction
	{
		private Operand conditionOp;

		private Operand actionOp;

		public While(Expression test, Expression action)
		{
			conditionOp = new Operand(this, test, OperandRole.ATOMIC_SEQUENCE);
			actionOp = new Operand(this, action, OperandRole.SINGLE_INSPECT);
		}

		public virtual Expression getAction()
		{
			return actionOp.getChildExpression();
		}

		public virtual Expression getTest()
		{
			return conditionOp.getChildExpression();
		}

		public virtual void setTest(Expression test)
		{
			conditionOp.setChildExpression(test);
		}

		public virtual void setAction(Expression action)
		{
			actionOp.setChildExpression(action);
		}

		public override Iterable operands()
		{
			return operandList(new Operand[2] { conditionOp, actionOp });
		}

		public override int getInstructionNameCode()
		{
			return 271;
		}

		/// <summary>
		/// Returns the same expression as getAction.
		/// </summary>
		public virtual Expression getActionExpression()
		{
			return getAction();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			While @while = new While(getTest().copy(rebindings), getAction().copy(rebindings));
			ExpressionTool.copyLocationInfo(this, @while);
			return @while;
		}

		/// <summary>
		/// The loop's result type is the action's, since all output comes from action passes.
		/// </summary>
		public override ItemType getItemType()
		{
			return getAction().getItemType();
		}

		/// <summary>
		/// Answers for the whole loop from the action alone, because the test is only used as a
		/// boolean.
		/// </summary>
		public sealed override bool mayCreateNewNodes()
		{
			if (!getAction().hasSpecialProperty(8388608))
			{
				return true;
			}
			return false;
		}

		public override TailCall processLeavingTail(XPathContext context)
		{
			// The test is re-evaluated against the same context after each pass, and the loop ends
			// the first time it yields false.
			while (getTest().effectiveBooleanValue(context))
			{
				getAction().process(context);
			}
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("while", this);
			getTest().export(@out);
			getAction().export(@out);
			@out.endElement();
		}
	}
}
