// Stand-in for the base engine's ItemToBeSorted: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public class ItemToBeSorted : java.lang.Object
	{
		public int originalPosition;

		public object sortKey;

		public net.sf.saxon.om.Item value;
	}
}
