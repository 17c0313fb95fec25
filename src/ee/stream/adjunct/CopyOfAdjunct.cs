/*
 * Builds the feed for a CopyOf instruction: both makeItemFeed and makeComposingAction return a
 * CopyOfFeed whose namespace, accumulator and validation settings are read from the instruction,
 * so either path yields the same configuration.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using IKVM.Attributes;
	using net.sf.saxon.expr;
	using net.sf.saxon.expr.instruct;
	using com.weldelia.ee.stream.feed;
	using com.weldelia.ee.stream.watch;

	/// <seealso cref="net.sf.saxon.expr.instruct.CopyOf">CopyOf</seealso>
	public class CopyOfAdjunct : ComposingAdjunct, FeedMaker
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return makeComposingAction(watchManager, @out, context);
		}
		
		public override Feed makeComposingAction(WatchManager watchManager, Feed @out, XPathContext context)
		{
			CopyOfFeed copyOfFeed = new CopyOfFeed(watchManager, @out, context);
			CopyOf copyOf = (CopyOf) getExpression();
			copyOfFeed.setCopyNamespaces(copyOf.isCopyNamespaces());
			copyOfFeed.setCopyAccumulators(copyOf.isCopyAccumulators());
			// The validation action and target schema type are handed over together.
			copyOfFeed.setValidationOptions(copyOf.getValidationAction(), copyOf.getSchemaType());
			return copyOfFeed;
		}
		
		public CopyOfAdjunct()
		{
		}
	}
}
