/*
 * Sets the streaming rules for a call whose first argument is the input sequence. No streaming
 * pattern is offered for any configuration. Streamability is taken from the first argument when
 * that argument climbs, and from the base rule otherwise.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;


namespace com.weldelia.ee.stream.adjunct
{
	public class ReverseStreamer : StreamingAdjunct
	{
		[LineNumberTable(14)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReverseStreamer()
		{
		}

		public override Pattern toStreamingPattern(Configuration config)
		{
			return null;
		}

		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[] {159, 174, 108, 111, 109, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// The expression is cast to SystemFunctionCall, and only its first argument is
			// examined.
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall) this.getExpression();
			Expression argument = systemFunctionCall.getArg(0);
			PostureAndSweep streamability = Streamability.getStreamability(argument, contextInfo, reasons);
			// A climbing argument is returned as is. Every other posture defers to the base rule.
			return Posture.CLIMBING.Equals(streamability.getPosture())
				? streamability
				: base.computeStreamability(contextInfo, reasons);
		}
	}
}
