// Stand-in for the base engine's FunctionItem: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface FunctionItem
	{
		net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.Sequence[] sequences1);

		int getArity();

		net.sf.saxon.type.FunctionItemType getFunctionItemType(net.sf.saxon.type.TypeHierarchy th);

		net.sf.saxon.om.StructuredQName getFunctionName();
	}
}
