// Stand-in for the base engine's UnionQNameTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class UnionQNameTest : net.sf.saxon.pattern.QNameTest
	{
		public UnionQNameTest()
		{
		}

		public UnionQNameTest(global::java.util.ArrayList arrayList0)
		{
		}
	}
}
