using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:function-lookup: finds the function with a given name and arity among the functions
	/// known to the static context, or returns the empty sequence.
	/// </summary>
	public class FunctionLookup : SystemFunction
	{
		private StaticContext staticContext;

		public virtual void bindStaticContext(StaticContext env)
		{
			staticContext = env;
		}

		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			StructuredQName name = ((QNameValue)arguments[0].head()).getStructuredQName();
			int arity = (int)((IntegerValue)arguments[1].head()).longValue();
			Function f = lookup(name, arity, context);
			return f == null ? (Sequence)EmptySequence.getInstance() : f;
		}

		public virtual Function lookup(StructuredQName name, int arity, XPathContext context)
		{
			StaticContext env = staticContext ?? new IndependentContext(context.getConfiguration());
			FunctionLibrary lib = env.getFunctionLibrary();
			return lib.getFunctionItem(new SymbolicName.F(name, arity), env);
		}
	}
}
