// Stand-in for the base engine's ParentNodeExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ParentNodeExpression : java.lang.Object
	{
	}
}
