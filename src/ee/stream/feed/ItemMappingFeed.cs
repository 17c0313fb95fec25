using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.om;
using System.Collections.Generic;
/// <summary>
/// A feed that applies an item mapping function to each item passing through it.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	public class ItemMappingFeed:ItemFeed
	{
		private ItemMappingFunction function;
		private Stack<bool> forwardedStarts = new Stack<bool>();

		/// <summary>Create an ItemMappingFeed</summary>
		/// <param name="expr">the underlying expression</param>
		/// <param name="result">the destination for writing the results </param>
		/// <param name="context">the XP environment</param>
		/// <param name="function">the function applied to each item</param>
		public ItemMappingFeed(Expression expr, Feed result, XPathContext context, ItemMappingFunction function):base(expr, result, context)
		{
			this.function = function;
		}
		/// <summary>Process a fleeting parent node.</summary>
		/// <returns>the receiver supplied by the next feed for the mapped node, or null</returns>
		/// <param name="node">the fleeting parent node</param>
		/// <param name="locationId">identifies the location in the source file</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			// After a failure, no mapping is done and null is returned so no content is routed
			// downstream.
			if (!hasFailed())
			{
				Item result = null;
				try
				{
					result = function.mapItem(node);
				}
				catch (XPathException err)
				{
					// If dynamicError returns, an enclosing try-catch took the error; result stays
					// null and nothing is forwarded.
					dynamicError(err);
				}
				// A null mapping result drops the node, so nothing downstream sees its start.
				if (result != null)
				{
					if (result is FleetingParentNode)
					{
						Receiver receiver = getResult().startSelectedParentNode((FleetingParentNode) result, locationId);
						forwardedStarts.Push(true);
						return receiver;
					}
					else
					{
						// A node start must map to a node that can be started downstream; any
						// other item kind breaks the start/end pairing.
						throw new java.lang.AssertionError("Item mapping feed must map events to events");
					}
				}
			}
			forwardedStarts.Push(false);
			return null;
		}
		
		/// <summary>Handle the end of a selected parent node.</summary>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public override void  endSelectedParentNode(Location locationId)
		{
			// This forwards an end only while not failed and only when the matching start
			// was forwarded downstream.
			bool started = forwardedStarts.Count > 0 && forwardedStarts.Pop();
			if (started && !hasFailed())
			{
				getResult().endSelectedParentNode(locationId);
			}
		}
		
		/// <summary>Process a single item as it streams through this feed</summary>
		/// <param name="item">the item to be processed</param>
		/// <exception cref="XPathException">if there is a dynamic error</exception>
        public override void  processItem(Item item)
		{
			if (!hasFailed())
			{
				Item result = null;
				try
				{
					result = function.mapItem(item);
				}
				catch (XPathException err)
				{
					dynamicError(err);
				}
				if (result != null)
				{
					getResult().processItem(result);
				}
			}
		}
		/// <summary>Close the feed, unless it has failed</summary>
		/// <exception cref="XPathException">if there is a dynamic error</exception>
		public override void  close()
		{
			if (!hasFailed())
			{
				// The failure check here repeats the one in the base close(), so behaviour is the
				// same either way.
				base.close();
			}
		}
	}
}
