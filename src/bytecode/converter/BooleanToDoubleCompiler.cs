/*
 * Emits bytecode for casting a boolean value to a double. compileToPrimitive leaves a JVM double
 * on the operand stack: 1.0 for true and 0.0 for false. compileToItem wraps that double in a
 * DoubleValue through makeDoubleValue. When the cast's cardinality allows an empty operand,
 * compileToItem gives compileToPrimitive an UnwindAndJump target, and the empty case then ends
 * with a null item. Both methods write into the compiler's current generator and method, so they
 * must run while that method body is being built.
 */
using System;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using Generator = com.weldelia.bytecode.util.Generator;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using CastExpression = net.sf.saxon.expr.CastExpression;
using Expression = net.sf.saxon.expr.Expression;
using Converter = net.sf.saxon.type.Converter;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using Cardinality = net.sf.saxon.value.Cardinality;

namespace com.weldelia.bytecode.converter
{
	
	public class BooleanToDoubleCompiler:ConverterCompiler
	{
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(13)]
		public BooleanToDoubleCompiler():base()
		{
		}
		
		
		/// <summary>
		/// Leaves one double on the stack. If the operand may be empty, it leaves early through
		/// onEmpty instead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 180, 103, 103, 103, 103, 109, 107, 109, 139, 103, 109, 109, 104, 107, 104, 104, 107, 104, 104})]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			// allowsZero is true when the cast's cardinality permits an empty sequence. That flag
			// alone decides whether the null test below is emitted.
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToDoubleConverter-Primitive");
			// An empty operand needs a place to jump to, and only UnwindAndJump supplies one. A
			// possibly-empty cast with any other OnEmpty is rejected while the code is compiled,
			// not when it runs.
			if (mayBeEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException();
			}
			
			if (mayBeEmpty)
			{
				// compileToPrimitive has no boolean case, so the item is tested for empty here; an
				// empty one is popped before the caller's jump.
				LabelInfo l_notEmpty = methodInfo.newLabel("notEmpty");
				compiler.compileToItem(baseExp);
				// ifNonNull consumes one copy of the item. The other copy is what checkClass and
				// getBooleanValue work on when the item is present.
				generator.dup();
				generator.ifNonNull(l_notEmpty.label());
				generator.pop();
				onEmpty.generate(generator);
				methodInfo.placeLabel(l_notEmpty);
				// The item is cast to BooleanValue and unwrapped to a JVM boolean. This matches
				// what compileToBoolean leaves in the other branch, so both paths meet the same
				// test below.
				generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			}
			else
			{
				// Without an empty case, the base expression compiles straight to a primitive
				// boolean with no item in between.
				compiler.compileToBoolean(baseExp);
			}
			
			
			LabelInfo l_isTrue = methodInfo.newLabel("isTrue");
			LabelInfo l_finishCast = methodInfo.newLabel("castEnd");
			// ifTrue branches on a nonzero value. Traced: true (1) jumps to isTrue and pushes 1.0;
			// false (0) falls through, pushes 0.0 and jumps. Both reach castEnd with exactly one
			// double on the stack.
			generator.ifTrue(l_isTrue);
			generator.push(0.0D);
			generator.goTo(l_finishCast);
			methodInfo.placeLabel(l_isTrue);
			generator.push(1.0D);
			generator.goTo(l_finishCast);
			methodInfo.placeLabel(l_finishCast);
		}
		
		/// <summary>
		/// Produces a DoubleValue item, or null when the operand is empty. The returnEmpty branch
		/// pushes the null, and the non-empty path jumps over it to end.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 158, 103, 103, 103, 108, 107, 102, 109, 109, 116, 126, 104, 104, 102, 104, 98, 114, 158})]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToItem(com.weldelia.bytecode.util.CompilerService compiler, Expression expression)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			
			CastExpression cast = (CastExpression) expression;
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToDoubleConverter-Item");
			if (mayBeEmpty)
			{
				
				LabelInfo l_returnEmpty = methodInfo.newLabel("returnEmpty");
				LabelInfo l_end = methodInfo.newLabel("end");
				
				// No object is allocated before this call, so the jump target is built from the
				// label alone.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, new OnEmpty.UnwindAndJump(l_returnEmpty));
				
				// makeDoubleValue consumes the double left by compileToPrimitive and leaves a
				// DoubleValue reference in its place.
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{java.lang.Double.TYPE});
				generator.goTo(l_end);
				methodInfo.placeLabel(l_returnEmpty);
				// Both branches join at end with a single reference on the stack: a DoubleValue,
				// or null for the empty sequence.
				generator.pushNull();
				methodInfo.placeLabel(l_end);
			}
			else
			{
				
				// compileToPrimitive only emits its empty test when the cardinality allows zero.
				// On this path RETURN_NULL is therefore never acted on.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.RETURN_NULL);
				
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{java.lang.Double.TYPE});
			}
		}
	}
}
