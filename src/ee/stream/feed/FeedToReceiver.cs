/*
 * Passes a stream straight into the next feed's receiver while keeping that receiver's open and
 * close under this feed's control. open opens the next feed first, then captures its receiver and
 * wraps it in NoOpenCloseReceiver, which drops open and close calls. getReceiver and
 * startSelectedParentNode hand out that wrapper, and close closes the next feed.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.stream.feed
{
	public class FeedToReceiver : global::com.weldelia.ee.stream.feed.ItemFeed
	{
		private global::net.sf.saxon.@event.Receiver receiver;
		
		private global::com.weldelia.ee.stream.feed.FeedToReceiver.NoOpenCloseReceiver innerReceiver;
		
		/// <summary>
		/// Ignores open and close, so code holding the wrapper cannot open or close the underlying
		/// receiver.
		/// </summary>
		internal class NoOpenCloseReceiver : global::net.sf.saxon.@event.ProxyReceiver
		{
			public NoOpenCloseReceiver(global::net.sf.saxon.@event.Receiver underlyingReceiver)
                : base(underlyingReceiver)
			{
			}
			
			public override void open()
			{
			}
			
			public override void close()
			{
			}
		}
		
		public FeedToReceiver(global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context)
            : base(@out, context)
		{
		}
		
		public override global::net.sf.saxon.@event.SequenceReceiver getReceiver()
		{
			// Null until open has run.
			return innerReceiver;
		}
		
		public override global::net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return getResult().getPipelineConfiguration();
		}
		
		public virtual void setReceiver(global::net.sf.saxon.@event.SequenceReceiver @out)
		{
			// Affects only processItem; innerReceiver still wraps the receiver captured in open.
			receiver = @out;
		}
		
		public override void open(global::com.weldelia.ee.stream.watch.Terminator terminator)
		{
			getResult().open(terminator);
			receiver = getResult().getReceiver();
			innerReceiver = new global::com.weldelia.ee.stream.feed.FeedToReceiver.NoOpenCloseReceiver(receiver);
		}
		
		public override global::net.sf.saxon.@event.Receiver startSelectedParentNode(global::com.weldelia.ee.stream.om.FleetingParentNode node, global::net.sf.saxon.expr.parser.Location locationId)
		{
			return innerReceiver;
		}
		
		/// <summary>
		/// No end event is forwarded; content written through the returned wrapper already reached
		/// the receiver.
		/// </summary>
		public override void endSelectedParentNode(global::net.sf.saxon.expr.parser.Location locationId)
		{
		}
		
		public override void processItem(global::net.sf.saxon.om.Item item)
		{
			receiver.append(item);
		}
		
		public override void close()
		{
			getResult().close();
		}
	}
}
