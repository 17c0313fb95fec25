// Stand-in for the base engine's VendorFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class VendorFunctionLibrary : java.lang.Object
	{
		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName symbolicName, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env)
		{
			throw new net.sf.saxon.trans.XPathException("VendorFunctionLibrary.bind is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.om.StructuredQName functionName, int arity, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env, net.sf.saxon.expr.Container container)
		{
			throw new net.sf.saxon.trans.XPathException("VendorFunctionLibrary.bind is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			throw new net.sf.saxon.trans.XPathException("VendorFunctionLibrary.copy is not available in the engine stand-in");
		}

		/// <summary>
		/// Empty here; in Saxon, init registers the vendor extension functions.
		/// </summary>
		protected internal virtual void init()
		{
		}

		public virtual net.sf.saxon.expr.Expression makeSaxonFunction(string arg0, net.sf.saxon.expr.Expression[] expressions1, net.sf.saxon.expr.StaticContext staticContext2)
		{
			throw new net.sf.saxon.trans.XPathException("VendorFunctionLibrary.makeSaxonFunction is not available in the engine stand-in");
		}

		public virtual void registerFunction(object arg0)
		{
		}
	}
}
