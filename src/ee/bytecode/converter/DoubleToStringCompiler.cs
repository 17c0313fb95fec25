/*
 * Emits JVM bytecode that turns a double into its string form. compileToPrimitive compiles the
 * base expression as a primitive double, calls DoubleValue.doubleToString on it, and leaves the
 * resulting CharSequence on the operand stack, adding a toString call when a String is required.
 * compileToItem calls compileToPrimitive on the same cast and wraps the CharSequence in a
 * StringValue item. An empty input is handled with labels in the method being built: the base is
 * compiled with an OnEmpty policy that jumps to an empty label, and the normal path jumps over
 * that label to a shared end.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode.converter
{
	/// <summary>
	/// Both methods write into the compiler's current generator and current method, so labels they
	/// create are placed within the method being compiled at that moment.
	/// </summary>
	public class DoubleToStringCompiler : ConverterCompiler
	{
		[LineNumberTable(17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToStringCompiler()
		{
		}

		/// <summary>
		/// Leaves one reference on the operand stack: a CharSequence, or a String when
		/// requiredClass is String.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 189, 103, 103, 103, 103, 135, 109,
			107, 109, 109, 103, 102, 109, 107, 104,
			130, 110, 126, 104, 184
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[method: Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			Converter converter = castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			// Set to 1 when the cast's cardinality admits zero items, otherwise 0; with 0, no
			// empty-handling code is generated here.
			int allowsEmpty = ((!Cardinality.allowsZero(castExpression.getCardinality())) ? 0 : 1);
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToStringConverter-Primitive");
			// When the cast allows an empty input and the caller gave no jump target, an empty
			// base jumps to a local label so that it can be settled here rather than unwound
			// elsewhere.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				LabelInfo exit_DoubleToStringPrim = currentMethod.newLabel("exit_DoubleToStringPrim");
				LabelInfo empty_DoubleToStringPrim = currentMethod.newLabel("empty_DoubleToStringPrim");
				// If the base is empty at run time, the generated code unwinds and jumps to
				// empty_DoubleToStringPrim instead of falling through to the conversion.
				compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(empty_DoubleToStringPrim));
				currentGenerator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "doubleToString", new Class[] { java.lang.Double.TYPE });
				// Only a String target gets the extra toString call; a CharSequence target, as
				// requested by compileToItem, takes the value as produced.
				if (requiredClass == ClassLiteral<java.lang.String>.Value)
				{
					currentGenerator.invokeInstanceMethod(ClassLiteral<java.lang.CharSequence>.Value, "toString", new Class[0]);
				}
				// Jumps over the empty block so the converted text is not followed by the null
				// push.
				currentGenerator.goTo(exit_DoubleToStringPrim);
				currentMethod.placeLabel(empty_DoubleToStringPrim);
				currentGenerator.pushNull();
				// Reached only for an empty input; the empty case is settled by the caller's OnEmpty
				// policy, and both paths then meet at the exit label.
				ExpressionCompiler.handleEmptyStringResult(onEmpty, currentGenerator, currentMethod, exit_DoubleToStringPrim);
				currentMethod.placeLabel(exit_DoubleToStringPrim);
			}
			else
			{
				// Reached either when the cast cannot be empty or when the caller already supplied
				// an UnwindAndJump; the caller's policy is passed through, so an empty base jumps
				// straight to the caller's label and no local labels are needed.
				compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, onEmpty);
				currentGenerator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "doubleToString", new Class[] { java.lang.Double.TYPE });
				if (requiredClass == ClassLiteral<java.lang.String>.Value)
				{
					currentGenerator.invokeInstanceMethod(ClassLiteral<java.lang.CharSequence>.Value, "toString", new Class[0]);
				}
			}
		}

		/// <summary>
		/// Leaves one StringValue on the operand stack, or null when the cast admits an empty input
		/// and the base turns out to be empty.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 162, 103, 103, 103, 103, 103, 103,
			108, 108, 109, 107, 103, 109, 109, 116,
			126, 104, 104, 102, 104, 98, 114, 159,
			1
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[method: Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			AtomicType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType();
			int allowsEmpty = ((!Cardinality.allowsZero(castExpression.getCardinality())) ? 0 : 1);
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToStringConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
				LabelInfo end = currentMethod.newLabel("end");
				// Because an UnwindAndJump is passed, compileToPrimitive takes its pass-through
				// branch, so an empty base jumps directly to returnEmpty here.
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnEmpty));
				// Consumes the CharSequence and leaves the StringValue item.
				currentGenerator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				currentGenerator.goTo(end);
				currentMethod.placeLabel(returnEmpty);
				// Null stands in for the empty result, so both paths leave exactly one reference
				// at end.
				currentGenerator.pushNull();
				currentMethod.placeLabel(end);
			}
			else
			{
				// With the cardinality ruling out an empty base, no empty path or labels are
				// emitted.
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				currentGenerator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new Class[] { ClassLiteral<java.lang.CharSequence>.Value });
			}
		}
	}
}
