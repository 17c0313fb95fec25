using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.type;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A partial function application such as f(1, ?): it evaluates the base function and the
	/// supplied arguments, and delivers a CurriedFunction. A null argument marks a placeholder.
	/// </summary>
	public class PartialApply : Expression
	{
		private Operand baseOp;

		/// <summary>
		/// Same length as the argument list. A null entry is a placeholder and gets no operand.
		/// </summary>
		private Operand[] boundArgumentsOp;

		public PartialApply(Expression @base, Expression[] boundArguments)
		{
			baseOp = new Operand(this, @base, OperandRole.INSPECT);
			boundArgumentsOp = new Operand[boundArguments.Length];
			for (int i = 0; i < boundArguments.Length; i++)
			{
				if (boundArguments[i] != null)
				{
					boundArgumentsOp[i] = new Operand(this, boundArguments[i], OperandRole.NAVIGATE);
				}
			}
		}

		public virtual Expression getBaseExpression()
		{
			return baseOp.getChildExpression();
		}

		public virtual int getNumberOfArguments()
		{
			return boundArgumentsOp.Length;
		}

		public virtual Expression getArgument(int n)
		{
			Operand o = boundArgumentsOp[n];
			return o == null ? null : o.getChildExpression();
		}

		/// <summary>
		/// Placeholders are left out, so tree walks see only the base and the supplied arguments.
		/// </summary>
		public override Iterable operands()
		{
			java.util.List list = new java.util.ArrayList();
			list.add(baseOp);
			for (int i = 0; i < boundArgumentsOp.Length; i++)
			{
				if (boundArgumentsOp[i] != null)
				{
					list.add(boundArgumentsOp[i]);
				}
			}
			return list;
		}

		public override ItemType getItemType()
		{
			return AnyFunctionType.getInstance();
		}

		protected internal override int computeCardinality()
		{
			// Always delivers exactly one function item.
			return StaticProperty.EXACTLY_ONE;
		}

		public override Expression copy(RebindingMap rebindings)
		{
			Expression[] args = new Expression[boundArgumentsOp.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Expression arg = getArgument(i);
				// Null is kept, so placeholder positions survive the copy.
				args[i] = arg == null ? null : arg.copy(rebindings);
			}
			PartialApply pa = new PartialApply(getBaseExpression().copy(rebindings), args);
			ExpressionTool.copyLocationInfo(this, pa);
			return pa;
		}

		public override Item evaluateItem(XPathContext context)
		{
			// The base is evaluated first. Each supplied argument is materialized once here and
			// reused by every later call of the curried function.
			Function f = (Function)getBaseExpression().evaluateItem(context);
			Sequence[] values = new Sequence[boundArgumentsOp.Length];
			for (int i = 0; i < values.Length; i++)
			{
				Expression arg = getArgument(i);
				if (arg != null)
				{
					values[i] = arg.iterate(context).materialize();
				}
			}
			return new CurriedFunction(f, values);
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("partialApply", this);
			getBaseExpression().export(@out);
			for (int i = 0; i < boundArgumentsOp.Length; i++)
			{
				Expression arg = getArgument(i);
				if (arg == null)
				{
					// An empty "null" element keeps the placeholder's position in the exported
					// argument list.
					@out.startElement("null", null);
					@out.endElement();
				}
				else
				{
					arg.export(@out);
				}
			}
			@out.endElement();
		}
	}
}
