/*
 * Emits bytecode for casting a boolean value to a float. compileToPrimitive leaves 1.0F or 0.0F on
 * the operand stack, and compileToItem wraps that value with FloatValue.makeFloatValue. If the
 * cast's cardinality allows an empty operand, the item form passes an UnwindAndJump whose target
 * pushes null. In that case the primitive form tests the compiled item for null before unwrapping
 * it as a BooleanValue. Both methods emit into the compiler's current generator and method.
 */
using System;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Generator = com.weldelia.bytecode.util.Generator;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using CastExpression = net.sf.saxon.expr.CastExpression;
using Converter = net.sf.saxon.type.Converter;
using Cardinality = net.sf.saxon.value.Cardinality;
namespace com.weldelia.bytecode.converter
{
	public class BooleanToFloatCompiler:ConverterCompiler
	{
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(16)]
		public BooleanToFloatCompiler():base()
		{
		}
		
		
		/// <summary>
		/// Leaves one float on the stack. For a possibly-empty operand, it leaves through onEmpty
		/// instead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 188, 103, 103, 103, 103, 103, 103, 109, 110, 141, 109, 139, 103, 109, 108, 109, 104, 107, 104, 104, 107, 136, 136})]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		public override void  compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			AtomicType targetType = cast.getTargetType();
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			Converter c = cast.getConverter();
			AtomicType sourceType = (AtomicType) baseExp.getItemType(th);
			// Only an UnwindAndJump carries a jump target for the empty case. Any other OnEmpty
			// with a possibly-empty cast fails while the code is compiled.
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
				// The duplicate is consumed by ifNonNull, and the original stays for the class
				// check and the unwrap on the non-empty path.
				generator.dup();
				generator.ifNonNull(l_notEmpty.label());
				generator.pop();
				onEmpty.generate(generator);
				methodInfo.placeLabel(l_notEmpty);
				// After the cast to BooleanValue, getBooleanValue yields the same primitive
				// boolean that compileToBoolean produces in the else branch. Both paths then share
				// the test below.
				generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			}
			else
			{
				// A cast that cannot be empty needs no null test, so the operand compiles directly
				// to a JVM boolean.
				compiler.compileToBoolean(baseExp);
			}
			
			
			LabelInfo l_isTrue = methodInfo.newLabel("isTrue");
			LabelInfo label_JAVA_MakeItem = methodInfo.newLabel("makeitem");
			LabelInfo l_finishCast = methodInfo.newLabel("castEnd");
			// Trace: a true value (1) branches to isTrue and pushes 1.0F; false (0) falls through
			// and pushes 0.0F. Either way, one float reaches castEnd.
			generator.ifTrue(l_isTrue);
			generator.push(0.0F);
			generator.goTo(l_finishCast);
			methodInfo.placeLabel(l_isTrue);
			generator.push(1.0F);
			generator.goTo(l_finishCast);
			methodInfo.placeLabel(l_finishCast);
		}
		
		
		/// <summary>
		/// Wraps the primitive float in a FloatValue. An empty operand instead jumps to
		/// returnEmpty, where null is pushed as the result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 161, 103, 103, 103, 103, 103, 103, 109, 110, 141, 103, 109, 109, 116, 126, 104, 104, 102, 104, 98, 114, 158})]
		public override void  compileToItem(com.weldelia.bytecode.util.CompilerService compiler, Expression expression)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			AtomicType targetType = cast.getTargetType();
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			Converter c = cast.getConverter();
			AtomicType sourceType = (AtomicType) baseExp.getItemType(th);
			if (mayBeEmpty)
			{
				
				LabelInfo l_returnEmpty = methodInfo.newLabel("returnEmpty");
				LabelInfo l_end = methodInfo.newLabel("end");
				
				// The jump target is created from the label only, because nothing was pushed
				// before the operand.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(l_returnEmpty));
				
				// makeFloatValue consumes the float and leaves the FloatValue reference. The goTo
				// below then skips the null branch.
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{java.lang.Float.TYPE});
				generator.goTo(l_end);
				methodInfo.placeLabel(l_returnEmpty);
				generator.pushNull();
				// Both paths meet at end holding one reference: the FloatValue, or null for the
				// empty sequence.
				methodInfo.placeLabel(l_end);
			}
			else
			{
				
				// With the empty case ruled out by cardinality, compileToPrimitive never uses
				// RETURN_NULL.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, OnEmpty.RETURN_NULL);
				
				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{java.lang.Float.TYPE});
			}
		}
	}
}
