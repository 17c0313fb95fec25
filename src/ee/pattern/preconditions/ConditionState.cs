using IKVM.Attributes;

namespace com.weldelia.ee.pattern.preconditions
{
	/// <summary>
	/// check tests one item in a dynamic context and may throw XPathException. show gives text.
	/// </summary>
	public interface ConditionState
	{
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		bool check(net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context);

		string show();
	}
}
