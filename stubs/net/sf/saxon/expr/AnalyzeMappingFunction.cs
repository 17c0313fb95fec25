// Stand-in for the base engine's AnalyzeMappingFunction: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AnalyzeMappingFunction : java.lang.Object
	{
	}
}
