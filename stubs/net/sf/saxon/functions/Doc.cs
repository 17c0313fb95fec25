// Stand-in for the base engine's Doc: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Doc : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("Doc.getArguments is not available in the engine stand-in");
		}

		public virtual string getStaticBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("Doc.getStaticBaseURI is not available in the engine stand-in");
		}

		public virtual void sendDocument(net.sf.saxon.expr.XPathContext xPathContext0, object startTagBuffer1)
		{
		}
	}
}
