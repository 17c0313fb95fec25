namespace com.weldelia.ee.stream.adjunct
{
	using IKVM.Attributes;
	using net.sf.saxon;
	using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.pattern;
	using net.sf.saxon.trans;
	using com.weldelia.ee.stream;
	using com.weldelia.ee.stream.feed;
	using com.weldelia.ee.stream.watch;
	using com.weldelia.ee.trans;
	using java.util;
	using System;

	/// <summary>
	/// Streams current-merge-group(). A grounded result is buffered and replayed; anything else
	/// passes straight through.
	/// </summary>
	public class CurrentMergeGroupStreamer : TransmissionAdjunct
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Only a grounded expression gets a buffering feed; otherwise the output feed is
			// returned unwrapped.
			if (Streamability.getPosture(getExpression()) == Posture.GROUNDED)
			{
				return new CurrentMergeGroupStreamer.GroupingFeed(this, @out, context);
			}
			else
			{
				return @out;
			}
		}
		
		/// <summary>
		/// Holds the whole group in memory between open and close, then replays it to the result in
		/// arrival order.
		/// </summary>
		internal class GroupingFeed : ItemFeed
		{
			[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
			private java.util.List group;
			internal CurrentMergeGroupStreamer owner;
			
			public GroupingFeed(CurrentMergeGroupStreamer streamer, Feed feed, XPathContext context) : base(feed, context)
			{
				this.owner = streamer;
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void open(Terminator terminator)
			{
				// Each open starts a fresh list. The result is not opened here, only in close, so
				// it receives the group as one complete sequence.
				this.group = new java.util.ArrayList();
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
				this.group.add(item);
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void close()
			{
				// An empty group still opens and closes the result, which yields an empty
				// sequence.
				this.getResult().open(this.getTerminator());
				for (int i = 0; i < this.group.size(); i++)
				{
					this.getResult().processItem((Item) this.group.get(i));
				}
				this.getResult().close();
			}
		}
		
		public CurrentMergeGroupStreamer()
		{
		}
		
        /// <summary>
        /// Determine how this adjunct will behave with streamed data.
        /// </summary>
        /// <param name="contextInfo">Information about the context item (the item that would be streamed).</param>
        /// <param name="reasons">A list to which reasons why streaming is not possible may be added.</param>
        /// <returns>A {@link PostureAndSweep} representing the streamability of the expression.</returns>
        [Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// Always grounded and motionless whatever the context info; no reasons are ever added.
			return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
		}
		
		/// <summary>
        /// Make a pattern from this instruction.
        /// </summary>
        /// <param name="config">the Configuration</param>
        /// <returns>the anchor pattern</returns>
		public override Pattern toStreamingPattern(Configuration config)
		{
			return AnchorPattern.getInstance();
		}
		
		/// <summary>
        /// Form a Trigger for current-merge-group() based on the anchor pattern.
        /// </summary>
        [Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out, XPathContext context)
		{
			// The trigger fires on the anchor pattern, the same one toStreamingPattern returns. It
			// passes matches to the feed chosen by makeItemFeed.
			return new Trigger(AnchorPattern.getInstance(), makeItemFeed(watchManager, @out, context), context);
		}
	}
}
