/*
 * Compiles a cast from a double to a float into bytecode. compileToPrimitive evaluates the base as
 * a primitive double and narrows it with the JVM's double-to-float conversion. compileToItem
 * constructs a FloatValue around that float, pushing the new object before compiling the value. So
 * when the result may be empty, compileToItem records those pushed references for the empty
 * handler and yields null on that path.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode.converter
{
	public class DoubleToFloatCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToFloatCompiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType atomicType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.AtomicType baseType = (net.sf.saxon.type.AtomicType)baseExpression.getItemType();
			bool allowsEmpty = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToFloatConverter-Primitive");
			// An empty-capable cast needs an UnwindAndJump handler; any other OnEmpty is refused
			// with IllegalArgumentException.
			if (allowsEmpty && (!(onEmpty is com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump)))
			{
				throw new global::java.lang.IllegalArgumentException();
			}
			compiler.compileToPrimitive(baseExpression, global::java.lang.Double.TYPE, onEmpty);
			// Narrowing follows JVM rules: 1e40 is beyond float range and becomes positive
			// infinity, NaN stays NaN, and other values round to the nearest float.
			generator.cast(global::org.objectweb.asm.Type.DOUBLE_TYPE, global::org.objectweb.asm.Type.FLOAT_TYPE);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType atomicType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.AtomicType baseType = (net.sf.saxon.type.AtomicType)baseExpression.getItemType();
			bool allowsEmpty = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToFloatConverter-Item");
			// The new instance and its duplicate come before the value, because the constructor
			// call needs the uninitialized reference beneath its float argument. The duplicate
			// becomes the result.
			generator.newInstance(global::org.objectweb.asm.Type.getType(typeof(net.sf.saxon.value.FloatValue)));
			generator.dup();
			if (allowsEmpty)
			{
				com.weldelia.ee.bytecode.util.LabelInfo returnEmpty = generatedMethodInfo.newLabel("returnEmpty");
				// The two FloatValue entries describe the references already on the operand stack,
				// so the empty handler can account for them when it leaves for returnEmpty.
				global::java.util.Stack stack = new global::java.util.Stack();
				stack.push((global::java.lang.Class)typeof(net.sf.saxon.value.FloatValue));
				stack.push((global::java.lang.Class)typeof(net.sf.saxon.value.FloatValue));
				com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump onEmpty = new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(stack, returnEmpty);
				com.weldelia.ee.bytecode.util.LabelInfo end = generatedMethodInfo.newLabel("end");
				this.compileToPrimitive(compiler, expression, global::java.lang.Float.TYPE, onEmpty);
				generator.invokeConstructor(typeof(net.sf.saxon.value.FloatValue), new global::java.lang.Class[] { global::java.lang.Float.TYPE });
				// The constructor has consumed both references, so their entries are dropped from
				// the unwind stack.
				onEmpty.getUnwindStack().pop();
				onEmpty.getUnwindStack().pop();
				generator.goTo(end);
				// This point is reached only through the empty handler, which yields null. Both
				// paths meet at end with one reference on the stack.
				generatedMethodInfo.placeLabel(returnEmpty);
				generator.pushNull();
				generatedMethodInfo.placeLabel(end);
				return;
			}
			// Without an empty case, UNREACHABLE is passed and the float goes straight to the
			// constructor.
			this.compileToPrimitive(compiler, expression, global::java.lang.Float.TYPE, com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			generator.invokeConstructor(typeof(net.sf.saxon.value.FloatValue), new global::java.lang.Class[] { global::java.lang.Float.TYPE });
		}
	}
}
