namespace com.weldelia.ee.stream.feed
{
	/// <summary>
	/// One step of a streaming pipeline: it receives the items, and the starts and ends of the
	/// selected parent nodes, that the step before it delivers.
	/// </summary>
	public interface Feed
	{
		void open(com.weldelia.ee.stream.watch.Terminator terminator);
		
		net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId);
		
		void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId);
		
		void processItem(net.sf.saxon.om.Item item);
		
		void close();
		
		net.sf.saxon.@event.Receiver getReceiver();
		
		net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration();
	}
}
