/*
 * Makes the streaming feed for an iteration expression. makeItemFeed ignores the watch manager and
 * returns a new IterateFeed built from the expression in cee, the incoming feed and the context
 * stack. Each call gives a fresh feed, but every feed from one maker serves the same expression.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("IterateAdjunct.java")]
	internal sealed partial class IterateFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(90)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// The context stack is passed on as it is, without a peek or pop, so the feed sees the
			// same stack the caller holds.
			return new com.weldelia.stream.feed.IterateFeed(cee, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(88)]
		internal IterateFeedMaker(IterateAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cef keeps the enclosing adjunct; makeItemFeed uses only cee.
			cef = enclosing;
			cee = expression;
		}
	}
}
