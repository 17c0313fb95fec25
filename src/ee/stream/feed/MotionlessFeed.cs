using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.om;
/// <summary>
/// A "motionless" feed evaluates its expression when an event arrives, such that
/// no further input events are required before producing the output corresponding
/// to that event.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	public class MotionlessFeed:ItemFeed
	{
		private Expression expression;
		private bool selected;
		
		private void  InitBlock()
		{
			selected = false;
		}
        /// <summary>Create a MotionlessFeed</summary>
        /// <param name="expression">the expression controlling the filtering</param>
        /// <param name="result">the destination for delivering the results of the evaluation</param>
        /// <param name="context">the XPath context</param>
        public MotionlessFeed(Expression expression, Feed result, XPathContext context)
            : base(expression, result, context)
        {
            InitBlock();
            this.expression = expression;
        }
		
		/// <summary>Process a fleeting parent node (or any node when the system is only streaming above the node level)</summary>
		/// <param name="locationId">identifies the location in the source file</param>
		/// <returns>null if no fleeting parent node was selected; otherwise the receiver supplied by the next feed</returns>
		/// <param name="node">the fleeting parent node</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			// The expression is evaluated in the feed's context, not against the node argument;
			// any items before the first fleeting parent node go downstream as ordinary items.
			SequenceIterator iterator = expression.iterate(getContext());
			Item item;
            while ((item = iterator.next()) != null)
			{
				// At most one fleeting parent node is started per call; any items after it in the
				// iteration are never read.
				if (item is FleetingParentNode)
				{
					// this is the item we are looking for
					selected = true;
					return getResult().startSelectedParentNode((FleetingParentNode) item, locationId);
				}
				getResult().processItem(item);
			}
			return null;
		}

        /// <summary>Process a single item as it streams through this feed</summary>
        /// <param name="item">the item to be processed</param>
        /// <exception cref="XPathException">if there is a dynamic error</exception>
        public override void  processItem(Item item)
        {
            // The incoming item itself is not forwarded; the output is whatever the expression
            // yields in the feed's context.
            SequenceIterator iterator = expression.iterate(this.getContext());
            processItems(iterator, getResult());
        }
		
		/// <summary>Handle the end of a selected parent node.</summary>
		/// <param name="locationId">identifies the location in the source file</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public override void  endSelectedParentNode(Location locationId)
		{
			if (selected)
			{
				getResult().endSelectedParentNode(locationId);
				// Reset so the next node without a selected result does not forward an end.
				selected = false;
			}
			// else no output
		}
	}
}
