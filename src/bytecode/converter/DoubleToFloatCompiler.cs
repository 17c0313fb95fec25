/*
 * Emits bytecode that narrows an operand compiled as a primitive double to float.
 * compileToPrimitive compiles the operand as a double and appends a double-to-float conversion;
 * compileToItem wraps that float in a newly constructed FloatValue. Because the FloatValue
 * instance is created before the operand is evaluated, an empty operand must discard that pending
 * object. compileToItem therefore records it on the unwind stack it hands down.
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
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Type = org.objectweb.asm.Type;
	
	
	
	public class DoubleToFloatCompiler:ConverterCompiler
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
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToFloatConverter-Primitive");
			// An empty-capable cast needs an UnwindAndJump so an empty operand can leave by
			// jumping; any other OnEmpty stops compilation with IllegalArgumentException after the
			// stack trace is printed.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				java.lang.Thread.dumpStack();
				throw new java.lang.IllegalArgumentException();
			}
			compiler.compileToPrimitive(operand, java.lang.Double.TYPE, onEmpty);
			// The JVM double-to-float conversion rounds to the nearest float: 0.1 becomes about
			// 0.100000001, and 1e300, beyond float range, becomes positive infinity.
			gen.cast(Type.DOUBLE_TYPE, Type.FLOAT_TYPE);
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToFloatConverter-Item");
			((GeneratorAdapter) gen).newInstance(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value));
			// The new FloatValue reference and this duplicate stay on the stack beneath the float;
			// the constructor call consumes the duplicate and the float, leaving the initialized
			// FloatValue.
			gen.dup();
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = method.newLabel("returnEmpty");
				java.util.Stack stack = new java.util.Stack();
				// Two FloatValue entries mirror the reference and its duplicate already on the
				// stack, so the empty path can discard both before jumping to returnEmpty and
				// pushing null.
				stack.push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				stack.push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value);
				OnEmpty.UnwindAndJump onEmptyLocal = new OnEmpty.UnwindAndJump(stack, returnEmpty);
				LabelInfo end = method.newLabel("end");
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, onEmptyLocal);
				gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, new java.lang.Class[]{java.lang.Float.TYPE});
				// After the constructor call has consumed them, both entries are popped so the
				// record matches the operand stack again.
				onEmptyLocal.getUnwindStack().pop();
				onEmptyLocal.getUnwindStack().pop();
				gen.goTo(end);
				method.placeLabel(returnEmpty);
				gen.pushNull();
				method.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, java.lang.Float.TYPE, OnEmpty.RETURN_NULL);
				gen.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, new java.lang.Class[]{java.lang.Float.TYPE});
			}
		}
	}
}
