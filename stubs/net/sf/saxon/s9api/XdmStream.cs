// Stand-in for the base engine's XdmStream: the items a step selected, in order.
namespace net.sf.saxon.s9api
{
	public class XdmStream : java.lang.Object
	{
		private readonly java.util.List items;

		public XdmStream(java.util.List items)
		{
			this.items = items;
		}

		public virtual java.util.List asListOfNodes()
		{
			return items;
		}
	}
}
