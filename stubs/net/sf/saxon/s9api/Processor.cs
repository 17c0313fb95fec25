// Stand-in for the base engine's Processor: the members that the files call or override. Its schema
// manager is the layer's com.weldelia.ee.s9api.SchemaManagerImpl, made by name, when the
// configuration is the layer's enterprise one, as the engine does; else there is none.
namespace net.sf.saxon.s9api
{
	public class Processor : java.lang.Object
	{
		private readonly net.sf.saxon.Configuration config;

		public Processor()
		{
			config = new net.sf.saxon.Configuration();
		}

		public Processor(object arg0)
		{
			config = arg0 as net.sf.saxon.Configuration ?? (arg0 is bool licensed && licensed ? net.sf.saxon.Configuration.newConfiguration() : new net.sf.saxon.Configuration());
		}

		public virtual global::java.lang.Boolean getConfigurationProperty(net.sf.saxon.lib.Feature feature0)
		{
			return java.lang.Boolean.valueOf(config.getBooleanProperty(feature0));
		}

		private net.sf.saxon.s9api.SchemaManager schemaManager;

		public virtual net.sf.saxon.s9api.SchemaManager getSchemaManager()
		{
			global::System.Type type = typeof(Processor).Assembly.GetType("com.weldelia.ee.s9api.SchemaManagerImpl");
			if (schemaManager == null && type != null && config.getEditionCode() == "EE")
			{
				schemaManager = (net.sf.saxon.s9api.SchemaManager)global::System.Activator.CreateInstance(type, this);
			}
			return schemaManager;
		}

		public virtual net.sf.saxon.Configuration getUnderlyingConfiguration()
		{
			return config;
		}

		public virtual net.sf.saxon.s9api.XPathCompiler newXPathCompiler()
		{
			return new XPathCompiler(this);
		}

		public virtual void setConfigurationProperty(string arg0, string arg1)
		{
			getUnderlyingConfiguration().setConfigurationProperty(arg0, (object)arg1);
		}

		public virtual void setConfigurationProperty(string name, object value)
		{
			getUnderlyingConfiguration().setConfigurationProperty(name, value);
		}

		public virtual net.sf.saxon.s9api.Serializer newSerializer(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Processor.newSerializer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.s9api.XsltCompiler newXsltCompiler()
		{
			return new XsltCompiler();
		}
	}
}
