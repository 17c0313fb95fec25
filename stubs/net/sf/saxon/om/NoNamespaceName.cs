// Stand-in for the base engine's NoNamespaceName: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NoNamespaceName : net.sf.saxon.om.NodeName
	{
		public NoNamespaceName()
		{
		}

		public NoNamespaceName(string arg0)
		{
			StructuredQName = new StructuredQName("", "", arg0);
		}
	}
}
