/*
 * Makes the streaming feed for a minimum-or-maximum expression. makeItemFeed ignores the watch
 * manager and wraps the incoming feed in a new MinimaxFeed tied to the expression stored in ceu,
 * handing over the context stack unchanged. A maker is bound to one expression for life, and each
 * call yields a separate feed.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("MinimaxAdjunct.java")]
	internal sealed partial class MinimaxFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(19)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// A new MinimaxFeed is created on every call, so no feed is shared between callers.
			return new com.weldelia.stream.feed.MinimaxFeed(ceu, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(17)]
		internal MinimaxFeedMaker(MinimaxAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cev keeps the enclosing adjunct; only ceu is read when feeds are made.
			cev = enclosing;
			ceu = expression;
		}
	}
}
