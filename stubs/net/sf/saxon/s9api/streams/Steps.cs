// Stand-in for the base engine's s9api Steps: the steps the files name.
namespace net.sf.saxon.s9api.streams
{
	public class Steps : java.lang.Object
	{
		public static Step child()
		{
			return new ChildStep();
		}

		private sealed class ChildStep : Step
		{
			public override java.util.List apply(net.sf.saxon.s9api.XdmItem item)
			{
				java.util.ArrayList list = new java.util.ArrayList();
				if (item is net.sf.saxon.s9api.XdmNode node)
				{
					net.sf.saxon.tree.iter.AxisIterator children = node.getUnderlyingNode().iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
					net.sf.saxon.om.NodeInfo child;
					while ((child = children.next()) != null)
					{
						list.add(new net.sf.saxon.s9api.XdmNode(child));
					}
				}
				return list;
			}
		}
	}
}
