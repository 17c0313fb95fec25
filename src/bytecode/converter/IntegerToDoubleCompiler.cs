/*
 * Emits bytecode converting an integer value to a double. When the compiler reports that the
 * operand fits in a long, the operand is compiled as a primitive long and widened with a JVM cast.
 * Otherwise it is compiled as an item, tested for null when it may be empty, cast to IntegerValue
 * and converted with getDoubleValue. compileToItem allocates and duplicates a DoubleValue before
 * the operand. It records those two references in an UnwindAndJump, so an empty operand can unwind
 * them and yield null.
 */
using System;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using CastExpression = net.sf.saxon.expr.CastExpression;
using Expression = net.sf.saxon.expr.Expression;
using AtomicType = net.sf.saxon.type.AtomicType;
using Converter = net.sf.saxon.type.Converter;
using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
using Type = org.objectweb.asm.Type;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using IntegerValue = net.sf.saxon.value.IntegerValue;
using Cardinality = net.sf.saxon.value.Cardinality;

namespace com.weldelia.bytecode.converter
{
	
	public class IntegerToDoubleCompiler:ConverterCompiler
	{
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(20)]
		public IntegerToDoubleCompiler():base()
		{

		}
		
		/// <summary>
		/// Leaves one double on the stack. An empty operand leaves through the caller's
		/// UnwindAndJump instead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{8, 103, 103, 103, 103, 103, 103, 108, 109, 109, 107, 109, 139, 105, 110, 146, 103, 107, 182})]
		public override void  compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			
			Generator generator = compiler.getCurrentGenerator();
			compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			CastExpression cast = (CastExpression) expression;
			Expression baseExp = cast.getBaseExpression();
			AtomicType targetType = cast.getTargetType();
			bool mayBeEmpty = Cardinality.allowsZero(cast.getCardinality());
			Converter c = cast.getConverter();
			AtomicType sourceType = (AtomicType) baseExp.getItemType(th);
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToDoubleConverter-Primitive");
			// The casts of onEmpty to UnwindAndJump further down depend on this check having
			// rejected every other kind when the operand may be empty.
			if (mayBeEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
                    throw new java.lang.IllegalArgumentException();
			}
			// When isInRangeForLong holds, the operand is evaluated as a primitive long and no
			// item is created.
			bool sourceIsPositiveInteger = compiler.isInRangeForLong(baseExp);
			if (sourceIsPositiveInteger)
			{
				compiler.compileToPrimitive(baseExp, java.lang.Long.TYPE, onEmpty);
                // Above 2^53, long to double rounds to the nearest representable value: for
                // example, 9007199254740993 becomes 9007199254740992.0.
                generator.cast(Type.LONG_TYPE, Type.DOUBLE_TYPE);
			}
			else
			{
				// On this path the operand is left as an item reference on the stack.
				compiler.compileToItem(baseExp);
				// An empty operand is a null item, which leaves through onEmpty.
				if (mayBeEmpty)
				{
					LabelInfo notEmpty = compiler.getCurrentMethod().newLabel("notEmpty");
					generator.dup();
					// ifNonNull consumes the copy, so on the empty path the original null remains.
					// The next statement records it as an IntegerValue on the unwind stack before
					// generate emits the jump, letting that null be discarded with the caller's
					// entries. The statement after the label removes the record, because the
					// non-empty path keeps the item.
					generator.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<IntegerValue>.Value);
					onEmpty.generate(generator);
					compiler.getCurrentMethod().placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				}
				generator.checkClass(ikvm.@internal.ClassLiteral<IntegerValue>.Value);
				// getDoubleValue turns the checked IntegerValue into a primitive double. Both
				// branches therefore end with a single double.
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<IntegerValue>.Value, "getDoubleValue", new java.lang.Class[0]);
			}
		}
		/// <summary>
		/// Wraps the converted double in a DoubleValue. For an empty operand, the result is null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 165, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 112, 102, 103, 109, 103, 109, 109, 107, 109, 111, 121, 109, 109, 104, 104, 102, 104, 98, 114, 153})]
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
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToDoubleConverter-Item");
			((GeneratorAdapter) generator).newInstance(Type.getType(ikvm.@internal.ClassLiteral<DoubleValue>.Value));
			// Together with the newInstance above, this puts two DoubleValue references under the
			// operand. The constructor consumes one, and the other is the result.
			generator.dup();
			
			if (mayBeEmpty)
			{
				
				LabelInfo l_returnEmpty = methodInfo.newLabel("returnEmpty");
				java.util.Stack types = new java.util.Stack();
				// The two entries mirror the references just pushed, so the empty jump out of
				// compileToPrimitive can discard them before returnEmpty.
				types.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				types.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJoin = new OnEmpty.UnwindAndJump(types, l_returnEmpty);
				LabelInfo l_end = methodInfo.newLabel("end");
				
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, unwindAndJoin);
				// invokeConstructor consumes the double and one reference, leaving an initialized
				// DoubleValue.
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE});
				
				// The recorded references no longer sit under an operand, so they are removed from
				// the unwind record before the join.
				unwindAndJoin.getUnwindStack().pop();
				unwindAndJoin.getUnwindStack().pop();
				generator.goTo(l_end);
				methodInfo.placeLabel(l_returnEmpty);
				// null is the item form of the empty sequence. Both paths meet at end with one
				// reference.
				generator.pushNull();
				methodInfo.placeLabel(l_end);
			}
			else
			{
				
				// Cardinality excludes the empty case, so RETURN_NULL is never reached inside
				// compileToPrimitive.
				compileToPrimitive(compiler, expression, java.lang.Double.TYPE, OnEmpty.RETURN_NULL);
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE});
			}
		}
	}
}
