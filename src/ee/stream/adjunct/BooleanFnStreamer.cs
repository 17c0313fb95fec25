using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream.adjunct {
	public class BooleanFnStreamer:InspectionAdjunct, FeedMaker
	{
		
		/// <summary>Make a Feed that represents this streamed expression </summary>
		/// <param name="watchManager"> access to watches</param>
		/// <param name="out">      The output feed of items</param>
		/// <param name="context">  The XPathContext that does not include any context item to be set during processing
		/// </param>
		/// <returns> an item feed
		/// </returns>
		/// <throws>  XPathException if failure occurs making feed</throws>
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new BooleanFnFeed(getExpression(), @out, context);
		}
		
		
		public class BooleanFnFeed:ItemFeed
		{
			internal int count;
			internal bool foundAtomic;
			internal bool result;
			
			public BooleanFnFeed(Expression exp, Feed result, XPathContext context):base(exp, result, context)
			{
			}
			
			
			/// <throws>  XPathException </throws>
			public override void  open(Terminator terminator)
			{
				base.open(terminator);
				count = 0;
				result = false;
			}
			
			
			/// <throws>  XPathException </throws>
			public override void  processItem(Item item)
			{
				if (!hasFailed())
				{
					// Only the first item decides the boolean value; later items are checked
					// solely for the atomic-first error.
					if (++count == 1)
					{
						// first item
						
						try
						{
							result = ExpressionTool.effectiveBooleanValue(item);
						}
						catch (XPathException err)
						{
							dynamicError(err);
							return;
						}
						
						// Two or more items are allowed when the first is a node, but are an error
						// when the first is atomic.
						foundAtomic = item is AtomicValue;
					}
					else if (foundAtomic)
					{
						try
						{
							// ebvError always throws; catching it turns the failure into a dynamic
							// error on this feed.
							ExpressionTool.ebvError("a sequence of two or more items starting with an atomic value", getExpression());
						}
						catch (XPathException err)
						{
							dynamicError(err);
						}
					}
				}
			}
			
			
			/// <throws>  XPathException </throws>
			public override void  close()
			{
				// After a failure no boolean is emitted and the feed is not closed normally; an
				// empty input yields false.
				if (!hasFailed())
				{
					getResult().processItem(BooleanValue.get(result));
					base.close();
				}
			}
		}
	}
}
