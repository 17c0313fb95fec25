// Stand-in for the base engine's PromotionOffer: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class PromotionOffer : java.lang.Object
	{
		public PromotionOffer()
		{
		}

		public PromotionOffer(net.sf.saxon.expr.parser.Optimizer optimizer)
		{
		}

		public bool accepted;

		public int action;

		public net.sf.saxon.expr.parser.ExpressionVisitor visitor;

		public virtual net.sf.saxon.expr.Expression accept(net.sf.saxon.expr.Expression expression0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("PromotionOffer.accept is not available in the engine stand-in");
		}
	}
}
