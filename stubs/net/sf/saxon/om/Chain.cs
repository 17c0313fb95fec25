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
			this.items = arrayList0;
		}

		private global::java.util.ArrayList items;

		public virtual void append(net.sf.saxon.om.Item item0)
		{
			if (items == null)
			{
				items = new global::java.util.ArrayList();
			}
			items.add(item0);
		}
	}
}
