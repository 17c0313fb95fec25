// Stand-in for the base engine's NodeImpl: a node of the linked tree, which holds its parent and its
// children as links; updates change it in place.
namespace net.sf.saxon.tree.linked
{
	public class NodeImpl : java.lang.Object, net.sf.saxon.om.NodeInfo, net.sf.saxon.om.MutableNodeInfo, net.sf.saxon.expr.parser.Location
	{
		// The parent (an element or a document), and the children of an element or a document.
		internal NodeImpl parent;

		internal global::java.util.ArrayList children;

		private bool deleted;

		private static int nodes;

		private readonly int nodeNumber = global::System.Threading.Interlocked.Increment(ref nodes);

		// A node of the linked tree is its own location (the schema reader hands nodes on as locators).
		public virtual string getPublicId()
		{
			return null;
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			return new net.sf.saxon.expr.parser.ExplicitLocation(getSystemId(), getLineNumber(), getColumnNumber());
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			return null;
		}

		// The name of an element, attribute or processing instruction; none for other nodes.
		internal virtual net.sf.saxon.om.NodeName getName()
		{
			return null;
		}

		public virtual string getDisplayName()
		{
			return getName() == null ? "" : getName().getDisplayName();
		}

		public virtual int getFingerprint()
		{
			return getName() == null ? -1 : getName().obtainFingerprint(getNamePool());
		}

		public virtual string getLocalPart()
		{
			return getName() == null ? "" : getName().getLocalPart();
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getNodeKind is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			return global::java.lang.CharSequence.Cast(getStringValue());
		}

		public virtual string getURI()
		{
			return getName() == null ? "" : getName().getURI();
		}

		/// <summary>
		/// The system identifier is given and xml:base is never looked at in this stub, unlike
		/// Saxon, where an xml:base attribute on the node or an ancestor sets the base URI.
		/// </summary>
		public virtual string getBaseURI()
		{
			return getSystemId();
		}

		public virtual NodeImpl getParent()
		{
			return parent;
		}

		public virtual string getSystemId()
		{
			return parent == null ? null : parent.getSystemId();
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.asMapKey is not available in the engine stand-in");
		}

		/// <summary>
		/// The string value is always given as untypedAtomic whatever the type annotation in this
		/// stub, unlike Saxon, which gives the typed value of a node with a schema type.
		/// </summary>
		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			return new net.sf.saxon.value.UntypedAtomicValue(getStringValueCS());
		}

