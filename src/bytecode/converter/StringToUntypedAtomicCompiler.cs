/*
 * Emits bytecode that turns a string operand into an UntypedAtomicValue with its text unchanged.
 * compileToPrimitive only compiles the operand as a String, forwarding the OnEmpty handling.
 * compileToItem wraps that String in a new UntypedAtomicValue. When the cast may see an empty
 * operand, it registers an unwind-and-jump handler that discards the partly built object and
 * yields null.
 */
using com.weldelia.bytecode.util;
using IKVM.Attributes;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using java.lang;
using System.Runtime.CompilerServices;
namespace com.weldelia.bytecode.converter
{
	public class StringToUntypedAtomicCompiler : ConverterCompiler
	{
		[LineNumberTable(19)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringToUntypedAtomicCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			9, 103, 103, 107, 110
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
			ExpressionCompiler.visitAnnotation(compiler, "StringToUntypedAtomicConverter-Primitive");
			// A String is produced whatever requiredClass asks for, which also serves a
			// CharSequence request; no cardinality check is made here, so the given onEmpty alone
			// decides what an empty operand does.
			compiler.compileToPrimitive(baseExpression, ClassLiteral<String>.Value, onEmpty);
		}

		[LineNumberTable(new byte[]
		{
			159, 164, 103, 103, 103, 103, 103, 103, 109, 110,
			109, 107, 103, 109, 103, 109, 109, 107, 109, 112,
			102, 111, 121, 109, 109, 104, 104, 102, 104, 98,
			112, 102, 114, 153
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new global::System.Type[]
		{
			typeof(CannotCompileException)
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
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			// n is 1 when the cast's cardinality allows an empty operand, selecting the path with
			// an unwind handler.
			int n = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToUntypedAtomicConverter-Item");
			if (n != 0)
			{
				LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				// The two entries describe the references that newInstance and dup place under the
				// operand, so an empty operand's handler can pop them before jumping to
				// returnEmpty.
				java.util.Stack stack = new java.util.Stack();
				stack.push(ClassLiteral<UntypedAtomicValue>.Value);
				stack.push(ClassLiteral<UntypedAtomicValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(stack, labelInfo);
				LabelInfo labelInfo2 = currentMethod.newLabel("end");
				((GeneratorAdapter)currentGenerator).newInstance(Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
				// Stack becomes [new, new] before the operand is compiled; the constructor
				// consumes one copy and the String and leaves the initialised value.
				currentGenerator.dup();
				compileToPrimitive(compiler, expression, ClassLiteral<String>.Value, unwindAndJump);
				// The constructor is declared with a CharSequence parameter, which the String on
				// the stack satisfies.
				currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[]
				{
					ClassLiteral<CharSequence>.Value
				});
				// After the constructor call the two references no longer need unwinding, so their
				// entries are removed.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				currentGenerator.goTo(labelInfo2);
				// returnEmpty is reached only by the handler's jump; it pushes null, and end joins
				// both paths with one reference on the stack.
				currentMethod.placeLabel(labelInfo);
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
				return;
			}
			((GeneratorAdapter)currentGenerator).newInstance(Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
			currentGenerator.dup();
			// Without a possible empty operand no handler is needed, and RETURN_NULL is passed
			// straight to compileToPrimitive.
			compileToPrimitive(compiler, expression, ClassLiteral<String>.Value, OnEmpty.RETURN_NULL);
			currentGenerator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new Class[]
			{
				ClassLiteral<CharSequence>.Value
			});
		}
	}
}
