// Stand-in for the base engine's TinyNodeImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyNodeImpl : java.lang.Object, net.sf.saxon.om.NodeInfo
	{
		// A node of the stand-in tree keeps its own name, value, parent, children, attributes and
		// namespaces; order is its place in document order, attributes coming after their element.
		internal TinyTree tree;

		internal int nodeNr;

		internal int order;

		internal int kind;

		internal net.sf.saxon.om.NodeName name;

		internal string value;

		internal net.sf.saxon.type.SchemaType type;

		internal int properties;

		internal TinyNodeImpl parent;

		internal global::java.util.ArrayList children = new global::java.util.ArrayList();

		internal global::java.util.ArrayList attributes = new global::java.util.ArrayList();

		internal global::java.util.ArrayList namespaces = new global::java.util.ArrayList();

		public TinyNodeImpl()
		{
		}

		internal TinyNodeImpl(TinyTree tree, int kind, net.sf.saxon.om.NodeName name, string value)
		{
			this.tree = tree;
			this.kind = kind;
			this.name = name;
			this.value = value;
		}

		public virtual TinyTree getTree()
		{
			return tree;
		}

		private void appendText(global::System.Text.StringBuilder sb)
		{
			for (int i = 0; i < children.size(); i++)
			{
				TinyNodeImpl child = (TinyNodeImpl)children.get(i);
				if (child.kind == net.sf.saxon.type.Type.TEXT)
				{
					sb.Append(child.value);
				}
				else if (child.kind == net.sf.saxon.type.Type.ELEMENT)
				{
					child.appendText(sb);
				}
			}
		}

		private void copyChildren(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			for (int i = 0; i < children.size(); i++)
			{
				((TinyNodeImpl)children.get(i)).copy(@out, copyOptions, locationId);
			}
		}

		private void addDescendants(global::java.util.ArrayList list)
		{
			for (int i = 0; i < children.size(); i++)
			{
				TinyNodeImpl child = (TinyNodeImpl)children.get(i);
				list.add(child);
				child.addDescendants(list);
			}
		}

		private global::java.util.ArrayList axis(int axisNumber)
		{
			global::java.util.ArrayList list = new global::java.util.ArrayList();
			global::java.util.ArrayList siblings = parent == null || kind == net.sf.saxon.type.Type.ATTRIBUTE ? null : parent.children;
			switch (axisNumber)
			{
				case net.sf.saxon.om.AxisInfo.CHILD:
					list.addAll(children);
					break;
				case net.sf.saxon.om.AxisInfo.ATTRIBUTE:
					list.addAll(attributes);
					break;
				case net.sf.saxon.om.AxisInfo.SELF:
					list.add(this);
					break;
				case net.sf.saxon.om.AxisInfo.PARENT:
					if (parent != null)
					{
						list.add(parent);
					}
					break;
				case net.sf.saxon.om.AxisInfo.ANCESTOR_OR_SELF:
				case net.sf.saxon.om.AxisInfo.ANCESTOR:
					for (TinyNodeImpl node = axisNumber == net.sf.saxon.om.AxisInfo.ANCESTOR ? parent : this; node != null; node = node.parent)
					{
						list.add(node);
					}
					break;
				case net.sf.saxon.om.AxisInfo.DESCENDANT_OR_SELF:
				case net.sf.saxon.om.AxisInfo.DESCENDANT:
					if (axisNumber == net.sf.saxon.om.AxisInfo.DESCENDANT_OR_SELF)
					{
						list.add(this);
					}
					addDescendants(list);
					break;
				case net.sf.saxon.om.AxisInfo.FOLLOWING_SIBLING:
					if (siblings != null)
					{
						for (int i = siblings.indexOf(this) + 1; i < siblings.size(); i++)
						{
							list.add(siblings.get(i));
						}
					}
					break;
				case net.sf.saxon.om.AxisInfo.PRECEDING_SIBLING:
					if (siblings != null)
					{
						for (int i = siblings.indexOf(this) - 1; i >= 0; i--)
						{
							list.add(siblings.get(i));
						}
					}
					break;
				// Following, preceding, namespace and the other axes throw here, while Saxon
				// supports every axis.
				default:
					throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.iterateAxis(" + axisNumber + ") is not available in the engine stand-in");
			}
			return list;
		}

		internal sealed class NodeListIterator : java.lang.Object, net.sf.saxon.tree.iter.AxisIterator
		{
			private readonly global::java.util.ArrayList nodes;

			private readonly net.sf.saxon.pattern.NodeTest test;

			private int position;

			internal NodeListIterator(global::java.util.ArrayList nodes, net.sf.saxon.pattern.NodeTest test)
			{
				this.nodes = nodes;
				this.test = test;
			}

			public net.sf.saxon.om.NodeInfo next()
			{
				while (position < nodes.size())
				{
					net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)nodes.get(position++);
					if (test == null || test.matches(node))
					{
						return node;
					}
				}
				return null;
			}
		}

		public virtual int getNodeNumber()
		{
			return nodeNr;
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getParent()
		{
			return parent;
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			return new net.sf.saxon.value.UntypedAtomicValue(getStringValueCS());
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.NodeInfo.atomize()
		{
			return atomize();
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.Item.atomize()
		{
			return atomize();
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			TinyNodeImpl other = (TinyNodeImpl)nodeInfo0;
			return order < other.order ? -1 : order == other.order ? 0 : 1;
		}

		int net.sf.saxon.om.NodeInfo.compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return compareOrder(nodeInfo0);
		}

		/// <summary>
		/// copyOptions is ignored here, so type annotations and namespaces are always copied. Saxon
		/// copies them only as the options ask.
		/// </summary>
		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			switch (kind)
			{
				case net.sf.saxon.type.Type.DOCUMENT:
					@out.startDocument(0);
					copyChildren(@out, copyOptions, locationId);
					@out.endDocument();
					break;
				case net.sf.saxon.type.Type.ELEMENT:
					@out.startElement(name, type, locationId, properties & 16);
					for (int i = 0; i < namespaces.size(); i++)
					{
						@out.@namespace((net.sf.saxon.om.NamespaceBinding)namespaces.get(i), 0);
					}
					for (int i = 0; i < attributes.size(); i++)
					{
						((TinyNodeImpl)attributes.get(i)).copy(@out, copyOptions, locationId);
					}
					@out.startContent();
					copyChildren(@out, copyOptions, locationId);
					@out.endElement();
					break;
				case net.sf.saxon.type.Type.ATTRIBUTE:
					@out.attribute(name, (net.sf.saxon.type.SimpleType)type, getStringValueCS(), locationId, properties);
					break;
				case net.sf.saxon.type.Type.TEXT:
					@out.characters(getStringValueCS(), locationId, 0);
					break;
				case net.sf.saxon.type.Type.COMMENT:
					@out.comment(getStringValueCS(), locationId, 0);
					break;
				case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
					@out.processingInstruction(getLocalPart(), getStringValueCS(), locationId, 0);
					break;
			}
		}

		void net.sf.saxon.om.NodeInfo.copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			copy(@out, copyOptions, locationId);
		}

		/// <summary>
		/// Ids here are "d", the document number, "n" and document order. Saxon puts a letter for
		/// the node kind and then the node number after the document number.
		/// </summary>
		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
			fastStringBuffer0.append("d" + tree.getDocumentNumber() + "n" + order);
		}

		void net.sf.saxon.om.NodeInfo.generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
			generateId(fastStringBuffer0);
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			for (int i = 0; i < attributes.size(); i++)
			{
				TinyNodeImpl att = (TinyNodeImpl)attributes.get(i);
				if (att.getURI() == (arg0 ?? "") && att.getLocalPart() == arg1)
				{
					return att.value;
				}
			}
			return null;
		}

		string net.sf.saxon.om.NodeInfo.getAttributeValue(string arg0, string arg1)
		{
			return getAttributeValue(arg0, arg1);
		}

		public virtual string getBaseURI()
		{
			return getSystemId();
		}

		string net.sf.saxon.om.NodeInfo.getBaseURI()
		{
			return getBaseURI();
		}

		/// <summary>
		/// Always -1 here, while Saxon gives the column when the tree was built with line
		/// numbering.
		/// </summary>
		public virtual int getColumnNumber()
		{
			return -1;
		}

		int net.sf.saxon.om.NodeInfo.getColumnNumber()
		{
			return getColumnNumber();
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return tree.getConfiguration();
		}

		net.sf.saxon.Configuration net.sf.saxon.om.NodeInfo.getConfiguration()
		{
			return getConfiguration();
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return (net.sf.saxon.om.NamespaceBinding[])namespaces.toArray(new net.sf.saxon.om.NamespaceBinding[namespaces.size()]);
		}

		net.sf.saxon.om.NamespaceBinding[] net.sf.saxon.om.NodeInfo.getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return getDeclaredNamespaces(namespaceBindings0);
		}

		public virtual string getDisplayName()
		{
			return name == null ? "" : name.getDisplayName();
		}

		string net.sf.saxon.om.NodeInfo.getDisplayName()
		{
			return getDisplayName();
		}

		/// <summary>
		/// Always -1 here, while Saxon gives the source line when line numbering was on.
		/// </summary>
		public virtual int getLineNumber()
		{
			return -1;
		}

		int net.sf.saxon.om.NodeInfo.getLineNumber()
		{
			return getLineNumber();
		}

		public virtual string getLocalPart()
		{
			return name == null ? "" : name.getLocalPart();
		}

		string net.sf.saxon.om.NodeInfo.getLocalPart()
		{
			return getLocalPart();
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return getConfiguration().getNamePool();
		}

		net.sf.saxon.om.NamePool net.sf.saxon.om.NodeInfo.getNamePool()
		{
			return getNamePool();
		}

		public virtual int getNodeKind()
		{
			return kind;
		}

		int net.sf.saxon.om.NodeInfo.getNodeKind()
		{
			return getNodeKind();
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getParent()
		{
			return getParent();
		}

		public virtual string getPrefix()
		{
			return name == null ? "" : name.getPrefix() ?? "";
		}

		string net.sf.saxon.om.NodeInfo.getPrefix()
		{
			return getPrefix();
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			TinyNodeImpl node = this;
			while (node.parent != null)
			{
				node = node.parent;
			}
			return node;
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getRoot()
		{
			return getRoot();
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return type;
		}

		net.sf.saxon.type.SchemaType net.sf.saxon.om.NodeInfo.getSchemaType()
		{
			return getSchemaType();
		}

		public virtual string getStringValue()
		{
			if (kind != net.sf.saxon.type.Type.ELEMENT && kind != net.sf.saxon.type.Type.DOCUMENT)
			{
				return value;
			}
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			appendText(sb);
			return sb.ToString();
		}

		string net.sf.saxon.om.NodeInfo.getStringValue()
		{
			return getStringValue();
		}

		string net.sf.saxon.om.Item.getStringValue()
		{
			return getStringValue();
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			return global::java.lang.CharSequence.Cast(getStringValue());
		}

		global::java.lang.CharSequence net.sf.saxon.om.NodeInfo.getStringValueCS()
		{
			return getStringValueCS();
		}

		global::java.lang.CharSequence net.sf.saxon.om.Item.getStringValueCS()
		{
			return getStringValueCS();
		}

		public virtual string getSystemId()
		{
			return tree.getSystemId();
		}

		string net.sf.saxon.om.NodeInfo.getSystemId()
		{
			return getSystemId();
		}

		string global::javax.xml.transform.Source.getSystemId()
		{
			return getSystemId();
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			return tree;
		}

		net.sf.saxon.om.TreeInfo net.sf.saxon.om.NodeInfo.getTreeInfo()
		{
			return getTreeInfo();
		}

		public virtual string getURI()
		{
			return name == null ? "" : name.getURI() ?? "";
		}

		string net.sf.saxon.om.NodeInfo.getURI()
		{
			return getURI();
		}

		public virtual bool hasChildNodes()
		{
			return !children.isEmpty();
		}

		bool net.sf.saxon.om.NodeInfo.hasChildNodes()
		{
			return hasChildNodes();
		}

		public virtual bool isId()
		{
			return (properties & 2048) != 0 || (kind == net.sf.saxon.type.Type.ATTRIBUTE && getLocalPart() == "id" && getURI() == "http://www.w3.org/XML/1998/namespace");
		}

		bool net.sf.saxon.om.NodeInfo.isId()
		{
			return isId();
		}

		public virtual bool isIdref()
		{
			return (properties & 4096) != 0;
		}

		bool net.sf.saxon.om.NodeInfo.isIdref()
		{
			return isIdref();
		}

		public virtual bool isNilled()
		{
			return (properties & 16) != 0;
		}

		bool net.sf.saxon.om.NodeInfo.isNilled()
		{
			return isNilled();
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return ReferenceEquals(this, nodeInfo0);
		}

		bool net.sf.saxon.om.NodeInfo.isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return isSameNodeInfo(nodeInfo0);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			return new NodeListIterator(axis(axisNumber), null);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			return new NodeListIterator(axis(axisNumber), nodeTest);
		}

		net.sf.saxon.tree.iter.AxisIterator net.sf.saxon.om.NodeInfo.iterateAxis(byte axisNumber)
		{
			return iterateAxis(axisNumber);
		}

		net.sf.saxon.tree.iter.AxisIterator net.sf.saxon.om.NodeInfo.iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			return iterateAxis(axisNumber, nodeTest);
		}
	}
}
