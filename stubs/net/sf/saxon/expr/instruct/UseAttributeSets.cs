// Stand-in for the base engine's UseAttributeSets: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class UseAttributeSets : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.AttributeSet[] getTargetAttributeSets()
		{
			throw new net.sf.saxon.trans.XPathException("UseAttributeSets.getTargetAttributeSets is not available in the engine stand-in");
		}
	}
}
