namespace com.weldelia.ee.stream.adjunct {
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using ElementCreatorFeed = com.weldelia.ee.stream.feed.ElementCreatorFeed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using Streamability = com.weldelia.ee.stream.Streamability;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ElementCreator = net.sf.saxon.expr.instruct.ElementCreator;
	using XPathException = net.sf.saxon.trans.XPathException;

    using Implements = IKVM.Attributes.ImplementsAttribute;
	using LineNumberTable = IKVM.Attributes.LineNumberTableAttribute;

	/// <summary>
	/// This is the adjunct for an Element instruction whose content is a subtree of the input document.
	/// In the case of a transforming expression, the construction of the wrapper element will not normally
	/// be deferred; in the case of a copy-of() operation, the construction of the wrapper element may be
	/// deferred if the consumer (e.g. serializer) is capable of subtree correction or supports the interleaving
	/// of construction and consumption.
	/// </summary>
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class ElementCreatorAdjunct : ParentConstructorAdjunct, FeedMaker {

		// This adjunct supplies the feed only when the consuming operand is the element's content
		// expression, compared by reference. Any other operand uses the default feed maker.
		public override FeedMaker getFeedMaker(int arg) 
		{
			ElementCreator creator = (ElementCreator) getExpression();
			return Streamability.getConsumingOperand(creator).getChildExpression() == creator.getContentExpression() ? this : getDefaultFeedMaker(arg);
		}

		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) 
		{
			// The element creator expression is handed to the feed, which builds the element
			// around the content items written to out.
			return new ElementCreatorFeed(getExpression(), @out, context);
		}
				
	}
}
