// Stand-in for the base engine's Evaluator: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class Evaluator : java.lang.Object
	{
		public static readonly net.sf.saxon.expr.parser.Evaluator EAGER_SEQUENCE = new net.sf.saxon.expr.parser.Evaluator();

		public virtual int getCode()
		{
			throw new net.sf.saxon.trans.XPathException("Evaluator.getCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence evaluate(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(expression0.iterate(xPathContext1));
		}
	}
}
