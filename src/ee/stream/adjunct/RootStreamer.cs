/*
 * Works out the streamability of a system function call from its first argument alone. If that
 * argument's posture is GROUNDED or ROAMING, its posture and sweep are returned as they are. Any
 * other posture becomes CLIMBING, and the argument's sweep is kept. No streaming pattern is
 * supplied, and the static constructor runs the base adjunct's class setup first.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct
{
	public class RootStreamer : StreamingAdjunct
	{
		[IKVM.Attributes.LineNumberTable(14)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RootStreamer()
		{
		}

		
		/// <summary>
		/// Returning null means this adjunct offers no pattern for matching the call in a streamed
		/// input.
		/// </summary>
		public override Pattern toStreamingPattern(Configuration config)
		{
			return null;
		}

		
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			159, 173, 108, 111, 191, 9,
			130
		})]
		[IKVM.Attributes.Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)getExpression();
			PostureAndSweep streamability = Streamability.getStreamability(systemFunctionCall.getArg(0), contextInfo, reasons);
			// The posture is taken from the argument expression itself, not from the
			// PostureAndSweep computed on the line above; only the sweep of that result is used
			// later.
			Posture posture = Streamability.getPosture(systemFunctionCall.getArg(0));
			// Posture GROUNDED or ROAMING passes the argument's posture and sweep through unchanged. Any
			// other posture becomes CLIMBING, and the argument's sweep is kept.
			if (posture == Posture.GROUNDED || posture == Posture.ROAMING)
			{
				return streamability;
			}
			PostureAndSweep.__clinit();
			return new PostureAndSweep(Posture.CLIMBING, streamability.getSweep());
		}

		[IKVM.Attributes.HideFromJava]
		static RootStreamer()
		{
			StreamingAdjunct.__clinit();
		}
	}
}
