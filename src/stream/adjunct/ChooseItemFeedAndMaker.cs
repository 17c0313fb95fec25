/*
 * Streams a conditional whose first condition's value arrives as an item through append. If that
 * item equals boolean true, the first action is evaluated and its items go to the result.
 * Otherwise the remaining conditions are tested in order against the current context, and only the
 * action of the first one that holds is emitted. The maker holds the parallel arrays of conditions
 * and actions, and every feed it creates reads them.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class ChooseItemFeed : global::com.weldelia.stream.feed.ItemFeed
	{
		private readonly global::com.weldelia.stream.adjunct.ChooseItemFeedMaker maker;

		internal ChooseItemFeed(global::com.weldelia.stream.adjunct.ChooseItemFeedMaker maker, global::net.sf.saxon.expr.Expression expression, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
			: base(expression, result, contextStack)
		{
			this.maker = maker;
		}

		public override void append(global::net.sf.saxon.om.Item value)
		{
			// Only an item equal to BooleanValue.TRUE selects the first action. False, or any
			// other item, falls through to the later conditions.
			if (value.Equals(global::net.sf.saxon.value.BooleanValue.TRUE))
			{
				global::net.sf.saxon.om.SequenceIterator iterator = this.maker.actions[0].iterate(getContext());
				global::net.sf.saxon.om.Item item;
				while ((item = iterator.next()) != null)
				{
					getResult().append(item);
				}
			}
			else
			{
				// Starts at 1 because condition 0 is the one delivered through append. For
				// example, with conditions c0, c1 and c2, append(false), c1 false and c2 true,
				// only actions[2] is emitted. If no condition holds, nothing is appended.
				for (int i = 1; i < this.maker.conditions.Length; i++)
				{
					if (this.maker.conditions[i].effectiveBooleanValue(getContext()))
					{
						global::net.sf.saxon.om.SequenceIterator iterator = this.maker.actions[i].iterate(getContext());
						global::net.sf.saxon.om.Item item;
						while ((item = iterator.next()) != null)
						{
							getResult().append(item);
						}
						// Returning here stops after the first matching branch, so later branches
						// are never evaluated.
						return;
					}
				}
			}
		}
	}
}

namespace com.weldelia.stream.adjunct
{
	internal sealed class ChooseItemFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.ChooseAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;
		/// <summary>
		/// actions[i] belongs to conditions[i], so actions must have at least as many entries as
		/// conditions.
		/// </summary>
		internal readonly global::net.sf.saxon.expr.Expression[] actions;
		internal readonly global::net.sf.saxon.expr.Expression[] conditions;

		internal ChooseItemFeedMaker(global::com.weldelia.stream.adjunct.ChooseAdjunct adjunct, global::net.sf.saxon.expr.Expression expression, global::net.sf.saxon.expr.Expression[] actions, global::net.sf.saxon.expr.Expression[] conditions)
		{
			this.adjunct = adjunct;
			this.expression = expression;
			this.actions = actions;
			this.conditions = conditions;
		}

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			return new global::com.weldelia.stream.adjunct.ChooseItemFeed(this, this.expression, result, contextStack);
		}
	}
}

#pragma warning restore 1591
