/*
 * Supplies a feed maker that turns an input feed and a stack frame into a GeneralComparisonFeed.
 * The constructor captures the owning adjunct, a comparison expression and an integer comparison
 * type. makeItemFeed passes the captured expression and type, together with the caller's input and
 * stack frame, into each new feed.
 */
namespace com.weldelia.stream.adjunct
{
	using Expression = net.sf.saxon.expr.Expression;
	using GeneralComparison = net.sf.saxon.expr.parser.GeneralComparison;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Feed = com.weldelia.stream.feed.Feed;
	using FeedMaker = com.weldelia.stream.feed.FeedMaker;
	using GeneralComparisonFeed = com.weldelia.stream.feed.GeneralComparisonFeed;
	using ItemFeed = com.weldelia.stream.feed.ItemFeed;
	using ItemFeedMaker = com.weldelia.stream.feed.ItemFeedMaker;
	using WatchManager = com.weldelia.stream.watch.WatchManager;
	using Stack = java.util.Stack;
	
	[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Super)]
	[IKVM.Attributes.SourceFile("GeneralComparisonAdjunct.java")]
	[IKVM.Attributes.InnerClass(innerClass:null, accessFlags:(IKVM.Attributes.Modifiers)0)]
	[IKVM.Attributes.EnclosingMethod("com.weldelia.stream.adjunct.GeneralComparisonAdjunct", "getFeedMaker", "(Lnet.sf.sax" +
		"on.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	internal sealed partial class GeneralComparisonFeedMaker:ItemFeedMaker
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.LineNumberTable(20)]
		public override Feed makeItemFeed(WatchManager wm, Feed input, Stack stackFrame
			)
		{
			{
				// Every feed built by one maker shares the same expression and comparison type,
				// while input and stackFrame differ per call, so each call yields a separate feed
				// object.
				return new GeneralComparisonFeed(condExp, compType, input, stackFrame);
			}
		}
		
		/// <summary>
		/// The expression and type fixed here stay the same for this maker's lifetime, since
		/// nothing else in the class assigns them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(18)]
		internal GeneralComparisonFeedMaker(GeneralComparisonAdjunct adjunct, net.sf.saxon.expr.Expression exp, int p2)
		{
			this.adjunct = adjunct;
			this.condExp = exp;
			// p2 is stored as given, with no range check, and is handed straight to
			// GeneralComparisonFeed.
			this.compType = p2;
		}
	}
}
