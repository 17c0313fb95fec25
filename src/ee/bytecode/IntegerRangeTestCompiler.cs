/*
 * Emits JVM bytecode that leaves a boolean telling whether any item of a sequence is a whole
 * number between an integer min and max. compileToBoolean first evaluates min and max into locals.
 * It then loops over the value sequence, testing each item against the range. For an item that is
 * untypedAtomic, untypedAtomicChecker turns it into a double and jumps into the shared
 * whole-number and bound checks. Every non-throwing path meets at the IRTdone label with one
 * boolean on the stack, and the borrowed local slots are released there.
 */
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.bytecode{using com.weldelia.ee.bytecode.util;using net.sf.saxon.@event;using net.sf.saxon.expr;using net.sf.saxon.expr.instruct;using net.sf.saxon.expr.parser;using net.sf.saxon.expr.sort;using net.sf.saxon.functions;using net.sf.saxon.lib;using net.sf.saxon.om;using net.sf.saxon.pattern;using net.sf.saxon.pull;using net.sf.saxon.query;using net.sf.saxon.regex;using net.sf.saxon.style;using net.sf.saxon.tree.iter;using net.sf.saxon.tree.tiny;using net.sf.saxon.type;using net.sf.saxon.value;using net.sf.saxon.z;using System;using System.Collections.Generic;using IKVM.Attributes;using ikvm.@internal;using ikvm.runtime;using net.sf.saxon;using org.objectweb.asm;using org.objectweb.asm.commons;using Type = net.sf.saxon.type.Type;using Class = java.lang.Class;

// compiles a test that an integer value lies within a range
	public class IntegerRangeTestCompiler : ToBooleanCompiler
	{
		[LineNumberTable(new byte[]
		{
			126, 104, 104, 118, 126, 102, 108, 108, 102, 107, 104, 118, 
			107, 139, 135, 139, 113, 145, 103, 127, 31, 134, 103, 107, 
			118, 107, 104, 106
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void untypedAtomicChecker(IntegerRangeTest expression, Generator gen, GeneratedMethodInfo currentMethod, int intVariableInt, int stringConverterInt, int untypedAtomicInt, LabelInfo labelDone)
		{
			// The converter goes on the stack first and the item's string value second, so the
			// converter receives convertString. The result may be a ValidationFailure instead of a
			// value.
			gen.loadLocal(stringConverterInt);
			gen.loadLocal(untypedAtomicInt);
			gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new Class[0]);
			
			gen.invokeInstanceMethod(ClassLiteral<StringConverter>.Value, "convertString", new Class[]
			{
				ClassLiteral<java.lang.CharSequence>.Value
			});
			// The dup keeps the conversion result for the success path, because ifNotInstance
			// consumes the copy it tests.
			gen.dup();
			LabelInfo notValidationFailure_label = currentMethod.newLabel("notValidationFailure_label");
			gen.ifNotInstance(ClassLiteral<ValidationFailure>.Value, notValidationFailure_label);
			// On failure the kept result is dropped, and the message is built from three pieces.
			// For an item "abc" the message is "Failed to convert untypedAtomic value {abc}  to
			// xs:integer".
			gen.pop();
			gen.push("Failed to convert untypedAtomic value {");
			gen.loadLocal(untypedAtomicInt);
			gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new Class[0]);
			gen.checkClass(ClassLiteral<string>.Value);
			gen.push("}  to xs:integer");
			gen.concatenateStrings(3);
			// The error code, the expression's system id, its line number and a true flag complete
			// the arguments to makeXPathException. The exception object it returns is then thrown.
			gen.push("FORG0001");
			gen.push(expression.getLocation().getSystemId());
			gen.push(expression.getLocation().getLineNumber());
			gen.push(true);
			gen.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeXPathException", new Class[]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				java.lang.Integer.TYPE,
				java.lang.Boolean.TYPE
			});
			gen.throwException();
			currentMethod.placeLabel(notValidationFailure_label);
			// On success the result is cast to DoubleValue, reduced with asAtomic and cast again,
			// then stored in the numeric slot that the caller's checks read. The labelDone passed
			// in here is the caller's checkWholeNumber_lb, not the final result label.
			gen.checkClass(ClassLiteral<DoubleValue>.Value);
			gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "asAtomic", new Class[0]);
			gen.checkClass(ClassLiteral<DoubleValue>.Value);
			gen.storeLocal(intVariableInt);
			gen.goTo(labelDone);
		}

		[LineNumberTable(15)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntegerRangeTestCompiler()
		{
		}


		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 170, 103, 103, 103, 103, 109, 186, 104, 136, 107, 105, 142, 98, 142, 167, 142, 137, 110, 142, 103, 110, 108, 109, 103, 142, 137, 103, 110, 108, 109, 103, 142, 137, 136, 147, 110, 104, 169, 105, 105, 119, 103, 110, 108, 110, 169, 110, 110, 142, 100, 105, 110, 115, 137, 105, 174, 108, 105, 119, 119, 108, 104, 108, 114, 114, 104, 127, 32, 167, 105, 105, 108, 169, 105, 119, 105, 119, 169, 105, 105, 127, 0, 110, 115, 105, 137, 105, 103, 127, 0, 110, 115, 105, 137, 104, 233, 69, 137, 105, 103, 168, 137, 105, 105, 105, 105, 105, 171 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			var rangeTest = (IntegerRangeTest) expression;
			Expression value = rangeTest.getValue();
			Expression min = rangeTest.getMin();
			Expression max = rangeTest.getMax();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			// Untyped conversion code is emitted only when the value's static type may overlap
			// xs:untypedAtomic. When the relationship is DISJOINT, no untyped branch is generated.
			bool mayBeUntyped = typeHierarchy.relationship(value.getItemType(), BuiltInAtomicType.UNTYPED_ATOMIC) != net.sf.saxon.type.Affinity.DISJOINT;
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "IntegerRangeTestCompiler");
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			LabelInfo labelDone = currentMethod.newLabel("IRTdone");
			// This slot holds the current item as a number. Either the untyped conversion or the
			// numeric branch fills it, and the whole-number check and both bound comparisons read
			// it.
			int numericSlot = currentMethod.allocateLocal(ClassLiteral<NumericValue>.Value);
			compiler.compileToIterator(value);
			int iteratorSlot = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iteratorSlot);
			LabelInfo intRange_loop = currentMethod.newLabel("intRange_loop");
			LabelInfo intRange_FalseLabel = currentMethod.newLabel("intRange_FalseLabel");
			compiler.compileToItem(min);
			int minSlot = currentMethod.allocateLocal(ClassLiteral<IntegerValue>.Value);
			currentGenerator.checkClass(ClassLiteral<IntegerValue>.Value);
			// If min may be empty, a null min makes the whole test false. The duplicated null
			// travels with the jump and is popped at the false label.
			if (Cardinality.allowsZero(min.getCardinality()))
			{
				currentGenerator.dup();
				currentGenerator.ifNull(intRange_FalseLabel.label());
			}
			currentGenerator.storeLocal(minSlot);
			compiler.compileToItem(max);
			int maxSlot = currentMethod.allocateLocal(ClassLiteral<IntegerValue>.Value);
			currentGenerator.checkClass(ClassLiteral<IntegerValue>.Value);
			// Max gets the same empty handling. maxSlot is filled here, but the upper-bound
			// comparison below evaluates the max expression again.
			if (Cardinality.allowsZero(max.getCardinality()))
			{
				currentGenerator.dup();
				currentGenerator.ifNull(intRange_FalseLabel.label());
			}
			currentGenerator.storeLocal(maxSlot);
			Configuration configuration = compiler.getConfiguration();
			// The xs:double converter is held as a static of the generated class and copied into a
			// local, so the untyped branch can reuse it for each item.
			StringConverter stringConverter = BuiltInAtomicType.DOUBLE.getStringConverter(configuration.getConversionRules());
			int converterSlot = currentMethod.allocateLocal(ClassLiteral<StringConverter>.Value);
			ExpressionCompiler.allocateStatic(compiler, stringConverter);
			currentGenerator.storeLocal(converterSlot);
			// The stack is empty at the loop head on every entry. When next() returns null the
			// sequence is exhausted and the test yields false, so an empty value sequence gives
			// false.
			currentMethod.placeLabel(intRange_loop);
			currentGenerator.loadLocal(iteratorSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
			currentGenerator.dup();
			currentGenerator.ifNull(intRange_FalseLabel.label());
			currentGenerator.checkClass(ClassLiteral<AtomicValue>.Value);
			int itemSlot = currentMethod.allocateLocal(ClassLiteral<AtomicValue>.Value);
			currentGenerator.storeLocal(itemSlot);
			LabelInfo untypedAtomicType_label = currentMethod.newLabel("untypedAtomicType_label");
			LabelInfo numericInstance_label = currentMethod.newLabel("numericInstance_label");
			LabelInfo checkWholeNumber_lb = currentMethod.newLabel("checkWholeNumber_lb");
			// An untypedAtomic item is converted by the helper, which jumps straight to the
			// whole-number check. Other items fall through to the numeric test below.
			if (mayBeUntyped)
			{
				currentGenerator.loadLocal(itemSlot);
				currentGenerator.ifNotInstance(ClassLiteral<UntypedAtomicValue>.Value, untypedAtomicType_label);
				untypedAtomicChecker(rangeTest, currentGenerator, currentMethod, numericSlot, converterSlot, itemSlot, checkWholeNumber_lb);
				currentMethod.placeLabel(untypedAtomicType_label);
			}
			// An item that is neither handled as untyped nor numeric raises XPTY0004. The message
			// is built around the toString of the item's UType.
			currentGenerator.loadLocal(itemSlot);
			currentGenerator.ifInstance(ClassLiteral<NumericValue>.Value, numericInstance_label);
			currentGenerator.push("Cannot compare value of type ");
			currentGenerator.loadLocal(itemSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getUType", new Class[0]);
			
			currentGenerator.invokeInstanceMethod(ClassLiteral<UType>.Value, "toString", new Class[0]);
			currentGenerator.push(" to xs:integer");
			currentGenerator.concatenateStrings(3);
			currentGenerator.push("XPTY0004");
			currentGenerator.push(rangeTest.getLocation().getSystemId());
			currentGenerator.push(rangeTest.getLocation().getLineNumber());
			currentGenerator.push(true);
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeXPathException", new Class[]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				ClassLiteral<string>.Value,
				java.lang.Integer.TYPE,
				java.lang.Boolean.TYPE
			});
			currentGenerator.throwException();
			currentMethod.placeLabel(numericInstance_label);
			currentGenerator.loadLocal(itemSlot);
			currentGenerator.checkClass(ClassLiteral<NumericValue>.Value);
			currentGenerator.storeLocal(numericSlot);
			currentMethod.placeLabel(checkWholeNumber_lb);
			// The whole-number filter is emitted only when the static type is not already a
			// subtype of xs:integer. With the filter, a non-whole item such as 2.5 is skipped and
			// the next item is tried, rather than raising an error.
			if (!Type.isSubType((AtomicType) value.getItemType(), BuiltInAtomicType.INTEGER))
			{
				currentGenerator.loadLocal(numericSlot);
				currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isWholeNumber", new Class[0]);
				currentGenerator.ifFalse(intRange_loop);
			}
			// compareTo against min returns a sign. A negative result sends control back to the
			// loop for the next item.
			currentGenerator.loadLocal(numericSlot);
			currentGenerator.loadLocal(minSlot);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", new Class[]
			{
				ClassLiteral<object>.Value
			});
			LabelInfo IRTgeMin = currentMethod.newLabel("IRTgeMin");
			// Continue when value >= min, otherwise try the next item.
			currentGenerator.ifZCmp(GeneratorAdapter.GE, IRTgeMin.label());
			currentGenerator.goTo(intRange_loop);
			currentMethod.placeLabel(IRTgeMin);
			// For the upper bound, max is compiled again and compared. With min 5 and max 10, an
			// item 7 gives results >= 0 and <= 0 and yields true, while 11 returns to the loop.
			currentGenerator.loadLocal(numericSlot);
			compiler.compileToItem(max);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", new Class[]
			{
				ClassLiteral<object>.Value
			});
			LabelInfo IRTleMax = currentMethod.newLabel("IRTleMax");
			// Value <= max makes the result true.
			currentGenerator.ifZCmp(GeneratorAdapter.LE, IRTleMax.label());
			currentGenerator.goTo(intRange_loop);
			currentMethod.placeLabel(IRTleMax);
			// The first item in range ends the loop with true, so the test is existential over the
			// sequence: (2.5, 7) against 5..10 gives true.
			currentGenerator.push(true);
			currentGenerator.goTo(labelDone);
			currentGenerator.goTo(intRange_loop);
			// Both an exhausted iterator and an empty min or max arrive here with a null on the
			// stack, which is replaced by false.
			currentMethod.placeLabel(intRange_FalseLabel);
			currentGenerator.pop();
			currentGenerator.push(false);
			currentMethod.placeLabel(labelDone);
			// Slots are released only after labelDone, the single join point, so they stay
			// reserved for all of the generated code above.
			currentMethod.releaseLocal(numericSlot);
			currentMethod.releaseLocal(iteratorSlot);
			currentMethod.releaseLocal(minSlot);
			currentMethod.releaseLocal(maxSlot);
			currentMethod.releaseLocal(converterSlot);
			currentMethod.releaseLocal(itemSlot);
		}
	}
}
