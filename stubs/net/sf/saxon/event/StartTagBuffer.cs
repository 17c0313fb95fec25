// Stand-in for the base engine's StartTagBuffer: holds a start tag, its namespaces and attributes
// until startContent, then passes them on; answers namespace lookups from a stack of the
// declarations of the open elements.
namespace net.sf.saxon.@event
{
	public class StartTagBuffer : net.sf.saxon.@event.PathMaintainer, net.sf.saxon.om.NamespaceResolver, net.sf.saxon.@event.Receiver
	{
		public StartTagBuffer()
		{
		}

		public StartTagBuffer(object arg0)
		{
			setUnderlyingReceiver(arg0);
		}

		public net.sf.saxon.tree.util.AttributeCollectionImpl bufferedAttributes = new net.sf.saxon.tree.util.AttributeCollectionImpl((net.sf.saxon.Configuration)null);

		public net.sf.saxon.om.NodeName elementNameCode;

		public net.sf.saxon.om.NamespaceBinding[] namespaces = new net.sf.saxon.om.NamespaceBinding[8];

		public int namespacesSize;

		public string systemId;

		private net.sf.saxon.type.SchemaType elementTypeCode;

		private net.sf.saxon.expr.parser.Location elementLocation;

		private int elementProperties;

		// The declarations of the open elements, and how many each element added.
		private readonly global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding> namespaceStack = new global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding>();

		private readonly global::System.Collections.Generic.Stack<int> countStack = new global::System.Collections.Generic.Stack<int>();

		public override void setSystemId(string systemId)
		{
			base.setSystemId(systemId);
			this.systemId = systemId;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			elementNameCode = nameCode;
			elementTypeCode = typeCode;
			elementLocation = location;
			elementProperties = properties;
			bufferedAttributes.clear();
			namespacesSize = 0;
			countStack.Push(0);
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			for (global::java.util.Iterator it = namespaceBindings.iterator(); it.hasNext();)
			{
				net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)it.next();
				if (namespacesSize == namespaces.Length)
				{
					global::System.Array.Resize(ref namespaces, namespacesSize * 2);
				}
				namespaces[namespacesSize++] = binding;
				namespaceStack.Add(binding);
				countStack.Push(countStack.Pop() + 1);
			}
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			bufferedAttributes.addAttribute(nameCode, typeCode, value == null ? null : value.toString(), locationId, properties);
		}

		public override void startContent()
		{
			nextReceiver.startElement(elementNameCode, elementTypeCode, elementLocation, elementProperties);
			for (int i = 0; i < namespacesSize; i++)
			{
				nextReceiver.@namespace(namespaces[i], 0);
			}
			for (int i = 0; i < bufferedAttributes.getLength(); i++)
			{
				nextReceiver.attribute(bufferedAttributes.getNodeName(i), bufferedAttributes.getTypeAnnotation(i), global::java.lang.CharSequence.Cast(bufferedAttributes.getValue(i)), bufferedAttributes.getLocation(i), bufferedAttributes.getProperties(i));
			}
			nextReceiver.startContent();
		}

		public override void endElement()
		{
			nextReceiver.endElement();
			int count = countStack.Pop();
			namespaceStack.RemoveRange(namespaceStack.Count - count, count);
		}

		public virtual bool hasAttributeInNamespace(string uri)
		{
			for (int i = 0; bufferedAttributes != null && i < bufferedAttributes.getLength(); i++)
			{
				if (bufferedAttributes.getURI(i) == uri)
				{
					return true;
				}
			}
			return false;
		}

		public virtual net.sf.saxon.om.AttributeCollection getAllAttributes()
		{
			return bufferedAttributes;
		}

		public virtual string getAttribute(string arg0, string arg1)
		{
			return bufferedAttributes.getValue(arg0, arg1);
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getLocalNamespaces()
		{
			net.sf.saxon.om.NamespaceBinding[] local = new net.sf.saxon.om.NamespaceBinding[namespacesSize];
			global::System.Array.Copy(namespaces, local, namespacesSize);
			return local;
		}

		private bool hasChildren;

		public virtual void setHasChildren(bool arg0)
		{
			this.hasChildren = arg0;
		}

		// The nearest declaration of the prefix; the default namespace only when asked for.
		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			if (arg0.Length == 0 && !arg1)
			{
				return "";
			}
			if (arg0 == "xml")
			{
				return net.sf.saxon.lib.NamespaceConstant.XML;
			}
			for (int i = namespaceStack.Count - 1; i >= 0; i--)
			{
				if (namespaceStack[i].getPrefix() == arg0)
				{
					return namespaceStack[i].getURI();
				}
			}
			return arg0.Length == 0 ? "" : null;
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			global::java.util.ArrayList prefixes = new global::java.util.ArrayList();
			prefixes.add("xml");
			foreach (net.sf.saxon.om.NamespaceBinding binding in namespaceStack)
			{
				if (!prefixes.contains(binding.getPrefix()) && getURIForPrefix(binding.getPrefix(), true).Length > 0)
				{
					prefixes.add(binding.getPrefix());
				}
			}
			return prefixes.iterator();
		}
	}
}
