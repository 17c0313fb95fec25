/*
 * Produces the streaming feed for a cardinality check. Each time makeItemFeed is called it returns
 * a new CardinalityCheckingFeed over the stored expression, the output feed and the context stack.
 * The watch manager is not used.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.watch;
    using System;
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using java.util;

	using com.weldelia.stream.feed;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.CardinalityCheckerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("CardinalityCheckerAdjunct.java")]
	internal sealed class CardinalityCheckingFeedMaker : ItemFeedMaker
	{
		private readonly CardinalityCheckerAdjunct adjunct;
		private readonly Expression expression;

		[LineNumberTable(18)]
		public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
		{
			// Feeds are never shared between calls, so each check runs in its own feed.
			return new CardinalityCheckingFeed(expression, output, context);
		}

		[LineNumberTable(16)]
		internal CardinalityCheckingFeedMaker(CardinalityCheckerAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
