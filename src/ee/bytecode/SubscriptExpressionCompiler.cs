/*
 * Generates bytecode that selects one item of a sequence by position and leaves that item, or null
 * for no item, on the operand stack. A literal whole-number subscript is built into the code as a
 * constant. Any other subscript is evaluated at run time into an int and kept 0-based in a local,
 * with checks where the static type and bounds leave them needed. Both paths then compile the base
 * expression to an iterator and test its run-time class. A memo sequence's iterator and a grounded
 * iterator are indexed directly with itemAt; any other iterator is advanced through a
 * TailIterator, which is closed after its one item is read.
 */
namespace com.weldelia.ee.bytecode
{
	using System;
	using System.Runtime.CompilerServices;
	
	public class SubscriptExpressionCompiler : ToItemCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubscriptExpressionCompiler()
		{
		}
		
		/// <summary>
		/// Every branch below meets at a single end label with exactly one value on the stack: the
		/// selected item, or null when the position selects nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			// this method generates code selecting the item at position i of the base sequence:
			//    <base>.materialize().itemAt(i-1)          if <base> is grounded
			//    <base>.getMemoSequence().itemAt(i-1)      if <base> is a MemoSequence.ProgressiveIterator
			//    TailIterator.make(<base>, i).next()       for any other iterator

			net.sf.saxon.expr.Expression baseExpression = ((net.sf.saxon.expr.SubscriptExpression) expression).getBaseExpression();
			net.sf.saxon.expr.Expression subscriptExpression = ((net.sf.saxon.expr.SubscriptExpression) expression).getSubscriptExpression();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo mi = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			
			ExpressionCompiler.visitAnnotation(compiler, "itemAt");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			
			// Only a literal whole number takes the constant path; a literal such as 2.5, or a
			// non-numeric literal, falls through to the general code below, which evaluates it at
			// run time.
			if (subscriptExpression is net.sf.saxon.expr.Literal) {
				net.sf.saxon.om.GroundedValue constant = ((net.sf.saxon.expr.Literal) subscriptExpression).getValue();
				if (constant is net.sf.saxon.value.NumericValue && ((net.sf.saxon.value.NumericValue) constant).isWholeNumber()) {
					com.weldelia.ee.bytecode.util.LabelInfo groundedArg = mi.newLabel("grounded");
					com.weldelia.ee.bytecode.util.LabelInfo memoArg = mi.newLabel("memo");
					com.weldelia.ee.bytecode.util.LabelInfo end = mi.newLabel("end");

					int subscriptValue;
					try {
						// The value is already known to be a whole number, so longValue is treated
						// as unable to fail and its checked XPathException is rethrown as an
						// AssertionError rather than reported as a compile error.
						subscriptValue = (int) ((net.sf.saxon.value.NumericValue) constant).longValue();
					} catch (net.sf.saxon.trans.XPathException) {
						throw new java.lang.AssertionError();
					}
					
					// From here the base iterator is on the stack, and each of the three branches
					// consumes it.
					compiler.compileToIterator(baseExpression);
					
					// <expr> is MemoSequence.ProgressiveIterator
					gen.dup();
					// The preceding dup keeps the iterator in place whichever way the test goes,
					// because the test consumes the copy it checks.
					gen.ifInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value, memoArg);

					// <expr> is Grounded
					gen.dup();
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "getProperties", new java.lang.Class[]{});
					gen.push(1);
					gen.math(org.objectweb.asm.Opcodes.IAND, org.objectweb.asm.Type.INT_TYPE);
					// Bit 1 of getProperties is tested as the grounded flag; a nonzero result
					// sends the iterator to the grounded branch, and otherwise it falls through to
					// the TailIterator route.
					gen.ifZCmp(org.objectweb.asm.Opcodes.IFNE, groundedArg.label());

