// Stand-in for the base engine's Function: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface Function : net.sf.saxon.om.Item
	{
		net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.om.Sequence[] sequences1);

		net.sf.saxon.query.AnnotationList getAnnotations();

		int getArity();

		net.sf.saxon.type.FunctionItemType getFunctionItemType();

		net.sf.saxon.om.StructuredQName getFunctionName();

		string getDescription()
		{
			net.sf.saxon.om.StructuredQName name = getFunctionName();
			return name == null ? "anonymous function" : name.getDisplayName() + "#" + getArity();
		}
	}
}
