/*
 * Compiles a WhichOf expression into code that tests its conditions in order. The code yields, as
 * a long, the zero-based index of the first condition that is true, or -1 when none is.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode
{
	public class WhichOfCompiler : ExpressionCompiler
	{
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			174,
			103,
			103,
			103,
			107,
			108,
			104,
			109,
			103,
			127,
			4,
			104,
			114,
			104,
			103,
			232,
			57,
			235,
			73,
			103,
			103,
			114
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			com.weldelia.ee.expr.WhichOf w = (com.weldelia.ee.expr.WhichOf)expression;
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(compiler, "WhichOfCompiler-Primitive");
			com.weldelia.ee.bytecode.util.LabelInfo endLab = currentMethod.newLabel("endWhichOf");
			net.sf.saxon.expr.Expression[] allExpressions = w.getConditions();
			// Example: with conditions [a, b, c] where a is false and b is true, a branches to
			// notTrue0, b pushes 1 and jumps to endWhichOf, and c is never evaluated.
			for (int condIndex = 0; condIndex < allExpressions.Length; condIndex++)
			{
				net.sf.saxon.expr.Expression condition = allExpressions[condIndex];
				com.weldelia.ee.bytecode.util.LabelInfo notTrue = currentMethod.newLabel(new java.lang.StringBuilder().append("notTrue").append(condIndex).toString());
				compiler.compileToBoolean(condition);
				// EQ branches to the next test when the condition is false.
				generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTrue.label());
				generator.push(condIndex);
				generator.goTo(endLab);
				currentMethod.placeLabel(notTrue);
			}
			// This point is reached only when every condition was false, including when there are
			// no conditions.
			generator.push(-1);
			currentMethod.placeLabel(endLab);
			// Both paths arrive here with an int, so one int-to-long conversion covers them; for
			// example, -1 becomes -1L.
			generator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
		}
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToPush(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
		}
		[LineNumberTable(12)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WhichOfCompiler() : base()
		{
		}
	}
}
