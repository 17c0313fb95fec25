// Stand-in for the base engine's LocalBinding: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface LocalBinding
	{
		int getLocalSlotNumber();

		net.sf.saxon.value.SequenceType getRequiredType();

		net.sf.saxon.om.StructuredQName getVariableQName();
	}
}
