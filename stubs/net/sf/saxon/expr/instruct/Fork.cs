// Stand-in for the base engine's Fork: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Fork : net.sf.saxon.expr.instruct.Instruction
	{
		public virtual int getSize()
		{
			int n = 0;
			for (global::java.util.Iterator i = operands().iterator(); i.hasNext(); i.next())
			{
				n++;
			}
			return n;
		}

		public global::java.lang.Iterable Operands;

		public int Size;
	}
}
