// Stand-in for the base engine's QueryLibrary: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class QueryLibrary : net.sf.saxon.query.QueryModule
	{
		public virtual void link(global::net.sf.saxon.query.QueryModule importer)
		{
		}

		public QueryLibrary()
		{
		}

		public QueryLibrary(net.sf.saxon.query.StaticQueryContext staticQueryContext0)
		{
			this.staticQueryContext = staticQueryContext0;
		}

		private net.sf.saxon.query.StaticQueryContext staticQueryContext;

		public virtual void bindUnboundFunctionCalls()
		{
		}

		/// <summary>
		/// Does nothing here; Saxon binds references to declared variables.
		/// </summary>
		public virtual void bindUnboundVariables()
		{
		}

		public virtual java.lang.Iterable getGlobalVariables()
		{
			throw new net.sf.saxon.trans.XPathException("QueryLibrary.getGlobalVariables is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public virtual void setExecutable(net.sf.saxon.expr.instruct.Executable executable0)
		{
			this.executable = executable0;
		}

		private bool mainModule;

		public override bool isMainModule()
		{
			return mainModule;
		}

		public virtual void setIsMainModule(bool arg0)
		{
			this.mainModule = arg0;
		}
	}
}
