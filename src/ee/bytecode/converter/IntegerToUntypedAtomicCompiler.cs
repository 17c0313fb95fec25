/*
 * Emits bytecode that casts an integer-valued expression to xs:untypedAtomic. compileToItem first
 * pushes a new, uninitialised UntypedAtomicValue and a duplicate of it. compileToPrimitive then
 * pushes the text, and the constructor consumes the duplicate and the text, leaving the
 * initialised object. Because those two references sit beneath the operand, an empty input must
 * discard them before jumping. compileToItem therefore lists them on an unwind stack held by an
 * UnwindAndJump. compileToPrimitive temporarily adds the pending integer item to that stack while
 * it emits the jump.
 */
using System;
using IKVM.Attributes;
using Runtime = IKVM.Runtime;
using org.objectweb.asm;
using ikvm.@internal;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode.converter
{
	
	
	/// <summary>
	/// A converter compiler for converting xs:integer value to an xs:untypedAtomic
	/// </summary>
    public class IntegerToUntypedAtomicCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression)expression;
			Expression operand = cast.getBaseExpression();
			Generator generator = compiler.getCurrentGenerator();
			bool allowsEmpty = Cardinality.allowsZero(cast.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToUntypedAtomicConverter-Primitive");
			// When empty input is allowed, only UnwindAndJump is accepted, because the empty case
			// must leave the stack and branch away.
			if (allowsEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				// compileToItem passes RETURN_NULL only when empty is not allowed, so its own
				// calls never reach this throw.
				throw new java.lang.IllegalArgumentException();
			}
			if (compiler.isInRangeForLong(operand))
			{
				compiler.compileToPrimitive(operand, java.lang.Long.TYPE, onEmpty);
				generator.invokeStaticMethod(ClassLiteral<java.lang.Long>.Value, "toString", new java.lang.Class[] { java.lang.Long.TYPE });
			}
			else
			{
				compiler.compileToItem(operand);
				if (allowsEmpty)
				{
					// An empty operand is a null item, which leaves through onEmpty
					LabelInfo notEmpty = compiler.getCurrentMethod().newLabel("notEmpty");
					// The item is duplicated so that the null test consumes the copy and the
					// original stays for checkClass on the non-empty path.
					generator.dup();
					generator.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push(ClassLiteral<IntegerValue>.Value);
					// The jump is emitted while the null item still sits on the operand stack. For
					// that reason the IntegerValue entry is added to the unwind stack just before
					// this call and popped afterwards, which restores the caller's unwind stack.
					onEmpty.generate(generator);
					compiler.getCurrentMethod().placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
				generator.checkClass(ClassLiteral<IntegerValue>.Value);
				if (requiredClass == ClassLiteral<java.lang.String>.Value)
				{
					generator.invokeInstanceMethod(ClassLiteral<IntegerValue>.Value, "getStringValue", new java.lang.Class[0]);
				}
				else
				{
					generator.invokeInstanceMethod(ClassLiteral<IntegerValue>.Value, "getStringValueCS", new java.lang.Class[0]);
				}
			}
		}

		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression cast = (CastExpression)expression;
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			bool allowsEmpty = Cardinality.allowsZero(cast.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToUntypedAtomicConverter-Item");
			// This is the new-then-dup pattern. The constructor call later consumes the copy and
			// the text argument, leaving one initialised reference.
			generator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<UntypedAtomicValue>.Value));
			generator.dup();
			if (allowsEmpty)
			{
				LabelInfo returnEmptyLabel = method.newLabel("returnEmpty");
				// The two entries match the new reference and its duplicate, which the empty path
				// must unwind.
				java.util.Stack unwindStack = new java.util.Stack();
				unwindStack.push(ClassLiteral<UntypedAtomicValue>.Value);
				unwindStack.push(ClassLiteral<UntypedAtomicValue>.Value);
				OnEmpty.UnwindAndJump onEmpty = new OnEmpty.UnwindAndJump(unwindStack, returnEmptyLabel);
				LabelInfo endLabel = method.newLabel("end");
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
				generator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
				// The constructor has consumed both references, so their entries are removed to
				// keep the unwind stack in step with the operand stack.
				onEmpty.getUnwindStack().pop();
				onEmpty.getUnwindStack().pop();
				generator.goTo(endLabel);
				method.placeLabel(returnEmptyLabel);
				// On the empty path the uninitialised references have been unwound, and null
				// becomes the result.
				generator.pushNull();
				method.placeLabel(endLabel);
			}
			else
			{
				// Empty is not allowed here, so RETURN_NULL passes the UnwindAndJump check in
				// compileToPrimitive.
				compileToPrimitive(compiler, expression, ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_NULL);
				generator.invokeConstructor(ClassLiteral<UntypedAtomicValue>.Value, new java.lang.Class[] { ClassLiteral<java.lang.CharSequence>.Value });
			}
		}
	}
}
