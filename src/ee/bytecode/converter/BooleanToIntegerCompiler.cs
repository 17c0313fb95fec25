/*
 * Generates bytecode that casts a boolean operand to an integer. compileToPrimitive only checks
 * the empty-sequence handler and leaves the operand's boolean on the stack. compileToItem builds
 * on it by widening that boolean to a long and wrapping it with Int64Value.makeIntegerValue. When
 * the cast's cardinality allows an empty result, compileToItem joins a null-pushing branch and the
 * wrapped value at a shared exit label.
 */
using System;
using IKVM.Runtime;
using java.util;
using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode.converter
{
	
	public class BooleanToIntegerCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());

            ExpressionCompiler.visitAnnotation(compiler, "BooleanToIntegerConverter-Primitive");

			// An operand that may be empty is only accepted with an UnwindAndJump handler; any
			// other handler is rejected at compile time with IllegalArgumentException.
			if (isItemEmptyAllowed && (!(onEmpty is OnEmpty.UnwindAndJump))) {
				throw new java.lang.IllegalArgumentException();
			}

			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack, as an Boolean value)
			compiler.compileToBoolean(baseExpression);
		}

		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());

			ExpressionCompiler.visitAnnotation(compiler, "BooleanToIntegerConverter-Item");

			if (isItemEmptyAllowed) {
				// Because compile to item has to push something, we are unable to simply use the
				// Item as a jump target as this may leave us with an excess item on the stack

				LabelInfo emptyLabel = generatedMethod.newLabel("returnEmpty");
				LabelInfo exitLabel = generatedMethod.newLabel("end");

				// The handler gets a fresh unwind stack and targets emptyLabel, whose block pushes
				// null, so both paths reach exitLabel with one value on the stack.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(new Stack(), emptyLabel));

                // Widens the 0/1 boolean to a long, so true becomes 1L and makeIntegerValue yields
                // the integer 1.
                generator.cast(org.objectweb.asm.Type.BOOLEAN_TYPE, org.objectweb.asm.Type.LONG_TYPE);

				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});

				generator.goTo(exitLabel);

				generatedMethod.placeLabel(emptyLabel);

				generator.pushNull();

				generatedMethod.placeLabel(exitLabel);
			} else {
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, OnEmpty.UNREACHABLE);

            generator.cast(org.objectweb.asm.Type.BOOLEAN_TYPE, org.objectweb.asm.Type.LONG_TYPE);


				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
			}

		}

	}
}
