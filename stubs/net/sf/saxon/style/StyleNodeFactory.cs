// Stand-in for the base engine's StyleNodeFactory: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class StyleNodeFactory : java.lang.Object
	{
		protected internal net.sf.saxon.Configuration config;

		private net.sf.saxon.style.Compilation compilation;

		public StyleNodeFactory()
		{
		}

		public StyleNodeFactory(net.sf.saxon.Configuration configuration0, net.sf.saxon.style.Compilation compilation1)
		{
			config = configuration0;
			compilation = compilation1;
		}

		public virtual net.sf.saxon.style.Compilation getCompilation()
		{
			return compilation;
		}

		public virtual net.sf.saxon.value.NumericValue getXsltProcessorVersion()
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.getXsltProcessorVersion is not available in the engine stand-in");
		}

		public virtual bool isElementAvailable(string uri, string localName, bool instructionsOnly)
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.isElementAvailable is not available in the engine stand-in");
		}

		public virtual void makeAccumulatorManager(net.sf.saxon.PreparedStylesheet pss)
		{
		}

		public virtual net.sf.saxon.expr.accum.AccumulatorRegistry makeAccumulatorManager()
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.makeAccumulatorManager is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.linked.ElementImpl makeElementNode(net.sf.saxon.om.NodeInfo parent, net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType elementType, bool isNilled, net.sf.saxon.tree.util.AttributeCollectionImpl attlist, net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed, net.sf.saxon.@event.PipelineConfiguration pipe, net.sf.saxon.expr.parser.Location location, int sequence)
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.makeElementNode is not available in the engine stand-in");
		}

		/// <summary>
		/// The parent is ignored, so text is never made a text value template; the engine checks
		/// the parent's expand-text setting.
		/// </summary>
		public virtual net.sf.saxon.tree.linked.TextImpl makeTextNode(net.sf.saxon.om.NodeInfo parent, global::java.lang.CharSequence content)
		{
			return new net.sf.saxon.tree.linked.TextImpl(content.toString());
		}

		protected internal virtual net.sf.saxon.style.StyleElement makeXSLElement(int f, net.sf.saxon.om.NodeInfo parent)
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.makeXSLElement is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.PrincipalStylesheetModule newPrincipalModule(net.sf.saxon.style.XSLPackage node)
		{
			throw new net.sf.saxon.trans.XPathException("StyleNodeFactory.newPrincipalModule is not available in the engine stand-in");
		}
	}
}
