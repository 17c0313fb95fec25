/*
 * Emits bytecode that converts an integer-valued cast operand to a string or a StringValue item.
 * compileToPrimitive takes one of two routes: if the compiler reports that the operand fits in a
 * long, it compiles the operand as a JVM long and formats it with Long.toString; otherwise it
 * compiles the operand as an item, checks it as IntegerValue and asks for its string value. On the
 * item route an empty operand arrives as a null item, and
 * ExpressionCompiler.handleEmptyStringResult applies the caller's OnEmpty, using the shared end
 * label as its exit. compileToItem wraps the string with StringValue.makeStringValue and pushes
 * null when the operand was empty.
 */
#pragma warning disable 1718

namespace com.weldelia.bytecode.converter
{
	using System.Runtime.CompilerServices;

	using IKVM.Attributes;
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.bytecode.util.Generator;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	using StringValue = net.sf.saxon.value.StringValue;

	public class IntegerToStringCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntegerToStringCompiler() : base()
		{
		}

		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression expressions = castExpression.getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy _TypeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			int maybeEmpty = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToStringConverter-Primitive");
			// end is placed last on both routes, so handleEmptyStringResult can jump to it;
			// notNullIntToStr is used only on the item route.
			LabelInfo labelInfo = generatedMethodInfo.newLabel("end");
			LabelInfo labelInfo2 = generatedMethodInfo.newLabel("notNullIntToStr");
			// Long.toString returns a String, which meets both a String and a CharSequence
			// requiredClass, so this route needs no branch on requiredClass.
			if (compiler.isInRangeForLong(expressions))
			{
				// On this route the caller's onEmpty goes straight to the operand's code without
				// any check of its kind.
				compiler.compileToPrimitive(expressions, java.lang.Long.TYPE, onEmpty);
				generator.invokeStaticMethod(typeof(java.lang.Long), "toString", new java.lang.Class[]{java.lang.Long.TYPE});
			}
			else
			{
				compiler.compileToItem(expressions);
				if (maybeEmpty != 0)
				{
					// dup keeps the item on the stack after ifNonNull consumes the copy; a
					// non-null item skips the empty handling.
					generator.dup();
					generator.ifNonNull(labelInfo2.label());
					ExpressionCompiler.handleEmptyStringResult(onEmpty, generator, generatedMethodInfo, labelInfo);
					generatedMethodInfo.placeLabel(labelInfo2);
				}
				// Casts the item to IntegerValue; getStringValue yields a String when one is
				// required, and getStringValueCS yields a CharSequence otherwise.
				generator.checkClass(typeof(IntegerValue));
				if (requiredClass == (java.lang.Class)typeof(string))
				{
					generator.invokeInstanceMethod(typeof(IntegerValue), "getStringValue", new java.lang.Class[0]);
				}
				else
				{
					generator.invokeInstanceMethod(typeof(IntegerValue), "getStringValueCS", new java.lang.Class[0]);
				}
			}
			generatedMethodInfo.placeLabel(labelInfo);
		}

		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression expressions = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy _TypeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)expressions.getItemType(_TypeHierarchy);
			int maybeEmpty = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToStringConverter-Item");
			if (maybeEmpty != 0)
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("returnEmpty");
				LabelInfo labelInfo2 = generatedMethodInfo.newLabel("end");
				// An UnwindAndJump to returnEmpty lets an empty operand skip makeStringValue and
				// end up as null.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), new OnEmpty.UnwindAndJump(labelInfo));
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
				generator.goTo(labelInfo2);
				generatedMethodInfo.placeLabel(labelInfo);
				generator.pushNull();
				generatedMethodInfo.placeLabel(labelInfo2);
			}
			else
			{
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.RETURN_NULL);
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
