/*
 * Emits bytecode that casts a float to an integer. compileToItem compiles the base as a float,
 * widens it to double, and builds the item with IntegerValue.makeIntegerValue, whose
 * ConversionResult is turned into an atomic value by asAtomic; an empty input leaves null when the
 * cast admits one. compileToPrimitive takes a separate route, widening the float and passing it to
 * Callback.doubleToIntegerOrError. compileToItem does not call compileToPrimitive, so the two
 * methods produce their results through different library calls.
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
	public class FloatToIntegerCompiler : ConverterCompiler
	{
		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatToIntegerCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 163, 103, 103, 103, 103, 103, 103,
			108, 108, 109, 107, 103, 109, 109, 115,
			112, 126, 118, 104, 104, 102, 104, 98,
			113, 112, 126, 152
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToIntegerConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
				LabelInfo end = currentMethod.newLabel("end");
				// The base is compiled directly, so an empty value jumps to returnEmpty and no
				// unwinding of other stack entries is needed.
				compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));
				// makeIntegerValue takes a double, and widening a float to double keeps its value
				// exactly.
				currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				// makeIntegerValue returns a ConversionResult; asAtomic turns it into the atomic
				// value left as the item.
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				currentGenerator.goTo(end);
				currentMethod.placeLabel(returnEmpty);
				// Null stands for the empty result so that both paths meet at end with one
				// reference.
				currentGenerator.pushNull();
				currentMethod.placeLabel(end);
			}
			else
			{
				compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, OnEmpty.UNREACHABLE);
				currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "makeIntegerValue", new Class[] { java.lang.Double.TYPE });
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
			}
		}

		/// <summary>
		/// Leaves the result of Callback.doubleToIntegerOrError on the operand stack; requiredClass
		/// is not read here.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			2, 103, 103, 103, 108, 107, 108, 139,
			110, 112, 159, 1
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
			Generator currentGenerator = compiler.getCurrentGenerator();
			int allowsEmpty = ((!Cardinality.allowsZero(castExpression.getCardinality())) ? 0 : 1);
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Primitive");
			// Precondition: a cast that admits an empty input needs an UnwindAndJump target; any
			// other policy throws IllegalArgumentException during compilation.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, onEmpty);
			currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
			// The float has already been widened because doubleToIntegerOrError is invoked with a
			// double parameter.
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "doubleToIntegerOrError", new Class[] { java.lang.Double.TYPE });
		}
	}
}
