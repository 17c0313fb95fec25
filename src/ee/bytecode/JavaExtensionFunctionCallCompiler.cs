/*
 * Compiles a call to a Java extension function into bytecode that yields a SequenceIterator.
 * compileToObject emits the raw call to the bound constructor, method or field. For constructors
 * and methods it wraps the call in a handler that turns any Exception into one built by a callback
 * from the call object. stackConvertedArguments pushes the converted arguments, inserting the
 * XPath context and the receiver where the Java signature needs them, and unbox turns boxed values
 * into primitives. compileToIterator converts the raw result to an iterator, mapping null and a
 * plain void result to an empty iterator and primitives to atomic values.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.bytecode.util;
using com.weldelia.expr;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using org.objectweb.asm.commons;
using org.objectweb.asm;
using java.lang;


namespace com.weldelia.ee.bytecode {
	public class JavaExtensionFunctionCallCompiler : ToIteratorCompiler {

 		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileToObject(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			JavaExtensionFunctionCall jef = (JavaExtensionFunctionCall) expression;
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			// The four labels bracket the call (the try range) and the handler; the handler is
			// registered only for methods and constructors, so field access gets no exception
			// mapping.
			LabelInfo tryStart = methodInfo.newLabel("enterTry");
			LabelInfo tryEnd = methodInfo.newLabel("leaveTry");
			LabelInfo memStart = methodInfo.newLabel("enterCatch");
			LabelInfo memEnd = methodInfo.newLabel("leaveCatch");
			Class targetClass = jef.getTargetClass();
			java.lang.reflect.AccessibleObject member = jef.getTargetMethod();
			if (member is java.lang.reflect.Method || member is java.lang.reflect.Constructor)
			{
				generator.visitTryCatchBlock(tryStart, tryEnd, memStart, "java/lang/Exception");
			}
			if (member is java.lang.reflect.Constructor) {
				// prefix is true here, so no receiver is taken from the XPath arguments;
				// invokeConstructor consumes the duplicated reference and the arguments, leaving
				// the initialised object.
				generator.newInstance(Type.getType(targetClass));
				generator.dup();
				stackConvertedArguments(compiler, generator, jef, false, true, -1);
				methodInfo.placeLabel(tryStart);
				generator.invokeConstructor(targetClass, jef.getParameterTypes());
				methodInfo.placeLabel(tryEnd);
				// The normal path jumps past the handler code to memEnd with the call result on
				// the stack.
				generator.goTo(memEnd);
				methodInfo.placeLabel(memStart);
				// The handler is entered with the caught exception on the stack; the call object
				// is pushed next as a static, matching the callback's (Exception,
				// JavaExtensionFunctionCall) parameters, and the callback's result is thrown.
				ExpressionCompiler.allocateStatic(compiler, jef);
				generator.invokeStaticMethod(typeof(Callback), "makeJavaInvocationException", new Class[]
				{
					ClassLiteral<java.lang.Exception>.Value,
					typeof(JavaExtensionFunctionCall)
				});
				generator.throwException();
				methodInfo.placeLabel(memEnd);
			} else {
				if (member is java.lang.reflect.Method) {
					int isStatic = java.lang.reflect.Modifier.isStatic(((java.lang.reflect.Method)member).getModifiers())?1:0;
					int returnLocalNum = -1;
					// For a void method flagged to return its target, a local is allocated;
					// stackConvertedArguments stores argument 0 (the receiver) into it, and it is
					// reloaded after the call as the result.
					if (((java.lang.reflect.Method)member).getReturnType() == Void.TYPE && jef.isReturnVoidAsThis()) {
						returnLocalNum = generator.newLocal(targetClass);
					}
					// argN is 1 when the first Java parameter is XPathContext, which is then
					// supplied from the running context rather than from an XPath argument;
					// isStatic doubles as the prefix flag, since instance methods take their
					// receiver from argument 0.
					int argN = jef.getParameterTypes().Length > 0 && jef.getParameterTypes()[0] == ClassLiteral<XPathContext>.Value?1:0;
					if (argN != 0) {
						if (isStatic != 0) {
							stackConvertedArguments(compiler, generator, jef, true, true, returnLocalNum);
							methodInfo.placeLabel(tryStart);
							generator.invokeStaticMethod(targetClass, ((java.lang.reflect.Method)member).getName(), jef.getParameterTypes());
							methodInfo.placeLabel(tryEnd);
						} else {
							stackConvertedArguments(compiler, generator, jef, true, false, returnLocalNum);
							methodInfo.placeLabel(tryStart);
							generator.invokeInstanceMethod(targetClass, ((java.lang.reflect.Method)member).getName(), jef.getParameterTypes());
							methodInfo.placeLabel(tryEnd);
						}
					} else {
						if (isStatic != 0) {
							stackConvertedArguments(compiler, generator, jef, false, true, returnLocalNum);
							methodInfo.placeLabel(tryStart);
							generator.invokeStaticMethod(targetClass, ((java.lang.reflect.Method)member).getName(),jef.getParameterTypes());
							methodInfo.placeLabel(tryEnd);
						} else {
							stackConvertedArguments(compiler, generator, jef, false, false, returnLocalNum);
							methodInfo.placeLabel(tryStart);
							generator.invokeInstanceMethod(targetClass, ((java.lang.reflect.Method)member).getName(), jef.getParameterTypes());
							methodInfo.placeLabel(tryEnd);
						}
					}
					generator.goTo(memEnd);
					methodInfo.placeLabel(memStart);
					ExpressionCompiler.allocateStatic(compiler, jef);
					generator.invokeStaticMethod(typeof(Callback), "makeJavaInvocationException", new Class[]
					{
						ClassLiteral<java.lang.Exception>.Value,
						typeof(JavaExtensionFunctionCall)
					});
					generator.throwException();
					methodInfo.placeLabel(memEnd);
					// returnLocalNum stays -1 unless the void-as-this case applies, so ordinary
					// results are left on the stack untouched.
					if (returnLocalNum >= 0)
					{
						generator.loadLocal(returnLocalNum);
					}
				} else if (member is java.lang.reflect.Field) {
					java.lang.reflect.Field fieldInfo = (java.lang.reflect.Field) member;
					int isStatic = java.lang.reflect.Modifier.isStatic(fieldInfo.getModifiers()) ? 1:0;
					if (isStatic != 0) {
						generator.getStaticField(targetClass, fieldInfo.getName(), fieldInfo.getType());
					} else {
						// For an instance field, the XPath arguments supply the owning object,
						// converted like a method receiver.
						stackConvertedArguments(compiler, generator, jef, false, false, -1);
						generator.getInstanceField(targetClass, fieldInfo.getName());
					}
				}
			}
		}

 		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void stackConvertedArguments(CompilerService compiler, Generator generator, JavaExtensionFunctionCall jef, bool first, bool prefix, int resultVar)
		{
			// offset maps XPath argument i to Java parameter i + offset. It rises by one where the
			// context is inserted and falls by one for the receiver, which has no parameter slot.
			// Example: an instance method with parameters (XPathContext, String) and arguments
			// (obj, s). At i=0 the target class is used and offset becomes -1. At i=1 the context
			// is pushed, offset returns to 0, and s converts to params[1].
			int	offset = 0;
			int	i = 0;
			while ((i < jef.getArity())) {
				if (first) {
					//this is the XPathContext argument
					if (i == (prefix?0:1)) {
						compiler.generateGetContext();
						offset++;
					}
				}
				PJConverter convert = jef.getArgumentConverters()[i];
				Class paramType;
				// The receiver's type is the target class, because it has no entry in
				// getParameterTypes.
				if (i == 0 && prefix == false) {
					paramType = jef.getTargetClass();
					offset--;
				}
				else {
					paramType = jef.getParameterTypes()[i + offset];
				}

				if (!(convert is net.sf.saxon.expr.PJConverter.Identity)) {
					bool emitConversion = false;
					// A literal argument is converted once at compile time with no context, and
					// its value is embedded as a static; if that conversion throws, the general
					// runtime conversion is emitted instead.
					if (jef.getArg(i) is net.sf.saxon.expr.Literal) {
						try {
							object val = convert.convert(((net.sf.saxon.expr.Literal) jef.getArg(i)).getValue(), paramType, null);
							ExpressionCompiler.allocateStatic(compiler, val);
							emitConversion = true;
						} catch (java.lang.Exception) {
							emitConversion = false;
						}
					}
					if (!emitConversion) {
						// The runtime conversion pushes the converter as receiver, then the
						// argument sequence, the target class and the context, in the order
						// convert(Sequence, Class, XPathContext) expects.
						ExpressionCompiler.allocateStatic(compiler, convert);
						compiler.compileToSequence(jef.getArg(i));
						ExpressionCompiler.allocateStatic(compiler, paramType);
						compiler.generateGetContext();
						generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.PJConverter), "convert", new Class[]
						{
							typeof(Sequence),
							typeof(Class),
							typeof(net.sf.saxon.expr.XPathContext)
						});
					}
					// The receiver is copied into the result local before any unboxing or cast;
					// the later check covers the identity-converter branches, so each path stores
					// it once.
					if (i == 0 && prefix == false && resultVar >= 0) {
						generator.dup();
						generator.storeLocal(resultVar);
					}

					// Converters return objects, so primitive parameters are unboxed and others
					// are cast to satisfy the verifier.
					if (paramType.isPrimitive()) {
						unbox(generator, paramType);
					} else {
						generator.checkClass(paramType);
					}
				} else if (paramType == ClassLiteral<Item>.Value) {
					compiler.compileToItem(jef.getArg(i));
					generator.checkClass(paramType);
				} else {
					ExpressionCompiler.allocateStatic(compiler, convert);
					compiler.compileToSequence(jef.getArg(i));
					ExpressionCompiler.allocateStatic(compiler, paramType);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.PJConverter), "convert", new Class[]{
						typeof(Sequence),
						typeof(Class),
						typeof(net.sf.saxon.expr.XPathContext)
					});
					generator.checkClass(paramType);
				}
				if (i == 0 && prefix == false && resultVar >= 0 && convert is net.sf.saxon.expr.PJConverter.Identity) {
					generator.dup();
					generator.storeLocal(resultVar);
				}
				i++;
			}
			// If the loop never reached the context position (a static call with no arguments, or
			// an instance call with only the receiver), the context is still pushed here after the
			// other arguments.
			if (first) {
				//this is the XPathContext argument, skipped
				if (jef.getArity() == (prefix?0:1)) {
					compiler.generateGetContext();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void unbox(Generator generator, Class targetPrimType)
		{
    			// Casts the object on the stack to the wrapper matching the primitive and calls
    			// its accessor, e.g. int becomes checkcast Integer then intValue; any other type,
    			// including void, fails at compile time with IllegalStateException.
    			if (targetPrimType == Integer.TYPE) {
				generator.checkClass(typeof(java.lang.Integer));
				generator.invokeInstanceMethod(typeof(java.lang.Integer), "intValue", new Class[]
				{
				});
			} else if (targetPrimType == Boolean.TYPE) {
				generator.checkClass(typeof(java.lang.Boolean));
				generator.invokeInstanceMethod(typeof(java.lang.Boolean), "booleanValue", new Class[]
				{
				});
			} else if (targetPrimType == Long.TYPE) {
				generator.checkClass(typeof(java.lang.Long));
				generator.invokeInstanceMethod(typeof(java.lang.Long), "longValue", new Class[]
				{
				});
			} else if (targetPrimType == Short.TYPE) {
				generator.checkClass(typeof(java.lang.Short));
				generator.invokeInstanceMethod(typeof(java.lang.Short), "shortValue", new Class[]
				{
				});
			} else if (targetPrimType == Byte.TYPE) {
				generator.checkClass(typeof(java.lang.Byte));
				generator.invokeInstanceMethod(typeof(java.lang.Byte), "byteValue", new Class[]
				{
				});
			} else if (targetPrimType == Character.TYPE) {
				generator.checkClass(typeof(java.lang.Character));
				generator.invokeInstanceMethod(typeof(java.lang.Character), "charValue", new Class[]
				{
				});
			} else if (targetPrimType == Float.TYPE) {
				generator.checkClass(typeof(java.lang.Float));
				generator.invokeInstanceMethod(typeof(java.lang.Float), "floatValue", new Class[]
				{
				});
			} else if (targetPrimType == Double.TYPE) {
				generator.checkClass(typeof(java.lang.Double));
				generator.invokeInstanceMethod(typeof(java.lang.Double), "doubleValue", new Class[]
				{
				});
			} else {
				throw new IllegalStateException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JavaExtensionFunctionCallCompiler()
		{
		}

 		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			JavaExtensionFunctionCall jef = (JavaExtensionFunctionCall) expression;
    			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "JavaExtensionFunctionCallCompiler-Itr " + jef.getDisplayName());
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			bool convert = false;
			JPConverter from = jef.getResultConverter();
			// The result converter is pushed before the call so it sits beneath the raw result,
			// ready as receiver for JPConverter.convert; it is needed only for results that are
			// neither primitive nor already an iterator.
			if (!ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value.isAssignableFrom(jef.getReturnClass()) && !jef.getReturnClass().isPrimitive()
)
			{
				convert = true;
				ExpressionCompiler.allocateStatic(compiler, from);
			}
			compileToObject(compiler, expression);
			LabelInfo nonNullResult = methodInfo.newLabel("nonNullResult");
			LabelInfo endJEFC = methodInfo.newLabel("endJEFC");
			// A void method without the return-as-this flag leaves nothing on the stack, so an
			// empty iterator stands in as the result.
			if (jef.getReturnClass() == Void.TYPE && !jef.isReturnVoidAsThis())
			{
				generator.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "getInstance", new Class[]
				{
				});
				generator.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
			}
			else if (jef.getReturnClass().isPrimitive())
			{
				// Each primitive is wrapped as an atomic value: int, short and byte are widened to
				// long first, so a byte 5 becomes long 5 and then an integer value, and a char
				// becomes a one-character string.
				if (jef.getReturnClass() == Integer.TYPE)
				{
					generator.cast(Type.INT_TYPE, Type.LONG_TYPE);
					generator.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", new Class[]
					{
						Long.TYPE
					});
				}
				else if (jef.getReturnClass() == Boolean.TYPE)
				{
					generator.invokeStaticMethod(typeof(BooleanValue), "get", new Class[]
					{
						Boolean.TYPE
					});
				}
				else if (jef.getReturnClass() == Long.TYPE)
				{
					generator.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", new Class[]
					{
						Long.TYPE
					});
				}
				else if (jef.getReturnClass() == Short.TYPE)
				{
					generator.cast(Type.SHORT_TYPE, Type.LONG_TYPE);
					generator.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", new Class[]
					{
						Long.TYPE
					});
				}
				else if (jef.getReturnClass() == Byte.TYPE)
				{
					generator.cast(Type.BYTE_TYPE, Type.LONG_TYPE);
					generator.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", new Class[]
					{
						Long.TYPE
					});
				}
				else if (jef.getReturnClass() == Character.TYPE)
				{
					generator.invokeStaticMethod(typeof(java.lang.Character), "toString", new Class[]
					{
						Character.TYPE
					});
					generator.invokeStaticMethod(typeof(StringValue), "makeStringValue", new Class[]
					{
						typeof(java.lang.CharSequence)
					});
				}
				else if (jef.getReturnClass() == Float.TYPE)
				{
					generator.invokeStaticMethod(typeof(FloatValue), "makeFloatValue", new Class[]
					{
						Float.TYPE
					});
				}
				else if (jef.getReturnClass() == Double.TYPE)
				{
					generator.invokeStaticMethod(typeof(DoubleValue), "makeDoubleValue", new Class[]
					{
						Double.TYPE
					});
				}
				else
				{
					throw new IllegalStateException();
				}
				// The atomic value is a Sequence, so iterate turns it into a single-item iterator.
				generator.invokeInstanceMethod(typeof(Sequence), "iterate", new Class[]
				{
				});
			}
			else
			{
				// The result is duplicated so the null test consumes the copy. On the null path
				// the remaining null, and the converter beneath it when one was pushed, are
				// popped, so both branches reach endJEFC with just an iterator on the stack.
				generator.dup();
				generator.ifNonNull(nonNullResult.label());
				generator.pop();
				if (convert)
				{
					generator.pop();
				}
				generator.invokeStaticMethod(typeof(net.sf.saxon.tree.iter.EmptyIterator), "getInstance", new Class[]
				{
				});
				generator.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
				generator.goTo(endJEFC);
				methodInfo.placeLabel(nonNullResult);
				if (ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value.isAssignableFrom(jef.getReturnClass()))
				{
					generator.checkClass(typeof(net.sf.saxon.om.SequenceIterator));
				}
				else
				{
					// The converter left under the result becomes the receiver of convert(Object,
					// XPathContext), turning the Java object into a sequence.
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.JPConverter), "convert", new Class[]
					{
						typeof(object),
						typeof(net.sf.saxon.expr.XPathContext)
					});
					generator.invokeInstanceMethod(typeof(Sequence), "iterate", new Class[]
					{
					});
				}
				// The iterator is parked in a local because the new ItemMappingIterator reference
				// and its dup must sit below it for the constructor. The mapping function is built
				// from the context's configuration, and the boolean argument is true. The null
				// path jumps past this, so an empty result is not wrapped.
				if (jef.isNodeCheckRequired())
				{

					int iterVar= methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
					generator.storeLocal(iterVar);
					generator.newInstance(typeof(net.sf.saxon.expr.ItemMappingIterator));
					generator.dup();
					generator.loadLocal(iterVar);
					generator.newInstance(typeof(IntegratedFunctionCall.ConfigurationCheckingFunction));
					generator.dup();
					compiler.generateGetContext();
					generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getConfiguration", new Class[]
					{
					});
					generator.invokeConstructor(typeof(IntegratedFunctionCall.ConfigurationCheckingFunction), new Class[]
					{
						typeof(net.sf.saxon.Configuration)
					});
					generator.push(true);
					generator.invokeConstructor(typeof(net.sf.saxon.expr.ItemMappingIterator), new Class[]
					{
						typeof(net.sf.saxon.om.SequenceIterator),
						typeof(net.sf.saxon.expr.ItemMappingFunction),
						Boolean.TYPE
					});
					methodInfo.releaseLocal(iterVar);
				}
			}
			methodInfo.placeLabel(endJEFC);
		}
	}
}
