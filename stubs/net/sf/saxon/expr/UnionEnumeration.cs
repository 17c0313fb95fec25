// Stand-in for the base engine's UnionEnumeration: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class UnionEnumeration : java.lang.Object
	{
	}
}
