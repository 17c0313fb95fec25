/*
 * Builds a watch maker for an aggregate call by turning its first argument into a streaming
 * pattern and passing it to PatternWatchMaker2, or returns null when no pattern can be made.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.watch;


namespace com.weldelia.stream.adjunct
{
	public class EmptyAdjunct : StreamingAdjunct
	{
		[LineNumberTable(21)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EmptyAdjunct()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 166, 110, 110, 99, 235, 72
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/stream/watch/WatchMaker;")]
		public override WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure)
		{
			// The cast throws InvalidCastException unless the expression is an Aggregate, and only
			// argument zero is watched.
			net.sf.saxon.expr.Expression exp = ((net.sf.saxon.functions.Aggregate)expression).getArguments()[0];
			net.sf.saxon.pattern.Pattern watchPattern = StreamingPatternMaker.makeStreamingPattern(exp, getConfiguration(), reasonsForFailure);
			// Null means no streaming pattern was made, so no watch maker is returned.
			if (watchPattern == null)
			{
				return null;
			}
			return new PatternWatchMaker2(this, expression, watchPattern);
		}
	}
}
