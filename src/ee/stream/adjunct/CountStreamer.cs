/*
 * Counts the items of a stream: CountFeed adds one per processItem call and, on close, sends the
 * total as a single integer item to the result feed before resetting it.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using IKVM.Attributes;
	using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using net.sf.saxon.value;
	using com.weldelia.ee.stream.feed;
	using com.weldelia.ee.stream.watch;

	public class CountStreamer : InspectionAdjunct, FeedMaker
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new CountStreamer.CountFeed(this, getExpression(), @out, context);
		}
		
		internal class CountFeed : ItemFeed
		{
			internal long count;
			internal CountStreamer streamer;
			
			internal CountFeed(CountStreamer countStreamer, Expression expression, Feed feed, XPathContext context) : base(expression, feed, context)
			{
				this.streamer = countStreamer;
				this.count = 0L;
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void open(Terminator terminator)
			{
				base.open(terminator);
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
				// Items are neither inspected nor forwarded; only their number matters.
				this.count += 1L;
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void close()
			{
				// An empty stream still emits 0; for example three items followed by close emit 3,
				// and the reset makes any later run start again from 0.
				this.getResult().processItem(Int64Value.makeIntegerValue(this.count));
				this.count = 0L;
				base.close();
			}
		}
		
		public CountStreamer()
		{
		}
	}
}
