// Stand-in for the base engine's SnapshotFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class SnapshotFn : java.lang.Object
	{
		public static void closeAncestors(global::java.util.List list0, object arg1)
		{
		}

		public static global::java.util.List makeAncestorList(net.sf.saxon.om.NodeInfo fleetingParentNode0)
		{
			throw new net.sf.saxon.trans.XPathException("SnapshotFn.makeAncestorList is not available in the engine stand-in");
		}

		public static net.sf.saxon.@event.BuilderMonitor openAncestors(net.sf.saxon.om.NodeInfo fleetingParentNode0, global::java.util.List list1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("SnapshotFn.openAncestors is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Sequence snapshotSingle(net.sf.saxon.om.Item item0)
		{
			throw new net.sf.saxon.trans.XPathException("SnapshotFn.snapshotSingle is not available in the engine stand-in");
		}
	}
}
