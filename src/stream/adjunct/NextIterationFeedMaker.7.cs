/*
 * Makes the streaming feed for a next-iteration expression. The constructor stores the expression
 * in cew and an integer argument in cex. makeItemFeed then passes both, with the incoming feed and
 * the context stack, to a new NextIterationFeed. The watch manager is not used, and the same cex
 * value goes to every feed this maker creates.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("NextIterationAdjunct.java")]
	internal sealed partial class NextIterationFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(20)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// cex is forwarded exactly as given to the constructor; this method neither checks nor
			// changes it.
			return new com.weldelia.stream.feed.NextIterationFeed(cew, input, contexts, cex);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(18)]
		internal NextIterationFeedMaker(NextIterationAdjunct enclosing, net.sf.saxon.expr.Expression expression, int arg)
		{
			// cey keeps the enclosing adjunct; makeItemFeed reads only cew and cex.
			cey = enclosing;
			cew = expression;
			cex = arg;
		}
	}
}
