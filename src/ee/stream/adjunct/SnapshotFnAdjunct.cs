/*
 * Composing adjunct and feed maker for a function call. makeComposingAction and makeItemFeed both
 * wrap the output feed in a new SnapshotFeed tied to the watch manager and context. getWatchMaker
 * tries to turn the call's first argument into a streaming pattern. Only when that succeeds does
 * it return a SnapshotWatchMaker bound to this adjunct and the pattern; otherwise it returns null.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public partial class SnapshotFnAdjunct : ComposingAdjunct, FeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(19)]
		public SnapshotFnAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(26)]
		public override Feed makeComposingAction(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new com.weldelia.ee.stream.feed.SnapshotFeed(watchManager, @out, context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			173,
			114,
			110,
			99,
			234,
			71
		})]
		public override com.weldelia.ee.stream.watch.WatchMaker getWatchMaker(bool forGrouping)
		{
			net.sf.saxon.expr.Expression arg = ((net.sf.saxon.expr.SystemFunctionCall)this.getExpression()).getArg(0);
			// The pattern maker gets null as its third argument, and a null result from it becomes
			// a null watch maker below.
			net.sf.saxon.pattern.Pattern pattern = StreamingPatternMaker.makeStreamingPattern(arg, this.getConfiguration(), null);
			if (pattern != null)
			{
				return new SnapshotWatchMaker(this, pattern);
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(45)]
		public virtual Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			// Builds exactly the same feed as makeComposingAction, so both routes give the same
			// output.
			return new com.weldelia.ee.stream.feed.SnapshotFeed(watchManager, @out, context);
		}
	}
}
