/*
 * Compiles a cast from a double to a boolean into bytecode. compileToPrimitive evaluates the base
 * as a primitive double and leaves false for zero or NaN and true for any other value.
 * compileToItem turns that primitive into a BooleanValue through its static get method. When the
 * cast may yield the empty sequence, the empty case jumps past that call and yields null.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode.converter
{
	public class DoubleToBooleanCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DoubleToBooleanCompiler()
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
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToBooleanConverter-Primitive");
			// An empty-capable cast needs an UnwindAndJump handler; any other OnEmpty is refused
			// with IllegalArgumentException.
			if (allowsEmpty && (!(onEmpty is com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump)))
			{
				throw new global::java.lang.IllegalArgumentException();
			}
			// onEmpty is passed through, so an empty base jumps straight to the caller's handler
			// before any of the tests below run.
			compiler.compileToPrimitive(baseExpression, global::java.lang.Double.TYPE, onEmpty);
			com.weldelia.ee.bytecode.util.LabelInfo lblCheckForNaN = generatedMethodInfo.newLabel("checkForNaN");
			com.weldelia.ee.bytecode.util.LabelInfo lblTrue = generatedMethodInfo.newLabel("isTrue_cast");
			com.weldelia.ee.bytecode.util.LabelInfo lblCastEnd_ = generatedMethodInfo.newLabel("castEnd");
			// A double takes two stack slots, hence dup2 and pop2. One copy is compared with 0.0,
			// and the other survives for the NaN test.
			generator.dup2();
			generator.push(0.0);
			// Nonzero values and NaN jump to checkForNaN. Both 0.0 and -0.0 compare equal to 0.0,
			// so they fall through, drop the kept copy and yield false.
			generator.ifCmp(global::org.objectweb.asm.Type.DOUBLE_TYPE, global::org.objectweb.asm.commons.GeneratorAdapter.NE, lblCheckForNaN.label());
			generator.pop2();
			generator.push(false);
			generator.goTo(lblCastEnd_);
			generatedMethodInfo.placeLabel(lblCheckForNaN);
			// Trace: for 2.5, isNaN gives false, so ifFalse jumps to isTrue_cast and true is
			// pushed. For NaN, isNaN gives true, so the code falls through and pushes false.
			generator.invokeStaticMethod(typeof(global::java.lang.Double), "isNaN", new global::java.lang.Class[] { global::java.lang.Double.TYPE });
			generator.ifFalse(lblTrue);
			generator.push(false);
			generator.goTo(lblCastEnd_);
			generatedMethodInfo.placeLabel(lblTrue);
			generator.push(true);
			generatedMethodInfo.placeLabel(lblCastEnd_);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression)expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.AtomicType baseType = (net.sf.saxon.type.AtomicType)baseExpression.getItemType();
			bool allowsEmpty = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			ExpressionCompiler.visitAnnotation(compiler, "DoubleToBooleanConverter-Item");
			if (allowsEmpty)
			{
				com.weldelia.ee.bytecode.util.LabelInfo returnEmpty = generatedMethodInfo.newLabel("returnEmpty");
				com.weldelia.ee.bytecode.util.LabelInfo end = generatedMethodInfo.newLabel("end");
				// The handler is given only a label. Unlike the constructor-based compilers,
				// nothing is pushed before the primitive here, so there are no unwind entries.
				this.compileToPrimitive(compiler, expression, global::java.lang.Float.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(returnEmpty));
				// BooleanValue.get turns the primitive boolean left by compileToPrimitive into the
				// result item.
				generator.invokeStaticMethod(typeof(net.sf.saxon.value.BooleanValue), "get", new global::java.lang.Class[] { global::java.lang.Boolean.TYPE });
				generator.goTo(end);
				// The empty path yields null, and both paths meet at end with one reference on the
				// stack.
				generatedMethodInfo.placeLabel(returnEmpty);
				generator.pushNull();
				generatedMethodInfo.placeLabel(end);
				return;
			}
			this.compileToPrimitive(compiler, expression, global::java.lang.Float.TYPE, com.weldelia.ee.bytecode.util.OnEmpty.UNREACHABLE);
			generator.invokeStaticMethod(typeof(net.sf.saxon.value.BooleanValue), "get", new global::java.lang.Class[] { global::java.lang.Boolean.TYPE });
		}
	}
}
