/*
 * Supplies the streaming feed maker for a NextIteration expression. The integer argument is handed
 * on unchanged, and NextIterationFeed uses it as the index of the streamed parameter.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.feed;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
namespace com.weldelia.stream.adjunct
{
	[JavaFlags(32)]
	public class NextIterationAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(15)]
		public NextIterationAdjunct()
			: base()
		{
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			// The maker receives this adjunct, the expression and the unchanged argument.
			return new NextIterationFeedMaker(this, expression, arg);
		}
	}
}
