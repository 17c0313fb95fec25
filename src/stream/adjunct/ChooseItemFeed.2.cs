/*
 * Streams a choose expression in which each incoming item is the value of its first condition. If
 * the item equals BooleanValue.TRUE, actions[0] is evaluated. Otherwise the remaining conditions
 * are tested in order and the action of the first true one is evaluated, or nothing is appended if
 * none holds. For example, with three conditions, an incoming FALSE, conditions[1] false and
 * conditions[2] true, the items of actions[2] go to the result.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.value;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), SourceFile("ChooseAdjunct.java"), InnerClass(null, default(Modifiers)), EnclosingMethodAttribute("com.weldelia.stream.adjunct.ChooseAdjunct$3", "makeItemFeed", "(Lcom.weldelia.stream.watch.WatchManager;Lcom.weldelia.stream.feed.Feed;Ljava.util.Stack;)Lcom.weldelia.stream.feed.ItemFeed;")]
	internal sealed class ChooseItemFeed : ItemFeed
	{
		[LineNumberTable(135), MethodImpl(MethodImplOptions.NoInlining)]
		internal ChooseItemFeed(ChooseFeedMaker maker, Expression expression, Feed downstream, Stack stack) : base(expression, downstream, stack)
		{
			this.maker = maker;
		}
		
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 87, 109, 153, 103, 99, 130, 108, 98, 101, 116, 122, 153, 104, 100, 130, 109, 226, 55, 233, 78 })]
		
		public override void append(Item item)
		{
			// Only an item equal to BooleanValue.TRUE selects the first branch. FALSE, or any
			// other item, falls through to the later conditions.
			if (java.lang.Object.instancehelper_equals(item, BooleanValue.TRUE))
			{
				SequenceIterator iter = this.maker.actions[0].iterate(this.getContext());
				for (; ; )
				{
					Item test = iter.next();
					if (test == null)
					{
						break;
					}
					this.getResult().append(test);
				}
			}
			else
			{
				// Starts at 1 because condition 0 was already settled by the incoming item.
				for (int i = 1; i < this.maker.conditions.Length; i++)
				{
					if (this.maker.conditions[i].effectiveBooleanValue(this.getContext()))
					{
						SequenceIterator iter = this.maker.actions[i].iterate(this.getContext());
						for (; ; )
						{
							Item test = iter.next();
							if (test == null)
							{
								break;
							}
							this.getResult().append(test);
						}
						// Leaves after the first true condition, so at most one action's items are
						// appended per incoming item.
						break;
					}
				}
			}
		}
		
		private ChooseFeedMaker maker;
	}
}
