// Stand-in for the base engine's XSLGlobalVariable: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLGlobalVariable : java.lang.Object
	{
		public virtual net.sf.saxon.expr.instruct.GlobalVariable getCompiledVariable()
		{
			throw new net.sf.saxon.trans.XPathException("XSLGlobalVariable.getCompiledVariable is not available in the engine stand-in");
		}
	}
}
