// Stand-in for the base engine's Binding: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface Binding
	{
		net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context);

		net.sf.saxon.value.SequenceType getRequiredType();

		net.sf.saxon.om.StructuredQName getVariableQName();
	}
}
