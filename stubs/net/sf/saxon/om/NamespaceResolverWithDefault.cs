// Stand-in for the base engine's NamespaceResolverWithDefault: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NamespaceResolverWithDefault : java.lang.Object
	{
		public NamespaceResolverWithDefault()
		{
		}

		public NamespaceResolverWithDefault(object arg0, object arg1)
		{
		}
	}
}
