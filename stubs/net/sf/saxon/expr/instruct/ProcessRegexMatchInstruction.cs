// Stand-in for the base engine's ProcessRegexMatchInstruction: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ProcessRegexMatchInstruction : net.sf.saxon.expr.Expression
	{
	}
}
