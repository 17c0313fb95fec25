/*
 * Builds the streaming feed for an item-checking expression. makeItemFeed takes the XPath context
 * on top of the context stack, asks the expression held in cdy for its item mapping function in
 * that context, and wraps the input feed in an ItemMappingFeed that uses that function. cdy must
 * be set by the constructor before any feed is made.
 */
using System.Collections.Concurrent;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using cli=System;
namespace com.weldelia.stream.adjunct
{
	[global::IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[global::IKVM.Attributes.SourceFile("ItemCheckerAdjunct.java")]
	internal sealed partial class ItemCheckerFeedMaker:com.weldelia.stream.feed.ItemFeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 162, 124, 110, 103})]
        public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager manager, com.weldelia.stream.feed.Feed input, java.util.Stack contexts)
		{
			// peek leaves the stack as it is. The top entry must be an XPathContext and cdy must
			// be an ItemChecker, or the casts fail.
			net.sf.saxon.expr.ItemMappingFunction mf = ((net.sf.saxon.expr.ItemChecker) cdy).getMappingFunction(((net.sf.saxon.expr.XPathContext) contexts.peek())); 
			com.weldelia.stream.feed.ItemMappingFeed output = new com.weldelia.stream.feed.ItemMappingFeed(cdy, input, contexts);
			// The function is attached after the feed is built. It was obtained for the context
			// that was on top of the stack at this call.
			output.setItemMappingFunction(mf);
			return output;
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(18)]
		internal ItemCheckerFeedMaker(ItemCheckerAdjunct enclosing, net.sf.saxon.expr.Expression expression)
		{
			// The enclosing adjunct is kept in cdz. makeItemFeed reads only cdy.
			cdz = enclosing;
			cdy = expression;
		}
	}
}
