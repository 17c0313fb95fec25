// Stand-in for the base engine's ExportAgent: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExportAgent : java.lang.Object
	{
	}
}
