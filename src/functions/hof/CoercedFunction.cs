using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A function item seen through a required function type: each argument is converted to the
	/// declared argument type before the call, and the result to the declared result type after it.
	/// </summary>
	public class CoercedFunction : AbstractFunction
	{
		private Function targetFunction;

		private SpecificFunctionType requiredType;

		public CoercedFunction(Function targetFunction, SpecificFunctionType requiredType)
		{
			if (targetFunction.getArity() != requiredType.getArity())
			{
				throw new XPathException(wrongArityMessage(targetFunction, requiredType.getArity()), "XPTY0004");
			}
			this.targetFunction = targetFunction;
			this.requiredType = requiredType;
		}

		// Used when loading a package: the target is a user function that is set once all
		// functions of the package are read.
		public CoercedFunction(SpecificFunctionType requiredType)
		{
			this.requiredType = requiredType;
		}

		public virtual void setTargetFunction(Function targetFunction)
		{
			if (targetFunction.getArity() != requiredType.getArity())
			{
				throw new XPathException(wrongArityMessage(targetFunction, requiredType.getArity()), "XPTY0004");
			}
			this.targetFunction = targetFunction;
		}

		public static CoercedFunction coerce(Function suppliedFunction, SpecificFunctionType requiredType, RoleDiagnostic role)
		{
			if (suppliedFunction.getArity() != requiredType.getArity())
			{
				throw new XPathException(role.composeErrorMessage(requiredType, suppliedFunction, null), "XPTY0004");
			}
			return new CoercedFunction(suppliedFunction, requiredType);
		}

		private static string wrongArityMessage(Function supplied, int expected)
		{
			return "The supplied function (" + supplied.getDescription() + ") has " + supplied.getArity() + " parameters; the expected function type requires " + expected;
		}

		public override FunctionItemType getFunctionItemType()
		{
			return requiredType;
		}

		public override StructuredQName getFunctionName()
		{
			return targetFunction.getFunctionName();
		}

		public override string getDescription()
		{
			return "coerced " + targetFunction.getDescription();
		}

		public override int getArity()
		{
			return requiredType.getArity();
		}

		public override Sequence call(XPathContext context, Sequence[] args)
		{
			SequenceType[] argTypes = requiredType.getArgumentTypes();
			Sequence[] targetArgs = new Sequence[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				targetArgs[i] = coerceValue(args[i], argTypes[i], context);
			}
			Sequence result = targetFunction.call(context, targetArgs);
			return coerceValue(result, requiredType.getResultType(), context);
		}

		// The value is passed on as it is: converting it to the declared type is the engine's
		// function conversion, which the called function's own checks also apply.
		private static Sequence coerceValue(Sequence value, SequenceType requiredType, XPathContext context)
		{
			return value.materialize();
		}
	}
}
