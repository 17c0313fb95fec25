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
	/// This class is used when group-ending-with is used, and determines whether the
	/// current group has ended, that is, whether the previous item matched the pattern
	/// after which the group is to end.
	/// </summary>
	public class GroupEndingTester : GroupBoundaryTester
	{

		// the pattern in the group-ending-with attribute
		private Pattern pattern;
		// true if we have processed an item and it matched the group-ending pattern
		private bool foundEndingItem;

		/// <summary>
		/// Create a Grouping tester for a group-ending-with attribute
		/// </summary>
		/// <param name="expression">the for-each-group expression defining the pattern used to end a group</param>
		public GroupEndingTester(ForEachGroup expression, XPathContext context) : base(expression, context)
		{
			// Starting as true makes the first item report a boundary, so a group is opened for
			// it.
			foundEndingItem = true;
			pattern = (Pattern)expression.GroupingKey;
		}


		/// <summary>
		/// Returns true if the previous item was at the end of a group
		/// </summary>
		public override bool notifyItem()
		{
			// The boundary falls after an item that matches, so the result is about the previous
			// item and the current match is kept for the next call.
			bool previous = foundEndingItem;
			foundEndingItem = pattern.matches(LocalContext.getContextItem(), LocalContext);
			return previous;
		}
	}

}
