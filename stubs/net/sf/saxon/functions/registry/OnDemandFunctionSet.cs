// Stand-in for the base engine's OnDemandFunctionSet: a function library for one namespace whose
// function set is named by class; the set is loaded by that name, once, when a function in the
// namespace is first asked for, and is then asked in its place.
namespace net.sf.saxon.functions.registry
{
	public class OnDemandFunctionSet : java.lang.Object, net.sf.saxon.functions.FunctionLibrary
	{
		private readonly net.sf.saxon.Configuration config;

		private readonly string @namespace;

		private readonly string libraryClass;

		private net.sf.saxon.functions.registry.BuiltInFunctionSet library;

		public OnDemandFunctionSet(net.sf.saxon.Configuration professionalConfiguration0, string arg1, string arg2)
		{
			config = professionalConfiguration0;
			@namespace = arg1;
			libraryClass = arg2;
		}

		// The loaded set when the name is in this library's namespace, else null.
		private net.sf.saxon.functions.FunctionLibrary load(net.sf.saxon.trans.SymbolicName.F functionName)
		{
			if (!functionName.getComponentName().hasURI(@namespace))
			{
				return null;
			}
			if (library == null)
			{
				library = (net.sf.saxon.functions.registry.BuiltInFunctionSet)java.lang.Class.forName(libraryClass).newInstance();
				library.setConfiguration(config);
			}
			return library;
		}

		public virtual bool isAvailable(net.sf.saxon.trans.SymbolicName.F functionName)
		{
			net.sf.saxon.functions.FunctionLibrary set = load(functionName);
			return set != null && set.isAvailable(functionName);
		}

		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env, java.util.List reasons)
		{
			net.sf.saxon.functions.FunctionLibrary set = load(functionName);
			return set == null ? null : set.bind(functionName, staticArgs, env, reasons);
		}

		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			return this;
		}

		public virtual net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.StaticContext staticContext)
		{
			net.sf.saxon.functions.FunctionLibrary set = load(functionName);
			return set == null ? null : set.getFunctionItem(functionName, staticContext);
		}
	}
}
