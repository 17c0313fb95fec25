/*
 * Generates bytecode that evaluates an expression through a SequenceIterator. ToIteratorCompiler
 * builds the item, push and boolean forms on top of an iterator that compileToIterator leaves on
 * the operand stack. The item form takes the first next() result. The push form sends every item
 * to the current receiver. The boolean form inspects the first item by its runtime type.
 * AdjacentTextNodeMergerCompiler supplies compileToIterator by wrapping its base expression's
 * iterator in a merging iterator. Labels and locals come from the compiler's current method and
 * are released before each method returns.
 */
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode
{
	/// <summary>
	/// Subclasses provide compileToIterator; the three overrides here only consume the iterator it
	/// pushes.
	/// </summary>
	abstract public class ToIteratorCompiler : ExpressionCompiler
	{
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			// Leaves the first item on the stack, or whatever next() returns for an empty
			// sequence; the rest of the iterator is discarded.
			Generator gen = compiler.getCurrentGenerator();
			compiler.compileToIterator(expression);
			gen.invokeInstanceMethod(typeof(SequenceIterator), "next");
		}

		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethodInfo = compiler.getCurrentMethod();

			visitAnnotation(compiler, "ToIteratorCompilerPush");
			compileToIterator(compiler, expression);
			// The iterator lives in a local so that each loop pass can reload it after the
			// previous append has consumed the stack.
			int iteratorLocal = currentMethodInfo.allocateLocal(typeof(SequenceIterator));
			gen.storeLocal(iteratorLocal);
			LabelInfo done = currentMethodInfo.newLabel("doneToItr");
			LabelInfo loop = currentMethodInfo.placeNewLabel("loop");
			gen.loadLocal(iteratorLocal);
			gen.invokeInstanceMethod(typeof(SequenceIterator), "next");
			// One copy feeds the null test and the other becomes the item to append; on exit the
			// surviving copy is the end-of-sequence value.
			gen.dup();
			gen.ifNull(done.label());
			compiler.generateGetReceiver();
			// append expects the receiver below the item, so the receiver fetched after next() is
			// swapped beneath it.
			gen.swap();
			gen.push(expression.getLocationId());
			gen.push(2);
			gen.invokeInstanceMethod(typeof(SequenceReceiver), "append", typeof(Item), typeof(int), typeof(int));
			gen.goTo(loop);
			currentMethodInfo.placeLabel(done);
			// Drops the duplicated end-of-sequence value left by the dup before ifNull.
			gen.pop();
			currentMethodInfo.releaseLocal(iteratorLocal);
		}

		/// <summary>
		/// Leaves a boolean effective value on the stack. Each type test is emitted only when the
		/// static item type's relationship to that type is not 4. For example, with a string item
		/// type allowing many items, a first item "" yields false. A second item then reaches
		/// checkNoMoreItems and throws FORG0006.
		/// </summary>
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			LabelInfo endLabel = currentMethodInfo.newLabel("endToIterB");
			LabelInfo checkNoMoreItems = currentMethodInfo.newLabel("checkNoMoreItems");
			LabelInfo error = currentMethodInfo.newLabel("error");
			LabelInfo falseLabel = currentMethodInfo.newLabel("false");
			int jump = 0;
			visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean("+expression.toString()+")");
			compileToIterator(compiler, expression);
			int iteratorLocal = currentMethodInfo.allocateLocal(typeof(SequenceIterator));
			// The dup keeps one iterator reference on the stack for the first next() call while
			// the other copy goes to the local used by checkNoMoreItems.
			gen.dup();
			gen.storeLocal(iteratorLocal);
			gen.invokeInstanceMethod(typeof(SequenceIterator), "next");
			int firstItemLocal = currentMethodInfo.allocateLocal(typeof(SequenceIterator));
			gen.storeLocal(firstItemLocal);
			// An empty sequence is false; this test is only emitted when the cardinality permits
			// zero items.
			if(Cardinality.allowsZero(expression.getCardinality())) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test if empty");
				LabelInfo notEmptySequence = currentMethodInfo.newLabel("notEmptySequence");
				gen.loadLocal(firstItemLocal);
				gen.ifNonNull(notEmptySequence.label());
				gen.push(false);
				gen.goTo(endLabel);
				currentMethodInfo.placeLabel(notEmptySequence);
			}
			if(th.relationship(expression.getItemType(th), BuiltInAtomicType.BOOLEAN) != 4) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test boolean value");
				gen.loadLocal(firstItemLocal);
				LabelInfo notBoolean = currentMethodInfo.newLabel("notBoolean");
				gen.ifNotInstance(typeof(BooleanValue), notBoolean);
				gen.loadLocal(firstItemLocal);
				gen.checkClass(typeof(BooleanValue));
				gen.invokeInstanceMethod(typeof(BooleanValue), "getBooleanValue");
				// jump records whether any branch targets checkNoMoreItems, so that block is only
				// emitted when something reaches it.
				if(Cardinality.allowsMany(expression.getCardinality())) {
					jump = 1;
					gen.goTo(checkNoMoreItems);
				} else {
					gen.goTo(endLabel);
				}
				currentMethodInfo.placeLabel(notBoolean);
			}
			if(th.relationship(expression.getItemType(th), BuiltInAtomicType.NUMERIC) != 4) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test numeric value");
				gen.loadLocal(firstItemLocal);
				LabelInfo notNumeric = currentMethodInfo.newLabel("notNumeric");
				gen.ifNotInstance(typeof(NumericValue), notNumeric);
				// NaN counts as false, so this test is emitted when the item type may relate to
				// double or float.
				if(th.relationship(expression.getItemType(th), BuiltInAtomicType.DOUBLE) != 4 ||
				   th.relationship(expression.getItemType(th), BuiltInAtomicType.FLOAT) != 4) {
					visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test for NaN");
					gen.loadLocal(firstItemLocal);
					gen.checkClass(typeof(AtomicValue));
					gen.invokeInstanceMethod(typeof(AtomicValue), "isNaN");
					LabelInfo notNaN = currentMethodInfo.newLabel("notNaN");
					gen.ifFalse(notNaN);
					gen.push(false);
					if(Cardinality.allowsMany(expression.getCardinality())) {
						jump = 1;
						gen.goTo(checkNoMoreItems);
					} else {
						gen.goTo(endLabel);
					}
					currentMethodInfo.placeLabel(notNaN);
				}
				gen.loadLocal(firstItemLocal);
				gen.checkClass(typeof(NumericValue));
				// compareTo(0L) returning zero means the number equals zero, giving false; for
				// example 3 gives true and 0 gives false.
				gen.push(0L);
				gen.invokeInstanceMethod(typeof(NumericValue), "compareTo", typeof(long));
				LabelInfo numericZero = currentMethodInfo.newLabel("numericZero");
				gen.ifZCmp(GeneratorAdapter.EQ, numericZero.label());
				gen.push(true);
				if(Cardinality.allowsMany(expression.getCardinality())) {
					jump = 1;
					gen.goTo(checkNoMoreItems);
				} else {
					gen.goTo(endLabel);
				}
				currentMethodInfo.placeLabel(numericZero);
				gen.push(false);
				if(Cardinality.allowsMany(expression.getCardinality())) {
					jump = 1;
					gen.goTo(checkNoMoreItems);
				} else {
					gen.goTo(endLabel);
				}
				currentMethodInfo.placeLabel(notNumeric);
			}
			// String, anyURI and untypedAtomic items share the StringValue test: non-empty means
			// true.
			if(th.relationship(expression.getItemType(th), BuiltInAtomicType.STRING) != 4 ||
			   th.relationship(expression.getItemType(th), BuiltInAtomicType.ANY_URI) != 4 ||
			   th.relationship(expression.getItemType(th), BuiltInAtomicType.UNTYPED_ATOMIC) != 4) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test string value");
				gen.loadLocal(firstItemLocal);
				LabelInfo notString = currentMethodInfo.newLabel("notString");
				gen.ifNotInstance(typeof(StringValue), notString);
				gen.loadLocal(firstItemLocal);
				gen.checkClass(typeof(StringValue));
				gen.invokeInstanceMethod(typeof(StringValue), "isZeroLength");
				gen.not();
				if(Cardinality.allowsMany(expression.getCardinality())) {
					jump = 1;
					gen.goTo(checkNoMoreItems);
				} else {
					gen.goTo(endLabel);
				}
				currentMethodInfo.placeLabel(notString);
			}
			int nodeSubtypeRelationship = th.relationship(expression.getItemType(th), AnyNodeTest.getInstance());
			// With relationship 0 or 2 every item is taken to be a node, so true is pushed without
			// a runtime check; with 4 no node can occur and control goes straight to the error.
			if(nodeSubtypeRelationship == 0 || nodeSubtypeRelationship == 2) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): node exists");
				gen.push(true);
				gen.goTo(endLabel);
			} else if(nodeSubtypeRelationship != 4) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): test node existence");
				gen.loadLocal(firstItemLocal);
				gen.ifNotInstance(typeof(NodeInfo), error);
				gen.push(true);
				gen.goTo(endLabel);
			} else {
				gen.goTo(error);
			}
			// A second item after an atomic first item makes the value undefined, so it is popped
			// and control falls into the error block; a null from next() keeps the computed
			// boolean and jumps to the end.
			if(jump == 1) {
				visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): check no more items");
				currentMethodInfo.placeLabel(checkNoMoreItems);
				gen.loadLocal(iteratorLocal);
				gen.invokeInstanceMethod(typeof(SequenceIterator), "next");
				gen.ifNull(endLabel.label());
				gen.pop();
			}
			// Reached by failed type tests or extra items; the exception, located at the
			// expression, is built at compile time and passed to allocateStatic before the throw.
			currentMethodInfo.placeLabel(error);
			XPathException e = new XPathException("Effective boolean value is not defined", "FORG0006");
			e.setLocator(expression);
			allocateStatic(compiler, e);
			gen.throwException();
			currentMethodInfo.placeLabel(falseLabel);
			gen.push(false);
			visitAnnotation(compiler, "ToIteratorCompiler.compileToBoolean(): return");
			currentMethodInfo.placeLabel(endLabel);
			// Both locals are released after the end label, so every branch shares a single
			// release point.
			currentMethodInfo.releaseLocal(iteratorLocal);
			currentMethodInfo.releaseLocal(firstItemLocal);
		}
	}

	public class AdjacentTextNodeMergerCompiler : ToIteratorCompiler
	{
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Generator gen = compiler.getCurrentGenerator();
			Expression baseExpression = ((AdjacentTextNodeMerger) expression).getBaseExpression();
			((GeneratorAdapter) gen).newInstance(Type.getType(typeof(AdjacentTextNodeMergingIterator)));
			// The dup keeps a reference to the new iterator on the stack after its constructor
			// consumes the other one.
			gen.dup();
			compiler.compileToIterator(baseExpression);
			gen.invokeConstructor(typeof(AdjacentTextNodeMergingIterator), typeof(SequenceIterator));
		}
	}
}
