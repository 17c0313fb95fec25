// Stand-in for the base engine's NamespaceBinding: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NamespaceBinding : NamespaceBindingSet
	{
		public NamespaceBinding()
		{
		}

		public NamespaceBinding(string prefix, string uri)
		{
			Prefix = prefix;
			URI = uri;
		}

		public static net.sf.saxon.om.NamespaceBinding[] EMPTY_ARRAY = new NamespaceBinding[0];

		public string Prefix;

		public string URI;

		public virtual string getPrefix()
		{
			return Prefix;
		}

		public virtual string getURI()
		{
			return URI;
		}

		public override global::java.util.Iterator iterator()
		{
			return java.util.Collections.singletonList(this).iterator();
		}

		public override bool equals(object obj)
		{
			return obj is NamespaceBinding other && other.Prefix == Prefix && other.URI == URI;
		}

		public override int hashCode()
		{
			return (Prefix ?? "").GetHashCode() ^ (URI ?? "").GetHashCode();
		}
	}
}
