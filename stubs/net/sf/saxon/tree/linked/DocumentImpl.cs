// Stand-in for the base engine's DocumentImpl: the document node of the linked tree, which is also the
// tree's information (its configuration, system identifier and number).
namespace net.sf.saxon.tree.linked
{
	public class DocumentImpl : NodeImpl, net.sf.saxon.om.DocumentInfo, net.sf.saxon.om.TreeInfo, net.sf.saxon.om.MutableDocumentInfo
	{
		private net.sf.saxon.Configuration config;

		private string systemId;

		private static long documents;

		private readonly long documentNumber = global::System.Threading.Interlocked.Increment(ref documents);

		public DocumentImpl()
		{
			children = new global::java.util.ArrayList();
		}

		public virtual void setConfiguration(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public override net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public override string getSystemId()
		{
			return systemId;
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.DOCUMENT;
		}

		public virtual object getDocumentElement()
		{
			return iterateAxis((byte)net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT).next();
		}

		public override net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			return this;
		}

		public virtual net.sf.saxon.om.NodeInfo getRootNode()
		{
			return this;
		}

		public virtual long getDocumentNumber()
		{
			return documentNumber;
		}

		// The element whose xml:id attribute has the value.
		public virtual net.sf.saxon.om.NodeInfo selectID(string arg0, bool arg1)
		{
			// Only xml:id attributes are searched and arg1 is ignored in this stub, whereas Saxon
			// also finds attributes typed as IDs.
			net.sf.saxon.tree.iter.AxisIterator elements = iterateAxis((byte)net.sf.saxon.om.AxisInfo.DESCENDANT, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
			for (net.sf.saxon.om.NodeInfo element = elements.next(); element != null; element = elements.next())
			{
				if (arg0 == element.getAttributeValue(net.sf.saxon.lib.NamespaceConstant.XML, "id"))
				{
					return element;
				}
			}
			return null;
		}

		public virtual global::java.util.Iterator getUnparsedEntityNames()
		{
			return new global::java.util.ArrayList().iterator();
		}

		public virtual void resetIndexes()
		{
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			@out.startDocument(0);
			base.copy(@out, copyOptions, locationId);
			@out.endDocument();
		}
	}
}
