// Stand-in for the base engine's UntypedSequenceConverter: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class UntypedSequenceConverter : java.lang.Object
	{
	}
}
