// Stand-in for the base engine's IntersectionEnumeration: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class IntersectionEnumeration : java.lang.Object
	{
	}
}
