// Stand-in for the base engine's PatternParser30: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternParser30 : net.sf.saxon.expr.parser.XPathParser
	{
	}
}
