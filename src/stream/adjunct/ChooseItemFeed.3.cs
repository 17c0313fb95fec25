/*
 * Sends each incoming item to one branch of a choose. A boolean true selects the first branch;
 * otherwise the later conditions are tested in order against the current context. The chosen
 * branch's expression is iterated, and each result item is appended to the result feed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class ChooseItemFeed : global::com.weldelia.stream.feed.ItemFeed
	{
		private readonly ChooseFeedMaker maker;

		internal ChooseItemFeed(ChooseFeedMaker maker, global::net.sf.saxon.expr.Expression texpr, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
			: base(texpr, outputDestination, stack)
		{
			this.maker = maker;
		}

		public override void append(global::net.sf.saxon.om.Item item)
		{
			// The incoming item alone decides the first branch: only a value equal to
			// BooleanValue.TRUE selects exprs[0], and any other item falls through to the
			// remaining conditions.
			if (global::java.lang.Object.instancehelper_equals(item, global::net.sf.saxon.value.BooleanValue.TRUE))
			{
				global::net.sf.saxon.om.SequenceIterator sequenceIterator = this.maker.exprs[0].iterate(this.getContext());
				for (global::net.sf.saxon.om.Item item2 = sequenceIterator.next(); item2 != null; item2 = sequenceIterator.next())
				{
					this.getResult().append(item2);
				}
			}
			else
			{
				// Starts at 1 because the item has already decided branch 0. If no condition
				// holds, nothing is appended for this item.
				for (int i = 1; i < this.maker.cond.Length; i++)
				{
					if (this.maker.cond[i].effectiveBooleanValue(this.getContext()))
					{
						global::net.sf.saxon.om.SequenceIterator sequenceIterator2 = this.maker.exprs[i].iterate(this.getContext());
						for (global::net.sf.saxon.om.Item item3 = sequenceIterator2.next(); item3 != null; item3 = sequenceIterator2.next())
						{
							this.getResult().append(item3);
						}
						// Stops at the first true condition, so at most one branch emits. For
						// example, if cond[1] and cond[2] are both true, only exprs[1] runs.
						break;
					}
				}
			}
		}
	}
}
