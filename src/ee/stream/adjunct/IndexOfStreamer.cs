using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.trans.rules;
using net.sf.saxon.value;
using net.sf.saxon.lib;
namespace com.weldelia.ee.stream.adjunct
{
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Item = net.sf.saxon.om.Item;
	using Sequence = net.sf.saxon.om.Sequence;
	using StringCollator = net.sf.saxon.lib.StringCollator;

	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// Adjunct class used to support the XPath 3.0 function index-of in streaming mode
	/// </summary>
	public class IndexOfStreamer : StreamingAdjunct, FeedMaker
	{
		// At evaluation time, the feed receives the items of the input sequence; for each
		// position where an item equals the search value, we output this position.

		public override FeedMaker getFeedMaker(int arg)
		{
			// Only the first argument, the input sequence, is streamed by this feed; other
			// arguments fall back to the default feed maker.
			return arg != 0 ? getDefaultFeedMaker(arg) : this;
		}

		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) => 
			new IndexOfFeed(getExpression(), @out, context);


		private class IndexOfFeed : ItemFeed
		{

			/// <summary>
			/// Create a feed for the index-of function
			/// </summary>
			/// <param name="select">the index-of function call</param>
			/// <param name="out"> the output feed </param>
			/// <param name="context"> the run-time context at the point where streaming starts </param>
			public IndexOfFeed(Expression select, Feed @out, XPathContext context) : base(select, @out, context)
			{
			}

			internal AtomicValue search;
			internal AtomicComparer comparer;
			internal int count;

			public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
			{
				base.open(terminator);
				SystemFunctionCall expression = (SystemFunctionCall)getExpression();
				SystemFunction fn = expression.getTargetFunction();
				// A plain index-of call supplies its own comparer; otherwise the final argument is
				// taken as a collation URI and evaluated once, when the feed opens.
				if (fn is IndexOf indexOf)
				{
					comparer = indexOf.getAtomicComparer(getContext());
				}
				else
				{
					Expression collationExp = expression.getArg(expression.getArity() - 1);
					string uri = collationExp.evaluateAsString(getContext()).ToString();
					StringCollator collator = getContext().getConfiguration().getCollation(uri);
					if (collator == null)
					{
						// An unknown collation is reported as a dynamic error with code FOCH0002.
						dynamicError(new XPathException("Unknown collation " + uri, "FOCH0002"));
					}
					comparer = new GenericAtomicComparer(collator, getContext());
				}
				Expression searchExp = expression.getArg(1);
				// The search value is computed once per open and used for every item.
				search = (AtomicValue)searchExp.evaluateItem(getContext());
				count = 0;
			}

			public override void processItem(Item item) 
			{
				if (!hasFailed())
				{
					// Positions are 1-based and count every item, matched or not; for input
					// ("a","b","a") with search "a", the output is 1 then 3.
					count++;
					if (comparer.comparesEqual((AtomicValue)item, search))
					{
						getResult().processItem(new Int64Value(count));
					}
				}
			}
		}
	}
}
