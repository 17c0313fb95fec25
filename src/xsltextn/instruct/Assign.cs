using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.xsltextn.instruct
{
	/// <summary>
	/// The assign extension instruction: replaces the value of an assignable global variable.
	/// </summary>
	public class Assign : Instruction, BindingReference
	{
		private Operand selectOp;

		private GlobalVariable binding;

		public Assign(Expression select)
		{
			selectOp = new Operand(this, select, OperandRole.NAVIGATE);
		}

		public virtual Expression getSelectExpr()
		{
			return selectOp.getChildExpression();
		}

		public virtual void setSelectExpr(Expression select)
		{
			selectOp.setChildExpression(select);
		}

		/// <summary>
		/// Empty: no inferred type or constant value is kept for this reference.
		/// </summary>
		public virtual void setStaticType(SequenceType type, GroundedValue constantValue, int properties)
		{
		}

		public virtual void fixup(Binding binding)
		{
			// The binding must be a GlobalVariable; any other binding fails the cast.
			this.binding = (GlobalVariable)binding;
		}

		public override Iterable operands()
		{
			return operandList(new Operand[1] { selectOp });
		}

		public override ItemType getItemType()
		{
			// ErrorType, because the instruction yields no items.
			return ErrorType.getInstance();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			Assign assign = new Assign(getSelectExpr().copy(rebindings));
			// The copy stays bound to the same global variable; it is not rebound.
			assign.binding = binding;
			ExpressionTool.copyLocationInfo(this, assign);
			return assign;
		}

		public override TailCall processLeavingTail(XPathContext context)
		{
			// The whole select result is read into a grounded value before it is stored.
			GroundedValue value = SequenceExtent.makeSequenceExtent(getSelectExpr().iterate(context));
			// fixup must have run first, or binding is null here. The value goes into the bindery
			// of the variable's own package.
			context.getController().getBindery(binding.getPackageData()).setGlobalVariable(binding, value);
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("assign", this);
			@out.emitAttribute("name", binding.getVariableQName().getEQName());
			getSelectExpr().export(@out);
			@out.endElement();
		}
	}
}
