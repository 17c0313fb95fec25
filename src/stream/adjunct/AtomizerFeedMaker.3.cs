/*
 * Supplies the streaming feed for an atomizing expression. makeItemFeed returns a new AtomizerFeed
 * over the stored expression, writing to the given output feed with the given context stack. The
 * watch manager argument is not passed on.
 */
namespace com.weldelia.stream.adjunct
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.tree.iter;
	using net.sf.saxon.value;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using java.util;

	using System;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.AtomizerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [SourceFile("AtomizerAdjunct.java")]
    [Modifiers(Modifiers.Super)]
    internal sealed class AtomizerFeedMaker : ItemFeedMaker
    {
        private readonly AtomizerAdjunct adjunct;
        private readonly Expression expression;

        [LineNumberTable(43)]
        public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
        {
            // Nothing is cached between calls, so each caller gets its own independent
            // AtomizerFeed.
            return new AtomizerFeed(expression, output, context);
        }

        [LineNumberTable(41)]
        internal AtomizerFeedMaker(AtomizerAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
