/*
 * Factory for a streamed choose expression. It keeps the choose expression and two parallel
 * arrays, conditions and actions, for the ChooseItemFeed it creates. The feed receives the value
 * of the first condition as its streamed input and reads both arrays to pick and evaluate one
 * branch.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), SourceFile("ChooseAdjunct.java"), EnclosingMethodAttribute("com.weldelia.stream.adjunct.ChooseAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers))]
	internal sealed class ChooseFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(135), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// Passes this so the feed reads the conditions and actions arrays through the maker.
			return new ChooseItemFeed(this, this.expression, downstream, stack);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(133)]
		internal ChooseFeedMaker(ChooseAdjunct adjunct, Expression expression, Expression[] actions, Expression[] conditions)
		{
			this.adjunct = adjunct;
			this.expression = expression;
			this.actions = actions;
			this.conditions = conditions;
		}
		
		private ChooseAdjunct adjunct;
		
		private Expression expression;
		
		/// <summary>
		/// actions[i] is the branch evaluated when conditions[i] holds, so it must line up index by
		/// index with conditions.
		/// </summary>
		internal Expression[] actions;
		
		/// <summary>
		/// ChooseItemFeed reads conditions only from index 1 on, because the streamed item stands
		/// in for condition 0.
		/// </summary>
		internal Expression[] conditions;
	}
}
