// Stand-in for the base engine's Clause: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class Clause : java.lang.Object
	{
		public virtual net.sf.saxon.expr.flwor.LocalVariableBinding[] getRangeVariables()
		{
			throw new net.sf.saxon.trans.XPathException("Clause.getRangeVariables is not available in the engine stand-in");
		}
	}
}
