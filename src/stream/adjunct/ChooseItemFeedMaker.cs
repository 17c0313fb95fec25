/*
 * Creates ChooseItemFeed instances for a choose expression, passing itself so that the feed can
 * read the paired actions and conditions arrays.
 */
namespace com.weldelia.stream.adjunct
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;

    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;

	using java.util;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.ChooseAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("ChooseAdjunct.java")]
	internal sealed class ChooseItemFeedMaker : ItemFeedMaker
	{
		private readonly ChooseAdjunct adjunct;
		private readonly Expression expression;
		/// <summary>
		/// actions[i] is the result produced when conditions[i] is selected. The feed needs an
		/// action at index 0 and at every condition index it may choose.
		/// </summary>
		internal readonly Expression[] actions;
		/// <summary>
		/// The feed never evaluates entry 0; that value arrives as the streamed item. The feed
		/// tests entries from 1 upward.
		/// </summary>
		internal readonly Expression[] conditions;

		[LineNumberTable(135)]
		public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
		{
			return new ChooseItemFeed(this, expression, output, context);
		}

		[LineNumberTable(133)]
		internal ChooseItemFeedMaker(ChooseAdjunct adjunct, Expression expression, Expression[] actions, Expression[] conditions)
			: base()
		{
			this.adjunct = adjunct;
			this.expression = expression;
			this.actions = actions;
			this.conditions = conditions;
		}
	}
}
