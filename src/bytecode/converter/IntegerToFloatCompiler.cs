/*
 * Emits bytecode that converts an integer operand to float. compileToPrimitive takes a direct path
 * when the compiler judges the operand to fit in a long, converting a primitive long. Otherwise it
 * fetches the IntegerValue item and converts through its double value. compileToItem places a new
 * FloatValue reference and its duplicate on the stack first, then calls compileToPrimitive and
 * invokes the float constructor; on an empty operand an UnwindAndJump discards that pending
 * reference and yields null.
 */
namespace com.weldelia.bytecode.converter
{
	
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using Converter = net.sf.saxon.type.Converter;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using FloatValue = net.sf.saxon.value.FloatValue;
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	using NumericValue = net.sf.saxon.value.NumericValue;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Type = org.objectweb.asm.Type;
	
	
	public class IntegerToFloatCompiler:ConverterCompiler
	{
		
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToFloatConverter-Primitive");
			// Empty-capable casts must supply an UnwindAndJump; any other OnEmpty ends compilation
			// with IllegalArgumentException.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				java.lang.Thread.dumpStack();
				throw new java.lang.IllegalArgumentException();
			}
			if (compiler.isInRangeForLong(operand))
			{
				compiler.compileToPrimitive(operand, java.lang.Long.TYPE, onEmpty);
				// Long-to-float keeps only 24 bits of precision, so 16777217 becomes 16777216.0.
				gen.cast(Type.LONG_TYPE, Type.FLOAT_TYPE);
			}
			else
			{
				// An empty operand is a null item, which leaves through onEmpty.
				compiler.compileToItem(operand);
				if (allowsEmpty != 0)
				{
					LabelInfo notEmpty = method.newLabel("notEmpty");
					// ifNonNull consumes the duplicate. On the empty path the remaining
					// IntegerValue copy is recorded on the unwind stack so onEmpty discards it
					// before jumping, and the record is popped again for the non-empty path.
					gen.dup();
					gen.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
					onEmpty.generate(gen);
					method.placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				}
				// Outside long range the value goes through getDoubleValue and then down to float,
				// so 10^30 yields 1.0E30 as a double and then the nearest float to that.
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.IntegerValue>.Value, "getDoubleValue", new java.lang.Class[]{});
				gen.cast(Type.DOUBLE_TYPE, Type.FLOAT_TYPE);
			}
		}
		
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToFloatConverter-Item");
			((GeneratorAdapter) gen).newInstance(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value));
			gen.dup();
			if (allowsEmpty != 0)
			{
				// The two FloatValue entries describe the new reference and its duplicate pushed
				// above, which the empty path must discard before returnEmpty pushes null; they
				// are popped once the constructor has consumed both.
				LabelInfo returnEmpty = method.newLabel("returnEmpty");
				java.util.Stack stack = new java.util.Stack();
				stack.push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				stack.push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				OnEmpty.UnwindAndJump onEmptyLocal = new OnEmpty.UnwindAndJump(stack, returnEmpty);
				LabelInfo end = method.newLabel("end");
				compileToPrimitive(compiler, expression, java.lang.Long.TYPE, onEmptyLocal);
				gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, new java.lang.Class[]{java.lang.Float.TYPE});
				onEmptyLocal.getUnwindStack().pop();
				onEmptyLocal.getUnwindStack().pop();
				gen.goTo(end);
				method.placeLabel(returnEmpty);
				gen.pushNull();
				method.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, java.lang.Long.TYPE, OnEmpty.RETURN_NULL);
				// Without an empty case, the constructor directly consumes the pending reference,
				// its duplicate and the float.
				gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, new java.lang.Class[]{java.lang.Float.TYPE});
			}
		}
	}
}
