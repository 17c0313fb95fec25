/*
 * Adjuncts that connect particular expression kinds to the streaming machinery. The atomizer and
 * string() adjuncts build a streaming pattern from the expression's operand and wrap it in a watch
 * maker. The string-join, sum and with-param adjuncts hand the whole expression to a feed maker.
 * One adjunct refuses streaming outright by raising an error.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using java.lang;
using java.util;

namespace com.weldelia.stream.adjunct
{
	public class SingletonAtomizerAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SingletonAtomizerAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure)
		{
			// The cast requires a SingletonAtomizer, or it throws InvalidCastException; the
			// pattern is built from the expression being atomized, not from the atomizer itself.
			Expression baseExpression = ((SingletonAtomizer)expression).getBaseExpression();
			Pattern pattern = StreamingPatternMaker.makeStreamingPattern(baseExpression, getConfiguration(), reasonsForFailure);
			// A null pattern gives a null watch maker, which marks the expression as not
			// streamable this way; the caller's failure list goes to the pattern maker unchanged.
			return (pattern != null) ? new SingletonAtomizerWatchMaker(this, pattern) : null;
		}
	}
	public class StringFnAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringFnAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure)
		{
			// Only the first argument is used, so the function call must have at least one
			// argument or the index fails.
			Expression argument = ((StringFn)expression).getArguments()[0];
			Pattern pattern = StreamingPatternMaker.makeStreamingPattern(argument, getConfiguration(), reasonsForFailure);
			return (pattern != null) ? new StringFnWatchMaker(this, pattern) : null;
		}
	}
	public class StringJoinAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringJoinAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			// The int argument is ignored and the feed maker gets the whole expression.
			return new StringJoinFeedMaker(this, expression);
		}
	}
	public class SumAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SumAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			// As with string-join, the int argument is not used.
			return new SumFeedMaker(this, expression);
		}
	}
	public class UnsupportedOperationAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnsupportedOperationAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure)
		{
			// Throwing here, rather than returning null as the pattern-based adjuncts do, fails
			// compilation at once and names the offending expression.
			XPathException ex = new XPathException("Streaming is not supported for expression " + expression.getExpressionName());
			ex.setErrorCode("SXST0060");
			// The cast needs the expression to implement SourceLocator so the error can report
			// where it occurred.
			ex.setLocator((javax.xml.transform.SourceLocator)expression);
			throw ex;
		}
	}
	public class WithParamAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WithParamAdjunct()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			// The int argument is ignored here as well.
			return new WithParamFeedMaker(this, expression);
		}
	}
}
