// Stand-in for the base engine's Block: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Block : net.sf.saxon.expr.Expression
	{
		public Block()
		{
		}

		public Block(net.sf.saxon.expr.Expression[] expressions0)
		{
			this.children = expressions0;
		}

		public virtual net.sf.saxon.expr.Expression[] getChildren()
		{
			return children;
		}

		public virtual net.sf.saxon.expr.Operand[] getOperanda()
		{
			throw new net.sf.saxon.trans.XPathException("Block.getOperanda is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression makeBlock(global::java.util.List list0)
		{
			throw new net.sf.saxon.trans.XPathException("Block.makeBlock is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.Expression[] children;

		public virtual void setChildren(net.sf.saxon.expr.Expression[] expressions0)
		{
			this.children = expressions0;
		}
	}
}
