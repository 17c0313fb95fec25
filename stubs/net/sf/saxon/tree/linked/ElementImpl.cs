// Stand-in for the base engine's ElementImpl: an element of the linked tree, with its name, type,
// attributes and namespace declarations.
namespace net.sf.saxon.tree.linked
{
	public class ElementImpl : net.sf.saxon.tree.linked.NodeImpl, net.sf.saxon.expr.parser.Location, net.sf.saxon.om.NodeInfo
	{
		// What the tree builder's node factory hands over as it builds the element.
		private net.sf.saxon.om.NodeName nodeName;

		private net.sf.saxon.type.SchemaType elementType;

		private net.sf.saxon.tree.util.AttributeCollectionImpl attributeList;

		private int sequenceNumber;

		private net.sf.saxon.om.NamespaceBinding[] namespaceList;

		private string systemId;

		private int lineNumber = -1;

		private int columnNumber = -1;

		public ElementImpl()
		{
			children = new global::java.util.ArrayList();
		}

		public virtual void initialise(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType elementType, net.sf.saxon.tree.util.AttributeCollectionImpl atts, net.sf.saxon.om.NodeInfo parent, int sequenceNumber)
		{
			this.nodeName = elemName;
			this.elementType = elementType;
			this.attributeList = atts ?? new net.sf.saxon.tree.util.AttributeCollectionImpl((net.sf.saxon.Configuration)null);
			this.parent = (NodeImpl)parent;
			this.sequenceNumber = sequenceNumber;
		}

		public virtual void setNamespaceDeclarations(net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed)
		{
			namespaceList = new net.sf.saxon.om.NamespaceBinding[namespacesUsed];
			global::System.Array.Copy(namespaces, namespaceList, namespacesUsed);
		}

		public virtual void setLocation(string systemId, int line, int column)
		{
			this.systemId = systemId;
			this.lineNumber = line;
			this.columnNumber = column;
		}

		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			return nodeName;
		}

		internal override net.sf.saxon.om.NodeName getName()
		{
			return nodeName;
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.ELEMENT;
		}

		public virtual net.sf.saxon.om.AttributeCollection getAttributeList()
		{
			return attributeList;
		}

		internal int attributeCount()
		{
			return attributeList == null ? 0 : attributeList.getLength();
		}

		public override string getAttributeValue(string arg0, string arg1)
		{
			return attributeList == null ? null : attributeList.getValue(arg0, arg1);
		}

		public override int getLineNumber()
		{
			return lineNumber;
		}

		public override string getSystemId()
		{
			return systemId ?? base.getSystemId();
		}

		// The nearest declaration of the prefix on this element or its ancestors; the default
		// namespace only when asked for.
		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			return new net.sf.saxon.om.InscopeNamespaceResolver(this).getURIForPrefix(arg0, arg1);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, net.sf.saxon.pattern.NameTest nameTest1)
		{
			return ((net.sf.saxon.om.NodeInfo)this).iterateAxis((byte)arg0, nameTest1);
		}

		public override int getColumnNumber()
		{
			return columnNumber;
		}

		public override net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return namespaceList ?? net.sf.saxon.om.NamespaceBinding.EMPTY_ARRAY;
		}

		public override net.sf.saxon.type.SchemaType getSchemaType()
		{
			return elementType;
		}

		// Declared here again, beside the name test overload, so that a call with an int axis binds to
		// these two.
		public new virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			return ((net.sf.saxon.om.NodeInfo)this).iterateAxis((byte)arg0, (net.sf.saxon.pattern.NodeTest)arg1);
		}

		public override net.sf.saxon.expr.parser.Location saveLocation()
		{
			return new net.sf.saxon.expr.parser.ExplicitLocation(getSystemId(), lineNumber, columnNumber);
		}

		public virtual void allowAttributes(net.sf.saxon.om.AttributeCollection attributeCollection0, string arg1, string arg2)
		{
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			// copyOptions is ignored in this stub, so type annotations always go out, whereas
			// Saxon keeps them only when the options include TYPE_ANNOTATIONS.
			@out.startElement(nodeName, elementType ?? net.sf.saxon.type.Untyped.getInstance(), locationId, 0);
			foreach (net.sf.saxon.om.NamespaceBinding binding in getDeclaredNamespaces(null))
			{
				@out.@namespace(binding, 0);
			}
			for (int i = 0; i < attributeCount(); i++)
			{
				@out.attribute(attributeList.getNodeName(i), attributeList.getTypeAnnotation(i) ?? net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, global::java.lang.CharSequence.Cast(attributeList.getValue(i)), locationId, 0);
			}
			@out.startContent();
			base.copy(@out, copyOptions, locationId);
			@out.endElement();
		}

		// An attribute of the same name is replaced.
		public override void addAttribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, int arg3)
		{
			int index = attributeList.getIndex(nodeName0.getURI(), nodeName0.getLocalPart());
			if (index < 0)
			{
				attributeList.addAttribute(nodeName0, simpleType1, charSequence2.toString(), null, arg3);
			}
			else
			{
				attributeList.setAttribute(index, nodeName0, simpleType1, charSequence2.toString(), null, arg3);
			}
		}

		public override void removeAttribute(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			net.sf.saxon.tree.util.AttributeCollectionImpl kept = new net.sf.saxon.tree.util.AttributeCollectionImpl((net.sf.saxon.Configuration)null);
			for (int i = 0; i < attributeCount(); i++)
			{
				net.sf.saxon.om.NodeName name = attributeList.getNodeName(i);
				if (name.getURI() != nodeInfo0.getURI() || name.getLocalPart() != nodeInfo0.getLocalPart())
				{
					kept.addAttribute(name, attributeList.getTypeAnnotation(i), attributeList.getValue(i), attributeList.getLocation(i), attributeList.getProperties(i));
				}
			}
			attributeList = kept;
		}

		public override void rename(net.sf.saxon.om.NodeName nodeName0)
		{
			nodeName = nodeName0;
		}

		public override void removeTypeAnnotation()
		{
			elementType = net.sf.saxon.type.Untyped.getInstance();
			base.removeTypeAnnotation();
		}

		public override void setTypeAnnotation(object arg0)
		{
			elementType = (net.sf.saxon.type.SchemaType)arg0;
		}
	}
}
