namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// The action of the trigger that StreamingCopy sets on the document node when it feeds the
	/// conduit of a pull-side consumer: once parsing reaches the document node, a consumer that has
	/// already closed the conduit ends the parse.
	/// </summary>
	public class DocumentStartAction : com.weldelia.ee.stream.feed.DecomposingFeed
	{
		private net.sf.saxon.expr.Expression expression;

		private com.weldelia.ee.stream.Conduit conduit;

		public DocumentStartAction(net.sf.saxon.expr.Expression expression, net.sf.saxon.@event.Receiver receiver, com.weldelia.ee.stream.Conduit conduit) : base(receiver)
		{
			this.expression = expression;
			this.conduit = conduit;
		}

		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			if (conduit.isClosed())
			{
				throw new net.sf.saxon.trans.QuitParsingException(false);
			}
			return base.startSelectedParentNode(node, locationId);
		}
	}
}
