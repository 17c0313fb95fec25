using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.stream.adjunct;
/// <summary>
/// This class implements a Feed for handling a TryCatch construct, where the underlying Feed
/// of the try part must be prevented from processing a close() call, so that it is not activated
/// prematurely before flushing out results that could be overridden when a failure occurs
/// in a downstream Feed. The close() call should be propagated by a Feed for the catch argument.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	/// <summary>
	/// Forwards open and every item and node event unchanged; only close() is swallowed so the try
	/// branch cannot finish its output before a failure further down is known.
	/// </summary>
	public class NoCloseFeed:ItemFeed
	{
		/// <summary>Create a NoCloseFeed</summary>
		/// <param name="parentFeed">the destination for writing the results</param>
		/// <param name="context">the XP context</param>
		public NoCloseFeed(Feed parentFeed, XPathContext context):base(parentFeed, context)
		{
		}
		
		/// <summary>Pass the open() call on to the result feed.</summary>
		/// <param name="terminator">identifies the event whose termination determines the end of the processed sequence;
		/// this event is borrowed, and must be returned to the stack when all reading of the sequence has completed.</param>
		/// <exception cref="XPathException">if processing of the underlying stream of node events fails</exception>
		public override void  open(Terminator terminator)
		{
			getResult().open(terminator);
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
		
		/// <summary>
		/// Suppress end-of-stream processing
		/// </summary>
        public override void close()
        {
        }
	}
}
