using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.type;

namespace com.weldelia.xsltextn.instruct
{
	/// <summary>
	/// The do extension instruction: evaluates the action for its side effects and discards its result.
	/// </summary>
	public class DoInstr : Instruction
	{
		private Operand actionOp;

		public DoInstr(Expression action)
		{
			actionOp = new Operand(this, action, OperandRole.SINGLE_INSPECT);
		}

		public virtual Expression getAction()
		{
			return actionOp.getChildExpression();
		}

		public override Iterable operands()
		{
			return operandList(new Operand[1] { actionOp });
		}

		public override ItemType getItemType()
		{
			return ErrorType.getInstance();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			DoInstr instr = new DoInstr(getAction().copy(rebindings));
			ExpressionTool.copyLocationInfo(this, instr);
			return instr;
		}

		public override TailCall processLeavingTail(XPathContext context)
		{
			// The whole result is read, so that every side effect of the action happens.
			SequenceIterator iter = getAction().iterate(context);
			while (iter.next() != null)
			{
			}
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("do", this);
			getAction().export(@out);
			@out.endElement();
		}
	}
}
