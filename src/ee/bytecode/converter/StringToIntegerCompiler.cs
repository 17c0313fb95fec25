/*
 * Emits bytecode that casts a string-valued expression to an integer item. The base expression is
 * compiled to a CharSequence on the operand stack, which is passed to
 * IntegerValue.stringToInteger. The ConversionResult it returns is turned into an atomic value by
 * asAtomic and class-checked as IntegerValue. When the cast allows an empty result, an extra
 * branch pushes null in place of the integer.
 */
using ikvm.@internal;

using java.lang;

using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.value;
using net.sf.saxon.type;

namespace com.weldelia.ee.bytecode.converter
{
	public class StringToIntegerCompiler:ConverterCompiler.GenericConverterCompiler
	{
		public StringToIntegerCompiler()
		{
		}
		
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
		    var castExpr = (CastExpression) expression;
			Expression baseExp = castExpr.getBaseExpression();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			// Set to 1 when the cast's cardinality permits zero items, and 0 otherwise; only the 1
			// case generates the empty-handling labels.
			int allowsEmpty = (Cardinality.allowsZero(castExpr.getCardinality()))?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToIntegerConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = method.newLabel("returnEmpty");
			    LabelInfo end = method.newLabel("end");
				// If the base yields empty, control goes to returnEmpty and skips the conversion,
				// so stringToInteger never sees a missing string.
				compiler.compileToPrimitive(baseExp, ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnEmpty));
				gen.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "stringToInteger", new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				gen.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new java.lang.Class[0]);
				gen.checkClass(ClassLiteral<IntegerValue>.Value);
				// Jumping past the null push keeps exactly one reference on the stack at end,
				// whichever path ran.
				gen.goTo(end);
				method.placeLabel(returnEmpty);
				gen.pushNull();
				method.placeLabel(end);
			}
			else
			{
				// UNREACHABLE is used because the cardinality rules out empty input here, so no
				// empty branch or labels are emitted.
				compiler.compileToPrimitive(baseExp, ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				gen.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "stringToInteger", new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				gen.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new java.lang.Class[0]);
				gen.checkClass(ClassLiteral<IntegerValue>.Value);
			}
		}
	}
}
