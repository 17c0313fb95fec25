/*
 * Lets a simple node constructor act as its own feed maker in mode 0, where each item feed wraps
 * the downstream feed in a SimpleNodeConstructorFeed built for this expression. Other modes use
 * the default feed maker.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using global::System.Runtime.CompilerServices;
	using global::IKVM.Attributes;
	using global::net.sf.saxon.expr;
	using global::com.weldelia.ee.stream.feed;
	using global::com.weldelia.ee.stream.watch;
	using global::net.sf.saxon.trans;

	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class SimpleNodeConstructorAdjunct : StreamingAdjunct, FeedMaker
	{
		[HideFromJava]
		static SimpleNodeConstructorAdjunct() => StreamingAdjunct.__clinit();

		[LineNumberTable(13)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SimpleNodeConstructorAdjunct()
		{
		}

		[LineNumberTable(16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override FeedMaker getFeedMaker(int mode)
		{
			// Returning this means mode 0 routes feed creation to makeItemFeed below.
			return (mode != 0) ? getDefaultFeedMaker(mode) : this;
		}

		[LineNumberTable(20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// The watch manager is not used; the new feed receives the expression, the downstream
			// feed and the dynamic context.
			return new SimpleNodeConstructorFeed(getExpression(), @out, context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(47)]
		public static void __clinit()
		{
		}
	}
}
