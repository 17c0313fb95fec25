/*
 * Generates bytecode that evaluates a some or every expression to a boolean. It iterates the bound
 * sequence, stores each item in the range variable's local slot of the context, and tests the
 * condition. The loop stops early with true for some when a test succeeds, or with false for every
 * when one fails, and closes the iterator. If the sequence runs out, the result is false for some
 * and true for every.
 */
using System;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
using Sequence = net.sf.saxon.om.Sequence;
using jlClass = java.lang.Class;
using jlException = java.lang.Exception;

namespace com.weldelia.ee.bytecode
{
	public class QuantifiedExpressionCompiler : com.weldelia.ee.bytecode.ToBooleanCompiler
	{
		public QuantifiedExpressionCompiler() : 
				base()
		{
		}

		public override void compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			bytecode.ExpressionCompiler.visitAnnotation(compiler, "QuantifiedExpression-Boolean");
			net.sf.saxon.expr.QuantifiedExpression qe = (net.sf.saxon.expr.QuantifiedExpression) expression;
			net.sf.saxon.expr.Expression seq = qe.getSequence();
			net.sf.saxon.expr.Expression filter = qe.getAction();
			bool some = qe.getOperator() == net.sf.saxon.expr.parser.Token.SOME;
			int slot = qe.getLocalSlotNumber();
			// The iterator is kept in a local so each pass of the loop can reload it.
			compiler.compileToIterator(seq);
			int it = methodInfo.allocateLocal(typeof(net.sf.saxon.om.SequenceIterator));
			gen.storeLocal(it);
			global::com.weldelia.ee.bytecode.util.LabelInfo end = methodInfo.newLabel("endQF");
			global::com.weldelia.ee.bytecode.util.LabelInfo failed = methodInfo.newLabel("notSatisfied");
			global::com.weldelia.ee.bytecode.util.LabelInfo done = methodInfo.newLabel("doneQF");
			global::com.weldelia.ee.bytecode.util.LabelInfo loop = methodInfo.placeNewLabel("loop");
			gen.loadLocal(it);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next", new jlClass[0]);
			// The dup keeps the item for setLocalVariable after the null test. A null from next
			// means the sequence is exhausted.
			gen.dup();
			gen.ifNull(done.label());
			compiler.generateGetContext();
			// The two swaps reorder the stack to context, slot, item, which is the argument order
			// of setLocalVariable.
			gen.swap();
			gen.push(slot);
			gen.swap();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", new jlClass[]{java.lang.Integer.TYPE, typeof(net.sf.saxon.om.Sequence)});
			compiler.compileToBoolean(filter);
			// The label failed continues the loop: for some, a false test moves to the next item;
			// for every, a true test does.
			if (some)
			{
				gen.ifFalse(failed);
			}
			else
			{
				gen.ifTrue(failed);
			}
			// This point is reached only when the outcome is decided early, so the iterator is
			// closed before the result is pushed. For example, some $x in (1,2,3) satisfies $x = 2
			// stops on the second item with true.
			gen.loadLocal(it);
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "close", new jlClass[0]);
			gen.push(some);
			gen.goTo(end);
			methodInfo.placeLabel(failed);
			gen.goTo(loop);
			methodInfo.placeLabel(done);
			// Discards the null left by next before pushing the result for an exhausted sequence.
			gen.pop();
			gen.push(!some);
			methodInfo.placeLabel(end);
			methodInfo.releaseLocal(it);
		}
	}
}
