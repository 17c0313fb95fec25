/*
 * Defines how a cast expression's conversion is compiled into bytecode, plus a fallback compiler
 * for any source and target type. Subclasses implement compileToItem, which leaves an item (or
 * null for empty) on the operand stack, and they may override compileToPrimitive, whose default
 * throws CannotCompileException. The nested generic compiler supports only the item form. It
 * compiles the base expression as an item, takes a Converter either fixed at compile time or
 * looked up at run time from the configuration's conversion rules, and applies it to the value.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode.converter
{
	public abstract class ConverterCompiler : java.lang.Object
	{
		public class GenericConverterCompiler : ConverterCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GenericConverterCompiler()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
			public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
			{
				// The generic compiler has no primitive route. Callers asking for one get
				// UnsupportedOperationException, not the CannotCompileException of the base class.
				global::System.String message = "compileToPrimitive for generic target type";
				throw new global::java.lang.UnsupportedOperationException(message);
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
				ExpressionCompiler.visitAnnotation(compiler, "GenericConverterCompiler-Item");
				ExpressionCompiler.visitLineNumber(compiler, generator, expression);
				com.weldelia.ee.bytecode.util.LabelInfo lblEndCast = generatedMethodInfo.newLabel("endCast");
				com.weldelia.ee.bytecode.util.LabelInfo notNull = generatedMethodInfo.newLabel("notNull");
				// A null base item stands for the empty sequence. The duplicate is tested, then on
				// the null path the original is popped and null is pushed as the cast's result,
				// which skips the conversion.
				compiler.compileToItem(baseExpression);
				generator.dup();
				generator.ifNonNull(notNull.label());
				generator.pop();
				generator.push((string)null);
				generator.goTo(lblEndCast);
				generatedMethodInfo.placeLabel(notNull);
				// The non-null item is cast to AtomicValue and kept in a local, because the
				// runtime lookup, the error message and the convert call each reload it.
				generator.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				int valueVar = generatedMethodInfo.allocateLocal(typeof(net.sf.saxon.value.AtomicValue));
				generator.storeLocal(valueVar);
				// No converter was fixed at compile time, so the emitted code asks the
				// ConversionRules for one at run time, keyed by the value's primitive type and the
				// target type.
				if (converter == null)
				{
					com.weldelia.ee.bytecode.util.LabelInfo weHaveAConverter = generatedMethodInfo.newLabel("weHaveAConverter");
					net.sf.saxon.lib.ConversionRules conversionRules = compiler.getConfiguration().getConversionRules();
					ExpressionCompiler.allocateStatic(compiler, conversionRules);
					generator.loadLocal(valueVar);
					generator.invokeInstanceMethod(typeof(net.sf.saxon.value.AtomicValue), "getPrimitiveType", new global::java.lang.Class[0]);
					ExpressionCompiler.allocateStatic(compiler, atomicType);
					generator.invokeInstanceMethod(typeof(net.sf.saxon.lib.ConversionRules), "getConverter", new global::java.lang.Class[] { typeof(net.sf.saxon.type.AtomicType), typeof(net.sf.saxon.type.AtomicType) });
					generator.dup();
					// A null converter means this cast is not allowed for the value's type. The
					// null is popped and a dynamic error with code XPTY0004 is raised, with {$1}
					// in the message filled from the value in valueVar.
					generator.ifNonNull(weHaveAConverter.label());
					generator.pop();
					global::System.String message = new global::java.lang.StringBuilder().append("Casting {$1} to ").append((object)atomicType).append(" is not permitted").toString();
					compiler.generateParameterizedDynamicError(new com.weldelia.ee.bytecode.util.MessageTemplate(generator, message, valueVar), "XPTY0004", baseExpression.getLocation(), true);
					generatedMethodInfo.placeLabel(weHaveAConverter);
					// When the cast carries a namespace resolver, it is passed to the looked-up
					// converter through setNamespaceResolver before the conversion runs.
					if (castExpression.getNamespaceResolver() != null)
					{
						ExpressionCompiler.allocateStatic(compiler, castExpression.getNamespaceResolver());
						generator.invokeInstanceMethod(typeof(net.sf.saxon.type.Converter), "setNamespaceResolver", new global::java.lang.Class[] { typeof(net.sf.saxon.om.NamespaceResolver) });
					}
				}
				else
				{
					// A converter known at compile time is stored as a static and loaded directly,
					// which skips both the lookup and the error path.
					ExpressionCompiler.allocateStatic(compiler, converter);
				}
				generator.loadLocal(valueVar);
				generator.invokeInstanceMethod(typeof(net.sf.saxon.type.Converter), "convert", new global::java.lang.Class[] { typeof(net.sf.saxon.value.AtomicValue) });
				// convert returns a ConversionResult. When the converter is known always to
				// succeed, a checkcast to AtomicValue is enough; otherwise asAtomic takes the
				// value out of the result. The runtime-lookup path always takes the asAtomic
				// branch, because converter is null there.
				if (converter != null && converter.isAlwaysSuccessful())
				{
					generator.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				}
				else
				{
					generator.invokeInstanceMethod(typeof(net.sf.saxon.type.ConversionResult), "asAtomic", new global::java.lang.Class[0]);
				}
				generatedMethodInfo.placeLabel(lblEndCast);
				// Both paths meet at endCast with one reference on the stack. The local is
				// released only after every use of it has been emitted.
				generatedMethodInfo.releaseLocal(valueVar);
			}
		}

		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public abstract void compileToItem(com.weldelia.ee.bytecode.util.CompilerService cs, net.sf.saxon.expr.Expression e);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		public virtual void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			// This is the default for subclasses without a primitive route: asking for the
			// primitive form signals CannotCompileException.
			throw new com.weldelia.ee.bytecode.util.CannotCompileException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConverterCompiler()
		{
		}
	}
}
