// Stand-in for the base engine's SchemaManager: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class SchemaManager : java.lang.Object
	{
		public virtual void exportComponents(net.sf.saxon.s9api.Destination destination)
		{
		}

		public virtual global::javax.xml.transform.ErrorListener getErrorListener()
		{
			return errorListener;
		}

		public virtual net.sf.saxon.lib.SchemaURIResolver getSchemaURIResolver()
		{
			return schemaURIResolver;
		}

		public virtual string getXsdVersion()
		{
			return xsdVersion;
		}

		public virtual void importComponents(global::javax.xml.transform.Source source)
		{
		}

		/// <summary>
		/// This loads nothing, unlike Saxon, which adds the schema's components to the
		/// configuration.
		/// </summary>
		public virtual void load(global::javax.xml.transform.Source source)
		{
		}

		private global::javax.xml.transform.ErrorListener errorListener;

		public virtual void setErrorListener(global::javax.xml.transform.ErrorListener listener)
		{
			this.errorListener = listener;
		}

		private net.sf.saxon.lib.SchemaURIResolver schemaURIResolver;

		public virtual void setSchemaURIResolver(net.sf.saxon.lib.SchemaURIResolver resolver)
		{
			this.schemaURIResolver = resolver;
		}

		private string xsdVersion;

		public virtual void setXsdVersion(string version)
		{
			this.xsdVersion = version;
		}

		public virtual net.sf.saxon.s9api.SchemaValidator newSchemaValidator()
		{
			throw new net.sf.saxon.trans.XPathException("SchemaManager.newSchemaValidator is not available in the engine stand-in");
		}
	}
}
