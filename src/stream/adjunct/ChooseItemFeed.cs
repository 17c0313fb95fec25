/*
 * Evaluates a choose whose first condition arrives as a streamed item. append compares that item
 * with boolean true; on a match it writes the first action's results, otherwise it tests the
 * remaining conditions in order and writes the results of the first action whose condition holds.
 * The maker supplies condition and action arrays that are matched by index.
 */
namespace com.weldelia.stream.adjunct
{
    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using net.sf.saxon.value;

	using com.weldelia.stream.feed;

	using java.util;

	[EnclosingMethod("com.weldelia.stream.adjunct.ChooseAdjunct$3", "makeItemFeed", "(Lcom.weldelia.stream.watch.WatchManager;Lcom.weldelia.stream.feed.Feed;Ljava.util.Stack;)Lcom.weldelia.stream.feed.ItemFeed;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("ChooseAdjunct.java")]
	internal sealed class ChooseItemFeed : ItemFeed
	{
		private readonly ChooseItemFeedMaker maker;

		[LineNumberTable(135)]
		internal ChooseItemFeed(ChooseItemFeedMaker maker, Expression expression, Feed output, Stack context)
			: base(expression, output, context)
		{
			this.maker = maker;
		}

		[LineNumberTable(new byte[]
		                 	{87, 109, 153, 103, 99, 130, 108, 98, 101, 116,
		                 		122, 153, 104, 100, 130, 109, 226, 55, 233, 78})]
		public override void append(Item item)
		{
			// Only an item equal to BooleanValue.TRUE selects the first action. Any other item,
			// including false, falls through to the later conditions.
			if (item.Equals(BooleanValue.TRUE))
			{
				SequenceIterator kids = maker.actions[0].iterate(getContext());
				Item child;
				while ((child = kids.next()) != null)
				{
					getResult().append(child);
				}
			}
			else
			{
				// Starts at 1 because condition 0 is the streamed item. For example, with
				// conditions [streamed, a, b], a false and b true, only actions[2] is written. If
				// no condition holds, nothing is written.
				for (int i = 1; i < maker.conditions.Length; i++)
				{
					if (maker.conditions[i].effectiveBooleanValue(getContext()))
					{
						SequenceIterator kids = maker.actions[i].iterate(getContext());
						Item child;
						while ((child = kids.next()) != null)
						{
							getResult().append(child);
						}
						break;
					}
				}
			}
		}
	}
}
