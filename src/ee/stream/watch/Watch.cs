namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// A watch is told by the WatchManager of each streamed node it selects, and passes the
	/// selected nodes and items on to whatever acts on them.
	/// </summary>
	public interface Watch
	{
		bool matchesNode(com.weldelia.ee.stream.om.FleetingNode node, net.sf.saxon.expr.XPathContext context);
		
		bool matchesNodesOfKind(net.sf.saxon.type.UType kind);
		
		void setAnchorNode(com.weldelia.ee.stream.om.FleetingParentNode node);
		
		com.weldelia.ee.stream.om.FleetingParentNode getAnchorNode();
		
		net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location location);
		
		void endSelectedParentNode(net.sf.saxon.expr.parser.Location location);
		
		void open(com.weldelia.ee.stream.watch.Terminator terminator);
		
		void processItem(net.sf.saxon.om.Item item);
		
		void close();
		
		void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe);
		
		net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration();
		
		void setNamespaceResolver(net.sf.saxon.om.NamespaceResolver resolver);
		
		net.sf.saxon.om.NamespaceResolver getNamespaceResolver();
	}
}
