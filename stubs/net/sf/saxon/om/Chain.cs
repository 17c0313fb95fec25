// Stand-in for the base engine's Chain: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class Chain : java.lang.Object
	{
		public Chain()
		{
		}

		public Chain(global::java.util.ArrayList arrayList0)
		{
		}

		public virtual void append(net.sf.saxon.om.Item item0)
		{
		}
	}
}
