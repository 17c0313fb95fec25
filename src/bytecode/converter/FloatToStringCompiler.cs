/*
 * Emits bytecode that converts a float-valued cast operand to a string, as a character sequence or
 * as a StringValue item. compileToPrimitive compiles the operand as a JVM float, formats it with
 * FloatValue.floatToString and adds a toString call only when a String is required. It accepts an
 * operand that may be empty only together with an UnwindAndJump, which it passes unchanged to the
 * operand's code. compileToItem meets that rule by passing an UnwindAndJump to its returnEmpty
 * label, where null becomes the result, and wraps the non-empty string with
 * StringValue.makeStringValue.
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
	using FloatValue = net.sf.saxon.value.FloatValue;
	using StringValue = net.sf.saxon.value.StringValue;

	public class FloatToStringCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatToStringCompiler() : base()
		{
		}

		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToStringConverter-Primitive");
			// With no local empty handling to fall back on, an operand that may be empty without
			// an UnwindAndJump is rejected with IllegalArgumentException while the bytecode is
			// being generated.
			if (maybeEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException();
			}
			// The caller's strategy goes straight to the operand; an empty operand leaves through
			// it before floatToString is reached.
			compiler.compileToPrimitive(expressions, java.lang.Float.TYPE, onEmpty);
			generator.invokeStaticMethod(typeof(FloatValue), "floatToString", new java.lang.Class[]{java.lang.Float.TYPE});
			// Example: requiredClass String adds toString; CharSequence keeps the sequence
			// floatToString returned.
			if (requiredClass == (java.lang.Class)typeof(string))
			{
				generator.invokeInstanceMethod(typeof(java.lang.CharSequence), "toString", new java.lang.Class[0]);
			}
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToStringConverter-Item");
			if (maybeEmpty != 0)
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("returnEmpty");
				LabelInfo labelInfo2 = generatedMethodInfo.newLabel("end");
				// This meets compileToPrimitive's guard, so an empty operand jumps to returnEmpty
				// and skips makeStringValue.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), new OnEmpty.UnwindAndJump(labelInfo));
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
				generator.goTo(labelInfo2);
				generatedMethodInfo.placeLabel(labelInfo);
				// Null is the item result when the operand is empty; end rejoins the two paths.
				generator.pushNull();
				generatedMethodInfo.placeLabel(labelInfo2);
			}
			else
			{
				// The cardinality excludes empty here, so the guard passes and RETURN_NULL goes on
				// to the operand's code.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.RETURN_NULL);
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
