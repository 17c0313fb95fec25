/*
 * Wraps an expression as a unary ADJ node that delegates important() to its base node.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.expr
{
	public class AtomizerADJ : UnaryExpressionADJ
	{
		[LineNumberTable(new byte[]
		{
			159,
			150,
			105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AtomizerADJ(net.sf.saxon.expr.Expression e) : base(e)
		{
		}
		[LineNumberTable(15)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override com.weldelia.ee.expr.ExpressionADJ important()
		{
			// Returns the base node's result unchanged.
			return this.baseADJ.important();
		}
	}
}
