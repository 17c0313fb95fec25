/*
 * Generates bytecode that casts a boolean to its string form, "true" or "false".
 * compileToPrimitive leaves a Java String on the stack. It reads the operand as a BooleanValue
 * item when it may be empty and as a plain boolean otherwise. compileToItem calls it and wraps the
 * String with StringValue.makeStringValue. An empty operand leaves through the UnwindAndJump
 * handler, and compileToItem supplies that handler and a label that pushes null as the empty
 * result.
 */
using System;
using IKVM.Runtime;
using net.sf.saxon.type;
using net.sf.saxon.value;

using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode.converter
{
	
	public class BooleanToStringCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType targetType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType itemType = baseExpression.getItemType();
			net.sf.saxon.type.AtomicType atomicType = (net.sf.saxon.type.AtomicType) itemType;

			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToStringConverter-Primitive");
			// The code below casts onEmpty to UnwindAndJump, so any other handler for an operand
			// that may be empty is refused here with IllegalArgumentException.
			if (isItemEmptyAllowed && (!(onEmpty is OnEmpty.UnwindAndJump))) {
				throw new java.lang.IllegalArgumentException();
			}

			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack, as an Boolean value)
			if (isItemEmptyAllowed) {
				// An empty operand is a null item, which leaves through onEmpty
				LabelInfo notEmpty = generatedMethod.newLabel("notEmpty");
				compiler.compileToItem(baseExpression);
				// The duplicate is consumed by the null test, leaving the original item on the
				// stack for both branches.
				generator.dup();
				generator.ifNonNull(notEmpty.label());
				((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<BooleanValue>.Value);
				onEmpty.generate(generator);
				generatedMethod.placeLabel(notEmpty);
				((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				generator.checkClass(ikvm.@internal.ClassLiteral<BooleanValue>.Value);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			} else {
				compiler.compileToBoolean(baseExpression);
			}

			LabelInfo elseLabel = generatedMethod.newLabel("isTrue");
			LabelInfo createLabel = generatedMethod.newLabel("makeitem");
			LabelInfo endLabel = generatedMethod.newLabel("castEnd");
			// A true value jumps to the label named isTrue, which pushes "true"; false falls
			// through, pushes "false" and jumps over it, so either way one String reaches
			// endLabel.
			generator.ifTrue(elseLabel);

			generator.push("false");
			generator.goTo(endLabel);

			generatedMethod.placeLabel(elseLabel);

			generator.push("true");

			// The rest of the code is common to both empty and not
			generatedMethod.placeLabel(endLabel);

		}

		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType targetType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType itemType = baseExpression.getItemType();
			net.sf.saxon.type.AtomicType atomicType = (net.sf.saxon.type.AtomicType) itemType;


			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToStringConverter-Item");
			if (isItemEmptyAllowed) {
				// Because compile to item has to push something, we are unable to simply use the
				// Item as a jump target as this may leave us with an excess item on the stack

				LabelInfo emptyLabel = generatedMethod.newLabel("returnEmpty");
				LabelInfo exitLabel = generatedMethod.newLabel("end");

				// emptyLabel is the target for an empty operand; the null pushed there takes the
				// place of the StringValue, so the stack at exitLabel holds one value on both
				// paths.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(emptyLabel));

				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{
					ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
				generator.goTo(exitLabel);


				generatedMethod.placeLabel(emptyLabel);
				generator.pushNull();

				generatedMethod.placeLabel(exitLabel);
			} else {


				// With no empty case no jump is generated, so the String is wrapped directly; for
				// example, false gives the StringValue "false".
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, OnEmpty.UNREACHABLE);
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{
					ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}

		}

	}
}
