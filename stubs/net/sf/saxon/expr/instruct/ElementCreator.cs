// Stand-in for the base engine's ElementCreator: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ElementCreator : ParentNodeConstructor
	{
		public net.sf.saxon.expr.Expression ContentExpression;

		public bool InheritNamespacesFromParent;

		public bool InheritNamespacesToChildren;

		public bool PreservingTypes;

		public bool StaticBaseURIString;

		public object ValidationAction;

		public object ValidationOptions;

		public virtual net.sf.saxon.om.NamespaceBinding[] getActiveNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getActiveNamespaces is not available in the engine stand-in");
		}

		public virtual global::java.net.URI getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getBaseURI is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getContentExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeName getElementName(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getElementName is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public override int getLocationId()
		{
			return base.getLocationId();
		}

		public virtual string getNewBaseURI(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getNewBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getOnEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getOnEmpty is not available in the engine stand-in");
		}

		public override int getValidationAction()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getValidationAction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ParseOptions getValidationOptions()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.getValidationOptions is not available in the engine stand-in");
		}

		public virtual bool isInheritFromParent()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.isInheritFromParent is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespacesFromParent()
		{
			return InheritNamespacesFromParent;
		}

		public virtual bool isInheritNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.isInheritNamespaces is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespacesToChildren()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.isInheritNamespacesToChildren is not available in the engine stand-in");
		}

		public virtual bool isPreservingTypes()
		{
			throw new net.sf.saxon.trans.XPathException("ElementCreator.isPreservingTypes is not available in the engine stand-in");
		}

		/// <summary>
		/// The body is empty in this stub, so nothing is written. In Saxon, each element-creating
		/// instruction outputs its namespaces here.
		/// </summary>
		public virtual void outputNamespaceNodes(net.sf.saxon.expr.XPathContext xPathContext0, object arg1, net.sf.saxon.om.NodeName nodeName2, net.sf.saxon.om.NodeInfo nodeInfo3)
		{
		}
	}
}
