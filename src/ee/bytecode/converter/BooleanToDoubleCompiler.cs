using System;
using IKVM.Runtime;
using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode.converter
{
	
	/// <summary>
	/// Compiles a boolean-to-double cast: false becomes 0.0 and true becomes 1.0.
	/// </summary>
	public class BooleanToDoubleCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());

            ExpressionCompiler.visitAnnotation(compiler, "BooleanToDoubleConverter-Primitive");

			// An empty operand can only be handled by unwinding and jumping. Any other onEmpty is
			// rejected at compile time rather than emitting code with no empty path.
			if (isItemEmptyAllowed && (!(onEmpty is OnEmpty.UnwindAndJump))) {
				throw new java.lang.IllegalArgumentException();
			}

			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack, as an Boolean value)
			if (isItemEmptyAllowed) {
				// compileToPrimitive has no boolean case, so the item is tested for empty here; an
				// empty one is popped before the caller's jump.
				LabelInfo notEmptyLabel = generatedMethod.newLabel("notEmpty");
				compiler.compileToItem(baseExpression);
				generator.dup();
				generator.ifNonNull(notEmptyLabel.label());
				generator.pop();
				onEmpty.generate(generator);
				generatedMethod.placeLabel(notEmptyLabel);
				generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			} else {
				compiler.compileToBoolean(baseExpression);
			}

			LabelInfo elseLabel = generatedMethod.newLabel("isTrue");
			LabelInfo endLabel = generatedMethod.newLabel("castEnd");
			// The branch is taken when the value is true, so the fall-through pushes 0.0.
			generator.ifTrue(elseLabel);

			generator.push(0d);
			generator.goTo(endLabel);

			generatedMethod.placeLabel(elseLabel);

			generator.push(1d);
			generator.goTo(endLabel);

			// The rest of the code is common to both empty and not
			generatedMethod.placeLabel(endLabel);

		}

		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
            net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
            Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());

            ExpressionCompiler.visitAnnotation(compiler, "BooleanToDoubleConverter-Item");

			if (isItemEmptyAllowed) {
				// Because compile to item has to push something, we are unable to simply use the
				// Item as a jump target as this may leave us with an excess item on the stack

				LabelInfo emptyLabel = generatedMethod.newLabel("returnEmpty");
				LabelInfo exitLabel = generatedMethod.newLabel("end");

				// On an empty operand control jumps to emptyLabel. It skips makeDoubleValue and
				// pushes null, so both paths leave one reference at exitLabel.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(emptyLabel));

                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{
                    java.lang.Double.TYPE});
				generator.goTo(exitLabel);


				generatedMethod.placeLabel(emptyLabel);
				generator.pushNull();

				generatedMethod.placeLabel(exitLabel);
            } else {


				// The operand cannot be empty here, so the primitive is wrapped unconditionally.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.UNREACHABLE);

                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{
                    java.lang.Double.TYPE});
			}

		}

	}
}
