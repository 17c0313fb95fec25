// Stand-in for the base engine's UseAttributeSet: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class UseAttributeSet : net.sf.saxon.expr.instruct.Instruction
	{
		public virtual net.sf.saxon.om.StructuredQName getTargetAttributeSetName()
		{
			throw new net.sf.saxon.trans.XPathException("UseAttributeSet.getTargetAttributeSetName is not available in the engine stand-in");
		}

		public virtual bool isDeclaredStreamable()
		{
			throw new net.sf.saxon.trans.XPathException("UseAttributeSet.isDeclaredStreamable is not available in the engine stand-in");
		}
	}
}
