/*
 * Emits bytecode that casts a float operand to an untypedAtomic value, either as primitive text or
 * as an UntypedAtomicValue item. The primitive path compiles the operand as a float and converts
 * it with FloatValue.floatToString, producing a CharSequence, or a String when that is required.
 * The item path allocates the UntypedAtomicValue first and then runs the primitive path to produce
 * the constructor's CharSequence argument. In the empty case, two uninitialised references must
 * therefore be discarded. All code goes to the CompilerService's current generator and method.
 */
namespace com.weldelia.ee.bytecode.converter
{
	#region Imports
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using FloatValue = net.sf.saxon.value.FloatValue;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;
	#endregion
	
	public class FloatToUntypedAtomicCompiler:ConverterCompiler
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FloatToUntypedAtomicCompiler()
		{
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpr = (CastExpression) expression;
			Expression baseExpr = castExpr.getBaseExpression();
			Generator mv = compiler.getCurrentGenerator();
			
			AtomicType sourceType = (AtomicType) baseExpr.getItemType();
			bool allowsEmpty = Cardinality.allowsZero(castExpr.getCardinality());

			ExpressionCompiler.visitAnnotation(compiler, "FloatToUntypedAtomicConverter-Primitive");

			// When the cast allows zero items, the empty case must have a jump target, so any
			// OnEmpty other than UnwindAndJump is rejected.
			if (allowsEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
				throw new java.lang.IllegalArgumentException();

			compiler.compileToPrimitive(baseExpr, java.lang.Float.TYPE, onEmpty);
			// The float on the stack becomes its text as a CharSequence, which is the type the
			// UntypedAtomicValue constructor takes.
			mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<FloatValue>.Value, "floatToString", new java.lang.Class[] { java.lang.Float.TYPE });
			
			// A String is produced only when requiredClass asks for it; otherwise the CharSequence
			// is left on the stack.
			if (requiredClass == ikvm.@internal.ClassLiteral<string>.Value)
			mv.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "toString", new java.lang.Class[0] );
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpr = (CastExpression) expression;
			Expression baseExpr = castExpr.getBaseExpression();
			Generator mv = compiler.getCurrentGenerator();
            GeneratedMethodInfo vInfo = compiler.getCurrentMethod();
			
			AtomicType sourceType = (AtomicType) baseExpr.getItemType();
			bool allowsEmpty = Cardinality.allowsZero(castExpr.getCardinality());

			ExpressionCompiler.visitAnnotation(compiler, "FloatToUntypedAtomicConverter-Item");

			// The new and dup instructions come before the argument is computed because the
			// constructor call needs the object reference beneath its CharSequence argument, and
			// the dup keeps one reference after the constructor consumes the other.
			mv.newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<UntypedAtomicValue>.Value));
			mv.dup();

			if (allowsEmpty)
			{
				// Output: conversion to primitive, followed by conditional code
				// which adds the corresponding wrapper.
                LabelInfo returnEmpty = vInfo.newLabel("returnEmpty");
				// The unwind stack lists what sits on the operand stack when an empty operand is
				// found: the two UntypedAtomicValue references from new and dup, which the empty
				// exit must pop before jumping to returnEmpty.
				java.util.Stack emptyStack = new java.util.Stack();
				emptyStack.push(ikvm.@internal.ClassLiteral<UntypedAtomicValue>.Value);
				emptyStack.push(ikvm.@internal.ClassLiteral<UntypedAtomicValue>.Value);
				OnEmpty.UnwindAndJump onEmpty = new OnEmpty.UnwindAndJump(emptyStack, returnEmpty);
				LabelInfo end = vInfo.newLabel("end");

                compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, onEmpty);
				mv.invokeConstructor(ikvm.@internal.ClassLiteral<UntypedAtomicValue>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
				// The two entries describe the stack only up to the constructor call, which
				// consumes one reference and initialises the other, so they are taken off here.
				onEmpty.getUnwindStack().pop();
				onEmpty.getUnwindStack().pop();

				mv.goTo(end);
				vInfo.placeLabel(returnEmpty);
				// On the empty path the stack has been unwound to its state before new, so pushing
				// null leaves the same single reference that the non-empty path has at end.
				mv.pushNull();
				vInfo.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				mv.invokeConstructor(ikvm.@internal.ClassLiteral<UntypedAtomicValue>.Value, new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value} );
			}
		}
	}
}
