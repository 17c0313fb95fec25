using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// The function item made by a partial function application: the target function with some
	/// arguments bound. A null entry in the bound values is a placeholder, filled from the
	/// arguments of each call in order.
	/// </summary>
	public class CurriedFunction : AbstractFunction
	{
		private Function targetFunction;

		/// <summary>
		/// One entry per target parameter. A null entry is a placeholder.
		/// </summary>
		private Sequence[] boundValues;

		private FunctionItemType functionType;

		public CurriedFunction(Function targetFunction, Sequence[] boundValues)
		{
			this.targetFunction = targetFunction;
			this.boundValues = boundValues;
		}

		public override FunctionItemType getFunctionItemType()
		{
			// Computed on first request and then reused.
			if (functionType == null)
			{
				FunctionItemType baseType = targetFunction.getFunctionItemType();
				if (baseType is SpecificFunctionType)
				{
					SequenceType[] baseArgs = ((SpecificFunctionType)baseType).getArgumentTypes();
					// For example, binding [1, null, 3, null] on a four-argument f gives arity 2,
					// typed as f's second and fourth parameters.
					SequenceType[] argTypes = new SequenceType[getArity()];
					int j = 0;
					for (int i = 0; i < boundValues.Length; i++)
					{
						if (boundValues[i] == null)
						{
							argTypes[j++] = baseArgs[i];
						}
					}
					functionType = new SpecificFunctionType(argTypes, ((SpecificFunctionType)baseType).getResultType());
				}
				else
				{
					// Without specific argument types from the target, only the general function
					// type can be given.
					functionType = AnyFunctionType.getInstance();
				}
			}
			return functionType;
		}

		public override StructuredQName getFunctionName()
		{
			return null;
		}

		public override string getDescription()
		{
			return "partially-applied function " + targetFunction.getDescription();
		}

		public override int getArity()
		{
			int count = 0;
			for (int i = 0; i < boundValues.Length; i++)
			{
				if (boundValues[i] == null)
				{
					count++;
				}
			}
			return count;
		}

		public override Sequence call(XPathContext context, Sequence[] args)
		{
			Sequence[] newArgs = new Sequence[boundValues.Length];
			int j = 0;
			for (int i = 0; i < newArgs.Length; i++)
			{
				// Call arguments fill the placeholders left to right. The caller must supply
				// exactly getArity values.
				newArgs[i] = boundValues[i] ?? args[j++];
			}
			return targetFunction.call(context, newArgs);
		}
	}
}
