// Stand-in for the base engine's SingleNodeIterator: an axis iterator over one node, or none.
namespace net.sf.saxon.tree.iter
{
	public class SingleNodeIterator : java.lang.Object, AxisIterator
	{
		private readonly net.sf.saxon.om.NodeInfo item;
		private bool done;

		private SingleNodeIterator(net.sf.saxon.om.NodeInfo item)
		{
			this.item = item;
		}

		public static AxisIterator makeIterator(net.sf.saxon.om.NodeInfo item)
		{
			return new SingleNodeIterator(item);
		}

		public virtual net.sf.saxon.om.NodeInfo next()
		{
			if (done)
			{
				return null;
			}
			done = true;
			return item;
		}
	}
}
