// Stand-in for the base engine's DivisibleInstruction: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class DivisibleInstruction : java.lang.Object
	{
		public virtual void processLeft(global::java.util.Stack stack0, global::java.util.Stack stack1)
		{
		}

		public virtual void processRight(global::java.util.Stack stack0, global::java.util.Stack stack1)
		{
		}
	}
}
