// Stand-in for the base engine's Orphan: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class Orphan : java.lang.Object, net.sf.saxon.om.NodeInfo
	{
		public Orphan()
		{
		}

		private net.sf.saxon.Configuration configuration;

		private string systemId;

		public Orphan(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private bool disableOutputEscaping;

		public virtual void setDisableOutputEscaping(bool arg0)
		{
			this.disableOutputEscaping = arg0;
		}

		private int nodeKind;

		public virtual void setNodeKind(int arg0)
		{
			this.nodeKind = arg0;
		}

		private object nodeName;

		public virtual void setNodeName(object arg0)
		{
			this.nodeName = arg0;
		}

		private object stringValue;

		public virtual void setStringValue(object arg0)
		{
			this.stringValue = arg0;
		}

		private net.sf.saxon.type.SchemaType typeAnnotation;

		public virtual void setTypeAnnotation(net.sf.saxon.type.SchemaType schemaType0)
		{
			this.typeAnnotation = schemaType0;
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			if (typeAnnotation != null)
			{
				return typeAnnotation.atomize(this);
			}
			// With no annotation, comments and processing instructions also atomize to
			// untypedAtomic here, though in XDM their typed value is xs:string.
			return new net.sf.saxon.value.UntypedAtomicValue(getStringValueCS());
		}

		public virtual string getStringValue()
		{
			return stringValue == null ? "" : stringValue.ToString();
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			return getStringValue();
		}

		// A parentless node has no neighbours: only the self axis (and ancestor-or-self,
		// descendant-or-self) holds it.
		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			if (axisNumber == net.sf.saxon.om.AxisInfo.SELF || axisNumber == net.sf.saxon.om.AxisInfo.ANCESTOR_OR_SELF || axisNumber == net.sf.saxon.om.AxisInfo.DESCENDANT_OR_SELF)
			{
				return net.sf.saxon.tree.iter.SingleNodeIterator.makeIterator(this);
			}
			return net.sf.saxon.tree.iter.EmptyAxisIterator.emptyAxisIterator();
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			if (nodeTest != null && !nodeTest.matches(this))
			{
				return net.sf.saxon.tree.iter.EmptyAxisIterator.emptyAxisIterator();
			}
			return iterateAxis(axisNumber);
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo other)
		{
			if (other == this)
			{
				return 0;
			}
			return global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this) < global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(other) ? -1 : 1;
		}

		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			switch (nodeKind)
			{
			case 2:
				@out.attribute((net.sf.saxon.om.NodeName)nodeName, typeAnnotation as net.sf.saxon.type.SimpleType, getStringValueCS(), locationId, 0);
				break;
			case 3:
				@out.characters(getStringValueCS(), locationId, 0);
				break;
			case 7:
				@out.processingInstruction(getLocalPart(), getStringValueCS(), locationId, 0);
				break;
			case 8:
				@out.comment(getStringValueCS(), locationId, 0);
				break;
			default:
				throw new net.sf.saxon.trans.XPathException("Orphan.copy of node kind " + nodeKind + " is not available in the engine stand-in");
			}
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer buffer)
		{
			buffer.append("Q");
			buffer.append(global::System.Convert.ToString(hashCode()));
		}

		public virtual string getAttributeValue(string uri, string local)
		{
			return null;
		}

		public virtual string getBaseURI()
		{
			return systemId;
		}

		public virtual int getColumnNumber()
		{
			return -1;
		}

		public virtual int getLineNumber()
		{
			return -1;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] buffer)
		{
			return new net.sf.saxon.om.NamespaceBinding[0];
		}

		public virtual string getDisplayName()
		{
			return nodeName == null ? "" : ((net.sf.saxon.om.NodeName)nodeName).getDisplayName();
		}

		public virtual string getLocalPart()
		{
			return nodeName == null ? "" : ((net.sf.saxon.om.NodeName)nodeName).getLocalPart();
		}

		public virtual string getPrefix()
		{
			return nodeName == null ? "" : ((net.sf.saxon.om.NodeName)nodeName).getPrefix();
		}

		public virtual string getURI()
		{
			return nodeName == null ? "" : ((net.sf.saxon.om.NodeName)nodeName).getURI();
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return configuration.getNamePool();
		}

		public virtual int getNodeKind()
		{
			return nodeKind;
		}

		public virtual net.sf.saxon.om.NodeInfo getParent()
		{
			return null;
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			return this;
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return typeAnnotation;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			// Throws here; Saxon's Orphan returns tree information for itself.
			throw new net.sf.saxon.trans.XPathException("Orphan.getTreeInfo is not available in the engine stand-in");
		}

		public virtual bool hasChildNodes()
		{
			return false;
		}

		public virtual bool isId()
		{
			return false;
		}

		public virtual bool isIdref()
		{
			return false;
		}

		public virtual bool isNilled()
		{
			return false;
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo other)
		{
			return other == this;
		}
	}
}
