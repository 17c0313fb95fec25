/*
 * Transmission adjunct whose item feed is a CardinalityCheckingFeed over this adjunct's
 * expression, the output feed and the context. The watch manager is not passed on, and
 * getFeedMaker is inherited unchanged.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class TreatFnAdjunct : TransmissionAdjunct, FeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(14)]
		public TreatFnAdjunct()
		{
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		public override Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new CardinalityCheckingFeed(this.getExpression(), @out, context);
		}
	}
}
