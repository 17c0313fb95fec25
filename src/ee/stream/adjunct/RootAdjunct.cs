/*
 * Streaming adjunct for a system function call. It offers no streaming pattern. Its streamability
 * is taken from the first argument, except that any argument posture whose mapped value is neither
 * 1 nor 2 is reported as ROAMING, keeping the argument's sweep.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.stream.adjunct
{
	public partial class RootAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(13)]
		public RootAdjunct()
		{
		}

		public override net.sf.saxon.pattern.Pattern toStreamingPattern(net.sf.saxon.Configuration config)
		{
			// Always null, whatever the configuration, so this adjunct never supplies a pattern.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(ZLnet/sf/saxon/expr/parser/ContextItemStaticInfo;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[]
		{
			159,
			135,
			130,
			108,
			112,
			191,
			9,
			130
		})]
		public override PostureAndSweep computeStreamability(bool allowExtensions, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo, java.util.List reasons)
		{
			int num = allowExtensions ? 1 : 0;
			net.sf.saxon.expr.SystemFunctionCall systemFunctionCall = (net.sf.saxon.expr.SystemFunctionCall)this.getExpression();
			PostureAndSweep streamability = systemFunctionCall.getArg(0).getStreamability(num != 0, contextInfo, reasons);
			// The posture ordinal is translated through PostureSwitchMap.ordinalMap before the
			// test, and num is reused to hold the mapped value.
			num = PostureSwitchMap.ordinalMap[systemFunctionCall.getArg(0).getPosture().ordinal()];
			if (num != 1 && num != 2)
			{
				// For any other mapped value, the sweep computed for the argument is kept and only
				// the posture is replaced with ROAMING.
				return new PostureAndSweep(Posture.ROAMING, streamability.getSweep());
			}
			return streamability;
		}
	}
}
