/*
 * Composing adjunct whose composing action and item feed both wrap the output in a new
 * StringValueFeed built from the output feed and context. The watch manager argument is passed to
 * neither.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;

namespace com.weldelia.ee.stream.adjunct
{
	public class StringFnAdjunct : ComposingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(13)]
		public StringFnAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(33)]
		public override Feed makeComposingAction(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new com.weldelia.ee.stream.feed.StringValueFeed(@out, context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(37)]
		public virtual Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new com.weldelia.ee.stream.feed.StringValueFeed(@out, context);
		}
	}
}
