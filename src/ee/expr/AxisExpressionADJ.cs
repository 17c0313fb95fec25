/*
 * Wraps an axis expression, exposing its axis and node test. It reports a precondition only for
 * the parent axis, and unifies with another wrapper that has the same axis and an equal node test.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.expr
{
	public class AxisExpressionADJ : ExpressionADJ
	{
		[LineNumberTable(32)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte getAxis()
		{
			return this.ae.getAxis();
		}
		[LineNumberTable(36)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			return this.ae.getNodeTest();
		}
		[Signature("(Lcom/weldelia/ee/pattern/PatternOptimizationEE;)Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
		[LineNumberTable(new byte[]
		{
			159,
			165,
			134,
			107,
			141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override java.util.Set getPreconditions(com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
		{
			java.util.HashSet preconditions = new java.util.HashSet();
			// Only the parent axis contributes a precondition, namely the wrapped expression. For
			// every other axis the returned set is empty.
			if (this.getAxis() == net.sf.saxon.om.AxisInfo.PARENT)
			{
				preconditions.add(this.expr);
			}
			return preconditions;
		}
		[LineNumberTable(new byte[]
		{
			159,
			182,
			104,
			103,
			127,
			4,
			167
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression unify(com.weldelia.ee.expr.ExpressionADJ source, com.weldelia.ee.optim.RewriteContext rc)
		{
			if (source is com.weldelia.ee.expr.AxisExpressionADJ)
			{
				com.weldelia.ee.expr.AxisExpressionADJ other = (com.weldelia.ee.expr.AxisExpressionADJ)source;
				// Both the axis and the node test must match. When they do, this wrapper's own
				// axis expression is returned; in every other case the result is null.
				if ((int)other.getAxis() == (int)this.getAxis() && other.getNodeTest().Equals(this.getNodeTest()))
				{
					return this.ae;
				}
			}
			return null;
		}
		[LineNumberTable(new byte[]
		{
			159,
			160,
			105,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AxisExpressionADJ(net.sf.saxon.expr.Expression e) : base(e)
		{
			// An argument that is not an AxisExpression fails here with a cast exception.
			this.ae = (net.sf.saxon.expr.AxisExpression)e;
		}
		internal net.sf.saxon.expr.AxisExpression ae;
	}
}
