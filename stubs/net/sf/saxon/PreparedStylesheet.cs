// Stand-in for the base engine's PreparedStylesheet: the members that the files call or override.
namespace net.sf.saxon
{
	public class PreparedStylesheet : net.sf.saxon.expr.instruct.Executable
	{
		public static net.sf.saxon.PreparedStylesheet compile(global::javax.xml.transform.Source source0, net.sf.saxon.Configuration configuration1, net.sf.saxon.trans.CompilerInfo compilerInfo2)
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.compile is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.PreparedStylesheet getCachedStylesheet(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.getCachedStylesheet is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.XsltController newController()
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.newController is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Controller newTransformer()
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.newTransformer is not available in the engine stand-in");
		}

		/// <summary>
		/// Stores nothing here, unlike the engine, which keeps the stylesheet for a later
		/// getCachedStylesheet.
		/// </summary>
		public virtual void putCachedStylesheet(string arg0, string arg1, object arg2)
		{
		}

		private object accumulatorManager;

		public virtual void setAccumulatorManager(object arg0)
		{
			this.accumulatorManager = arg0;
		}

		public virtual bool usesTunnelParameters()
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.usesTunnelParameters is not available in the engine stand-in");
		}

		public virtual object getAccumulatorManager()
		{
			return accumulatorManager;
		}

		public virtual net.sf.saxon.expr.PackageData getTopLevelPackage()
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.getTopLevelPackage is not available in the engine stand-in");
		}

		public virtual int getDeclaredSerializationProperties()
		{
			throw new net.sf.saxon.trans.XPathException("PreparedStylesheet.getDeclaredSerializationProperties is not available in the engine stand-in");
		}
	}
}
