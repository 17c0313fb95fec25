// Stand-in for the base engine's ProcessingInstruction: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ProcessingInstruction : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getNameExp()
		{
			throw new net.sf.saxon.trans.XPathException("ProcessingInstruction.getNameExp is not available in the engine stand-in");
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("ProcessingInstruction.isXSLT is not available in the engine stand-in");
		}
	}
}
