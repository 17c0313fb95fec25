/*
 * Holds the left operand expression and an integer operator code taken at construction, and on
 * each makeItemFeed call returns a new GeneralComparisonFeed built from them plus the caller's
 * parent feed and stack.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using generalComparison = com.weldelia.stream.feed.GeneralComparisonFeed;

namespace com.weldelia.stream.adjunct
{
	[EnclosingMethodAttribute("com.weldelia.stream.adjunct.GeneralComparisonAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[InnerClassAttribute(null, 0)]
	[SourceFileAttribute("GeneralComparisonAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	sealed class GeneralComparisonItemFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(20)]
		public override ItemFeed makeItemFeed(WatchManager watchManager, Feed parent, java.util.Stack stack)
		{
			return new generalComparison(left, op, parent, stack);
		}

		[LineNumberTable(18)]
		internal GeneralComparisonItemFeedMaker(GeneralComparisonAdjunct thisInstance, net.sf.saxon.expr.Expression expression, int opData)
		{
			this.adjunct = thisInstance;
			this.left = expression;
			// The operator code is stored as given and passed unchanged to the comparison feed,
			// and this class does not check its range.
			this.op = opData;
		}
		
		private GeneralComparisonAdjunct adjunct = null;
		
		private net.sf.saxon.expr.Expression left = null;
		
		private int op = 0;
	}

}
