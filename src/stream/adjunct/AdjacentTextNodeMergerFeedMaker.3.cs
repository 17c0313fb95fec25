/*
 * Builds the streaming item feed for an expression that merges adjacent text nodes. Each call to
 * makeItemFeed creates a new AdjacentTextNodeMergerFeed bound to the stored expression, the
 * downstream output feed and the context stack. The watch manager argument is not used.
 */
namespace com.weldelia.stream.adjunct
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.tree.iter;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using System;
	using java.util;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.AdjacentTextNodeMergerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("AdjacentTextNodeMergerAdjunct.java")]
	internal sealed class AdjacentTextNodeMergerFeedMaker : ItemFeedMaker
	{
		private readonly AdjacentTextNodeMergerAdjunct adjunct;
		private readonly Expression expression;

		[LineNumberTable(51)]
		public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
		{
			// Each call yields a separate feed, so one maker can serve several evaluations of the
			// same expression.
			return new AdjacentTextNodeMergerFeed(expression, output, context);
		}

		[LineNumberTable(49)]
		internal AdjacentTextNodeMergerFeedMaker(AdjacentTextNodeMergerAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
