/*
 * Emits bytecode that casts an integer operand to a double, either as a primitive double or as a
 * DoubleValue item. Integers the compiler finds within long range are compiled as a long and
 * widened with a long-to-double cast. Other integers are built as IntegerValue items and read with
 * getDoubleValue, and a null item is routed through onEmpty. compileToItem allocates the
 * DoubleValue before calling the primitive path, so that the double lands above the object
 * reference for the constructor call. It also records those references so that the empty exit can
 * discard them.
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
	using DoubleValue = net.sf.saxon.value.DoubleValue;
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	#endregion
	
	public class IntegerToDoubleCompiler:ConverterCompiler
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IntegerToDoubleCompiler()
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

			ExpressionCompiler.visitAnnotation(compiler, "IntegerToDoubleConverter-Primitive");

			// A cast that may be empty needs an UnwindAndJump to carry the empty case away; any
			// other kind of OnEmpty is refused.
			if (allowsEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
				throw new java.lang.IllegalArgumentException();

			if (compiler.isInRangeForLong(baseExpr))
			{
				compiler.compileToPrimitive(baseExpr, java.lang.Long.TYPE, onEmpty);
				// A long is widened to a double on the stack; for example, 3 becomes 3.0, ready
				// for the DoubleValue constructor.
				mv.cast(org.objectweb.asm.Type.LONG_TYPE, org.objectweb.asm.Type.DOUBLE_TYPE);
			}
			else
			{
				compiler.compileToItem(baseExpr);
				if (allowsEmpty)
				{
					// An empty operand is a null item, which leaves through onEmpty
					LabelInfo notEmpty = compiler.getCurrentMethod().newLabel("notEmpty");
					// ifNonNull consumes the duplicate, so the item itself remains on the stack
					// whichever branch is taken.
					mv.dup();
					mv.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<IntegerValue>.Value);
					// The IntegerValue pushed onto the unwind stack just before this call makes
					// the empty exit pop the null item still on the stack; the entry is removed
					// after notEmpty because the non-empty path uses that item.
					onEmpty.generate(mv);
					compiler.getCurrentMethod().placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				}
				mv.checkClass(ikvm.@internal.ClassLiteral<IntegerValue>.Value);
				// getDoubleValue reads the IntegerValue as a double directly, which covers
				// operands not known to fit in a long.
				mv.invokeInstanceMethod(ikvm.@internal.ClassLiteral<IntegerValue>.Value, "getDoubleValue", new java.lang.Class[0]);
			}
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

			ExpressionCompiler.visitAnnotation(compiler, "IntegerToDoubleConverter-Item");

			// The reference is allocated and duplicated before the argument is computed; the
			// constructor then consumes one copy with the double, leaving the initialised
			// DoubleValue.
			mv.newInstance( org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<DoubleValue>.Value) );
			mv.dup();

			if (allowsEmpty)
			{
				// Output: conversion to primitive, followed by conditional code
				// which adds the corresponding wrapper.
				LabelInfo returnEmpty = vInfo.newLabel("returnEmpty");
				// These two entries stand for the references from new and dup, which the empty
				// exit must pop so that returnEmpty starts with the stack as it was before new.
				java.util.Stack emptyStack = new java.util.Stack();
				emptyStack.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				emptyStack.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				OnEmpty.UnwindAndJump onEmpty = new OnEmpty.UnwindAndJump(emptyStack, returnEmpty);
				LabelInfo end = vInfo.newLabel("end");

				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, onEmpty);
				mv.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE} );
				// Once the constructor has been emitted, the references the entries describe are
				// no longer on the stack as recorded, so both entries are removed.
				onEmpty.getUnwindStack().pop();
				onEmpty.getUnwindStack().pop();

				mv.goTo(end);
				vInfo.placeLabel(returnEmpty);
				// null stands in for the DoubleValue, so both paths reach end with one reference
				// on the stack.
				mv.pushNull();
				vInfo.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.UNREACHABLE);
				mv.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE} );
			}
		}
	}
}
