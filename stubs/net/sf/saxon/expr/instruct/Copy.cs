// Stand-in for the base engine's Copy: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Copy : net.sf.saxon.expr.Expression, ValidatingInstruction
	{
		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getContentExpression is not available in the engine stand-in");
		}

		public virtual string getNewBaseURI(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getNewBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getSchemaType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getSelectExpression is not available in the engine stand-in");
		}

		public virtual int getValidationAction()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getValidationAction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ParseOptions getValidationOptions()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.getValidationOptions is not available in the engine stand-in");
		}

		public virtual bool isCopyNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isCopyNamespaces is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isInheritNamespaces is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespacesFromParent()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isInheritNamespacesFromParent is not available in the engine stand-in");
		}

		public virtual bool isInheritNamespacesToChildren()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isInheritNamespacesToChildren is not available in the engine stand-in");
		}

		public virtual bool isPreservingTypes()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isPreservingTypes is not available in the engine stand-in");
		}

		public virtual bool isSelectSpecified()
		{
			throw new net.sf.saxon.trans.XPathException("Copy.isSelectSpecified is not available in the engine stand-in");
		}

		/// <summary>
		/// The body is empty in this stub, so no namespace reaches the receiver. Saxon writes the
		/// copied element's namespaces here.
		/// </summary>
		public virtual void outputNamespaceNodes(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.@event.Receiver receiver1, net.sf.saxon.om.NodeName nodeName2, net.sf.saxon.om.NodeInfo nodeInfo3)
		{
		}

		public virtual net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("Copy.processLeavingTail is not available in the engine stand-in");
		}
	}
}
