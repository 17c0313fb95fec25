using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
/// <summary>
/// This class implements a Feed that passes along all events except the open() and close() events.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	/// <summary>
	/// Passes items and node events straight through while leaving both open and close of the
	/// result to another feed.
	/// </summary>
	public class NoOpenOrCloseFeed:ItemFeed
	{
		/// <summary>Create a NoOpenOrCloseFeed</summary>
		/// <param name="parentFeed">the destination for writing the results</param>
		/// <param name="context">the XP context</param>
		public NoOpenOrCloseFeed(Feed parentFeed, XPathContext context):base(parentFeed, context)
		{
		}
		
		/// <summary>Suppress the open() call.</summary>
		/// <param name="terminator">identifies the event whose termination determines the end of the processed sequence</param>
		public override void  open(Terminator terminator)
		{
		}
		
		/// <summary>Process a fleeting parent node (result of an inward projection) by
		/// delivering the node to the Feed result for further processing</summary>
		/// <returns>the receiver supplied by the result feed</returns>
		/// <param name="node">the fleeting parent node</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
        public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
        {
            return getResult().startSelectedParentNode(node, locationId);
        }

        /// <summary>Process a single item as it streams through this feed</summary>
        /// <param name="item">the item to be processed</param>
        /// <exception cref="XPathException">if there is a dynamic error</exception>
        public override void processItem(Item item)
        {
            getResult().processItem(item);
        }
		
		/// <summary>Handle the end of a selected parent node.</summary>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public override void  endSelectedParentNode(Location locationId)
		{
			getResult().endSelectedParentNode(locationId);
		}
		
		/// <summary>Suppress the close() call.</summary>
		public override void  close()
		{
		}
	}
}
