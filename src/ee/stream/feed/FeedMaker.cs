namespace com.weldelia.ee.stream.feed
{
	/// <summary>
	/// Makes the feed that evaluates an expression in streaming mode, writing to the given feed.
	/// </summary>
	public interface FeedMaker
	{
		com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context);
	}
}
