/*
 * Wraps an expression as a unary ADJ node whose important() result is taken entirely from its base
 * node.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.expr
{
	public class AtomicSequenceConverterADJ : UnaryExpressionADJ
	{
		[LineNumberTable(new byte[]
		{
			159,
			149,
			105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AtomicSequenceConverterADJ(net.sf.saxon.expr.Expression e) : base(e)
		{
		}
		[LineNumberTable(13)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override com.weldelia.ee.expr.ExpressionADJ important()
		{
			// Returns the base node's result unchanged, so this wrapper adds nothing of its own.
			return this.baseADJ.important();
		}
	}
}
