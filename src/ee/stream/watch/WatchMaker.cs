namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// Makes the watch that selects the streamed nodes of an expression and hands them to the
	/// given feed.
	/// </summary>
	public interface WatchMaker
	{
		com.weldelia.ee.stream.watch.Trigger makeWatch(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed parentFeed, net.sf.saxon.expr.XPathContext context);
	}
}
