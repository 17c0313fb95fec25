// Stand-in for the base engine's MultipleNodeKindTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class MultipleNodeKindTest : java.lang.Object
	{
	}
}
