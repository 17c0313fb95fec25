// Stand-in for the base engine's CurrentItemExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CurrentItemExpression : java.lang.Object
	{
	}
}
