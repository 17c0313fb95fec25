/*
 * Compiles a Saxon Java extension function call into bytecode that leaves a SequenceIterator on
 * the operand stack. compileToIterator is the entry point. It may push a result converter, emits
 * the call through compileToObject, and then adapts the raw Java result into an iterator.
 * compileToObject emits the constructor call, method call or field read, and wraps calls in a
 * handler that rethrows any java.lang.Exception through Callback.makeJavaInvocationException.
 * stackConvertedArguments pushes the target object, the converted arguments and the XPath context
 * in the order the target signature expects, and unbox turns a boxed conversion result into a
 * primitive.
 */
using IKVM.Runtime;
using com.weldelia.bytecode.util;
using com.weldelia.expr;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using java.lang.reflect;
using ikvm.@internal;

namespace com.weldelia.bytecode
{
	
	public class JavaExtensionFunctionCallCompiler:ToIteratorCompiler
	{
		/// <summary>
		/// Leaves the raw Java result on the stack, or nothing for a void method. The four labels
		/// bracket only the invocation instruction, so exceptions raised while converting arguments
		/// are not wrapped by the handler.
		/// </summary>
		private void  compileToObject(CompilerService compiler, Expression expression)
		{
			JavaExtensionFunctionCall jefc = (JavaExtensionFunctionCall) expression;
			com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			com.weldelia.bytecode.util.LabelInfo tryStartL = methodInfo.newLabel("enterTry");
			com.weldelia.bytecode.util.LabelInfo tryEndL = methodInfo.newLabel("leaveTry");
			com.weldelia.bytecode.util.LabelInfo catchStartL = methodInfo.newLabel("enterCatch");
			com.weldelia.bytecode.util.LabelInfo catchEndL = methodInfo.newLabel("leaveCatch");
			
			java.lang.Class targetClass = jefc.getTargetClass();
			AccessibleObject targetObj = jefc.getTargetMethod();
			// The handler is registered only for methods and constructors; field reads get no
			// try/catch.
			if ((targetObj is Method) || (targetObj is Constructor))
			{
				generator.visitTryCatchBlock(tryStartL, tryEndL, catchStartL, "java/lang/Exception");
			}
			if (targetObj is Constructor)
			{
				// The new instance is duplicated because invokeConstructor consumes one reference,
				// and the copy left behind is the constructed object.
				generator.newInstance(org.objectweb.asm.Type.getType(targetClass));
				generator.dup();
				//argument conversion:
				
				stackConvertedArguments(compiler, generator, jefc, false, true);
				
				// The try range starts after the arguments are stacked, so it covers only the
				// constructor call itself.
				methodInfo.placeLabel(tryStartL);
				generator.invokeConstructor(targetClass, jefc.getParameterTypes());
				methodInfo.placeLabel(tryEndL);
				// The normal path jumps over the handler to catchEndL, where the constructed
				// object is on the stack.
				generator.goTo(catchEndL);
				methodInfo.placeLabel(catchStartL);
				// At handler entry the caught exception is on the stack; pushing jefc completes
				// the (Exception, JavaExtensionFunctionCall) argument pair for
				// makeJavaInvocationException.
				ExpressionCompiler.allocateStatic(compiler, jefc); //new Exception is on the stack
				generator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeJavaInvocationException", 
				                             new java.lang.Class[]{ClassLiteral<java.lang.Exception>.Value, ClassLiteral<JavaExtensionFunctionCall>.Value});
				// Having created the exception object, we now throw it.
				generator.throwException();
				methodInfo.placeLabel(catchEndL);
			}
			else if (targetObj is Method)
			{
				bool needsContext, targetIsStatic;
				Method targetMethod = (Method) targetObj;
				// Bit 8 is the static modifier flag in Java reflection.
				targetIsStatic = ((targetMethod.getModifiers() & 8) != 0);

				// If the first parameter is an XPathContext, the context is passed as an extra argument
				needsContext = ((jefc.getParameterTypes().Length > 0)
				                && (jefc.getParameterTypes()[0] == ClassLiteral<XPathContext>.Value));
				// The four branches differ only in the flags passed to stackConvertedArguments and
				// in using a static or an instance invoke. For an instance call the target object
				// is stacked first as argument 0.
				if (needsContext)
				{
					if (targetIsStatic)
					{
						stackConvertedArguments(compiler, generator, jefc, true, true);
						methodInfo.placeLabel(tryStartL);
						generator.invokeStaticMethod(targetClass, targetMethod.getName(), jefc.getParameterTypes());
						methodInfo.placeLabel(tryEndL);
					}
					else
					{
						stackConvertedArguments(compiler, generator, jefc, true, false);
						methodInfo.placeLabel(tryStartL);
						generator.invokeInstanceMethod(targetClass, targetMethod.getName(), jefc.getParameterTypes());
						methodInfo.placeLabel(tryEndL);
					}
				}
				else
				{
					if (targetIsStatic)
					{
						stackConvertedArguments(compiler, generator, jefc, false, true);
						methodInfo.placeLabel(tryStartL);
						generator.invokeStaticMethod(targetClass, targetMethod.getName(), jefc.getParameterTypes());
						methodInfo.placeLabel(tryEndL);
					}
					else
					{
						stackConvertedArguments(compiler, generator, jefc, false, false);
						methodInfo.placeLabel(tryStartL);
						generator.invokeInstanceMethod(targetClass, targetMethod.getName(), jefc.getParameterTypes());
						methodInfo.placeLabel(tryEndL);
					}
				}
				// All method branches share a single handler, which follows the same steps as the
				// constructor case.
				generator.goTo(catchEndL);
				methodInfo.placeLabel(catchStartL);
				ExpressionCompiler.allocateStatic(compiler, jefc);
				generator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeJavaInvocationException", 
				                             new java.lang.Class[]{ClassLiteral<java.lang.Exception>.Value, ClassLiteral<JavaExtensionFunctionCall>.Value});
				generator.throwException();
				methodInfo.placeLabel(catchEndL);
			}
			else if (targetObj is Field)
			{
				Field field = (Field) targetObj;
				bool fieldIsStatic = Modifier.isStatic(field.getModifiers());

				if (fieldIsStatic)
				{
					// A static field needs no arguments, so none are evaluated.
					generator.getStaticField(targetClass, field.getName(), field.getType());
				}
				else
				{
					// For an instance field, argument 0 is compiled and cast to the target class
					// to supply the object whose field is read.
					stackConvertedArguments(compiler, generator, jefc, false, false);
					generator.getInstanceField(targetClass, field.getName());
				}
			}
		}
		
		/// <summary>
		/// Produces a SequenceIterator for the call. Results take one of three shapes: void gives
		/// an empty iterator, primitives are wrapped as atomic values, and objects are null-checked
		/// and then converted or used directly.
		/// </summary>
		public override void  compileToIterator(CompilerService compiler, Expression expression)
		{
			JavaExtensionFunctionCall jefc = (JavaExtensionFunctionCall) expression;
			com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "JavaExtensionFunctionCallCompiler-Itr " + jefc.getDisplayName());
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			// mode 1 records that the result converter was pushed beneath the call result. The
			// null path must pop it, and the convert call consumes it as its receiver.
			int mode = 0;
			net.sf.saxon.expr.JPConverter resultConverter = jefc.getResultConverter();
			// void.class counts as primitive, so void returns, primitive returns and iterator
			// returns all skip the converter.
			if (!ClassLiteral<SequenceIterator>.Value.isAssignableFrom(jefc.getReturnClass()) && !jefc.getReturnClass().isPrimitive())
			{
				mode = 1;
				// The converter is pushed before the call so that it ends up below the result,
				// ready for the instance call to convert.
				ExpressionCompiler.allocateStatic(compiler, resultConverter);
			}
			compileToObject(compiler, expression);

			com.weldelia.bytecode.util.LabelInfo nonNullResult = methodInfo.newLabel("nonNullResult");
			com.weldelia.bytecode.util.LabelInfo gjefc = methodInfo.newLabel("endJEFC");
			// A void call leaves nothing on the stack, so an empty iterator is pushed in its
			// place.
			if (jefc.getReturnClass() == java.lang.Void.TYPE)
			{
				generator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
				generator.checkClass(ClassLiteral<SequenceIterator>.Value);
			}
			else if (jefc.getReturnClass().isPrimitive())
			{
				// int, short and byte are widened to long because makeIntegerValue takes a long.
				// For example, an int 5 becomes 5L and then an Int64Value.
				if (jefc.getReturnClass() == java.lang.Integer.TYPE)
				{
					generator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
					generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Boolean.TYPE)
				{
					generator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new java.lang.Class[]{java.lang.Boolean.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Long.TYPE)
				{
					generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Short.TYPE)
				{
					generator.cast(org.objectweb.asm.Type.SHORT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
					generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Byte.TYPE)
				{
					generator.cast(org.objectweb.asm.Type.BYTE_TYPE, org.objectweb.asm.Type.LONG_TYPE);
					generator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Character.TYPE)
				{
					// A char becomes a one-character java.lang.String, which makeStringValue
					// accepts as a CharSequence.
					generator.invokeStaticMethod(ClassLiteral<java.lang.Character>.Value, "toString", new java.lang.Class[]{java.lang.Character.TYPE});
					generator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value});
				}
				else if (jefc.getReturnClass() == java.lang.Float.TYPE)
				{
					generator.invokeStaticMethod(ClassLiteral<FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{java.lang.Float.TYPE});
				}
				else if (jefc.getReturnClass() == java.lang.Double.TYPE)
				{
					generator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "makeDoubleValue", new java.lang.Class[]{java.lang.Double.TYPE});
				}
				else
				{
					// Any other primitive type is rejected while the code is being generated.
					throw new java.lang.IllegalStateException();
				}
				// Each wrapped atomic value is a Sequence, so iterate() yields its single-item
				// iterator.
				generator.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "iterate", new java.lang.Class[0]);
			}
			else
			{
				// The null test consumes the duplicate, so the original result is still on the
				// stack at nonNullResult.
				generator.dup();
				generator.ifNonNull(nonNullResult.label());
				// The null result is popped, and the converter too in mode 1, so both paths reach
				// endJEFC with only an iterator on the stack.
				generator.pop();
				if (mode == 1)
				{
					generator.pop();
				}
				generator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new java.lang.Class[0]);
				generator.checkClass(ClassLiteral<SequenceIterator>.Value);
				generator.goTo(gjefc);
				methodInfo.placeLabel(nonNullResult);
				// A result that is already an iterator is only cast; anything else is passed to
				// the converter with the dynamic context.
				if (ClassLiteral<SequenceIterator>.Value.isAssignableFrom(jefc.getReturnClass()))
				{
					generator.checkClass(ClassLiteral<SequenceIterator>.Value);
				}
				else
				{
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<JPConverter>.Value, "convert", new java.lang.Class[]{ClassLiteral<java.lang.Object>.Value, ClassLiteral<XPathContext>.Value});
					generator.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "iterate", new java.lang.Class[0]);
				}
				if (jefc.isNodeCheckRequired())
				{
					// The source iterator is parked in a local because the ItemMappingIterator
					// constructor arguments must sit above the new and dup pair.
					int srcLocal = methodInfo.allocateLocal(ClassLiteral<SequenceIterator>.Value);
					generator.storeLocal(srcLocal);
					generator.newInstance(ClassLiteral<ItemMappingIterator>.Value);
					generator.dup();
					generator.loadLocal(srcLocal);
					generator.newInstance(ClassLiteral<JavaExtensionFunctionCall.ConfigurationCheckingFunction>.Value);
					generator.dup();
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getConfiguration", new java.lang.Class[0]);
					generator.invokeConstructor(ClassLiteral<JavaExtensionFunctionCall.ConfigurationCheckingFunction>.Value, new java.lang.Class[]{ClassLiteral<global::net.sf.saxon.Configuration>.Value});
					// Pushes the boolean third argument of the three-argument ItemMappingIterator
					// constructor.
					generator.push(true);
					generator.invokeConstructor(ClassLiteral<ItemMappingIterator>.Value, new java.lang.Class[]{ClassLiteral<SequenceIterator>.Value, ClassLiteral<global::net.sf.saxon.expr.ItemMappingFunction>.Value, java.lang.Boolean.TYPE});
					methodInfo.releaseLocal(srcLocal);
				}
			}
			// Both the null path and the non-null path join here.
			methodInfo.placeLabel(gjefc);
		}

		/// <summary>
		/// Pushes the call's arguments in signature order. Parameter types are indexed by i +
		/// contextOffset, which corrects for the target object and the context. Example: an
		/// instance method with parameters [XPathContext, A, B] and arguments [target, a, b]. At
		/// i=0 the type is the target class and the offset becomes -1. At i=1 the context is
		/// pushed, the offset returns to 0, and the type is A. At i=2 the type is B.
		/// </summary>
		private void  stackConvertedArguments(CompilerService compiler, com.weldelia.bytecode.util.Generator generator, JavaExtensionFunctionCall jefc, bool needsContext, bool targetIsStatic)
		{
			bool usesContext = needsContext;
			bool isStatic = targetIsStatic;
			int contextOffset = 0;
			
			for (int i = 0; i < jefc.getArguments().Length; i++)
			{
				// The context goes just before the first real parameter: position 0 for static
				// targets, or position 1 after the target object.
				if (usesContext && (i == (isStatic?0:1)))
				{
					compiler.generateGetContext();
					contextOffset++; // for this and subsequent arguments
				}
				PJConverter pjc = jefc.getArgumentConverters()[i];

				java.lang.Class thisArgType;
				
				if (i == 0 && !isStatic)
				{
					thisArgType = jefc.getTargetClass();
					// The target object has no entry in the parameter types, so later indexes
					// shift back by one.
					contextOffset += -1;
				} else {
					thisArgType = jefc.getParameterTypes()[i + contextOffset];
				}
				
				if (!(pjc is net.sf.saxon.expr.PJConverter.Identity))
				{
					// For a literal argument, convert immediately, provided the argument type
					// is not too abstract for it all to go wrong later
					bool mustConvertNow = false;
					// A literal argument is converted once at compile time with a null context,
					// and the result is stored as a static that is pushed at run time.
					if (jefc.getArguments()[i] is Literal)
					{
						try
						{
							object literalObject = pjc.convert(((Literal) jefc.getArguments()[i]).getValue(), thisArgType, null);
							ExpressionCompiler.allocateStatic(compiler, literalObject);
							mustConvertNow = true;
						}
						catch (System.Exception err)
						{
							// Only Java exceptions fall back to conversion at run time; any other
							// exception propagates.
							if (IKVM.Runtime.ByteCodeHelper.MapException<java.lang.Exception>(err, IKVM.Runtime.ByteCodeHelper.MapFlags.Unused) == null)
                                throw;
							mustConvertNow = false;
						}
					
					}				
					if (!mustConvertNow)
					{
						// Stacks the converter, the argument sequence, the target type and the
						// context for PJConverter.convert, which returns an Object.
						ExpressionCompiler.allocateStatic(compiler, pjc);
						compiler.compileToSequence(jefc.getArguments()[i]);
						ExpressionCompiler.allocateStatic(compiler, thisArgType);
						compiler.generateGetContext();
						generator.invokeInstanceMethod(ClassLiteral<PJConverter>.Value, "convert", new java.lang.Class[]{ClassLiteral<Sequence>.Value, ClassLiteral<java.lang.Class>.Value, ClassLiteral<XPathContext>.Value});
					}
					// The Object from convert is unboxed for primitive parameters and cast for all
					// others.
					if (thisArgType.isPrimitive())
					{
						this.unbox(generator, thisArgType);
					}
					else
					{
						generator.checkClass(thisArgType);
					}
				}
				else if (thisArgType == ClassLiteral<Item>.Value)
				{
					// An Item parameter with an identity converter receives the evaluated item
					// directly, with no conversion call.
					compiler.compileToItem(jefc.getArguments()[i]);
					generator.checkClass(thisArgType);
				}
				else
				{
					// Other identity conversions still call convert at run time, then cast the
					// result to the parameter type.
					ExpressionCompiler.allocateStatic(compiler, pjc);
					compiler.compileToSequence(jefc.getArguments()[i]);
					ExpressionCompiler.allocateStatic(compiler, thisArgType);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<PJConverter>.Value, "convert", new java.lang.Class[]{ClassLiteral<Sequence>.Value, ClassLiteral<java.lang.Class>.Value, ClassLiteral<XPathContext>.Value});
					generator.checkClass(thisArgType);
				}
			}
			// If there are no arguments at the context position, the loop never pushed the
			// context. An example is a static method whose only parameter is XPathContext, called
			// with no arguments.
			if (usesContext
				&& jefc.getArguments().Length == (isStatic?0:1))
			{
				compiler.generateGetContext();
			}
		}
		
		/// <summary>
		/// Casts the boxed Object to its wrapper class and calls the matching xxxValue() method to
		/// leave the primitive on the stack.
		/// </summary>
		private void  unbox(com.weldelia.bytecode.util.Generator generator, java.lang.Class itemType)
		{
			if (itemType == java.lang.Integer.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Integer>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Integer>.Value, "intValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Boolean.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Boolean>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Boolean>.Value, "booleanValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Long.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Long>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Long>.Value, "longValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Short.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Short>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Short>.Value, "shortValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Byte.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Byte>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Byte>.Value, "byteValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Character.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Character>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Character>.Value, "charValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Float.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Float>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Float>.Value, "floatValue", new java.lang.Class[0]);
			}
			else if (itemType == java.lang.Double.TYPE)
			{
				generator.checkClass(ClassLiteral<java.lang.Double>.Value);
				generator.invokeInstanceMethod(ClassLiteral<java.lang.Double>.Value, "doubleValue", new java.lang.Class[0]);
			}
			else
			{
				// Reached for void or any unlisted primitive type.
				throw new java.lang.IllegalStateException();
			}
		}
	}
}
