// Stand-in for the base engine's PipelineConfiguration: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class PipelineConfiguration : java.lang.Object
	{
		private net.sf.saxon.Configuration config;

		public PipelineConfiguration(net.sf.saxon.Configuration config)
		{
			this.config = config;
			this.parseOptions = config == null ? null : new net.sf.saxon.lib.ParseOptions(config.getParseOptions());
		}

		public PipelineConfiguration(PipelineConfiguration p)
		{
			this.config = p.config;
			this.parseOptions = p.parseOptions;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual void setConfiguration(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public virtual global::java.util.Stack getAppliedItemStack()
		{
			throw new net.sf.saxon.trans.XPathException("PipelineConfiguration.getAppliedItemStack is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.PathMaintainer getComponent(string arg0)
		{
			object value;
			return components.TryGetValue(arg0, out value) ? value as net.sf.saxon.@event.PathMaintainer : null;
		}

		public virtual net.sf.saxon.Controller getController()
		{
			return controller;
		}

		public virtual net.sf.saxon.lib.UnfailingErrorListener getErrorListener()
		{
			return errorListener as net.sf.saxon.lib.UnfailingErrorListener;
		}

		public virtual int getHostLanguage()
		{
			return hostLanguage;
		}

		public virtual object getLocationProvider()
		{
			return locationProvider;
		}

		public virtual net.sf.saxon.lib.ParseOptions getParseOptions()
		{
			return parseOptions;
		}

		public virtual net.sf.saxon.lib.SchemaURIResolver getSchemaURIResolver()
		{
			return schemaURIResolver;
		}

		public virtual global::javax.xml.transform.URIResolver getURIResolver()
		{
			throw new net.sf.saxon.trans.XPathException("PipelineConfiguration.getURIResolver is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContext getXPathContext()
		{
			return xPathContext;
		}

		public virtual bool isExpandAttributeDefaults()
		{
			throw new net.sf.saxon.trans.XPathException("PipelineConfiguration.isExpandAttributeDefaults is not available in the engine stand-in");
		}

		public virtual bool isRecoverFromValidationErrors()
		{
			return recoverFromValidationErrors;
		}

		private readonly global::System.Collections.Generic.Dictionary<string, object> components = new global::System.Collections.Generic.Dictionary<string, object>();

		public virtual void setComponent(string arg0, object arg1)
		{
			components[arg0] = arg1;
		}

		private net.sf.saxon.Controller controller;

		public virtual void setController(net.sf.saxon.Controller controller0)
		{
			this.controller = controller0;
		}

		private object errorListener;

		public virtual void setErrorListener(object arg0)
		{
			this.errorListener = arg0;
		}

		private int hostLanguage;

		public virtual void setHostLanguage(int arg0)
		{
			this.hostLanguage = arg0;
		}

		private object locationProvider;

		public virtual void setLocationProvider(object arg0)
		{
			this.locationProvider = arg0;
		}

		private net.sf.saxon.lib.ParseOptions parseOptions;

		public virtual void setParseOptions(net.sf.saxon.lib.ParseOptions parseOptions0)
		{
			this.parseOptions = parseOptions0;
		}

		private bool recoverFromValidationErrors;

		public virtual void setRecoverFromValidationErrors(bool arg0)
		{
			this.recoverFromValidationErrors = arg0;
		}

		private net.sf.saxon.lib.SchemaURIResolver schemaURIResolver;

		public virtual void setSchemaURIResolver(net.sf.saxon.lib.SchemaURIResolver schemaURIResolver0)
		{
			this.schemaURIResolver = schemaURIResolver0;
		}

		private bool useXsiSchemaLocation;

		public virtual void setUseXsiSchemaLocation(bool arg0)
		{
			this.useXsiSchemaLocation = arg0;
		}

		private net.sf.saxon.expr.XPathContext xPathContext;

		public virtual void setXPathContext(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			this.xPathContext = xPathContext0;
		}
	}
}