		// The path of child positions from the root, for document order; attributes come after their
		// element and before its children.
		private global::System.Collections.Generic.List<int> path()
		{
			global::System.Collections.Generic.List<int> steps = new global::System.Collections.Generic.List<int>();
			for (NodeImpl node = this; node.parent != null; node = node.parent)
			{
				steps.Insert(0, node is AttributeImpl ? ((AttributeImpl)node).getIndex() - 1000000 : node.parent.children.indexOf(node));
			}
			return steps;
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			if (isSameNodeInfo(nodeInfo0))
			{
				return 0;
			}
			NodeImpl other = (NodeImpl)nodeInfo0;
			if (getRoot() != other.getRoot())
			{
				return nodeNumber < other.nodeNumber ? -1 : 1;
			}
			global::System.Collections.Generic.List<int> a = path();
			global::System.Collections.Generic.List<int> b = other.path();
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i])
				{
					return a[i] < b[i] ? -1 : 1;
				}
			}
			return a.Count < b.Count ? -1 : 1;
		}

		public virtual int comparePosition(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			// This throws in this stub, unlike Saxon, which reports how the two nodes lie relative
			// to each other.
			throw new net.sf.saxon.trans.XPathException("NodeImpl.comparePosition is not available in the engine stand-in");
		}

		public virtual void copy(object arg0, int arg1, object arg2)
		{
			copy((net.sf.saxon.@event.Receiver)arg0, arg1, arg2 as net.sf.saxon.expr.parser.Location);
		}

		public virtual bool equals(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return isSameNodeInfo(nodeInfo0);
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
			fastStringBuffer0.append("n" + nodeNumber);
		}

		public virtual object getAttributeValue(object arg0)
		{
			net.sf.saxon.om.StructuredQName name = arg0 as net.sf.saxon.om.StructuredQName;
			return name == null ? null : getAttributeValue(name.getURI(), name.getLocalPart());
		}

		public virtual int getColumnNumber()
		{
			return parent == null ? -1 : parent.getColumnNumber();
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			DocumentImpl doc = getDocumentRoot();
			return doc == null ? null : doc.getConfiguration();
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return null;
		}

		public virtual DocumentImpl getDocumentRoot()
		{
			return getRoot() as DocumentImpl;
		}

		public virtual int getLength()
		{
			return 1;
		}

		public virtual int getLineNumber()
		{
			return parent == null ? -1 : parent.getLineNumber();
		}

		public virtual int getNameCode()
		{
			return getFingerprint();
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			net.sf.saxon.Configuration config = getConfiguration();
			return config == null ? null : config.getNamePool();
		}

		public virtual string getPrefix()
		{
			return getName() == null ? "" : getName().getPrefix();
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			NodeImpl node = this;
			while (node.parent != null)
			{
				node = node.parent;
			}
			return node;
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return null;
		}

		// The text of the node's descendant text nodes, or the node's own content.
		public virtual string getStringValue()
		{
			global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();
			net.sf.saxon.tree.iter.AxisIterator texts = iterateAxis((byte)net.sf.saxon.om.AxisInfo.DESCENDANT, net.sf.saxon.pattern.NodeKindTest.TEXT);
			for (net.sf.saxon.om.NodeInfo node = texts.next(); node != null; node = texts.next())
			{
				text.Append(node.getStringValue());
			}
			return text.ToString();
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			return getDocumentRoot();
		}

		public virtual int getTypeAnnotation()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual bool hasChildNodes()
		{
			return children != null && children.size() > 0;
		}

		public virtual bool hasFingerprint()
		{
			return getName() != null;
		}

		public virtual net.sf.saxon.om.Item head()
		{
			return this;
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

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return equals((object)nodeInfo0);
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(this);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0)
		{
			return iterateAxis((byte)arg0, null);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			return iterateAxis((byte)arg0, (net.sf.saxon.pattern.NodeTest)arg1);
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		// A node passes itself on as events: an element or document with its content.
		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			for (int i = 0; children != null && i < children.size(); i++)
			{
				((NodeImpl)children.get(i)).copy(@out, copyOptions, locationId);
			}
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			return iterateAxis(axisNumber, null);
		}

		private void addDescendants(global::java.util.ArrayList list)
		{
			for (int i = 0; children != null && i < children.size(); i++)
			{
				NodeImpl child = (NodeImpl)children.get(i);
				list.add(child);
				child.addDescendants(list);
			}
		}

		// The nodes on the axis, in axis order, that pass the test.
		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			global::java.util.ArrayList list = new global::java.util.ArrayList();
			global::java.util.ArrayList siblings = parent == null || this is AttributeImpl ? null : parent.children;
			switch (axisNumber)
			{
				case net.sf.saxon.om.AxisInfo.ANCESTOR_OR_SELF:
					list.add(this);
					goto case net.sf.saxon.om.AxisInfo.ANCESTOR;
				case net.sf.saxon.om.AxisInfo.ANCESTOR:
					for (NodeImpl node = parent; node != null; node = node.parent)
					{
						list.add(node);
					}
					break;
				case net.sf.saxon.om.AxisInfo.ATTRIBUTE:
					for (int i = 0; this is ElementImpl && i < ((ElementImpl)this).attributeCount(); i++)
					{
						list.add(new AttributeImpl((ElementImpl)this, i));
					}
					break;
				case net.sf.saxon.om.AxisInfo.CHILD:
					if (children != null)
					{
						list.addAll(children);
					}
					break;
				case net.sf.saxon.om.AxisInfo.DESCENDANT_OR_SELF:
					list.add(this);
					addDescendants(list);
					break;
				case net.sf.saxon.om.AxisInfo.DESCENDANT:
					addDescendants(list);
					break;
				case net.sf.saxon.om.AxisInfo.PARENT:
					if (parent != null)
					{
						list.add(parent);
					}
					break;
				case net.sf.saxon.om.AxisInfo.SELF:
					list.add(this);
					break;
				case net.sf.saxon.om.AxisInfo.FOLLOWING_SIBLING:
					for (int i = siblings == null ? 0 : siblings.indexOf(this) + 1; siblings != null && i < siblings.size(); i++)
					{
						list.add(siblings.get(i));
					}
					break;
				case net.sf.saxon.om.AxisInfo.PRECEDING_SIBLING:
					for (int i = siblings == null ? -1 : siblings.indexOf(this) - 1; i >= 0; i--)
					{
						list.add(siblings.get(i));
					}
					break;
				case 6: // following: the nodes after this one and its descendants, in document order
				case 10: // preceding: the nodes before this one that are not its ancestors, in reverse order
				case net.sf.saxon.om.AxisInfo.PRECEDING_OR_ANCESTOR:
				{
					global::java.util.ArrayList all = new global::java.util.ArrayList();
					((NodeImpl)getRoot()).addDescendants(all);
					NodeImpl start = this is AttributeImpl ? parent : this;
					int position = all.indexOf(start);
					if (axisNumber == 6)
					{
						global::java.util.ArrayList own = new global::java.util.ArrayList();
						start.addDescendants(own);
						for (int i = position + own.size() + 1; i < all.size(); i++)
						{
							list.add(all.get(i));
						}
					}
					else
					{
						for (int i = position - 1; i >= 0; i--)
						{
							NodeImpl node = (NodeImpl)all.get(i);
							if (axisNumber == net.sf.saxon.om.AxisInfo.PRECEDING_OR_ANCESTOR || !isAncestor(node))
							{
								list.add(node);
							}
						}
					}
					break;
				}
				case net.sf.saxon.om.AxisInfo.NAMESPACE:
					// The namespace axis is always empty in this stub, unlike Saxon, where an
					// element's namespace axis gives its in-scope namespaces.
					break;
				default:
					throw new net.sf.saxon.trans.XPathException("NodeImpl.iterateAxis(" + axisNumber + ") is not available in the engine stand-in");
			}
			return new net.sf.saxon.tree.tiny.TinyNodeImpl.NodeListIterator(list, nodeTest);
		}

		private bool isAncestor(NodeImpl node)
		{
			for (NodeImpl a = parent; a != null; a = a.parent)
			{
				if (a == node)
				{
					return true;
				}
			}
			return false;
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.NodeInfo.atomize()
		{
			return atomize();
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.Item.atomize()
		{
			return atomize();
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getParent()
		{
			return getParent();
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
			copy(receiver0, arg1, (net.sf.saxon.expr.parser.Location)explicitLocation2);
		}

		// The updates of the node in place.

		public virtual void addAttribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, int arg3)
		{
			throw new java.lang.UnsupportedOperationException("addAttribute on a node that is not an element");
		}

		// The node leaves its parent.
		public virtual void delete()
		{
			if (parent != null && parent.children != null)
			{
				parent.children.remove(this);
			}
			parent = null;
			deleted = true;
		}

		public virtual bool isDeleted()
		{
			return deleted || (parent != null && parent.isDeleted());
		}

		// Nodes given to an update join this tree: a node of a linked tree that has no parent, or a
		// tree's document node's children, are taken as they are; other nodes are copied.
		internal NodeImpl[] adopt(net.sf.saxon.om.NodeInfo[] nodeInfos0)
		{
			global::System.Collections.Generic.List<NodeImpl> adopted = new global::System.Collections.Generic.List<NodeImpl>();
			foreach (net.sf.saxon.om.NodeInfo source in nodeInfos0)
			{
				NodeImpl node = source as NodeImpl;
				if (node == null || (node.parent != null && !(node.parent is DocumentImpl)))
				{
					LinkedTreeBuilder builder = (LinkedTreeBuilder)newBuilder();
					builder.open();
					builder.startDocument(0);
					source.copy(builder, net.sf.saxon.om.CopyOptions.ALL_NAMESPACES | net.sf.saxon.om.CopyOptions.TYPE_ANNOTATIONS, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
					builder.endDocument();
					builder.close();
					node = (NodeImpl)builder.getCurrentRoot().children.get(0);
				}
				if (node.parent != null)
				{
					node.parent.children.remove(node);
				}
				adopted.Add(node);
			}
			return adopted.ToArray();
		}

		internal void insertAt(int index, NodeImpl[] nodes)
		{
			foreach (NodeImpl node in nodes)
			{
				node.parent = this;
				children.add(index++, node);
			}
		}

		/// <summary>
		/// arg2 is ignored in this stub, whereas in Saxon it says whether inserted elements inherit
		/// the namespaces of their new parent.
		/// </summary>
		public virtual void insertChildren(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2)
		{
			if (children == null)
			{
				throw new java.lang.UnsupportedOperationException("insertChildren on a node that has no children");
			}
			insertAt(arg1 ? 0 : children.size(), adopt(nodeInfos0));
		}

		public virtual void insertSiblings(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2)
		{
			NodeImpl[] nodes = adopt(nodeInfos0);
			parent.insertAt(parent.children.indexOf(this) + (arg1 ? 0 : 1), nodes);
		}

		public virtual net.sf.saxon.@event.Builder newBuilder()
		{
			return new LinkedTreeBuilder(getConfiguration().makePipelineConfiguration());
		}

		public virtual void removeAttribute(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
		}

		// The node and its ancestors lose their type annotations.
		public virtual void removeTypeAnnotation()
		{
			if (parent != null)
			{
				parent.removeTypeAnnotation();
			}
		}

		public virtual void rename(net.sf.saxon.om.NodeName nodeName0)
		{
			throw new java.lang.UnsupportedOperationException("rename of a node that has no name");
		}

		// The node is replaced by the nodes given, in its place.
		public virtual void replace(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1)
		{
			insertSiblings(nodeInfos0, true, arg1);
			delete();
		}

		// An element or document gets one text node with the value in place of its children.
		public virtual void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
			children.clear();
			if (charSequence0.length() > 0)
			{
				insertAt(0, new NodeImpl[] { new TextImpl(charSequence0.toString()) });
			}
		}

		public virtual void setTypeAnnotation(object arg0)
		{
		}
	}
}
