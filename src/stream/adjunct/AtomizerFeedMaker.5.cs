/*
 * Factory for streamed atomization. Each makeItemFeed call pairs the expression captured at
 * construction with the caller's downstream feed and context stack in a new AtomizerFeed, which
 * sits between incoming items and downstream.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), InnerClass(null, default(Modifiers)), EnclosingMethodAttribute("com.weldelia.stream.adjunct.AtomizerAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), SourceFile("AtomizerAdjunct.java")]
	internal sealed class AtomizerFeedMaker : ItemFeedMaker
	{
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(43), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// A fresh feed per call keeps separate evaluations of the expression independent.
			return new AtomizerFeed(this.expression, downstream, stack);
		}
		
		[LineNumberTable(41), MethodImpl(MethodImplOptions.NoInlining)]
		internal AtomizerFeedMaker(AtomizerAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		private AtomizerAdjunct adjunct;
		
		private Expression expression;
	}
}
