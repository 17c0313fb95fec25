using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A function item for a user-defined function, made from a call to it whose arguments are
	/// left to be supplied by each dynamic call.
	/// </summary>
	public class UserFunctionItem : AbstractFunction
	{
		private UserFunctionCall functionCall;

		public UserFunctionItem(UserFunctionCall functionCall)
		{
			this.functionCall = functionCall;
		}

		public virtual UserFunctionCall getUserFunctionCall()
		{
			return functionCall;
		}

		public virtual UserFunction getFunction()
		{
			return functionCall.getFunction();
		}

		public override FunctionItemType getFunctionItemType()
		{
			return getFunction().getFunctionItemType();
		}

		public override StructuredQName getFunctionName()
		{
			return getFunction().getFunctionName();
		}

		public override string getDescription()
		{
			return getFunction().getDescription();
		}

		public override int getArity()
		{
			return getFunction().getArity();
		}

		public override Sequence call(XPathContext context, Sequence[] args)
		{
			return getFunction().call(context, args);
		}
	}
}
