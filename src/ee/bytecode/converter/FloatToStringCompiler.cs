/*
 * Emits bytecode that casts a float operand to a string, either as primitive text or as a
 * StringValue item. The primitive text is a CharSequence, or a String when one is requested.
 * compileToItem builds on compileToPrimitive: it first emits the float-to-text code, then wraps
 * the result with StringValue.makeStringValue. When the cast may yield the empty sequence,
 * compileToItem passes an UnwindAndJump aimed at its own returnEmpty label, so an empty operand
 * skips the wrapping and leaves null as the item. Both methods write into the CompilerService's
 * current generator and method, so they must be called while that method is being generated.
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
	using StringValue = net.sf.saxon.value.StringValue;
	#endregion
	
	public class FloatToStringCompiler:ConverterCompiler
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FloatToStringCompiler()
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

			ExpressionCompiler.visitAnnotation(compiler, "FloatToStringConverter-Primitive");

			// An empty result needs a place to go, and only an UnwindAndJump gives one, so any
			// other OnEmpty is rejected when the cast's cardinality allows zero items.
			if (allowsEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
				throw new java.lang.IllegalArgumentException();

			// The operand is compiled as a float; if it is empty, the code emitted for onEmpty
			// leaves before the conversion below runs.
			compiler.compileToPrimitive(baseExpr, java.lang.Float.TYPE, onEmpty);
			
			// FloatValue.floatToString turns the float on the stack into its textual form, typed
			// here as a CharSequence.
			mv.invokeStaticMethod( ikvm.@internal.ClassLiteral<FloatValue>.Value, "floatToString", new java.lang.Class[]{java.lang.Float.TYPE} );
			
			// Only a request for String adds the toString call; any other requiredClass receives
			// the CharSequence as it is.
			if (requiredClass == ikvm.@internal.ClassLiteral<string>.Value)
			mv.invokeInstanceMethod( ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "toString", new java.lang.Class[0]);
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


			ExpressionCompiler.visitAnnotation(compiler, "FloatToStringConverter-Item");

			if (allowsEmpty)
			{
				// Output: conversion to primitive, followed by conditional code
				// which adds the corresponding wrapper.
                LabelInfo returnEmpty = vInfo.newLabel("returnEmpty");
                LabelInfo end = vInfo.newLabel("end");

                // This jump needs no unwind entries, because this method has pushed nothing onto
                // the operand stack before the operand is evaluated.
                compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, new OnEmpty.UnwindAndJump(returnEmpty));

                mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] { ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value });
				// On the non-empty path the StringValue skips the null push and meets the empty
				// path at end, so both paths leave exactly one reference.
				mv.goTo(end);
				vInfo.placeLabel(returnEmpty);
				mv.pushNull();
				vInfo.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.UNREACHABLE);
				mv.invokeStaticMethod(ikvm.@internal.ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[] { ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value } );
			}
		}
	}
}
