/*
 * Generates bytecode that builds an iterator over the integers from start to end of a range
 * expression. When the statically known integer bounds allow it, both ends are evaluated as
 * primitive longs, giving either an empty iterator or a long-based RangeIterator. Otherwise both
 * ends are evaluated as IntegerValue items and a static factory method builds the iterator.
 */
using System;
using compiler = com.weldelia.ee.bytecode.util.CompilerService;
using exp = net.sf.saxon.expr;
using EmptyIterator = net.sf.saxon.tree.iter.EmptyIterator;
using IntegerValue = net.sf.saxon.value.IntegerValue;
using Type = org.objectweb.asm.Type;
using jlClass = java.lang.Class;
using jlLong = java.lang.Long;

namespace com.weldelia.ee.bytecode
{
	public class RangeExpressionCompiler : ToIteratorCompiler
	{
		/// <summary>
		/// True only when the bounds array is non-null and both entries have magnitude at most
		/// long.MaxValue.
		/// </summary>
		private static bool is64bit(net.sf.saxon.value.IntegerValue[] ibs)
		{
			return ibs != null && ibs[0].abs().compareTo(long.MaxValue) <= 0 && ibs[1].abs().compareTo(long.MaxValue) <= 0;
		}

		/// <summary>
		/// Same test against int.MaxValue (2147483647).
		/// </summary>
		private static bool is32bit(net.sf.saxon.value.IntegerValue[] ibs)
		{
			return ibs != null && ibs[0].abs().compareTo(int.MaxValue) <= 0 && ibs[1].abs().compareTo(int.MaxValue) <= 0;
		}

		public RangeExpressionCompiler() : 
				base()
		{
		}

		public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.RangeExpression re = (net.sf.saxon.expr.RangeExpression) expression;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			bytecode.ExpressionCompiler.visitAnnotation(compiler, "RangeExpressionCompiler-Itr");
			net.sf.saxon.expr.Expression startExpr = re.getLhsExpression();
			net.sf.saxon.expr.Expression endExpr = re.getRhsExpression();
			//  Determine if we use 64 bit of 32 bit distances
			bool is64bit = RangeExpressionCompiler.is64bit(startExpr.getIntegerBounds()) && RangeExpressionCompiler.is64bit(endExpr.getIntegerBounds());
			if (!is64bit)
			{
				// Long evaluation is also chosen when either operand's bounds fit in 32 bits, even
				// if the other operand's bounds are null or wider.
				if (RangeExpressionCompiler.is32bit(startExpr.getIntegerBounds()) || RangeExpressionCompiler.is32bit(endExpr.getIntegerBounds()))
				{
					//  Otherwise, fall through to IntegerValue arithmetic
					is64bit = true;
				}
			}
			if (is64bit)
			{
				com.weldelia.ee.bytecode.util.LabelInfo funcEnd = methodInfo.newLabel("rangeReturn");
				int startVarSlot = gen.newLocal(Type.LONG_TYPE);
				com.weldelia.ee.bytecode.util.LabelInfo badStart = methodInfo.newLabel("rangeReturnEmpty");
				// An empty start or end jumps to badStart, so a range with an empty operand yields
				// an empty iterator.
				compiler.compileToPrimitive(startExpr, jlLong.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(badStart));
				gen.storeLocal(startVarSlot);
				int endVarSlot = gen.newLocal(Type.LONG_TYPE);
				compiler.compileToPrimitive(endExpr, jlLong.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(badStart));
				gen.storeLocal(endVarSlot);
				// Start and end are compared as longs. start <= end goes to the RangeIterator, and
				// anything else gives an empty iterator; for example, 5 to 3 is empty, while 3 to
				// 3 reaches the RangeIterator.
				gen.loadLocal(startVarSlot);
				gen.loadLocal(endVarSlot);
				com.weldelia.ee.bytecode.util.LabelInfo goodForward = methodInfo.newLabel("startBeforeEnd");
				gen.ifCmp(Type.LONG_TYPE, org.objectweb.asm.Opcodes.__Fields.IFLE, goodForward.label());
				gen.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "getInstance", new jlClass[0]);
				// The cast makes this branch leave a SequenceIterator on the stack, the same as
				// the other branches reaching funcEnd.
				gen.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
				gen.goTo(funcEnd);
				methodInfo.placeLabel(badStart);
				// The empty-operand path pushes a static EmptyIterator instance instead of calling
				// getInstance at run time.
				bytecode.ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.tree.iter.EmptyIterator.getInstance());
				gen.goTo(funcEnd);
				methodInfo.placeLabel(goodForward);
				gen.newInstance(Type.getType(typeof(net.sf.saxon.expr.RangeIterator)));
				gen.dup();
				gen.showLongVariable(compiler, "RangeExpression.start", startVarSlot);
				gen.showLongVariable(compiler, "RangeExpression.end", endVarSlot);
				gen.loadLocal(startVarSlot);
				gen.loadLocal(endVarSlot);
				gen.invokeConstructor(typeof(net.sf.saxon.expr.RangeIterator), new jlClass[]{jlLong.TYPE, jlLong.TYPE});
				methodInfo.placeLabel(funcEnd);
			}
			else
			{
				// On the IntegerValue path both ends stay IntegerValue objects, and
				// makeRangeIterator receives them in start, end order.
				compiler.compileToItem(startExpr);
				gen.checkClass(typeof(net.sf.saxon.value.IntegerValue));
				compiler.compileToItem(endExpr);
				gen.checkClass(typeof(net.sf.saxon.value.IntegerValue));
				gen.invokeStaticMethod(typeof(net.sf.saxon.expr.RangeIterator), "makeRangeIterator", new jlClass[]{typeof(net.sf.saxon.value.IntegerValue), typeof(net.sf.saxon.value.IntegerValue)});
			}
		}
	}
}
