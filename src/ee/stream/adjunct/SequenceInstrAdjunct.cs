/*
 * Hands every streaming question for a SequenceInstr to the adjunct of its base expression, so the
 * wrapper adds nothing to the pattern, the streamability or the watches. Each method casts the
 * adjunct's expression to SequenceInstr, reads its base expression and builds or queries a result
 * for that base.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using global::System.Runtime.CompilerServices;
	using global::com.weldelia.ee.trans;
	using global::com.weldelia.ee.stream.watch;
	using global::IKVM.Attributes;
	using global::java.util;
	using global::net.sf.saxon;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.instruct;
	using global::net.sf.saxon.pattern;

	public class SequenceInstrAdjunct : StreamingAdjunct
	{
		[HideFromJava]
		static SequenceInstrAdjunct() => StreamingAdjunct.__clinit();

		[LineNumberTable(16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SequenceInstrAdjunct()
		{
		}

		[LineNumberTable(new byte[]
		{
			159,
			170,
			113
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Pattern toStreamingPattern(Configuration config)
		{
			// The cast assumes this adjunct was created for a SequenceInstr; any other expression
			// type makes the cast fail.
			Expression baseExpression = ((SequenceInstr)getExpression()).getBaseExpression();
			// A new adjunct is made for the base expression on each call; it is not cached between
			// calls.
			return StreamingAdjunct.makeStreamingAdjunct(config, baseExpression).toStreamingPattern(config);
		}

		[LineNumberTable(new byte[]
		{
			159,
			176,
			113
		})]
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
		{
			Expression baseExpression = ((SequenceInstr)getExpression()).getBaseExpression();
			// The reasons list is passed on unchanged, so any explanations recorded for the base
			// expression appear as this expression's.
			return Streamability.getStreamability(baseExpression, contextInfo, reasons);
		}

		[LineNumberTable(new byte[]
		{
			159,
			133,
			162,
			113,
			109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			Expression baseExpression = ((SequenceInstr)getExpression()).getBaseExpression();
			// No configuration is passed in here, so the one held by this adjunct is used to build
			// the base adjunct; forGrouping is forwarded to it.
			StreamingAdjunct streamingAdjunct = StreamingAdjunct.makeStreamingAdjunct(getConfiguration(), baseExpression);
			return streamingAdjunct.getWatchMaker(forGrouping);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(57)]
		public static void __clinit()
		{
		}
	}
}
