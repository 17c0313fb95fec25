/*
 * Computes streamability for a StreamInstr expression by passing its href expression, the static
 * context information and the reason list to Streamability.getStreamability.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.stream.adjunct
{
	public class StreamInstrAdjunct : StreamingAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(10)]
		public StreamInstrAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[]
		{
			159,
			135,
			98,
			108
		})]
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// The cast requires the attached expression to be a StreamInstr; any other expression
			// fails with an invalid cast.
			StreamInstr streamInstr = (StreamInstr)this.getExpression();
			return Streamability.getStreamability(streamInstr.getHref(), contextInfo, reasons);
		}
	}
}
