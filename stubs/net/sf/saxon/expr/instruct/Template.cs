// Stand-in for the base engine's Template: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Template : java.lang.Object
	{
		public virtual void apply(net.sf.saxon.expr.XPathContextMajor xPathContextMajor0)
		{
		}

		public virtual net.sf.saxon.expr.Expression getBody()
		{
			throw new net.sf.saxon.trans.XPathException("Template.getBody is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("Template.getExecutable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			throw new net.sf.saxon.trans.XPathException("Template.getStackFrameMap is not available in the engine stand-in");
		}

		public virtual bool isActuallyStreamable(bool arg0, global::java.util.List list1)
		{
			throw new net.sf.saxon.trans.XPathException("Template.isActuallyStreamable is not available in the engine stand-in");
		}

		public virtual bool isDeclaredStreamable()
		{
			throw new net.sf.saxon.trans.XPathException("Template.isDeclaredStreamable is not available in the engine stand-in");
		}
	}
}
