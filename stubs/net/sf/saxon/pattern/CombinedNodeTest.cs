// Stand-in for the base engine's CombinedNodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class CombinedNodeTest : net.sf.saxon.pattern.NodeTest
	{
		private int @operator;

		private net.sf.saxon.pattern.NodeTest[] operands;

		public CombinedNodeTest()
		{
		}

		public CombinedNodeTest(net.sf.saxon.pattern.NodeTest nodeTest0, int arg1, net.sf.saxon.pattern.NodeTest nodeTest2)
		{
			this.@operator = arg1;
			this.operands = new net.sf.saxon.pattern.NodeTest[] { nodeTest0, nodeTest2 };
		}

		public virtual void addTypeDetails(net.sf.saxon.ma.map.DictionaryMap dictionaryMap0)
		{
		}

		public virtual net.sf.saxon.pattern.NodeTest[] getComponentNodeTests()
		{
			return operands;
		}

		public virtual int getOperator()
		{
			return @operator;
		}
	}
}
