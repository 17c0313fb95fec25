// Stand-in for the base engine's ExpressionOwner: what holds an expression that a bytecode
// candidate wraps; the files keep it and call nothing on it.
namespace net.sf.saxon.expr
{
	public interface ExpressionOwner
	{
	}
}
