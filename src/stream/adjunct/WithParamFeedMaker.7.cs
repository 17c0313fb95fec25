/*
 * Makes the streaming feed for a with-param expression. makeItemFeed ignores the watch manager and
 * wraps the incoming feed in a new WithParamFeed for the expression in cfp, handing the context
 * stack over unchanged. The constructor fixes that expression, so every feed from one maker works
 * on the same parameter expression.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("WithParamAdjunct.java")]
	internal sealed partial class WithParamFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(20)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// Each call builds a separate WithParamFeed; the stack is shared with the caller, not
			// copied here.
			return new com.weldelia.stream.feed.WithParamFeed(cfp, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(18)]
		internal WithParamFeedMaker(WithParamAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cfq keeps the enclosing adjunct; makeItemFeed reads only cfp.
			cfq = enclosing;
			cfp = expression;
		}
	}
}
