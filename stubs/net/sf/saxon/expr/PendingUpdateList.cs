// Stand-in for the base engine's PendingUpdateList: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface PendingUpdateList
	{
		void apply(net.sf.saxon.expr.XPathContext context, int validationMode);

		global::java.util.Set getAffectedTrees();
	}
}
