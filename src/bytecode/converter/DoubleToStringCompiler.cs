/*
 * Emits bytecode that converts a double-valued cast operand to a string, as a character sequence
 * or wrapped as a StringValue item. compileToPrimitive compiles the operand as a JVM double,
 * formats it with DoubleValue.doubleToString and adds a toString call when a String is required.
 * If the operand may be empty and the caller's strategy is not UnwindAndJump, the method routes
 * the empty case to its own label and resolves it through
 * ExpressionCompiler.handleEmptyStringResult. compileToItem passes an UnwindAndJump to returnEmpty
 * when the operand may be empty, so that path yields null, and otherwise wraps the string with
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
	using DoubleValue = net.sf.saxon.value.DoubleValue;
	using StringValue = net.sf.saxon.value.StringValue;

	public class DoubleToStringCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToStringCompiler() : base()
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
			int maybeEmpty = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToStringConverter-Primitive");
			// When the operand may be empty and the caller did not give an UnwindAndJump, an
			// empty operand jumps to a local label and is settled here rather than refused.
			if (maybeEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("exit_DoubleToStringPrim");
				LabelInfo emptyLabel = generatedMethodInfo.newLabel("empty_DoubleToStringPrim");
				// The local UnwindAndJump replaces the caller's strategy for the operand itself;
				// the caller's onEmpty is consulted only after emptyLabel.
				compiler.compileToPrimitive(expressions, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(emptyLabel));
				generator.invokeStaticMethod(typeof(DoubleValue), "doubleToString", new java.lang.Class[]{java.lang.Double.TYPE});
				// Example: requiredClass String adds toString; CharSequence or any other class
				// keeps the sequence doubleToString returned.
				if (requiredClass == (java.lang.Class)typeof(string))
				{
					generator.invokeInstanceMethod(typeof(java.lang.CharSequence), "toString", new java.lang.Class[0]);
				}
				// Skips the empty branch so the formatted string reaches the exit label unchanged.
				generator.goTo(labelInfo);
				generatedMethodInfo.placeLabel(emptyLabel);
				// Null fills the string's slot on the empty path before the caller's strategy is
				// applied.
				generator.pushNull();
				// On empty, the caller's OnEmpty strategy decides which result takes the place of
				// the string.
				ExpressionCompiler.handleEmptyStringResult(onEmpty, generator, generatedMethodInfo, labelInfo);
				generatedMethodInfo.placeLabel(labelInfo);
			}
			else
			{
				// Either the operand cannot be empty or the caller supplied an UnwindAndJump, so
				// the caller's strategy goes straight to the operand's code.
				compiler.compileToPrimitive(expressions, java.lang.Double.TYPE, onEmpty);
				generator.invokeStaticMethod(typeof(DoubleValue), "doubleToString", new java.lang.Class[]{java.lang.Double.TYPE});
				if (requiredClass == (java.lang.Class)typeof(string))
				{
					generator.invokeInstanceMethod(typeof(java.lang.CharSequence), "toString", new java.lang.Class[0]);
				}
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToStringConverter-Item");
			if (maybeEmpty != 0)
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("returnEmpty");
				LabelInfo labelInfo2 = generatedMethodInfo.newLabel("end");
				// An UnwindAndJump sends compileToPrimitive down its direct branch, so an empty
				// operand jumps straight to returnEmpty and skips makeStringValue.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), new OnEmpty.UnwindAndJump(labelInfo));
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
				generator.goTo(labelInfo2);
				generatedMethodInfo.placeLabel(labelInfo);
				// Null is the item result for an empty operand; end joins it with the StringValue
				// path.
				generator.pushNull();
				generatedMethodInfo.placeLabel(labelInfo2);
			}
			else
			{
				// The cardinality excludes empty, so compileToPrimitive takes its direct branch
				// with RETURN_NULL.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.RETURN_NULL);
				generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
