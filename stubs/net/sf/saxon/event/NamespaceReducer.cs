// Stand-in for the base engine's NamespaceReducer: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class NamespaceReducer : net.sf.saxon.@event.ProxyReceiver, net.sf.saxon.om.NamespaceResolver
	{
		// The namespace bindings declared on each open element, innermost last; it resolves
		// prefixes against the element currently open.
		private readonly java.util.ArrayList declared = new java.util.ArrayList();

		public NamespaceReducer()
		{
		}

		public NamespaceReducer(object arg0) : base(arg0)
		{
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			declared.add(new java.util.ArrayList());
			base.startElement(nameCode, typeCode, location, properties);
			// the element's own namespace is declared where it is not already in scope
			if (getURIForPrefix(nameCode.getPrefix(), true) != nameCode.getURI())
			{
				@namespace(new net.sf.saxon.om.NamespaceBinding(nameCode.getPrefix(), nameCode.getURI()), 0);
			}
		}

		/// <summary>
		/// Every binding goes on, even one already in scope, and attribute names declare none;
		/// Saxon's NamespaceReducer drops such duplicates and declares attribute namespaces.
		/// </summary>
		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			java.util.Iterator iterator = namespaceBindings.iterator();
			while (iterator.hasNext() && declared.size() > 0)
			{
				((java.util.ArrayList)declared.get(declared.size() - 1)).add(iterator.next());
			}
			base.@namespace(namespaceBindings, properties);
		}

		public override void endElement()
		{
			declared.remove(declared.size() - 1);
			base.endElement();
		}

		public virtual string getURIForPrefix(string prefix, bool useDefault)
		{
			if (prefix == "xml")
			{
				return net.sf.saxon.lib.NamespaceConstant.XML;
			}
			if (prefix.Length == 0 && !useDefault)
			{
				return "";
			}
			for (int i = declared.size() - 1; i >= 0; i--)
			{
				java.util.ArrayList bindings = (java.util.ArrayList)declared.get(i);
				for (int j = 0; j < bindings.size(); j++)
				{
					net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)bindings.get(j);
					if (binding.getPrefix() == prefix)
					{
						return binding.getURI();
					}
				}
			}
			return prefix.Length == 0 ? "" : null;
		}

		public virtual java.util.Iterator iteratePrefixes()
		{
			java.util.HashSet prefixes = new java.util.HashSet();
			prefixes.add("xml");
			for (int i = 0; i < declared.size(); i++)
			{
				java.util.ArrayList bindings = (java.util.ArrayList)declared.get(i);
				for (int j = 0; j < bindings.size(); j++)
				{
					prefixes.add(((net.sf.saxon.om.NamespaceBinding)bindings.get(j)).getPrefix());
				}
			}
			return prefixes.iterator();
		}
	}
}
