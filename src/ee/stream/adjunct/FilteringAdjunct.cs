/*
 * Base for adjuncts whose item feed is a FilteringFeed. Each subclass supplies the filter through
 * makeFilter, which receives the same context and downstream feed that makeItemFeed was given.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public abstract class FilteringAdjunct : TransmissionAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		[LineNumberTable(new byte[] { 159, 174, 105 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, XPathContext context)
		{
			// A new filter is made for every feed, and the same output feed goes both to the
			// filter and to the FilteringFeed that wraps it.
			FilteringFeed.Filter filter = makeFilter(context, @out);
			return new FilteringFeed(@out, context, filter);
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public abstract FilteringFeed.Filter makeFilter(XPathContext xpc, Feed f);

		[LineNumberTable(18), MethodImpl(MethodImplOptions.NoInlining)]
		public FilteringAdjunct()
		{
		}

		[SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void __clinit()
		{
		}

		[HideFromJava]
		static FilteringAdjunct()
		{
			StreamingAdjunct.__clinit();
		}
	}
}
