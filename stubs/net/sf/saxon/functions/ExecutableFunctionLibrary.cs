// Stand-in for the base engine's ExecutableFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class ExecutableFunctionLibrary : java.lang.Object
	{
		public ExecutableFunctionLibrary()
		{
		}

		public ExecutableFunctionLibrary(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private net.sf.saxon.Configuration configuration;

		private readonly global::java.util.ArrayList functions = new global::java.util.ArrayList();

		public virtual void addFunction(net.sf.saxon.expr.instruct.UserFunction function)
		{
			functions.add(function);
		}

		/// <summary>
		/// Always throws in this stub, where Saxon binds a call to one of the added user functions.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.Expression[] arguments, net.sf.saxon.expr.StaticContext env, global::java.util.List reasons)
		{
			throw new net.sf.saxon.trans.XPathException("ExecutableFunctionLibrary.bind is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			throw new net.sf.saxon.trans.XPathException("ExecutableFunctionLibrary.copy is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.StaticContext env)
		{
			throw new net.sf.saxon.trans.XPathException("ExecutableFunctionLibrary.getFunctionItem is not available in the engine stand-in");
		}

		public virtual bool isAvailable(net.sf.saxon.trans.SymbolicName.F functionName)
		{
			throw new net.sf.saxon.trans.XPathException("ExecutableFunctionLibrary.isAvailable is not available in the engine stand-in");
		}
	}
}
