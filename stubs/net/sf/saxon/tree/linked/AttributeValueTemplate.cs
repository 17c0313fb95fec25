// Stand-in for the base engine's AttributeValueTemplate: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class AttributeValueTemplate : java.lang.Object
	{
		public static net.sf.saxon.expr.Expression make(object arg0, net.sf.saxon.style.ExpressionContext textValueTemplateContext1)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeValueTemplate.make is not available in the engine stand-in");
		}
	}
}
