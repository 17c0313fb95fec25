// Stand-in for the base engine's XPathCompiler (s9api): compiles and evaluates XPath expressions
// for a processor; the evaluating is the engine's own work.
namespace net.sf.saxon.s9api
{
	public class XPathCompiler : java.lang.Object
	{
		private readonly Processor processor;

		public XPathCompiler(Processor processor)
		{
			this.processor = processor;
		}

		public virtual Processor getProcessor()
		{
			return processor;
		}

		public virtual XdmValue evaluate(string expression, XdmItem contextItem)
		{
			throw new net.sf.saxon.trans.XPathException("XPathCompiler.evaluate is not available in the engine stand-in");
		}
	}
}
