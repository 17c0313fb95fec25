/*
 * Emits bytecode that compiles a float operand, formats it with FloatValue.floatToString and wraps
 * the text in an UntypedAtomicValue. compileToPrimitive yields the text as a CharSequence or
 * String, and compileToItem builds the UntypedAtomicValue around it. If the cast's cardinality
 * permits an empty operand, compileToItem sets up an unwind-and-jump handler so that case drops
 * the partly built object and produces null.
 */
using System.Runtime.CompilerServices;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using java.util;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using java.lang;
using IKVM.Attributes;
namespace com.weldelia.bytecode.converter
{
	public class FloatToUntypedAtomicCompiler : ConverterCompiler
	{
		[LineNumberTable(20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FloatToUntypedAtomicCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			8, 103, 103, 103, 103, 103, 103, 108, 109, 109,
			107, 109, 171, 110, 126, 104, 150
		})]
		[ThrowsAttribute(new global::System.Type[]
		{
			typeof(CannotCompileException)
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType baseType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			// n is 1 if the cast's cardinality allows an empty operand, else 0.
			int n = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "FloatToUntypedAtomicConverter-Primitive");
			// For a possibly empty operand only an UnwindAndJump handler is accepted, since the
			// empty path must clear values the caller has already pushed; anything else raises
			// IllegalArgumentException during compilation.
			if (n != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			// The float is compiled with the caller's onEmpty, so an empty operand jumps away
			// before floatToString is reached.
			compiler.compileToPrimitive(baseExpression, Float.TYPE, onEmpty);
			// Stack [float] becomes [CharSequence] with the float's string form; String callers
			// get a further toString.
			currentGenerator.invokeStaticMethod(ClassLiteral<FloatValue>.Value, "floatToString", new Class[]
			{
				Float.TYPE
			});
			if (requiredClass == ClassLiteral<String>.Value)
			{
				currentGenerator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString", new Class[0]);
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 165, 103, 103, 103, 103, 103, 103, 109, 110,
			109, 107, 112, 102, 103, 109, 103, 109, 109, 107,
			109, 111, 121, 109, 109, 104, 104, 102, 104, 98,
			114, 153
		})]
		[ThrowsAttribute(new global::System.Type[]
		{
			typeof(CannotCompileException)
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType baseType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			int n = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "FloatToUntypedAtomicConverter-Item");
			((GeneratorAdapter)currentGenerator).newInstance(Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
			// The object is allocated and duplicated before the operand is compiled, giving [new,
			// new]; the constructor later takes one copy plus the text and leaves the initialised
			// value.
			currentGenerator.dup();
			if (n != 0)
			{
				LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				// Two UntypedAtomicValue entries record the references sitting under the operand,
				// so the handler pops them before jumping to returnEmpty.
				Stack stack = new Stack();
				stack.push(ClassLiteral<UntypedAtomicValue>.Value);
				stack.push(ClassLiteral<UntypedAtomicValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(stack, labelInfo);
				LabelInfo labelInfo2 = currentMethod.newLabel("end");
				compileToPrimitive(compiler, expression, ClassLiteral<CharSequence>.Value, unwindAndJump);
				currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[]
				{
					ClassLiteral<CharSequence>.Value
				});
				// With the constructor call emitted those two references are no longer pending, so
				// their entries are dropped.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				currentGenerator.goTo(labelInfo2);
				// Only the empty path lands at returnEmpty; it pushes null, and end joins it with
				// the normal path, each leaving one reference.
				currentMethod.placeLabel(labelInfo);
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
				return;
			}
			// A non-empty cardinality lets RETURN_NULL through compileToPrimitive's check.
			compileToPrimitive(compiler, expression, ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_NULL);
			currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[]
			{
				ClassLiteral<CharSequence>.Value
			});
		}
	}
}
