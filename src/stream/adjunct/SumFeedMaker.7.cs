/*
 * Makes the streaming feed for a sum expression. makeItemFeed ignores the watch manager and
 * returns a new SumFeed that reads from the incoming feed for the expression in cfn, with the
 * context stack passed through unchanged. Each call gives a fresh feed for the one expression set
 * in the constructor.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("SumAdjunct.java")]
	internal sealed partial class SumFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(20)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// A new SumFeed per call keeps each running total apart from other callers.
			return new com.weldelia.stream.feed.SumFeed(cfn, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(18)]
		internal SumFeedMaker(SumAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cfo keeps the enclosing adjunct; only cfn is used to make feeds.
			cfo = enclosing;
			cfn = expression;
		}
	}
}
