/*
 * Makes the streaming feed for a string-join expression. makeItemFeed ignores the watch manager
 * and returns a new StringJoinFeed over the incoming feed for the expression in cfl, passing the
 * context stack along unchanged. One maker serves one expression, and each call creates a separate
 * feed.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("StringJoinAdjunct.java")]
	internal sealed partial class StringJoinFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(19)]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// A new feed is built per call, so any joined text gathered by one feed stays apart
			// from the others.
			return new com.weldelia.stream.feed.StringJoinFeed(cfl, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(17)]
		internal StringJoinFeedMaker(StringJoinAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cfm keeps the enclosing adjunct; makeItemFeed reads only cfl.
			cfm = enclosing;
			cfl = expression;
		}
	}
}
