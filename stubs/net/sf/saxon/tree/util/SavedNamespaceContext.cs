// Stand-in for the base engine's SavedNamespaceContext: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class SavedNamespaceContext : java.lang.Object, net.sf.saxon.om.NamespaceResolver
	{
		// prefix -> URI; the default namespace is held under "".
		private readonly java.util.HashMap bindings = new java.util.HashMap();

		public SavedNamespaceContext()
		{
		}

		public SavedNamespaceContext(net.sf.saxon.om.NamespaceResolver namespaceResolver0)
		{
			java.util.Iterator prefixes = namespaceResolver0.iteratePrefixes();
			while (prefixes.hasNext())
			{
				string prefix = (string)prefixes.next();
				bindings.put(prefix, namespaceResolver0.getURIForPrefix(prefix, true));
			}
		}

		// From an iterator over NamespaceBinding objects.
		public SavedNamespaceContext(java.util.Iterator namespaceBindings)
		{
			while (namespaceBindings.hasNext())
			{
				net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)namespaceBindings.next();
				bindings.put(binding.getPrefix(), binding.getURI());
			}
		}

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
			string uri = (string)bindings.get(arg0);
			return uri == null && arg0.Length == 0 ? "" : uri;
		}

		public virtual global::java.util.Iterator iteratePrefixes()
		{
			return bindings.keySet().iterator();
		}

		public override bool equals(object obj)
		{
			return obj is SavedNamespaceContext other && bindings.equals(other.bindings);
		}

		public override int hashCode()
		{
			return bindings.hashCode();
		}
	}
}
