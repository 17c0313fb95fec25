/*
 * Chooses the feed maker for a simple node constructor. Argument 0 gets a dedicated
 * SimpleNodeConstructorFeedMaker, and any other argument falls back to the base adjunct's
 * behaviour.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.stream.adjunct
{
	[JavaFlags(32)]
	public class SimpleNodeConstructorAdjunct : StreamingAdjunct
	{
		/// <summary>
		/// Unlike the other makers in these adjuncts, this one is built from the expression alone,
		/// with no reference to an adjunct instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(28)]
		public static FeedMaker getSimpleNodeConstructorFeedMaker(Expression expression)
		{
			return new SimpleNodeConstructorFeedMaker(expression);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(17)]
		public SimpleNodeConstructorAdjunct()
		{
		}
 
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 161, 99, 137
		})]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			if (arg == 0)
			{
				return getSimpleNodeConstructorFeedMaker(expression);
			}
			// Any non-zero argument, negative ones included, goes to
			// StreamingAdjunct.getFeedMaker.
			return base.getFeedMaker(expression, arg);
		}
	}
}
