/*
 * Emits bytecode that casts an integer operand to a boolean, either as a primitive boolean or as a
 * BooleanValue item. The primitive path obtains the integer as a long, either directly when the
 * compiler finds it in long range or by unboxing an IntegerValue item. It then maps zero to false
 * and any other value to true by way of Long.signum. compileToItem calls the primitive path and
 * boxes the result with BooleanValue.get. When the cast can be empty, it sends the empty case to
 * its own label, where null is pushed instead.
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
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	#endregion
	
	public class IntegerToBooleanCompiler:ConverterCompiler
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IntegerToBooleanCompiler()
		{
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"/>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpr = (CastExpression) expression;
			Expression baseExpr = castExpr.getBaseExpression();
			Generator mv = compiler.getCurrentGenerator();
			GeneratedMethodInfo vInfo = compiler.getCurrentMethod();
			
			AtomicType sourceType = (AtomicType) baseExpr.getItemType();
			bool allowsEmpty = Cardinality.allowsZero(castExpr.getCardinality());

			ExpressionCompiler.visitAnnotation(compiler, "IntegerToBooleanConverter-Primitive");

			// When an empty operand is possible, an UnwindAndJump must be supplied as the jump
			// target; any other OnEmpty is rejected before any code is emitted.
			if (allowsEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException ();
			}
			
			// Operands known to fit in a long are compiled straight to a long primitive; all
			// others are built as items and unboxed below.
			if (compiler.isInRangeForLong(baseExpr))
			{
				compiler.compileToPrimitive(baseExpr, java.lang.Long.TYPE, onEmpty);
			}
			else
			{
				compiler.compileToItem(baseExpr);
				if (allowsEmpty)
				{
					// An empty operand is a null item, which leaves through onEmpty
					LabelInfo notEmpty = vInfo.newLabel("notEmpty");
					// The dup is consumed by ifNonNull, so the original item stays on the stack on
					// both branches.
					mv.dup();
					mv.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<IntegerValue>.Value);
					// The null item is still on the operand stack here, so IntegerValue is
					// recorded on the unwind stack before the exit is generated, letting that exit
					// pop it; the record is removed once notEmpty is placed, because the non-empty
					// path consumes the item itself.
					onEmpty.generate(mv);
					vInfo.placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				}
				// checkClass confirms the item is an IntegerValue before longValue reads it as a
				// long.
				mv.checkClass( ikvm.@internal.ClassLiteral<IntegerValue>.Value);
				mv.invokeInstanceMethod(ikvm.@internal.ClassLiteral<IntegerValue>.Value, "longValue", new java.lang.Class[0]);
			}
			
			LabelInfo isTrue = vInfo.newLabel("isTrue");
			LabelInfo end = vInfo.newLabel("castBooleanEnd");
			
			// Long.signum maps the long to -1, 0 or 1, so 7 gives 1, -3 gives -1 and 0 gives 0;
			// only zero reaches the push of false, and each branch leaves one boolean at
			// castBooleanEnd.
			mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<java.lang.Long>.Value, "signum", new java.lang.Class[] { java.lang.Long.TYPE } );
			mv.ifTrue(isTrue);
			mv.push(false);
			mv.goTo(end);
			vInfo.placeLabel(isTrue);
			mv.push(true);
			vInfo.placeLabel(end);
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

			ExpressionCompiler.visitAnnotation(compiler, "IntegerToBooleanConverter-Item");

			if (allowsEmpty)
			{
				// Output: conversion to primitive, followed by conditional code
				// which adds the corresponding wrapper.
				LabelInfo returnEmpty = vInfo.newLabel("returnEmpty");
				LabelInfo end = vInfo.newLabel("end");

				// An empty operand jumps straight to returnEmpty, where null replaces the
				// BooleanValue; otherwise BooleanValue.get boxes the boolean left by the primitive
				// code.
				compileToPrimitive(compiler, expression, java.lang.Long.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));

				mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<BooleanValue>.Value, "get", new java.lang.Class[] { java.lang.Boolean.TYPE } );
				mv.goTo(end);
				vInfo.placeLabel(returnEmpty);
				mv.pushNull();
				vInfo.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, OnEmpty.UNREACHABLE);
				mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<BooleanValue>.Value, "get", new java.lang.Class[] { java.lang.Boolean.TYPE } );
			}
		}
	}
}
