namespace com.weldelia.ee.stream.adjunct
{
	using System;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using FilteringFeed = com.weldelia.ee.stream.feed.FilteringFeed;
	using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
	using IKVM.Attributes;
	using net.sf.saxon.expr;

	
	/// <summary>
	/// An adjunct to a FirstItemExpression; represents a streaming implementation option for this expression. </summary>
	[Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class FirstItemExpressionAdjunct : FilteringAdjunct, FeedMaker
	{
		/// <summary>
		/// Compute the streamability of the expression. If the posture of the sequence is crawling,
		/// the posture of its first item is striding.
		/// </summary>
		/// <param name="contextInfo"> Information about the context in which this expression occurs (especially, the itemtype and
		/// optional- vs singleton-ness of the context item) </param>
		/// <param name="reasons"> a list to be populated with reasons why the expression is not streamable </param>
		/// <returns> the streaming properties </returns>
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			PostureAndSweep ps = base.computeStreamability(contextInfo, reasons);
			// Keeping only the first item of a crawling sequence gives at most one node, so the
			// result can be treated as striding. Any other posture is passed through unchanged,
			// and the sweep is always kept.
			if (ps.getPosture() == Posture.CRAWLING)
			{
				return new PostureAndSweep(Posture.STRIDING, ps.getSweep());
			}
			return ps;
		}

		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
		{
			// The filter holds no state of its own, because the decision depends only on the
			// position.
			return new FirstItemFilter(this);
		}
		
		/// <summary>
		/// An anonymous class implementing the filter that detects the first item in the supplied sequence
		/// </summary>
		internal class FirstItemFilter : System.Object, FilteringFeed.Filter
		{
			internal FirstItemExpressionAdjunct outerInstance;

			public FirstItemFilter(FirstItemExpressionAdjunct outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual int matches(net.sf.saxon.om.Item item, int position)
			{
				// Positions are 1-based. Only the first item gets code 1, and every later position
				// gets code 2.
				return position == 1 ? 1 : 2;
			}
		}
	}

}
