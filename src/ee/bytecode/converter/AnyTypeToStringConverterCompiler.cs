using System;
using IKVM.Runtime;
using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode.converter
{
	
	/// <summary>
	/// Compiles a cast from any atomic value to a string. The result is either a bare CharSequence
	/// or String, or a StringValue item.
	/// </summary>
	public class AnyTypeToStringConverterCompiler : ConverterCompiler
	{
		/// <summary>
		/// Leaves the operand's string value on the stack. If the cast allows an empty sequence, a
		/// null operand is replaced by whatever onEmpty generates. Both paths meet at the exit
		/// label, so they must leave the same stack height.
		/// </summary>
		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());

			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack (as an Item, actually it will be an AtomicValue)
			compiler.compileToItem(baseExpression);

			ExpressionCompiler.visitAnnotation(compiler, "AnyTypeToStringConverter-Primitive");


			if (isItemEmptyAllowed) {

				LabelInfo exitLabel = generatedMethod.newLabel("endAnyTypeToStr");
				LabelInfo notNullLabel = generatedMethod.newLabel("notNull");


				// The null test consumes the reference, so it is duplicated first. The empty path
				// pops the copy left behind, and the non-null path converts it.
				generator.dup();
				generator.ifNonNull(notNullLabel.label());
				{
					// It's null
					generator.pop();  // remove the null value we just checked
					onEmpty.generate(generator);
					// Jumping past the conversion keeps it from running on the value that onEmpty
					// pushed.
					generator.goTo(exitLabel);
				}

				// It's not null

				generatedMethod.placeLabel(notNullLabel);

				// Only the non-null path reaches this point, so the value on the stack is a real
				// item.
				generateNonNullCode(requiredClass, generator);

				// The rest of the code is common to both empty and not
				generatedMethod.placeLabel(exitLabel);

			} else {

				generateNonNullCode(requiredClass, generator);

			}

		}

		/// <summary>
		/// Expects a non-null Item on the stack. The cast to AtomicValue lets getStringValueCS be
		/// called on it. Only a request for String adds toString; any other class leaves a
		/// CharSequence.
		/// </summary>
		private void generateNonNullCode(java.lang.Class requiredClass, Generator generator)
		{
			generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
			generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "getStringValueCS", new java.lang.Class[0]);
			if (requiredClass == ikvm.@internal.ClassLiteral<java.lang.String>.Value)
			{
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "toString", new java.lang.Class[0]);
			}
		}

		/// <summary>
		/// Pushes a StringValue, or null when the operand was empty.
		/// </summary>
		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
            Generator generator = compiler.getCurrentGenerator();

            ExpressionCompiler.visitAnnotation(compiler, "AnyTypeToStringConverter-Item");


			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack (as an Item)
			compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);

			// Our return type is StringValue or null.

		    // If an StringValue is required, we need to cope with the case where the expression
		    // can evaluate to an empty sequence

			if (net.sf.saxon.value.Cardinality.allowsZero(expression.getCardinality())) {
	            GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
                LabelInfo exitLabel = generatedMethod.newLabel("endAnyTypeToItem");

                // With OnEmpty.UNREACHABLE the primitive result may be null. The copy is consumed by the
                // test, so on the jump path the remaining null itself is the empty result.
                generator.dup();
                generator.ifNull(exitLabel.label());

                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{
                    ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});


                generatedMethod.placeLabel(exitLabel);
            } else {
                // The cardinality excludes empty, so the CharSequence is wrapped directly.
                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{
                    ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
            }

		}

	}
}
