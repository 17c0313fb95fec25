/*
 * Emits bytecode that casts an integer-valued expression to a string. compileToPrimitive leaves
 * text on the operand stack by one of two routes. If the operand fits in a long, it is compiled as
 * a primitive long and passed to Long.toString. Otherwise the operand is loaded as an item,
 * null-tested when empty is allowed, checked as IntegerValue and asked for its string value.
 * compileToItem requests a CharSequence from compileToPrimitive and wraps it with
 * StringValue.makeStringValue, or pushes null on the empty path.
 */
using System;
using IKVM.Attributes;
using Runtime = IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode.converter
{
	
	
	/// <summary>
	/// A converter compiler for converting xs:integer value to an xs:string
	/// </summary>
    public class IntegerToStringCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression)expression;
			Expression operand = cast.getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			bool allowsEmpty = Cardinality.allowsZero(cast.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToStringConverter-Primitive");
			LabelInfo endLabel = method.newLabel("end");
			LabelInfo notNullLabel = method.newLabel("notNullIntToStr");
			// On the long route, empty input is handled by the operand's own compilation through
			// the given onEmpty.
			if (compiler.isInRangeForLong(operand))
			{
				compiler.compileToPrimitive(operand, java.lang.Long.TYPE, onEmpty);
				generator.invokeStaticMethod(ClassLiteral<java.lang.Long>.Value, "toString", new java.lang.Class[] { java.lang.Long.TYPE });
			}
			else
			{
				compiler.compileToItem(operand);
				if (allowsEmpty)
				{
					// The item is duplicated so that the null test consumes the copy and the
					// original remains for the class check.
					generator.dup();
					generator.ifNonNull(notNullLabel.label());
					// A null item stands for an empty operand, and its handling is delegated along
					// with endLabel.
					ExpressionCompiler.handleEmptyStringResult(onEmpty, generator, method, endLabel);
					method.placeLabel(notNullLabel);
				}
				generator.checkClass(ClassLiteral<IntegerValue>.Value);
				// Only an exact request for String uses getStringValue. Any other class, including
				// the CharSequence requested by compileToItem, uses getStringValueCS.
				if (requiredClass == ClassLiteral<java.lang.String>.Value)
				{
					generator.invokeInstanceMethod(ClassLiteral<IntegerValue>.Value, "getStringValue", new java.lang.Class[0]);
				}
				else
				{
					generator.invokeInstanceMethod(ClassLiteral<IntegerValue>.Value, "getStringValueCS", new java.lang.Class[0]);
				}
			}
			method.placeLabel(endLabel);
		}

		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression cast = (CastExpression)expression;
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			bool allowsEmpty = Cardinality.allowsZero(cast.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToStringConverter-Item");
			if (allowsEmpty)
			{
				LabelInfo returnEmptyLabel = method.newLabel("returnEmpty");
				LabelInfo endLabel = method.newLabel("end");
				// The empty case jumps straight to returnEmptyLabel, skipping makeStringValue.
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnEmptyLabel));
				generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				// Skips the pushNull so that a non-empty result is not followed by a null.
				generator.goTo(endLabel);
				method.placeLabel(returnEmptyLabel);
				generator.pushNull();
				method.placeLabel(endLabel);
			}
			else
			{
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_NULL);
				generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
			}
		}
	}
}
