using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A named reference to an XQuery function that is not yet declared when the reference is
	/// parsed (f#1 before the declaration of f). It stands in the parse tree until the function
	/// library resolves it.
	/// </summary>
	public class UnresolvedXQueryFunctionItem : AbstractFunction
	{
		private XQueryFunction function;

		private UserFunctionReference reference;

		public UnresolvedXQueryFunctionItem(XQueryFunction function, UserFunctionReference reference)
		{
			this.function = function;
			this.reference = reference;
		}

		public virtual UserFunctionReference getFunctionReference()
		{
			return reference;
		}

		public override FunctionItemType getFunctionItemType()
		{
			return AnyFunctionType.getInstance();
		}

		public override StructuredQName getFunctionName()
		{
			return function.getFunctionName();
		}

		public override string getDescription()
		{
			return function.getFunctionName().getDisplayName();
		}

		public override int getArity()
		{
			return function.getNumberOfArguments();
		}

		public override Sequence call(XPathContext context, Sequence[] args)
		{
			UserFunction uf = function.getUserFunction();
			if (uf == null)
			{
				throw new XPathException("Function " + getDescription() + " has not been resolved");
			}
			return uf.call(context, args);
		}
	}
}
