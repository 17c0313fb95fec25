// Stand-in for the base engine's ValueRepresentation: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class ValueRepresentation : java.lang.Object
	{
	}
}
