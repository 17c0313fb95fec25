/*
 * Makes item feeds for StreamingAdjunct. Each call to makeItemFeed returns a new BufferingFeed
 * over the stored expression, the output feed and the context stack. The constructor only stores
 * the adjunct and the expression, so nothing is evaluated until a feed is requested.
 */
namespace com.weldelia.stream.adjunct
{
	using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.@event;
	using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using java.util;

	[EnclosingMethod("com.weldelia.stream.adjunct.StreamingAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [Modifiers(Modifiers.Super)]
    [SourceFile("StreamingAdjunct.java")]
    internal sealed class BufferingFeedMaker : ItemFeedMaker
    {
        private readonly StreamingAdjunct adjunct;
        private readonly Expression expression;

        [LineNumberTable(101)]
        internal BufferingFeedMaker(StreamingAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        [LineNumberTable(103)]
        public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
        {
            // A separate BufferingFeed is created per call, and the watch manager is not used.
            return  new BufferingFeed(expression, output, context);
        }
	}
}
