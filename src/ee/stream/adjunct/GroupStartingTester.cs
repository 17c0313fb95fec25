using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream.adjunct
{
	using ForEachGroup = net.sf.saxon.expr.instruct.ForEachGroup;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathException = net.sf.saxon.trans.XPathException;
	/// <summary>
	/// This class is used when group-starting-with is used, and determines whether
	/// the current item starts a new group: the first item always does, and any later
	/// item does if it matches the group-starting-with pattern.
	/// </summary>
	public class GroupStartingTester : GroupBoundaryTester
	{

		private int pos = 0;

        // the pattern in the group-starting-with attribute

        private Pattern pattern;


		/// <summary>
		/// Create a Grouping tester for the group-starting-with attribute
		/// </summary>
		/// <param name="expression">the for-each-group expression defining the pattern used to start a group</param>
		public GroupStartingTester(ForEachGroup expression, XPathContext context) : base(expression, context)
		{
			pattern = (Pattern)expression.GroupingKey;
		}

		/// <returns> true if this item starts a new group.</returns>
		public override bool notifyItem()
		{
			// pos counts items seen; the first item always starts a group even when it does not
			// match the pattern, and the pattern is not evaluated for it.
			return pos++ == 0 || pattern.matches(LocalContext.getContextItem(), LocalContext);
		}
	}
}
