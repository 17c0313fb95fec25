/*
 * Emits bytecode that casts a float to a double. compileToPrimitive compiles the base as a
 * primitive float and widens it on the operand stack. compileToItem emits new and dup for a
 * DoubleValue, calls compileToPrimitive, and then calls the DoubleValue(double) constructor. When
 * the cast admits an empty input, the two pending object references are listed on the unwind stack
 * of the OnEmpty policy so the empty path can clear them before pushing null.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode.converter
{
	public class FloatToDoubleCompiler : ConverterCompiler
	{
		[LineNumberTable(20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatToDoubleCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			10, 103, 103, 103, 103, 103, 103, 108,
			108, 108, 107, 108, 139, 110, 146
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
			GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType();
			int allowsEmpty = ((!Cardinality.allowsZero(castExpression.getCardinality())) ? 0 : 1);
			ExpressionCompiler.visitAnnotation(compiler, "FloatToDoubleConverter-Primitive");
			// Precondition: a cast that admits an empty input must come with an UnwindAndJump
			// target, otherwise IllegalArgumentException is thrown while compiling.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			compiler.compileToPrimitive(baseExpression, java.lang.Float.TYPE, onEmpty);
			// Widening never loses a float value, though it exposes the float's binary value: 0.1f
			// becomes about 0.10000000149011612, not 0.1.
			currentGenerator.cast(org.objectweb.asm.Type.FLOAT_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
		}

		[LineNumberTable(new byte[]
		{
			159, 165, 103, 103, 103, 103, 103, 103,
			108, 108, 109, 107, 107, 102, 103, 109,
			103, 109, 109, 107, 109, 148, 121, 109,
			109, 104, 104, 102, 104, 98, 146, 155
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToDoubleConverter-Item");
			// The two references to the new DoubleValue remain under the value while the base is
			// evaluated; the constructor consumes one of them and the double.
			currentGenerator.newInstance(ClassLiteral<DoubleValue>.Value);
			currentGenerator.dup();
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
				// Lists the two pending references so an empty base can remove them from the
				// operand stack before jumping to returnEmpty.
				Stack unwindStack = new Stack();
				unwindStack.push(ClassLiteral<DoubleValue>.Value);
				unwindStack.push(ClassLiteral<DoubleValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(unwindStack, returnEmpty);
				LabelInfo end = currentMethod.newLabel("end");
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, unwindAndJump);
				currentGenerator.invokeConstructor(ClassLiteral<DoubleValue>.Value, new Class[] { java.lang.Double.TYPE });
				// The constructor has consumed the pending references, so both entries come off
				// the unwind record.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				currentGenerator.goTo(end);
				currentMethod.placeLabel(returnEmpty);
				// On the empty path null replaces the item, keeping one reference on the stack at
				// end.
				currentGenerator.pushNull();
				currentMethod.placeLabel(end);
			}
			else
			{
				// The cardinality rules out an empty base, so the plain constructor sequence is
				// enough.
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, OnEmpty.UNREACHABLE);
				currentGenerator.invokeConstructor(ClassLiteral<DoubleValue>.Value, new Class[] { java.lang.Double.TYPE });
			}
		}
	}
}
