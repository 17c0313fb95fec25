/*
 * Holds the branch expressions and conditions of a choose construct, and creates a ChooseItemFeed
 * over the main expression when asked for a feed. The two arrays are internal so that the item
 * feed can read them by index.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using System = global::System;

	internal sealed class ChooseFeedMaker : global::com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly ChooseAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression exp;
		/// <summary>
		/// Branch bodies, indexed in step with cond. ChooseItemFeed runs exprs[0] when the incoming
		/// item is boolean true, and otherwise runs exprs[i] for the first later branch whose
		/// condition holds.
		/// </summary>
		internal readonly global::net.sf.saxon.expr.Expression[] exprs;
		/// <summary>
		/// ChooseItemFeed reads these from index 1 upward, so cond[0] is not read there. Its length
		/// bounds the branch search.
		/// </summary>
		internal readonly global::net.sf.saxon.expr.Expression[] cond;

		public override global::com.weldelia.stream.feed.Feed makeItemFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed outputDestination, global::java.util.Stack stack)
		{
			// The feed gets the maker itself, so it reads the same arrays this maker holds.
			return new global::com.weldelia.stream.adjunct.ChooseItemFeed(this, this.exp, outputDestination, stack);
		}

		internal ChooseFeedMaker(ChooseAdjunct adjunct, global::net.sf.saxon.expr.Expression exp, global::net.sf.saxon.expr.Expression[] exprs, global::net.sf.saxon.expr.Expression[] cond)
			: base()
		{
			this.adjunct = adjunct;
			this.exp = exp;
			this.exprs = exprs;
			this.cond = cond;
		}
	}
}
