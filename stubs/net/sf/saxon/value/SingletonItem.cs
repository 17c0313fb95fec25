// Stand-in for the base engine's SingletonItem: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class SingletonItem : java.lang.Object
	{
		public SingletonItem()
		{
		}

		public SingletonItem(net.sf.saxon.om.Item item0)
		{
			this.item = item0;
		}

		private net.sf.saxon.om.Item item;

		public static void __clinit()
		{
		}
	}
}
