/*
 * Emits bytecode that casts a double operand to an integer. compileToItem compiles the operand as
 * a primitive double, builds the value with IntegerValue.makeIntegerValue(double), and unwraps the
 * resulting ConversionResult with asAtomic. compileToPrimitive compiles the same operand and
 * passes the double to Callback.doubleToIntegerOrError. If the cast may yield an empty result, the
 * item form sends an empty operand to a label that pushes null.
 */
using com.weldelia.bytecode.util;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;

namespace com.weldelia.bytecode.converter
{

	public class DoubleToIntegerCompiler : ConverterCompiler
	{
		[LineNumberTable(new byte[] { 159, 163, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 103, 109, 109, 115, 126, 118, 104, 104, 102, 104, 98, 113, 126, 150 })]
		[Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			ItemType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			// num is 1 when the cast's cardinality admits an empty result, and it selects the
			// branch below.
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Item");
			if (num != 0)
			{
				LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				LabelInfo labelInfo2 = currentMethod.newLabel("end");
				// The operand itself is compiled to a double here, not this class's
				// compileToPrimitive, so the stack holds the raw double that makeIntegerValue
				// expects.
				compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(labelInfo));
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				// makeIntegerValue returns a ConversionResult, and asAtomic turns it into the
				// atomic value that callers of the item form receive.
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				currentGenerator.goTo(labelInfo2);
				currentMethod.placeLabel(labelInfo);
				// Reached only through the returnEmpty label, where null stands in for the item.
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
			}
			else
			{
				// The cast cannot be empty here, so the operand is compiled with RETURN_NULL and
				// no label is needed.
				compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
			}
		}

		[LineNumberTable(new byte[] { 0, 103, 103, 103, 108, 107, 108, 139, 110, 158 })]
		[Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Primitive");
			// Precondition: if the cast may be empty, the caller must pass an UnwindAndJump
			// strategy, and any other OnEmpty is rejected.
			if (num != 0 && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			// onEmpty is forwarded unchanged, so an empty operand is handled by the operand's own
			// code before the conversion call is reached.
			compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, onEmpty);
			// Consumes the double on the stack and leaves whatever Callback.doubleToIntegerOrError
			// returns.
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "doubleToIntegerOrError", new Class[] { java.lang.Double.TYPE });
		}
	}
}
