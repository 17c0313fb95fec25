// Stand-in for the base engine's SchemaNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public interface SchemaNodeTest
	{
	}
}
