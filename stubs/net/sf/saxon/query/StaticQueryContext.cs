// Stand-in for the base engine's StaticQueryContext: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class StaticQueryContext : java.lang.Object
	{
		public virtual global::net.sf.saxon.functions.FunctionLibrary getExtensionFunctionLibrary()
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.getExtensionFunctionLibrary is not available in the engine stand-in");
		}

		/// <summary>
		/// This compiles nothing and keeps no library, unlike Saxon, which compiles the library
		/// module so that later queries can import it.
		/// </summary>
		public virtual void compileLibrary(string query)
		{
		}

		public virtual void copyFrom(global::net.sf.saxon.query.StaticQueryContext c)
		{
		}

		private bool schemaAware;

		public virtual void setSchemaAware(bool aware)
		{
			this.schemaAware = aware;
		}

		public virtual bool isSchemaAware()
		{
			return schemaAware;
		}

		private bool streaming;

		public virtual void setStreaming(bool option)
		{
			this.streaming = option;
		}

		public virtual bool isStreaming()
		{
			return streaming;
		}

		public virtual global::net.sf.saxon.query.QueryLibrary getCompiledLibrary(string @namespace)
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.getCompiledLibrary is not available in the engine stand-in");
		}

		public virtual global::java.util.Collection getCompiledLibraries()
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.getCompiledLibraries is not available in the engine stand-in");
		}

		public StaticQueryContext()
		{
		}

		private net.sf.saxon.Configuration config;

		public StaticQueryContext(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public virtual void compileLibrary(global::java.io.Reader source)
		{
		}

		public virtual void compileLibrary(global::java.io.InputStream source, string encoding)
		{
		}

		public virtual net.sf.saxon.query.XQueryExpression compileQuery(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.compileQuery is not available in the engine stand-in");
		}

		public virtual object getCodeInjector()
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.getCodeInjector is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual bool isUpdating()
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.isUpdating is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable makeExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContext.makeExecutable is not available in the engine stand-in");
		}

		private object baseURI;

		public virtual void setBaseURI(object arg0)
		{
			this.baseURI = arg0;
		}

		private object errorListener;

		public virtual void setErrorListener(object arg0)
		{
			this.errorListener = arg0;
		}

		private int languageVersion;

		public virtual void setLanguageVersion(int arg0)
		{
			this.languageVersion = arg0;
		}

		private net.sf.saxon.type.ItemType requiredContextItemType;

		public virtual void setRequiredContextItemType(net.sf.saxon.type.ItemType itemType0)
		{
			this.requiredContextItemType = itemType0;
		}

		/// <summary>
		/// The flag is ignored here; in Saxon, true copies the configuration's default settings
		/// into the new context.
		/// </summary>
		public StaticQueryContext(net.sf.saxon.Configuration config, bool copyFromDefault)
		{
			this.config = config;
		}
	}
}
