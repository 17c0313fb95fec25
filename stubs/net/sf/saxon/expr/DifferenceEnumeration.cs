// Stand-in for the base engine's DifferenceEnumeration: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class DifferenceEnumeration : java.lang.Object
	{
	}
}
