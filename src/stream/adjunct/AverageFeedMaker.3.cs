/*
 * Produces the streaming feed for an averaging expression. On each call to makeItemFeed it returns
 * a new AvgFeed built from the stored expression, the output feed and the context stack.
 */
namespace com.weldelia.stream.adjunct
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.tree.iter;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using java.util;

	using System;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.AverageAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("AverageAdjunct.java")]
	internal sealed class AverageFeedMaker : ItemFeedMaker
	{
		private readonly AverageAdjunct adjunct;
		private readonly Expression expression;

		[LineNumberTable(20)]
		public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
		{
			// The watch manager argument is not forwarded, so no watch is registered here.
			return new AvgFeed(expression, output, context);
		}

		[LineNumberTable(18)]
		internal AverageFeedMaker(AverageAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
