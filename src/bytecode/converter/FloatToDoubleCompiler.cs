/*
 * Emits bytecode widening a float value to a double. compileToPrimitive compiles the operand as a
 * primitive float, passing the caller's OnEmpty straight through, and then emits a float-to-double
 * conversion. compileToItem allocates a DoubleValue and duplicates its reference before the
 * operand is evaluated, so the constructor finds its receiver under the double. For a
 * possibly-empty operand, those two references are recorded in an UnwindAndJump so the empty path
 * can discard them and push null.
 */
using System;
using System.Collections;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Generator = com.weldelia.bytecode.util.Generator;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using CastExpression = net.sf.saxon.expr.CastExpression;
using Expression = net.sf.saxon.expr.Expression;
using AtomicType = net.sf.saxon.type.AtomicType;
using Converter = net.sf.saxon.type.Converter;
using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
using Type = org.objectweb.asm.Type;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using Cardinality = net.sf.saxon.value.Cardinality;

namespace com.weldelia.bytecode.converter
{
	
	public class FloatToDoubleCompiler:ConverterCompiler
	{
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(20)]
		public FloatToDoubleCompiler():base()
		{
		}
		/// <summary>
		/// Leaves one double on the stack, or leaves through onEmpty when the operand is empty.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{10, 103, 103, 103, 103, 103, 103, 108, 109, 109, 107, 109, 139, 110, 144})]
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToDoubleConverter-Primitive");
			// A possibly-empty cast must carry an UnwindAndJump. Otherwise the empty operand would
			// have no target, so it is rejected while the code is compiled.
			if (mayBeEmpty && !(onEmpty is OnEmpty.UnwindAndJump))
			{
                    throw new java.lang.IllegalArgumentException();
			}
			// The base compiler receives onEmpty unchanged, so an empty operand jumps away before
			// the widening below is reached.
			compiler.compileToPrimitive(baseExp, java.lang.Float.TYPE, onEmpty);
			// Widening is exact, since every float value is representable as a double: for
			// example, 1.5F becomes 1.5.
			generator.cast(Type.FLOAT_TYPE, Type.DOUBLE_TYPE);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 165, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 107, 102, 103, 109, 103, 109, 109, 107, 109, 148, 121, 109, 109, 104, 104, 102, 104, 98, 146, 153})]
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
			ExpressionCompiler.visitAnnotation(compiler, "FloatToDoubleConverter-Item");
			
			// The new-instance and dup pair must come before the operand, because the JVM
			// constructor call needs the uninitialized reference beneath its argument. One copy is
			// consumed by invokeConstructor, and the other stays as the result.
			generator.newInstance(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
			generator.dup();
			
			if (mayBeEmpty)
			{
				
				LabelInfo l_returnEmpty = methodInfo.newLabel("returnEmpty");
				// These entries describe what lies under the operand at the jump: the two
				// DoubleValue references pushed above. The empty path therefore knows what it must
				// unwind before reaching returnEmpty.
				java.util.Stack types = new java.util.Stack();
				types.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				types.push(ikvm.@internal.ClassLiteral<DoubleValue>.Value);
				OnEmpty.UnwindAndJump unwindAndJoin = new OnEmpty.UnwindAndJump(types, l_returnEmpty);
				LabelInfo l_end = methodInfo.newLabel("end");
				
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, unwindAndJoin);
				
				// The constructor consumes the double and one reference, leaving the initialized
				// DoubleValue.
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE});
				
				// Both recorded references are now gone from the real stack (one consumed, one
				// left as the result), so their entries are removed to keep the record in step.
				unwindAndJoin.getUnwindStack().pop();
				unwindAndJoin.getUnwindStack().pop();
				generator.goTo(l_end);
				methodInfo.placeLabel(l_returnEmpty);
				// On the empty path, null stands for the empty sequence. Both branches reach end
				// with one reference.
				generator.pushNull();
				methodInfo.placeLabel(l_end);
			}
			else
			{
				
				// No empty case is possible here, so compileToPrimitive never acts on RETURN_NULL.
				// The allocated instance is constructed directly from the double.
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, OnEmpty.RETURN_NULL);
				
				generator.invokeConstructor(ikvm.@internal.ClassLiteral<DoubleValue>.Value, new java.lang.Class[]{java.lang.Double.TYPE});
			}
		}
	}
}
