/*
 * Emits bytecode that yields the last item of a sequence, or null when the sequence is empty. The
 * base expression is compiled to an iterator held in a temporary local. A reversible iterator is
 * answered by the first item of its reverse iterator, while any other iterator is scanned forward,
 * keeping only the latest item on the operand stack. Both paths meet at one label with exactly one
 * value on the stack, and the local is then released.
 */
#pragma warning disable 1634, 1691
using System;
using System.Runtime.CompilerServices;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.expr.parser;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.stream;
using com.weldelia.ee.@stream.om;
using ikvm.runtime;
using IKVM.Attributes;
using Label = org.objectweb.asm.Label;
using Opcodes = org.objectweb.asm.Opcodes;
using Type = org.objectweb.asm.Type;
using net.sf.saxon.expr;
using ikvm.@internal;
namespace com.weldelia.ee.bytecode
{
	public class LastItemExpressionCompiler : ToItemCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(15)]
		public LastItemExpressionCompiler() : base()
		{
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[LineNumberTable(new byte[]
		{
			159, 172, 108, 103, 103, 103, 104, 108, 103, 109, 
			109, 103, 112, 114, 103, 107, 118, 118, 104, 107, 
			104, 109, 102, 103, 118, 134, 109, 109, 102, 102, 
			103, 118, 102, 136, 104, 102, 136, 105
		})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Expression baseExpression = ((LastItemExpression) expression).getBaseExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			compiler.compileToIterator(baseExpression);
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			// The iterator needs a local because the type test, the cast and every loop step
			// reload it.
			int iterVarIndex = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iterVarIndex);
			LabelInfo notReversible = currentMethod.newLabel("notReversible");
			LabelInfo endLast = currentMethod.newLabel("endLast");
			currentGenerator.loadLocal(iterVarIndex);
			currentGenerator.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.tree.iter.ReversibleIterator>.Value));
			// An instanceof result of 0 means the iterator is not reversible,
			// so control goes to the forward scan.
			currentGenerator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notReversible.label());
			currentGenerator.loadLocal(iterVarIndex);
			currentGenerator.checkClass(ClassLiteral<net.sf.saxon.tree.iter.ReversibleIterator>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.tree.iter.ReversibleIterator>.Value, "getReverseIterator", new java.lang.Class[0]);
			// The first item of the reverse iteration is the sequence's last item, and on an empty
			// sequence next returns null, which becomes the result.
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.goTo(endLast);
			ExpressionCompiler.visitAnnotation(compiler, "LastItemExpression");
			currentMethod.placeLabel(notReversible);
			LabelInfo loopEndLabel = currentMethod.newLabel("doneLast");
			// For the items a and b, the initial null result and the duplicated a give null,a,a.
			// ifNull consumes one a, and swap and pop drop the null. next and dup then give a,b,b,
			// and the loop repeats until next returns null, leaving b.
			currentGenerator.pushNull();
			currentGenerator.loadLocal(iterVarIndex);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.dup();
			LabelInfo loopLast = currentMethod.placeNewLabel("loopLast");
			currentGenerator.ifNull(loopEndLabel.label());
			currentGenerator.swap();
			currentGenerator.pop();
			currentGenerator.loadLocal(iterVarIndex);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			currentGenerator.dup();
			currentGenerator.goTo(loopLast);
			currentMethod.placeLabel(loopEndLabel);
			// This drops the null copy that ended the loop. An empty sequence therefore leaves the
			// initial null, and a non-empty one leaves its final item.
			currentGenerator.pop();
			currentMethod.placeLabel(endLast);
			currentMethod.releaseLocal(iterVarIndex);
		}
	}
}
