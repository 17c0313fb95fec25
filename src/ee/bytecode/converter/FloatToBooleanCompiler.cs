/*
 * Emits bytecode that casts a float to a boolean: positive zero, negative zero and NaN give false,
 * and every other value gives true. compileToPrimitive compiles the base as a float, tests it
 * against zero and then with Float.isNaN, and leaves a JVM boolean. compileToItem turns that
 * boolean into a BooleanValue item, or leaves null for an empty input when the cast admits one,
 * using the same label pattern as the other converters.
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
	public class FloatToBooleanCompiler : ConverterCompiler
	{
		[LineNumberTable(17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatToBooleanCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 189, 103, 103, 103, 103, 103, 103,
			108, 108, 109, 107, 109, 139, 110, 109,
			109, 109, 102, 107, 119, 134, 103, 104,
			104, 126, 136, 103, 104, 104, 103, 138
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
			AtomicType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType();
			int allowsEmpty = ((!Cardinality.allowsZero(castExpression.getCardinality())) ? 0 : 1);
			ExpressionCompiler.visitAnnotation(compiler, "FloatToBooleanConverter-Primitive");
			// Precondition: a cast that admits an empty input needs an UnwindAndJump target;
			// otherwise compilation stops with IllegalArgumentException.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, onEmpty);
			LabelInfo checkForNaN = currentMethod.newLabel("checkForNaN");
			LabelInfo isTrue_cast = currentMethod.newLabel("isTrue_cast");
			LabelInfo castEnd = currentMethod.newLabel("castEnd");
			// The comparison consumes both of its operands, so a copy of the float is kept for the
			// NaN test.
			currentGenerator.dup();
			currentGenerator.push(0f);
			// The NE mode is passed to ifCmp unchanged; when the branch is not taken
			// the value is treated as zero, including negative zero, which compares equal to 0.
			// NaN compares unequal, so it too goes to the NaN test.
			currentGenerator.ifCmp(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.commons.GeneratorAdapter.NE, checkForNaN.label());
			// Zero path: the kept copy is discarded and false is pushed, so the stack holds just
			// the boolean at castEnd.
			currentGenerator.pop();
			currentGenerator.push(false);
			currentGenerator.goTo(castEnd);
			currentMethod.placeLabel(checkForNaN);
			// Float.isNaN consumes the kept copy. Examples: NaN gives true here and the cast
			// yields false; 2.5f gives false, branches to isTrue_cast and yields true.
			currentGenerator.invokeStaticMethod(ClassLiteral<java.lang.Float>.Value, "isNaN", new Class[] { java.lang.Float.TYPE });
			// A value that is neither zero nor NaN, such as -1.0f or infinity, branches to push
			// true.
			currentGenerator.ifFalse(isTrue_cast);
			currentGenerator.push(false);
			currentGenerator.goTo(castEnd);
			currentMethod.placeLabel(isTrue_cast);
			currentGenerator.push(true);
			currentMethod.placeLabel(castEnd);
		}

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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToBooleanConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
				LabelInfo end = currentMethod.newLabel("end");
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));
				// BooleanValue.get consumes the 0 or 1 left by compileToPrimitive and leaves the
				// matching item.
				currentGenerator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new Class[] { java.lang.Boolean.TYPE });
				currentGenerator.goTo(end);
				currentMethod.placeLabel(returnEmpty);
				// Null stands for the empty result, so each path leaves one reference at end.
				currentGenerator.pushNull();
				currentMethod.placeLabel(end);
			}
			else
			{
				// The cardinality rules out an empty base, so no labels are needed.
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, OnEmpty.UNREACHABLE);
				currentGenerator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new Class[] { java.lang.Boolean.TYPE });
			}
		}
	}
}
