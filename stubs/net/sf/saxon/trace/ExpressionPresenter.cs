// Stand-in for the base engine's ExpressionPresenter: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public class ExpressionPresenter : java.lang.Object
	{
		public ExpressionPresenter()
		{
		}

		private net.sf.saxon.Configuration configuration;

		public ExpressionPresenter(net.sf.saxon.Configuration configuration0, object arg1)
		{
			this.configuration = configuration0;
		}

		/// <summary>
		/// This and the element, attribute and namespace calls below do nothing, whereas Saxon's
		/// presenter writes them to its output.
		/// </summary>
		public virtual void close()
		{
		}

		public static object defaultDestination(net.sf.saxon.Configuration professionalConfiguration0, net.sf.saxon.lib.Logger logger1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionPresenter.defaultDestination is not available in the engine stand-in");
		}

		public virtual void emitAttribute(string arg0, object arg1)
		{
		}

		public virtual void endElement()
		{
		}

		public virtual void endSubsidiaryElement()
		{
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return configuration.getNamePool();
		}

		public virtual object getOptions()
		{
			return options;
		}

		public virtual void init(net.sf.saxon.Configuration config, javax.xml.transform.stream.StreamResult result, bool checksum)
		{
		}

		public virtual void init(net.sf.saxon.Configuration enterpriseConfiguration0, net.sf.saxon.@event.ProxyReceiver expressionPresenterToJson1, bool arg2)
		{
		}

		public virtual void @namespace(string arg0, string arg1)
		{
		}

		private string childRole;

		public virtual void setChildRole(string arg0)
		{
			this.childRole = arg0;
		}

		private string defaultNamespace;

		public virtual void setDefaultNamespace(string arg0)
		{
			this.defaultNamespace = arg0;
		}

		private object options;

		public virtual void setOptions(object arg0)
		{
			this.options = arg0;
		}

		public virtual void startElement(string arg0, object arg1)
		{
		}

		public virtual void startElement(string arg0)
		{
		}

		public virtual void startSubsidiaryElement(string arg0)
		{
		}

		public class ExportOptions : java.lang.Object
		{
			public bool addStaticType;

			public global::java.util.HashMap componentMap;

			public global::java.util.HashMap packageMap;

			public net.sf.saxon.style.StylesheetPackage rootPackage;

			public bool suppressStaticContext;

			public string target;

			public int targetVersion;
		}
	}
}
