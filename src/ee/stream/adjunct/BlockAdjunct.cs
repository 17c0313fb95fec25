using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct {
	public class BlockAdjunct : TransmissionAdjunct, FeedMaker
	{
		
		
		/// <summary>
		/// Index of the one operand that consumes the streamed input, or -1 until findConsumingArg
		/// has run; the value found last time is passed back in.
		/// </summary>
		private int consumingArg = - 1;
		
		/// <summary>Get a WatchMaker capable of making a watch that represents this streamable expression as it consumes streamed items.</summary>
		/// <returns>a WatchMaker capable of making a watch
		/// </returns>
		/// <throws>  XPathException if failure occurs making a watch maker</throws>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// The consuming operand must be known before the base watch maker is built, since it
			// decides where streamed items enter the block.
			consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), consumingArg);
			return base.getWatchMaker(forGrouping);
		}
		
		/// <summary>Make a Feed that represents this streamed expression </summary>
		/// <param name="watchManager"> access to watches</param>
		/// <param name="out">      The output feed of items</param>
		/// <param name="context">  The XPathContext that does not include any context item to be set during processing
		/// </param>
		/// <returns> an item feed
		/// </returns>
		/// <throws>  XPathException if failure occurs making feed</throws>
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Recomputed here as well, so a feed can be made even when getWatchMaker was never
			// called first.
			consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), consumingArg);
			return new BlockFeed((Block) getExpression(), consumingArg, @out, context);
		}
		
		/// <summary> Streaming feed for a BlockAdjunct. The children before the consuming child are
		/// evaluated when the feed is opened, the children after it when the feed is closed, and
		/// the results are passed to the result feed.
		/// </summary>
		internal class BlockFeed:ItemFeed
		{
			internal int consumingArg;
			
			public BlockFeed(Block instr, int consumingArg, Feed result, XPathContext context):base(instr, result, context)
			{
				this.consumingArg = consumingArg;
			}
			
			/// <throws>  XPathException </throws>
			public override void  open(Terminator terminator)
			{
				base.open(terminator);
				Block block = (Block) getExpression();
				Feed @out = getResult();
				// Operands before the consuming one are evaluated in full at open, so their items
				// reach the output ahead of any streamed item; with -1 this loop does nothing.
				for (int i = 0; i<consumingArg; i++)
				{
					Expression ei = block.getOperanda()[i].getChildExpression();
					ItemFeed.processItems(ei.iterate(getContext()), @out);
				}
			}
			
			/// <throws>  XPathException </throws>
			public override void  close()
			{
				Block block = (Block) getExpression();
				Feed @out = getResult();
				// Operands after the consuming one run only at close, keeping document order; with
				// -1 every operand runs here instead.
				for (int i = consumingArg + 1; i<block.getOperanda().Length; i++)
				{
					Expression ei = block.getOperanda()[i].getChildExpression();
					ItemFeed.processItems(ei.iterate(getContext()), @out);
				}
				// The result feed is closed only after the trailing operands have written to it.
				@out.close();
			}
			
			/// <throws>  XPathException </throws>
			public override void  processItem(Item item)
			{
				// Streamed items from the consuming operand pass straight through, in between the
				// leading and trailing results.
				getResult().processItem(item);
			}
			
			/// <throws>  XPathException </throws>
			public override Receiver startSelectedParentNode(FleetingParentNode parent, Location locationId)
			{
				return getResult().startSelectedParentNode(parent, locationId);
			}
			
			/// <throws>  XPathException </throws>
			public override void  endSelectedParentNode(Location locationId)
			{
				getResult().endSelectedParentNode(locationId);
			}
		}
	}
}
