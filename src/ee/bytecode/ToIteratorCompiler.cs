/*
 * Generates bytecode for item, push and boolean evaluation from the iterator that a subclass's
 * compileToIterator leaves on the stack. compileToItem takes only the first item. compileToPush
 * loops over next() and appends each item to the current receiver until next() returns null.
 * compileToBoolean reads the first item and branches on its runtime type. When more than one item
 * is allowed and the first item is atomic, it calls next() again and raises FORG0006 if a second
 * item exists.
 */
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// A ToIteratorCompiler is an ExpressionCompiler to produce a SequenceIterator representation of an XPath expression
	/// </summary>

	public abstract class ToIteratorCompiler : ExpressionCompiler
	{
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator ga = compiler.getCurrentGenerator();
			// Only one call to next() is made, so items after the first are never read. An empty
			// sequence leaves whatever next() returns at the end, which the push loop below treats
			// as null.
			compiler.compileToIterator(expression);
			ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { });
		}

		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator ga = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			visitAnnotation(compiler, "ToIteratorCompilerPush");
			compileToIterator(compiler, expression);
			// The iterator lives in a local so that each pass of the loop can reload it.
			int iter = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
			ga.storeLocal(iter);

			LabelInfo after = methodInfo.newLabel("doneToItr");
			// The loop label is placed here, before next(), so the jump at the bottom fetches a
			// fresh item each time.
			LabelInfo loop = methodInfo.placeNewLabel("loop");

            ga.loadLocal(iter);
            ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { });
            // The null test consumes the duplicate, leaving the item for append. On exit the
            // remaining null is discarded after the end label.
            ga.dup();
            ga.ifNull(after.label());
            compiler.generateGetReceiver();
            // The swap puts the receiver under the item, matching the target-then-argument order
            // of append.
            ga.swap();
            // The three-argument append also takes a Location and an int, which this call and the
            // following push supply after the item.
            allocateStatic(compiler, expression.getLocation());
            ga.push(524288);
            ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append", new java.lang.Class[] { ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.expr.parser.Location>.Value, java.lang.Integer.TYPE });
            ga.goTo(loop);

            methodInfo.placeLabel(after);
            // This removes the null that was duplicated before the loop's exit test.
            ga.pop();

            methodInfo.releaseLocal(iter);
		}

        public override void compileToBoolean(CompilerService compiler, Expression expression)
        {
            Generator ga = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();

            LabelInfo after = methodInfo.newLabel("endToIterB");
            LabelInfo checkNoMoreItems = methodInfo.newLabel("checkNoMoreItems");
            LabelInfo error = methodInfo.newLabel("error");
            LabelInfo falseLabel = methodInfo.newLabel("false");

            // This flag records whether any branch jumped to checkNoMoreItems, so that block is
            // emitted only when something refers to it.
            int alwaysThrow = 0;

            visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(" + expression + ")");

            compileToIterator(compiler, expression);

            int iter = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            // One copy of the iterator is stored for the later check for a second item, and the
            // other copy is consumed by the first next() call.
            ga.dup();
            ga.storeLocal(iter);

            ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { });

            int item = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);

            ga.storeLocal(item); // store the item

            // An empty sequence gives false, but only when the static cardinality permits empty.
            if (Cardinality.allowsZero(expression.getCardinality()))
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test if empty");
                // test for an empty sequence
                LabelInfo notEmptySequence = methodInfo.newLabel("notEmptySequence");
                ga.loadLocal(item);
                ga.ifNonNull(notEmptySequence.label());  // there are 0 elements
                ga.push(false);
                ga.goTo(after);
                methodInfo.placeLabel(notEmptySequence);
            }

            if (th.relationship(
                expression.getItemType(), BuiltInAtomicType.BOOLEAN) != Affinity.DISJOINT)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test boolean value");
                ga.loadLocal(item);
                LabelInfo notBoolean = methodInfo.newLabel("notBoolean");
                ga.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, notBoolean);
                ga.loadLocal(item);
                ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
                ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[] { });
                // If several items are possible, the boolean is not yet final, because a second
                // item must still be ruled out at checkNoMoreItems.
                if (Cardinality.allowsMany(expression.getCardinality()))
                {
                    alwaysThrow = 1;
                    ga.goTo(checkNoMoreItems);
                }
                else
                {
                    ga.goTo(after);
                }
                methodInfo.placeLabel(notBoolean);
            }

            if (th.relationship(expression.getItemType(), NumericType.getInstance()) != Affinity.DISJOINT)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test numeric value");
                ga.loadLocal(item);
                LabelInfo notNumeric = methodInfo.newLabel("notNumeric");
                ga.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, notNumeric);

                // Handle NaN
                if (th.relationship(
                    expression.getItemType(), BuiltInAtomicType.DOUBLE) != Affinity.DISJOINT ||
                    th.relationship(expression.getItemType(), BuiltInAtomicType.FLOAT) != Affinity.DISJOINT)
                {
                    visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test for NaN");
                    ga.loadLocal(item);
                    ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
                    ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "isNaN", new java.lang.Class[] { });
                    LabelInfo notNaN = methodInfo.newLabel("notNaN");
                    ga.ifFalse(notNaN);
                    ga.push(false);
                    if (Cardinality.allowsMany(expression.getCardinality()))
                    {
                        alwaysThrow = 1;
                        ga.goTo(checkNoMoreItems);
                    }
                    else
                    {
                        ga.goTo(after);
                    }
                    methodInfo.placeLabel(notNaN);
                }

                // Handle other numbers
                ga.loadLocal(item);

                ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
                // push the integer zero on the stack
                ga.push((long)0);

                // compareTo against the long 0 returns 0 only for a zero value. For example, 2.5
                // gives a non-zero result and so true, while 0 gives false.
                ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "compareTo", new java.lang.Class[] { java.lang.Long.TYPE });
                LabelInfo numericZero = methodInfo.newLabel("numericZero");
                ga.ifZCmp(GeneratorAdapter.EQ, numericZero.label());
                // non-zero numbers are true
                ga.push(true);
                if (Cardinality.allowsMany(expression.getCardinality()))
                {
                    alwaysThrow = 1;
                    ga.goTo(checkNoMoreItems);
                }
                else
                {
                    ga.goTo(after);
                }
                // zero numbers are false
                methodInfo.placeLabel(numericZero);
                ga.push(false);
                if (Cardinality.allowsMany(expression.getCardinality()))
                {
                    alwaysThrow = 1;
                    ga.goTo(checkNoMoreItems);
                }
                else
                {
                    ga.goTo(after);
                }
                methodInfo.placeLabel(notNumeric);
            }

            // As in the item version, the three string-like types share a StringValue test, and
            // the boolean is the negation of isZeroLength.
            if (th.relationship(expression.getItemType(), BuiltInAtomicType.STRING) != Affinity.DISJOINT ||
                th.relationship(expression.getItemType(), BuiltInAtomicType.UNTYPED_ATOMIC) != Affinity.DISJOINT ||
                th.relationship(expression.getItemType(), BuiltInAtomicType.ANY_URI) != Affinity.DISJOINT)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test string value");
                ga.loadLocal(item);
                LabelInfo notString = methodInfo.newLabel("notString");
                ga.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, notString);
                ga.loadLocal(item);
                ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "isZeroLength", new java.lang.Class[] { }
                );
                ga.not();
                if (Cardinality.allowsMany(expression.getCardinality()))
                {
                    alwaysThrow = 1;
                    ga.goTo(checkNoMoreItems);
                }
                else
                {
                    ga.goTo(after);
                }
                methodInfo.placeLabel(notString);
            }

            // The node decision has three cases. If the static type is entirely nodes, true is
            // pushed without any test. If it only overlaps nodes, a non-node item goes to the
            // error. If it is disjoint from nodes, any item reaching here goes straight to the
            // error. Node branches jump directly to the end, skipping checkNoMoreItems.
            int cat = th.relationship(
                expression.getItemType(), AnyNodeTest.getInstance());
            if (cat == Affinity.SAME_TYPE || cat == Affinity.SUBSUMED_BY)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): node exists");
                ga.push(true);
                ga.goTo(after);
            }
            else if (cat != Affinity.DISJOINT)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test node existence");
                ga.loadLocal(item);
                ga.ifNotInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeInfo>.Value, error);
                ga.push(true);
                ga.goTo(after);
            }
            else
            {
                ga.goTo(error);
            }

            // At this point the computed boolean is on the stack. A null from next() means there
            // is no second item, and the boolean is returned. Otherwise the second item is popped,
            // and control falls into the error below.
            if (alwaysThrow != 0)
            {
                visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): check no more items");
                methodInfo.placeLabel(checkNoMoreItems);
                ga.loadLocal(iter);
                ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { }
                );
                ga.ifNull(after.label());
                ga.pop();
            }

            // This is reached by an item of an unsupported type, by a disjoint static type, or by
            // a second item after an atomic first item.
            methodInfo.placeLabel(error);
            compiler.generateDynamicError("Effective boolean value is not defined", "FORG0006", expression.getLocation(), false
            );
            methodInfo.placeLabel(falseLabel);

            ga.push(false);

            visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): return");
            // All successful paths arrive here with one boolean on the stack. The two locals are
            // released only after this point.
            methodInfo.placeLabel(after);
            methodInfo.releaseLocal(iter);
            methodInfo.releaseLocal(item);
        }
    }
}
