/*
 * Passes on only the items and parent nodes that a Filter accepts, and can stop the whole stream
 * early. Each item and each started parent node gets the next 1-based position and is shown to the
 * filter. MATCHES forwards it to the next feed and SKIP drops it. DONE, when a terminator is set,
 * closes the next feed and calls terminate. A stack remembers which started parents were
 * forwarded, so only their ends are forwarded too. Items written through getReceiver reach
 * processItem via FilteringReceiver and are filtered the same way.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.stream.feed
{
	public class FilteringFeed : global::com.weldelia.ee.stream.feed.ItemFeed
	{
		public interface Filter
		{
			const int SKIP = 0;
			
			const int MATCHES = 1;
			
			const int DONE = 2;
			
			/// <summary>
			/// Repeats the three result codes as constants of a nested class.
			/// </summary>
			public static class __Fields
			{
				public const int SKIP = 0;
				public const int MATCHES = 1;
				public const int DONE = 2;
			}
			
			int matches(global::net.sf.saxon.om.Item i1, int i2);
		}
		
		public class OpaqueFilter : global::java.lang.Object, global::com.weldelia.ee.stream.feed.FilteringFeed.Filter
		{
			public OpaqueFilter()
                : base()
			{
			}
			
			public virtual int matches(global::net.sf.saxon.om.Item item, int position)
			{
				// Returns DONE on every call, so the first item or node seen stops the stream when
				// a terminator is set.
				return global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.DONE;
			}
		}
		
		public class TransparentFilter : global::java.lang.Object, global::com.weldelia.ee.stream.feed.FilteringFeed.Filter
		{
			public TransparentFilter()
                : base()
			{
			}
			
			public virtual int matches(global::net.sf.saxon.om.Item item, int position)
			{
				return global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.MATCHES;
			}
		}
		
		/// <summary>
		/// Only append with location and properties is redirected into the filter; other events go
		/// straight to the next feed's receiver.
		/// </summary>
		internal class FilteringReceiver : global::net.sf.saxon.@event.ProxyReceiver
		{
			internal global::com.weldelia.ee.stream.feed.FilteringFeed feed;
			
			internal FilteringReceiver(global::com.weldelia.ee.stream.feed.FilteringFeed feed, global::net.sf.saxon.@event.Receiver underlyingReceiver)
                : base(underlyingReceiver)
			{
				this.feed = feed;
			}
			
			public override void append(global::net.sf.saxon.om.Item item, global::net.sf.saxon.expr.parser.Location locationId, int properties)
			{
				feed.processItem(item);
			}
		}
		
		private global::com.weldelia.ee.stream.feed.FilteringFeed.Filter filter;
		
		/// <summary>
		/// Shared count of items and parent nodes seen since open, incremented before each filter
		/// call so the first is 1. With a filter matching only position 2, the first item is
		/// dropped and the second forwarded.
		/// </summary>
		private int position;
		
		private global::java.util.Stack matchStack;
		
		/// <summary>
		/// Set once DONE has closed the next feed; afterwards start, end, item and close calls are
		/// ignored, so the next feed is not closed twice.
		/// </summary>
		private bool terminated;
		
		public FilteringFeed(global::com.weldelia.ee.stream.feed.Feed nextFeed, global::net.sf.saxon.expr.XPathContext context, global::com.weldelia.ee.stream.feed.FilteringFeed.Filter filter)
            : base(nextFeed, context)
		{
			matchStack = new global::java.util.Stack();
			this.filter = filter;
		}
		
		public override global::net.sf.saxon.@event.SequenceReceiver getReceiver()
		{
			global::net.sf.saxon.@event.Receiver next = getResult().getReceiver();
			return new global::com.weldelia.ee.stream.feed.FilteringFeed.FilteringReceiver(this, next);
		}
		
		public override void open(global::com.weldelia.ee.stream.watch.Terminator terminator)
		{
			getResult().open(terminator);
			position = 0;
			terminated = false;
		}
		
		public override global::net.sf.saxon.@event.Receiver startSelectedParentNode(global::com.weldelia.ee.stream.om.FleetingParentNode node, global::net.sf.saxon.expr.parser.Location locationId)
		{
			if (!terminated)
			{
				int match = filter.matches(node, ++position);
				matchStack.push(global::java.lang.Boolean.valueOf(match == global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.MATCHES));
				if (match == global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.MATCHES)
				{
					return getResult().startSelectedParentNode(node, locationId);
				}
				// Without a terminator, DONE acts like SKIP: nothing is forwarded and the stream
				// goes on.
				if (match == global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.DONE && getTerminator() != null)
				{
					getResult().close();
					terminated = true;
					getTerminator().terminate();
				}
			}
			return null;
		}
		
		public override void endSelectedParentNode(global::net.sf.saxon.expr.parser.Location locationId)
		{
			// Once terminated, the && stops before pop, so the stack is left as it is.
			if (!terminated && ((global::java.lang.Boolean)matchStack.pop()).booleanValue())
			{
				getResult().endSelectedParentNode(locationId);
			}
		}
		
		public override void processItem(global::net.sf.saxon.om.Item item)
		{
			if (!terminated && !hasFailed())
			{
				try
				{
					int match = filter.matches(item, ++position);
					if (match == global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.MATCHES)
					{
						getResult().processItem(item);
					}
					else if (match == global::com.weldelia.ee.stream.feed.FilteringFeed.Filter.DONE && getTerminator() != null)
					{
						getResult().close();
						terminated = true;
						getTerminator().terminate();
					}
				}
				catch (global::net.sf.saxon.trans.XPathException e)
				{
					dynamicError(e);
				}
			}
		}
		
		public override void close()
		{
			if (!terminated && !hasFailed())
			{
				getResult().close();
			}
		}
	}
}
