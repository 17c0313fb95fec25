/*
 * Makes the feed for a result-document expression. Unlike the item makers beside it, this one
 * extends EventFeedMaker and supplies makeEventFeed. That method wraps the incoming feed in a
 * ComplexNodeEventFeed for the expression in cfc and hands on the context stack. The watch manager
 * is not consulted, and each call returns a new feed.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("ResultDocumentAdjunct.java")]
	internal sealed partial class ResultDocumentFeedMaker:com.weldelia.stream.feed.EventFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(32)]
        public override com.weldelia.stream.feed.Feed makeEventFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// The feed is a ComplexNodeEventFeed built over the stored expression; no feed type
			// specific to result documents is used here.
			return new com.weldelia.stream.feed.ComplexNodeEventFeed(cfc, input, contexts);
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(30)]
		internal ResultDocumentFeedMaker(ResultDocumentAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// cfd keeps the enclosing adjunct; makeEventFeed uses only cfc.
			cfd = enclosing;
			cfc = expression;
		}
	}
}
