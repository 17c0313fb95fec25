/*
 * Compiles a cast from a double to an integer into bytecode. The item form compiles the base
 * directly as a primitive double, without going through compileToPrimitive, and builds the result
 * with IntegerValue.makeIntegerValue, unwrapping it with asAtomic. The primitive form instead
 * hands the double to Callback.doubleToIntegerOrError. In the item form, when the result may be
 * empty, an empty base jumps to a branch that yields null.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode.converter
{
	public class DoubleToIntegerCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToIntegerCompiler()
		{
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Item");
			if (allowsEmpty)
			{
				com.weldelia.ee.bytecode.util.LabelInfo returnEmpty = generatedMethodInfo.newLabel("returnEmpty");
				com.weldelia.ee.bytecode.util.LabelInfo end = generatedMethodInfo.newLabel("end");
				// The empty handler is given only a label. Nothing is pushed before the double, so
				// there is nothing to unwind.
				compiler.compileToPrimitive(baseExpression, global::java.lang.Double.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(returnEmpty));
				// makeIntegerValue returns a ConversionResult rather than an item, so asAtomic is
				// needed to get the atomic value onto the stack.
				generator.invokeStaticMethod(typeof(net.sf.saxon.value.IntegerValue), "makeIntegerValue", new global::java.lang.Class[] { global::java.lang.Double.TYPE });
				generator.invokeInstanceMethod(typeof(net.sf.saxon.type.ConversionResult), "asAtomic", new global::java.lang.Class[0]);
				generator.goTo(end);
				// The empty path yields null, and both paths join at end with one reference on the
				// stack.
				generatedMethodInfo.placeLabel(returnEmpty);
				generator.pushNull();
				generatedMethodInfo.placeLabel(end);
				return;
			}
			// For a non-empty cast, UNREACHABLE tells the base compiler that no empty path is
			// needed.
			compiler.compileToPrimitive(baseExpression, global::java.lang.Double.TYPE, com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			generator.invokeStaticMethod(typeof(net.sf.saxon.value.IntegerValue), "makeIntegerValue", new global::java.lang.Class[] { global::java.lang.Double.TYPE });
			generator.invokeInstanceMethod(typeof(net.sf.saxon.type.ConversionResult), "asAtomic", new global::java.lang.Class[0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			bool allowsEmpty = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToIntegerConverter-Primitive");
			// An empty-capable cast needs an UnwindAndJump handler; any other OnEmpty is refused
			// with IllegalArgumentException.
			if (allowsEmpty && (!(onEmpty is com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump)))
			{
				throw new global::java.lang.IllegalArgumentException();
			}
			compiler.compileToPrimitive(baseExpression, global::java.lang.Double.TYPE, onEmpty);
			// The helper consumes the double, and whatever Callback.doubleToIntegerOrError returns
			// is left as the result of this primitive form.
			generator.invokeStaticMethod(typeof(com.weldelia.ee.bytecode.util.Callback), "doubleToIntegerOrError", new global::java.lang.Class[] { global::java.lang.Double.TYPE });
		}
	}
}
