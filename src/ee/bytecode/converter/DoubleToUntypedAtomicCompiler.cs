/*
 * Emits bytecode that casts a double to an untypedAtomic value. compileToPrimitive produces the
 * double's text through DoubleValue.doubleToString, like the string converter, but requires the
 * caller to supply an UnwindAndJump whenever the cast admits an empty input. compileToItem emits
 * new and dup for an UntypedAtomicValue before the text is computed, then calls its constructor
 * with the CharSequence. Because those two references sit on the operand stack under the value
 * while the base is evaluated, they are recorded on the unwind stack handed to the OnEmpty policy,
 * and taken off that record once the constructor has been called.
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
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode.converter
{
	public class DoubleToUntypedAtomicCompiler : ConverterCompiler
	{
		[LineNumberTable(20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToUntypedAtomicCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			8, 103, 103, 103, 103, 103, 103, 108,
			108, 108, 107, 108, 171, 110, 126, 104,
			152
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToUntypedAtomicConverter-Primitive");
			// Precondition: a cast that admits an empty input must come with an UnwindAndJump
			// target; any other policy stops compilation with IllegalArgumentException.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			// The base is compiled as a primitive double, and an empty base follows the caller's
			// policy.
			compiler.compileToPrimitive(baseExpression, java.lang.Double.TYPE, onEmpty);
			currentGenerator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "doubleToString", new Class[] { java.lang.Double.TYPE });
			if (requiredClass == ClassLiteral<java.lang.String>.Value)
			{
				// Added only for a String target; compileToItem asks for CharSequence, which the
				// constructor accepts directly.
				currentGenerator.invokeInstanceMethod(ClassLiteral<java.lang.CharSequence>.Value, "toString", new Class[0]);
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 165, 103, 103, 103, 103, 103, 103,
			108, 108, 109, 107, 112, 102, 103, 109,
			103, 109, 109, 107, 109, 111, 121, 109,
			109, 104, 104, 102, 104, 98, 114, 155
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToUntypedAtomicConverter-Item");
			// new followed by dup leaves two references to the uninitialised object; the
			// constructor call consumes one of them plus the text, leaving the finished item.
			currentGenerator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
			currentGenerator.dup();
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = currentMethod.newLabel("returnEmpty");
				// Records the two references lying below the value, so the empty path knows what
				// must come off the operand stack before it reaches returnEmpty.
				Stack unwindStack = new Stack();
				unwindStack.push(ClassLiteral<UntypedAtomicValue>.Value);
				unwindStack.push(ClassLiteral<UntypedAtomicValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(unwindStack, returnEmpty);
				LabelInfo end = currentMethod.newLabel("end");
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, unwindAndJump);
				currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				// After the constructor call those references are no longer pending, so their two
				// entries are removed from the unwind record.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				currentGenerator.goTo(end);
				currentMethod.placeLabel(returnEmpty);
				// On the empty path the two references have been unwound, and null becomes the
				// single result at end.
				currentGenerator.pushNull();
				currentMethod.placeLabel(end);
			}
			else
			{
				// The cardinality rules out an empty base, so the object references need no
				// unwinding.
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[] { ClassLiteral<java.lang.CharSequence>.Value });
			}
		}
	}
}
