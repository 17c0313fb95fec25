// Stand-in for the base engine's XsltExecutable (s9api): a compiled stylesheet; running and
// explaining it is the engine's own work.
namespace net.sf.saxon.s9api
{
	public class XsltExecutable : java.lang.Object
	{
		public virtual void explain(Destination destination)
		{
			throw new net.sf.saxon.trans.XPathException("XsltExecutable.explain is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.s9api.XsltTransformer load()
		{
			throw new net.sf.saxon.trans.XPathException("XsltExecutable.load is not available in the engine stand-in");
		}
	}
}
