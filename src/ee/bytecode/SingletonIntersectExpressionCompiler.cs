/*
 * Generates bytecode for an intersection whose left operand is a single node. The code yields an
 * iterator over that node when the node also occurs in the right operand's sequence, and an empty
 * iterator otherwise. The left side is evaluated once as an item and kept in a local. The right
 * side is then scanned through its iterator until an item compares identical via isSameNodeInfo or
 * the iterator is exhausted. Every path ends at SIEend with exactly one SequenceIterator on the
 * operand stack.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.value;
using net.sf.saxon.tree.iter;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using ikvm.@internal;

namespace com.weldelia.ee.bytecode
{
	public class SingletonIntersectExpressionCompiler : ToIteratorCompiler
	{
		[LineNumberTable(new byte[]
		{
			159,
			173,
			103,
			103,
			103,
			103,
			104,
			135,
			107,
			232,
			80,
			108,
			109,
			114,
			109,
			102,
			109,
			102,
			118,
			104,
			136,
			109,
			107,
			136,
			108,
			109,
			136,
			109,
			104,
			118,
			102,
			109,
			109,
			102,
			118,
			136,
			104,
			104,
			126,
			136,
			104,
			126,
			136,
			104,
			106
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Configuration configuration = compiler.getConfiguration();
			configuration.getTypeHierarchy();
		    Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			visitLineNumber(compiler, currentGenerator, expression);
			SingletonIntersectExpression singletonIntersectExpression = (SingletonIntersectExpression)expression;
			visitAnnotation(compiler, "SingletonIntersectionCompiler-Itr");
			visitLineNumber(compiler, currentGenerator, expression);
			compiler.compileToItem(singletonIntersectExpression.getLhsExpression());
			LabelInfo SIEend = currentMethod.newLabel("SIEend");
			// When the left side may be empty, a null item short-circuits to an empty iterator
			// without the right side ever being evaluated. The dup keeps a copy of the item for
			// the null test to consume.
			if (Cardinality.allowsZero(singletonIntersectExpression.getLhsExpression().getCardinality()))
			{
				LabelInfo SIEnotNull = currentMethod.newLabel("SIEnotNull");
				currentGenerator.dup();
				currentGenerator.ifNonNull(SIEnotNull.label());
				currentGenerator.pop();
				currentGenerator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
				currentGenerator.goTo(SIEend);
				currentMethod.placeLabel(SIEnotNull);
			}
			int nodeSlot = currentMethod.allocateLocal(ClassLiteral<NodeInfo>.Value);
			// The item is cast to NodeInfo, so on this path the left side must produce a node.
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.storeLocal(nodeSlot);
			compiler.compileToIterator(singletonIntersectExpression.getRhsExpression());
			int iteratorSlot = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iteratorSlot);
			// The loop reads one right-side item per pass. A null from next means no match was
			// found, and the loop ends with an empty iterator.
			LabelInfo SIEloop = currentMethod.placeNewLabel("SIEloop");
			currentGenerator.loadLocal(iteratorSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.dup();
			LabelInfo SIEnotNull2 = currentMethod.newLabel("SIEnotNull2");
			currentGenerator.ifNonNull(SIEnotNull2.label());
			currentGenerator.pop();
			currentGenerator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
			currentGenerator.goTo(SIEend);
			currentMethod.placeLabel(SIEnotNull2);
			currentGenerator.loadLocal(nodeSlot);
			// The right-side item is the receiver and the stored node is the argument. A false
			// result goes back for the next item, so scanning stops at the first match: with right
			// items A, B, C and left node B, item C is never read.
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "isSameNodeInfo", ClassLiteral<NodeInfo>.Value);
			currentGenerator.ifFalse(SIEloop);
			currentGenerator.loadLocal(nodeSlot);
			// A match yields a one-item iterator over the stored left node.
			currentGenerator.invokeStaticMethod(ClassLiteral<SingletonIterator>.Value, "makeIterator", ClassLiteral<Item>.Value);
			currentMethod.placeLabel(SIEend);
			currentMethod.releaseLocal(nodeSlot);
			currentMethod.releaseLocal(iteratorSlot);
		}

		[LineNumberTable(19)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SingletonIntersectExpressionCompiler()
		{
		}
	}
}