					//   TailIterator.make(<expr>, subscript).next(), then close the iterator
					gen.push(subscriptValue);
					// Stack: iterator, subscript becomes tail; then tail, tail; then tail, item;
					// then item, tail; then item. The swap lets close run on the tail iterator
					// while the item stays as the result. For example, subscript 3 starts the tail
					// at the third item, and next() returns it, or null if the base is shorter.
					gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.TailIterator>.Value, "make", new java.lang.Class[] {ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, java.lang.Integer.TYPE});
					gen.dup();
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[]{});
					gen.swap();
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "close", new java.lang.Class[]{});
					gen.goTo(end);

					// <expr> is MemoSequence.ProgressiveIterator
					mi.placeLabel(memoArg);
					gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value, "getMemoSequence", new java.lang.Class[]{});
					// MemoSequence.itemAt is 0-based, so the 1-based literal is lowered by one at
					// compile time: subscript 3 reads itemAt(2).
					gen.push(subscriptValue-1);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence>.Value, "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
					gen.goTo(end);

					// <expr> is Grounded		
					mi.placeLabel(groundedArg);
					// The cast lets materialize be called; it yields the whole sequence as a
					// GroundedValue, which is indexed 0-based like the memo branch.
					gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.GroundedIterator>.Value);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.GroundedIterator>.Value, "materialize", new java.lang.Class[]{});
					gen.push(subscriptValue-1);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.GroundedValue>.Value, "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
					
					mi.placeLabel(end);
					return;
				}
			}

			// These labels are shared by all general-path branches. returnEmptySequence pushes
			// null as the empty result, popAndReturnEmptySequence first drops one leftover value,
			// and end2 is where every branch meets.
			com.weldelia.ee.bytecode.util.LabelInfo returnEmptySequence = mi.newLabel("returnEmpty");
			com.weldelia.ee.bytecode.util.LabelInfo popAndReturnEmptySequence = mi.newLabel("popAndReturnEmpty");
			com.weldelia.ee.bytecode.util.LabelInfo end2 = mi.newLabel("end");
			net.sf.saxon.value.IntegerValue[] subscriptRange;
			// An integer-typed subscript needs no whole-number check; getIntegerBounds gives its
			// static range when that range is known.
			if (th.isSubType(subscriptExpression.getItemType(), net.sf.saxon.type.BuiltInAtomicType.INTEGER)) {
				subscriptRange = subscriptExpression.getIntegerBounds();
				// When the upper bound fits in an int, the subscript is compiled straight to a
				// primitive int, and an empty subscript jumps through the OnEmpty handler to
				// returnEmptySequence, giving null.
				if (subscriptRange != null && subscriptRange[1].compareTo(2147483647L) <= 0) {
					// can statically index it
					compiler.compileToPrimitive(subscriptExpression, java.lang.Integer.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(returnEmptySequence));
				} else {
					// less statically certain about value of subscript so produce dynamic checks:
					compiler.compileToItem(subscriptExpression);
					// When the subscript may be empty, the duplicated null stays on the stack and
					// is carried to end2 as the result, skipping the index arithmetic and the base
					// expression.
					if (net.sf.saxon.value.Cardinality.allowsZero(subscriptExpression.getCardinality())) {
						gen.dup();
						gen.ifNull(end2.label());
					}

					gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);

					// a subscript beyond the int range selects nothing
					gen.dup();
					gen.push(2147483647L);
					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "compareTo", new java.lang.Class[]{java.lang.Long.TYPE});
					// compareTo against the long 2147483647 is positive for, say, 3000000000; the
					// NumericValue is still on the stack then, for popAndReturnEmptySequence to
					// drop.
					gen.ifZCmp(org.objectweb.asm.Opcodes.IFGT, popAndReturnEmptySequence.label());

					gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "longValue", new java.lang.Class[]{});
					gen.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
				}
			} else {
				compiler.compileToItem(subscriptExpression);
				if (net.sf.saxon.value.Cardinality.allowsZero(subscriptExpression.getCardinality())) {
					gen.dup();
					gen.ifNull(end2.label());
				}

				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);

				// a subscript beyond the int range selects nothing
				gen.dup();
				gen.push(2147483647L);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "compareTo", new java.lang.Class[]{java.lang.Long.TYPE});
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFGT, popAndReturnEmptySequence.label());

				// a subscript that is not a whole number selects nothing
				gen.dup();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "isWholeNumber", new java.lang.Class[]{});
				// ifFalse consumes the boolean, so here too only the NumericValue remains for the
				// pop; for example, 2.5 passes the range check and is rejected here.
				gen.ifFalse(popAndReturnEmptySequence);

				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "longValue", new java.lang.Class[]{});
				gen.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.INT_TYPE);
			}

			com.weldelia.ee.bytecode.util.LabelInfo nonZero = mi.newLabel("nonZero");
			com.weldelia.ee.bytecode.util.LabelInfo memoArg2 = mi.newLabel("memo");
			com.weldelia.ee.bytecode.util.LabelInfo groundedArg2 = mi.newLabel("grounded");
			gen.push(1);
			// The subscript is stored 0-based in indexVar, so position 1 becomes 0 and the fast
			// first-item path tests for zero.
			gen.math(org.objectweb.asm.Opcodes.ISUB, org.objectweb.asm.Type.INT_TYPE);

			// The index is stored before the base is compiled so that the base iterator is the top
			// value for the class tests and calls that follow; the index is reloaded only where
			// needed. For example, subscript 5 is stored as 4.
			int indexVar = mi.allocateLocal(java.lang.Integer.TYPE);
			gen.storeLocal(indexVar);
			compiler.compileToIterator(baseExpression);
			gen.loadLocal(indexVar);
			// Index 0 (subscript 1) needs no class test: a single next() on the base iterator
			// yields the first item, or null for an empty base.
			gen.ifZCmp(org.objectweb.asm.Opcodes.IFNE, nonZero.label());
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[]{});
			gen.goTo(end2);

			mi.placeLabel(nonZero);
			gen.dup();
			// The same dup pattern as the constant path keeps the iterator through both class
			// tests, so each branch starts with it on top.
			gen.ifInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value, memoArg2);
			gen.dup();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "getProperties", new java.lang.Class[]{});
			gen.push(1);
			gen.math(org.objectweb.asm.Opcodes.IAND, org.objectweb.asm.Type.INT_TYPE);
			gen.ifZCmp(org.objectweb.asm.Opcodes.IFNE, groundedArg2.label());

			// a subscript below 1 selects nothing
			gen.loadLocal(indexVar);
			// The iterator is still on the stack here, so popAndReturnEmptySequence drops it
			// before pushing null.
			gen.ifZCmp(org.objectweb.asm.Opcodes.IFLT, popAndReturnEmptySequence.label());

			// indexVar plus 1 restores the 1-based position that TailIterator.make expects.
			gen.loadLocal(indexVar);
			gen.push(1);
			gen.math(org.objectweb.asm.Opcodes.IADD, org.objectweb.asm.Type.INT_TYPE);
			// For example, indexVar 4 becomes position 5, so the tail starts at the fifth item;
			// the next, swap, close sequence returns that item and closes the tail iterator.
			gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.TailIterator>.Value, "make", new java.lang.Class[] {ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, java.lang.Integer.TYPE});
			gen.dup();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[]{});
			gen.swap();
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "close", new java.lang.Class[]{});
			gen.goTo(end2);

			// Entered with exactly one value to drop: a NumericValue from the range or
			// whole-number checks, or the base iterator from the index check. returnEmptySequence
			// is also reached directly from the OnEmpty handler.
			mi.placeLabel(popAndReturnEmptySequence);
			gen.pop();
			mi.placeLabel(returnEmptySequence);
			gen.pushNull();
			gen.goTo(end2);

			mi.placeLabel(memoArg2);
			gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence.ProgressiveIterator>.Value, "getMemoSequence", new java.lang.Class[]{});
			gen.loadLocal(indexVar);
			// indexVar is already 0-based, so it is passed to itemAt unchanged: subscript 5 reads
			// itemAt(4).
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.MemoSequence>.Value, "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});
			gen.goTo(end2);

			mi.placeLabel(groundedArg2);
			gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.GroundedIterator>.Value);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.tree.iter.GroundedIterator>.Value, "materialize", new java.lang.Class[]{});
			gen.loadLocal(indexVar);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.GroundedValue>.Value, "itemAt", new java.lang.Class[]{java.lang.Integer.TYPE});

			mi.placeLabel(end2);
			// indexVar is released only after end2, since every branch reads it before reaching that
			// label.
			mi.releaseLocal(indexVar);
		}
	}
}
