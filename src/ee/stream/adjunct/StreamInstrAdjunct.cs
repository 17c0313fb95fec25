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
		[Signature("(ZLnet/sf/saxon/expr/parser/ContextItemStaticInfo;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[]
		{
			159,
			135,
			98,
			108
		})]
		public override PostureAndSweep computeStreamability(bool allowExtensions, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo, java.util.List reasons)
		{
			int allowExtensions2 = allowExtensions ? 1 : 0;
			StreamInstr streamInstr = (StreamInstr)this.getExpression();
			// The instruction is only as streamable as its href expression; the other operands are
			// not considered here.
			return streamInstr.getHref().getStreamability(allowExtensions2 != 0, contextInfo, reasons);
		}
	}
}
