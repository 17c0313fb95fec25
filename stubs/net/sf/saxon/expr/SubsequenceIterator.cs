// Stand-in for the base engine's SubsequenceIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SubsequenceIterator : java.lang.Object
	{
	}
}
