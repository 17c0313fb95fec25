/*
 * Emits bytecode that casts a float operand to an integer by reusing the double conversion
 * routines. Both forms compile the operand as a primitive float and widen it to double. The item
 * form then calls IntegerValue.makeIntegerValue(double) and asAtomic. The primitive form calls
 * Callback.doubleToIntegerOrError. When the cast's cardinality allows an empty result, the item
 * form routes an empty operand to a label that pushes null instead of an item.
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

	public class FloatToIntegerCompiler : ConverterCompiler
	{
		[LineNumberTable(new byte[] { 159, 163, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 103, 109, 109, 115, 112, 126, 118, 104, 104, 102, 104, 98, 113, 112, 126, 150 })]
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
			// num is 1 when the cast's cardinality admits an empty result, and it picks between
			// the labelled path and the straight path.
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "FloatToIntegerConverter-Item");
			if (num != 0)
			{
				LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				LabelInfo labelInfo2 = currentMethod.newLabel("end");
				// The operand is compiled directly as a float, and the returnEmpty label receives
				// control when it turns out to be empty.
				compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(labelInfo));
				// makeIntegerValue has only a double overload here, so the float is widened first;
				// float-to-double widening is exact, so 3.0f becomes 3.0 with no rounding.
				currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				// asAtomic unwraps the ConversionResult from makeIntegerValue into the atomic
				// value left on the stack.
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				// Skips the null push so a converted value is the only thing left on the stack.
				currentGenerator.goTo(labelInfo2);
				currentMethod.placeLabel(labelInfo);
				// Reached only through returnEmpty, where null stands in for the item.
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
			}
			else
			{
				// The cast cannot be empty here, so the operand is compiled with RETURN_NULL and
				// the conversion runs unconditionally.
				compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
			}
		}

		[LineNumberTable(new byte[] { 2, 103, 103, 103, 108, 107, 108, 139, 110, 112, 158 })]
		[Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Primitive");
			// Precondition: if the result may be empty, the caller must pass an UnwindAndJump
			// strategy, and any other OnEmpty is rejected.
			if (num != 0 && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			// onEmpty goes straight to the operand's compilation, so an empty operand leaves this
			// code before the widening and the helper call.
			compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, onEmpty);
			// Callback.doubleToIntegerOrError takes a double, so the float on the stack is widened
			// before the call.
			currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "doubleToIntegerOrError", new Class[] { java.lang.Double.TYPE });
		}
	}
}
