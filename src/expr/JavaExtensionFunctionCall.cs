/*
 * Lets an XPath expression call a Java constructor, method or field located by reflection, turning
 * XPath argument sequences into Java objects and the Java result back into an XPath sequence. init
 * records the name, the target class and the reflected member. Before a call can run, either
 * typeCheck (at compile time, using the arguments' static types) or prepareForDynamicCall (using
 * no static information) allocates one PJConverter per argument and a JPConverter for the result,
 * and sets checkForNodes. At run time iterate evaluates the arguments and passes them to call,
 * which builds the Java argument array through setupParams, invokes the member through the
 * overridable invokeConstructor, invokeMethod or getField, and wraps the result with asSequence.
 * For an instance member the first XPath argument supplies the target object, and a method whose
 * first Java parameter is XPathContext gets the dynamic context in that slot instead of an
 * argument.
 */
using System;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
	/// <summary>Implementation of an external call on a Java method, constructor or field.</summary>
	[ImplementsAttribute(new string[] { "net.sf.saxon.expr.Callable" })]
	public class JavaExtensionFunctionCall : FunctionCall, Callable
	{
		// Configuration passed to init; getItemType uses it to look up the external object type of
		// theClass.
		private Configuration config;

		private StructuredQName name;

		// The reflected member to call: a Constructor, Method or Field. Every dispatch below
		// branches on its runtime type, and any other value ends in an AssertionError.
		private global::java.lang.reflect.AccessibleObject theMethod;

		// Raw Java parameter classes of a constructor or method, indexed by Java parameter
		// position; null for a field. typeCheck, prepareForDynamicCall and call fill it if it is
		// still null, and a failed static check in typeCheck replaces an entry with Object.
		private global::java.lang.Class[] theParameterTypes;

		// Generic parameter types, filled only for methods. typeCheck tries them first to get a
		// parameterized sequence type for an argument.
		private global::java.lang.reflect.Type[] theGenericParameterTypes;

		// Converters indexed by XPath argument position, not Java parameter position. For an
		// instance member, entry 0 converts the target object, and getTargetInstance reads it from
		// there.
		private PJConverter[] argumentConverters = null;

		// Converts the Java result to an XPath sequence. It is set by typeCheck or
		// prepareForDynamicCall and replaced by adjustRequiredType. It stays null until one of
		// these runs, and getItemType and computeCardinality allow for that.
		private JPConverter resultConverter;

		// True when the result item type is any item or a node test. asSequence then passes every
		// result item through a per-item check instead of returning the converted value directly.
		private bool checkForNodes;

		private global::java.lang.Class theClass;

		// Set only by adjustRequiredType. While it is non-null, typeCheck keeps the result
		// converter that was set there, and export writes the type as the declType attribute.
		private JavaExternalObjectType declaredType;

		// Set when the function name's URI ends with "?void=this". A method declared void then
		// returns its target argument instead of an empty sequence, and its static item type
		// becomes the external type of theClass.
		private bool returnVoidAsThis = false;

		/// <summary>Helper method to convert a hyphenated name to camelCase</summary>
		/// <param name="name">the supplied name, which may contain hyphen characters</param>
		/// <param name="debug">true if diagnostic tracing is required</param>
		/// <param name="diag">destination logger for diagnostic messages</param>
		/// <returns>the adjusted name</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			unchecked((byte)158), unchecked((byte)176), unchecked((byte)130), unchecked((byte)110), unchecked((byte)108), unchecked((byte)98), unchecked((byte)107), unchecked((byte)105), unchecked((byte)102), unchecked((byte)132), 
			unchecked((byte)99), unchecked((byte)143), unchecked((byte)136), unchecked((byte)226), unchecked((byte)54), unchecked((byte)230), unchecked((byte)77), unchecked((byte)104), unchecked((byte)99), unchecked((byte)191), 
			unchecked((byte)1)
		})]
		public static string toCamelCase(string name, bool debug, Logger diag)
		{
			// Drops every hyphen and upper-cases the character after it, so "get-first-name"
			// becomes "getFirstName". A run of hyphens upper-cases only the next character ("a--b"
			// gives "aB"), a leading hyphen upper-cases the first letter ("-x" gives "X"), and a
			// trailing hyphen simply disappears.
			bool tracing = debug;
			// A name with no hyphen is returned unchanged and nothing is logged. diag is
			// dereferenced only when debug is true and a hyphen was found.
			if (global::java.lang.String.instancehelper_indexOf(name, '-') >= 0)
			{
				FastStringBuffer buff = new FastStringBuffer(name.Length);
				bool afterHyphen = false;
				for (int i = 0; i < name.Length; i++)
				{
					int c = name[i];
					if (c == '-')
					{
						afterHyphen = true;
					}
					else
					{
						if (afterHyphen)
						{
							buff.append(global::java.lang.Character.toUpperCase((char)c));
						}
						else
						{
							buff.append((char)c);
						}
						// Reset after each non-hyphen character, so only the first character after
						// a hyphen run changes case.
						afterHyphen = false;
					}
				}
				name = buff.ToString();
				if (tracing)
				{
					diag.info("Seeking a method with adjusted name " + name);
				}
			}
			return name;
		}

		/// <summary>Initialize the function call with the name, the target class and the method, constructor or field to be called</summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			15, 104, 103, 103, 103, 109, 120, 109, 152, 135, 
			118
		})]
		public virtual void init(StructuredQName functionName, global::java.lang.Class theClass, global::java.lang.reflect.AccessibleObject @object, Configuration config)
		{
			// Only records state. Converters are left untouched, so typeCheck or
			// prepareForDynamicCall must run before call or getTargetInstance can convert
			// anything.
			this.config = config;
			this.name = functionName;
			this.theClass = theClass;
			this.theMethod = @object;
			// Constructors and methods capture their parameter classes now. A field has no
			// parameters and leaves the array null.
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Constructor)
			{
				this.theParameterTypes = ((global::java.lang.reflect.Constructor)theMethod).getParameterTypes();
			}
			else
			{
				if (theMethod is global::java.lang.reflect.Method)
				{
					this.theParameterTypes = ((global::java.lang.reflect.Method)theMethod).getParameterTypes();
				}
				else
				{
					this.theParameterTypes = null;
				}
			}
			// The suffix test is on the namespace URI of the function name, so the flag comes from
			// how the call was named, not from the Java member.
			returnVoidAsThis = global::java.lang.String.instancehelper_endsWith(functionName.getURI(), "?void=this");
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 136, 113, 98, 130, 112, 104, 150, 104, 150, 
			118, 104, 158, 136, 163, 141, 98, 107, 104, 50, 134, 228, 
			61, 230, 70, 173, 110, 141, 114, 114, 114, 113, 158, 144, 
			111, 114, 114, 112, 98, 176, 109, 124
		})]
		public virtual void prepareForDynamicCall(Configuration config)
		{
			// Allocates converters without static type knowledge: each argument is treated as any
			// item with ALLOWS_MANY cardinality and converted to the declared Java parameter
			// class. The array is sized by the XPath arity, the number of arguments supplied in
			// the call.
			argumentConverters = new PJConverter[getArity()];
			int lastParamInTheMethodSignature = 0;
			// index in the list of arguments in the function signature
			int firstParamInTheMethodSignature = 0;
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Method)
			{
				if (theParameterTypes == null)
				{
					theParameterTypes = ((global::java.lang.reflect.Method)theMethod).getParameterTypes();
				}
				if (theGenericParameterTypes == null)
				{
					theGenericParameterTypes = ((global::java.lang.reflect.Method)theMethod).getGenericParameterTypes();
				}
				bool isStatic = global::java.lang.reflect.Modifier.isStatic(((global::java.lang.reflect.Method)theMethod).getModifiers());
				// An instance method takes its target from XPath argument 0, so Java parameters
				// are matched starting from argument 1.
				firstParamInTheMethodSignature = isStatic ? 0 : 1;
				// there is an extra parameter in the method signature to receive the instance
				// if there is an extra parameter of type XPathContext in the method
				lastParamInTheMethodSignature = theParameterTypes.Length > 0 && theParameterTypes[0] == global::ikvm.@internal.ClassLiteral<XPathContext>.Value ? 1 : 0;
			}
			if (firstParamInTheMethodSignature != 0)
			{
				// For an instance method, argument 0 is unwrapped from its external object form to
				// become the target instance.
				argumentConverters[0] = PJConverter.UnwrapExternalObject.instance;
			}
			// i walks XPath arguments while j walks Java parameters, with j skipping a leading
			// XPathContext. For example, for a static m(XPathContext, int, int) called with 2
			// arguments, i runs 0..1 and j runs 1..2. For an instance m(XPathContext, String)
			// called as (obj, s), i is 1 and j is 1.
			int j = lastParamInTheMethodSignature;
			for (int i = firstParamInTheMethodSignature; i < getArity(); i++)
			{
				argumentConverters[i] = PJConverter.allocate(config, AnyItemType.getInstance(), StaticProperty.ALLOWS_MANY, theParameterTypes[j]);
				j++;
			}
			// A constructor's result is wrapped as an external object of theClass.
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Constructor)
			{
				JavaExternalObjectType type = config.getJavaExternalObjectType(theClass);
				resultConverter = new JPConverter.ExternalObjectWrapper(type);
			}
			else
			{
				if ((object)theMethod != null && theMethod is global::java.lang.reflect.Method)
				{
					global::java.lang.Class returnClass = ((global::java.lang.reflect.Method)theMethod).getReturnType();
					global::java.lang.reflect.Type genericReturnType = ((global::java.lang.reflect.Method)theMethod).getGenericReturnType();
					// A void method with returnVoidAsThis gets a wrapper for theClass, so the
					// converter's item type describes the target object that call returns in place
					// of the empty result.
					if (genericReturnType == global::java.lang.Void.TYPE && isReturnVoidAsThis())
					{
						resultConverter = new JPConverter.ExternalObjectWrapper(config.getJavaExternalObjectType(theClass));
					}
					else
					{
						resultConverter = JPConverter.allocate(returnClass, genericReturnType, config);
					}
				}
				else
				{
					if ((object)theMethod != null && theMethod is global::java.lang.reflect.Field)
					{
						global::java.lang.Class returnClass = ((global::java.lang.reflect.Field)theMethod).getType();
						global::java.lang.reflect.Type genericReturnType = ((global::java.lang.reflect.Field)theMethod).getGenericType();
						resultConverter = JPConverter.allocate(returnClass, genericReturnType, config);
					}
					else
					{
						// Only constructors, methods and fields can be called. A null or other
						// member stops here.
						throw new global::java.lang.AssertionError((object)"Unknown component type");
					}
				}
			}
			ItemType resultItemType = resultConverter.getItemType();
			// Node checking is needed only when the result type could contain nodes: any item, or
			// a node test.
			checkForNodes = (resultItemType == AnyItemType.getInstance() || resultItemType is NodeTest);
		}

		/// <summary>Get the converter used to convert the result of the extension function</summary>
		/// <returns>the result converter</returns>
		public virtual JPConverter getResultConverter()
		{
			return resultConverter;
		}

		/// <summary>Get the Java return class.</summary>
		/// <remarks>
		/// Get the Java return class. <br />
		/// For a method: a return type of void is converted to the target class.
		/// </remarks>
		/// <returns>the Java return class</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 135, 109, 113, 112, 135, 130, 109, 115, 109, 
			167
		})]
		public virtual global::java.lang.Class getReturnClass()
		{
			// A void method with returnVoidAsThis reports theClass, because the target object is
			// what the call yields. A constructor also reports theClass. Any other member type
			// gives null.
			if (theMethod is global::java.lang.reflect.Method)
			{
				global::java.lang.Class returnClass = ((global::java.lang.reflect.Method)theMethod).getReturnType();
				if (returnClass == global::java.lang.Void.TYPE && returnVoidAsThis)
				{
					return theClass;
				}
				return returnClass;
			}
			else
			{
				if (theMethod is global::java.lang.reflect.Field)
				{
					return ((global::java.lang.reflect.Field)theMethod).getType();
				}
				else
				{
					if (theMethod is global::java.lang.reflect.Constructor)
					{
						return theClass;
					}
				}
			}
			return null;
		}

		public virtual bool isReturnVoidAsThis()
		{
			return returnVoidAsThis;
		}

		public virtual bool isNodeCheckRequired()
		{
			return checkForNodes;
		}

		/// <summary>Get the Java class representing the class in which the method is defined.</summary>
		/// <remarks>
		/// Get the Java class representing the class in which the method is defined.
		/// This is used for evaluating calls on instance methods.
		/// </remarks>
		/// <returns>the Java class representing the class whose method or constructor is called</returns>
		public virtual global::java.lang.Class getTargetClass()
		{
			return theClass;
		}

		/// <summary>Get the target method.</summary>
		/// <returns>the target method, constructor or field</returns>
		public virtual global::java.lang.reflect.AccessibleObject getTargetMethod()
		{
			return theMethod;
		}

		public virtual global::java.lang.Class[] getParameterTypes()
		{
			return theParameterTypes;
		}

		public virtual PJConverter[] getArgumentConverters()
		{
			return argumentConverters;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 204, 103, 110, 110, 142, 142, 127, 1, 144, 
			103
		})]
		public override bool adjustRequiredType(JavaExternalObjectType requiredType)
		{
			// Accepts a declared result type when either class is assignable to the other. For
			// example, a method returning String with CharSequence required passes the first test,
			// and a method returning Object with String required passes the second. Both cases
			// wrap results with the required type. Unrelated classes raise XPTY0004.
			global::java.lang.Class returnClass = getReturnClass();
			if (requiredType.getJavaClass().isAssignableFrom(returnClass))
			{
				this.resultConverter = new JPConverter.ExternalObjectWrapper(requiredType);
			}
			else
			{
				if (returnClass.isAssignableFrom(requiredType.getJavaClass()))
				{
					// actual object is a subclass of the required type
					this.resultConverter = new JPConverter.ExternalObjectWrapper(requiredType);
				}
				else
				{
					throw new XPathException("Cannot convert result of extension function to required type " + requiredType, "XPTY0004", getLocation());
				}
			}
			// Recording the declared type stops a later typeCheck from replacing this converter
			// with one derived from the Java return type.
			declaredType = requiredType;
			return true;
		}

		public override StructuredQName getFunctionName()
		{
			return name;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			2, 232, 58, 231, 71
		})]
		public JavaExtensionFunctionCall()
		{
			// Leaves every other field at its default. init, or copy when it fills the fields
			// directly, must supply the member and class before use.
			returnVoidAsThis = false;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[LineNumberTable(new byte[]
		{
			161, 121, 112, 108, 104, 140, 141, 177, 105, 127, 
			58, 98, 114, 98, 114, 98, 114, 97, 112, 98, 
			105, 105, 114, 141, 110, 113, 140, 127, 7, 120, 109, 120, 
			114, 168, 112, 109, 142, 104, 141, 159, 0, 100, 135, 100, 
			107, 176, 107, 255, 0, 69, 226, 61, 98, 109, 200, 142, 
			100, 165, 255, 1, 71, 109, 110, 104, 138, 169, 127, 75, 
			98, 109, 104, 98, 120, 98, 120, 98, 103, 120, 98, 105, 
			105, 114, 141, 110, 113, 140, 159, 7, 120, 120, 111, 110, 
			109, 168, 144, 109, 142, 100, 132, 100, 176, 255, 0, 69, 
			226, 61, 98, 109, 232, 69, 107, 159, 19, 98, 114, 98, 
			178
		})]
		public virtual Sequence call(XPathContext context, Sequence[] argValues)
		{
			// Dispatches on the member kind. A constructor maps every argument to a Java
			// parameter. A method may take a target from argument 0 and the context as its first
			// Java parameter. A field reads a value, taking a target only when it is an instance
			// field. Each branch converts the Java result through asSequence and maps reflection
			// failures to XPathException.
			if (theMethod is global::java.lang.reflect.Constructor)
			{
				global::java.lang.reflect.Constructor constructor = (global::java.lang.reflect.Constructor)theMethod;
				if (theParameterTypes == null)
				{
					theParameterTypes = constructor.getParameterTypes();
				}
				// Construct the Java arguments by calling the XPath argument converter
				object[] javaArgs = new object[theParameterTypes.Length];
				// A constructor has no target and no context slot, so both the Java start index
				// and the argument offset are 0 and arguments map one-to-one onto Java parameters.
				setupParams(argValues, javaArgs, theParameterTypes, 0, 0, context);
				// Invoke the constructor
				try
				{
					// Goes through the protected virtual hook, so a subclass can change how the
					// constructor is invoked.
					object result = invokeConstructor(constructor, javaArgs);
					// Convert the result of the constructor
					Sequence sequence = asSequence(result, context);
					return sequence;
				}
				catch (global::java.lang.InstantiationException e1)
				{
					throw new XPathException("Cannot instantiate class", e1);
				}
				catch (global::java.lang.IllegalAccessException e2)
				{
					throw new XPathException("Constructor access is illegal", e2);
				}
				catch (global::java.lang.IllegalArgumentException e3)
				{
					throw new XPathException("Argument is of wrong type", e3);
				}
				catch (global::java.lang.NullPointerException)
				{
					// A NullPointerException is reported without its cause or a location, unlike
					// the method branch.
					throw new XPathException("Object is null");
				}
				catch (global::java.lang.reflect.InvocationTargetException e4)
				{
					// InvocationTargetException wraps whatever the Java code threw. An
					// XPathException thrown by the extension is rethrown as is, only gaining this
					// call's location if it had none.
					global::System.Exception target = e4.getTargetException();
					if (target is XPathException)
					{
						((XPathException)target).maybeSetLocation(getLocation());
						throw (XPathException)target;
					}
					// The stack trace of the Java exception is printed only when the controller is
					// tracing or external-function tracing is enabled in the configuration.
					if (context.getController().isTracing() || context.getConfiguration().getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS))
					{
						global::java.lang.Throwable.instancehelper_printStackTrace(e4.getTargetException());
					}
					XPathException err = new XPathException("Exception thrown by extension function {" + theMethod + "}: " + e4.getTargetException(), target);
					// The error code is a QName derived from the thrown exception's class name, so
					// callers can catch specific Java exception classes. For a constructor the
					// error object is the class itself.
					err.setErrorCodeQName(JavaExternalObjectType.classNameToQName(global::java.lang.Object.instancehelper_getClass(target).getName()));
					err.setErrorObject(new ObjectValue(theClass));
					err.setLocation(getLocation());
					throw err;
				}
			}
			if (theMethod is global::java.lang.reflect.Method)
			{
				global::java.lang.reflect.Method method = (global::java.lang.reflect.Method)theMethod;
				bool isStatic = global::java.lang.reflect.Modifier.isStatic(method.getModifiers());
				if (theParameterTypes == null)
				{
					theParameterTypes = method.getParameterTypes();
				}
				// if there is an extra parameter of type XPathContext in the method
				int hasXPathContextArg = ((theParameterTypes.Length > 0 && theParameterTypes[0] == global::ikvm.@internal.ClassLiteral<XPathContext>.Value)) ? 1 : 0;
				object targetObject;
				if (isStatic)
				{
					targetObject = null;
				}
				else
				{
					// An instance method needs its target in argument 0. A call with no arguments
					// fails with SXJE0001 before any conversion.
					if (argValues.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function", "SXJE0001", getLocation());
					}
					else
					{
						// The first argument of the call is the target object
						try
						{
							// The target argument is materialized and stored back, so the value
							// converted here is the same one returned unchanged when a void method
							// runs with returnVoidAsThis.
							argValues[0] = argValues[0].materialize();
							targetObject = getTargetInstance(argValues[0], context);
						}
						catch (XPathException err)
						{
							err.maybeSetLocation(getLocation());
							throw;
						}
					}
				}
				object[] javaArgs = new object[theParameterTypes.Length];
				if (hasXPathContextArg != 0)
				{
					javaArgs[0] = context;
				}
				// Java slots start after the context slot if there is one, and XPath arguments
				// start after the target for instance methods. For example, instance
				// m(XPathContext, int) called as (obj, 5) gives javaArgs[0] = context and
				// javaArgs[1] = 5 converted by converter 1.
				setupParams(argValues, javaArgs, theParameterTypes, hasXPathContextArg, isStatic ? 0 : 1, context);
				// Invoke the method
				try
				{
					object result = invokeMethod(method, targetObject, javaArgs);
					// A null from a void method becomes the target argument when returnVoidAsThis
					// is set, and the empty sequence otherwise. A null from a non-void method is
					// also the empty sequence.
					if (result == null)
					{
						if (method.getReturnType() == global::java.lang.Void.TYPE)
						{
							if (returnVoidAsThis)
							{
								return argValues[0];
							}
							else
							{
								return EmptySequence.getInstance();
							}
						}
						else
						{
							return EmptySequence.getInstance();
						}
					}
					// Convert the result of the method
					Sequence sequence = asSequence(result, context);
					return sequence;
				}
				catch (XPathException err)
				{
					err.maybeSetLocation(getLocation());
					throw;
				}
				catch (global::java.lang.IllegalAccessException e1)
				{
					throw new XPathException("Method access is illegal", getLocation(), e1);
				}
				catch (global::java.lang.IllegalArgumentException e2)
				{
					throw new XPathException("Argument is of wrong type", getLocation(), e2);
				}
				catch (global::java.lang.NullPointerException e3)
				{
					// The NullPointerException's stack trace is printed before wrapping,
					// independent of any tracing setting.
					global::java.lang.Throwable.instancehelper_printStackTrace(e3);
					throw new XPathException("Object is null", getLocation(), e3);
				}
				catch (global::java.lang.reflect.InvocationTargetException e4)
				{
					global::System.Exception target = e4.getTargetException();
					if (target is XPathException)
					{
						((XPathException)target).maybeSetLocation(getLocation());
						throw (XPathException)target;
					}
					if (context.getController().isTracing() || context.getConfiguration().getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS))
					{
						global::java.lang.Throwable.instancehelper_printStackTrace(e4.getTargetException());
					}
					XPathException err = new XPathException("Exception thrown by extension function {" + theMethod + "}: " + e4.getTargetException(), target);
					err.setErrorCodeQName(JavaExternalObjectType.classNameToQName(global::java.lang.Object.instancehelper_getClass(target).getName()));
					// The error object is the target instance for an instance method and the class
					// for a static one.
					err.setErrorObject(new ObjectValue(isStatic ? theClass : targetObject));
					err.setLocation(getLocation());
					throw err;
				}
			}
			// A static field reads no arguments. An instance field takes its target from argument
			// 0, which is not materialized here, unlike the method branch.
			if (theMethod is global::java.lang.reflect.Field)
			{
				global::java.lang.reflect.Field field = (global::java.lang.reflect.Field)theMethod;
				bool isStatic = global::java.lang.reflect.Modifier.isStatic(field.getModifiers());
				object targetObject;
				if (isStatic)
				{
					targetObject = null;
				}
				else
				{
					if (argValues.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function");
					}
					else
					{
						// The first argument of the call is the target object
						try
						{
							targetObject = getTargetInstance(argValues[0], context);
						}
						catch (XPathException err)
						{
							err.maybeSetLocation(getLocation());
							throw;
						}
					}
				}
				// Read the field
				try
				{
					// Goes through the protected virtual getField hook. Only access and argument
					// errors are mapped here, so the error messages carry no location.
					object result = getField(field, targetObject);
					// Convert the value of the field
					Sequence sequence = asSequence(result, context);
					return sequence;
				}
				catch (global::java.lang.IllegalAccessException e1)
				{
					throw new XPathException("Field access is illegal", e1);
				}
				catch (global::java.lang.IllegalArgumentException e2)
				{
					throw new XPathException("Argument is of wrong type", e2);
				}
			}
			// Reached when theMethod is null or of a type other than the three supported kinds.
			throw new global::java.lang.AssertionError((object)("property " + theMethod + " is neither constructor, method, nor field"));
		}

		/// <summary>
		/// Set up the arguments to be passed to the Java external method or constructor: convert from XPath types
		/// to Java types.
		/// </summary>
		/// <param name="argValues">the array of supplied arguments</param>
		/// <param name="javaArgs">the Java argument objects to be passed to the external method</param>
		/// <param name="javaParamTypes">the declared types of the arguments of the external method</param>
		/// <param name="start">the index in the javaArgs array of the first value to be converted
		/// (in practice, always 0 or 1)</param>
		/// <param name="offset">the index in argValues of the first argument value to be converted</param>
		/// <param name="context">the dynamic evaluation context</param>
		/// <exception cref="net.sf.saxon.trans.XPathException">if conversion of any of the arguments fails</exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 73, 163, 104, 120, 4, 246, 72, 226, 60, 
			97, 107, 108, 135
		})]
		private void setupParams(Sequence[] argValues, object[] javaArgs, global::java.lang.Class[] javaParamTypes, int start, int offset, XPathContext context)
		{
			// Converts XPath arguments from offset to the end into consecutive Java slots from
			// start. Converter i is chosen by XPath position, while the target class comes from
			// javaParamTypes[j].
			int j = start;
			try
			{
				for (int i = offset; i < argValues.Length; i++)
				{
					javaArgs[j] = argumentConverters[i].convert(argValues[i], javaParamTypes[j], context);
					j++;
				}
			}
			catch (XPathException err)
			{
				// Any conversion failure is retagged XPTY0004 and given this call's location
				// unless it already has one.
				err.setErrorCode("XPTY0004");
				err.maybeSetLocation(getLocation());
				throw;
			}
		}

		/// <exception cref="java.lang.InstantiationException"></exception>
		/// <exception cref="java.lang.IllegalAccessException"></exception>
		/// <exception cref="java.lang.reflect.InvocationTargetException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)815)]
		protected internal virtual object invokeConstructor(global::java.lang.reflect.Constructor constructor, object[] @params)
		{
			// Protected virtual hook around the reflective constructor call. call maps the
			// exceptions it declares.
			return constructor.newInstance(@params);
		}

		/// <summary>Convert the result of a Java call to an XPath sequence</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Signature("(Ljava/lang/Object;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/Sequence<*>;")]
		[LineNumberTable(new byte[]
		{
			162, 32, 99, 168, 104, 137, 110, 104, 130, 135, 
			104, 98, 48, 168
		})]
		private Sequence asSequence(object result, XPathContext context)
		{
			// null gives the empty sequence. A result that is already a SequenceIterator bypasses
			// resultConverter and is used directly. Otherwise the converter produces the value,
			// which is returned at once unless node checking is required.
			if (result == null)
			{
				return EmptySequence.getInstance();
			}
			SequenceIterator iterator;
			if (result is SequenceIterator)
			{
				iterator = (SequenceIterator)result;
			}
			else
			{
				Sequence resultValue = resultConverter.convert(result, context);
				if (!checkForNodes)
				{
					return resultValue;
				}
				iterator = resultValue.iterate();
			}
			if (checkForNodes)
			{
				// With checkForNodes set, each item is lazily mapped through
				// IntegratedFunctionCall.ConfigurationCheckingFunction built from the context's
				// configuration, so the check runs only as items are consumed.
				return SequenceTool.toLazySequence(new ItemMappingIterator(iterator, new IntegratedFunctionCall.ConfigurationCheckingFunction(context.getConfiguration()), true));
			}
			else
			{
				return SequenceTool.toLazySequence(iterator);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/om/Sequence<*>;Lnet/sf/saxon/expr/XPathContext;)Ljava/lang/Object;")]
		[LineNumberTable(new byte[]
		{
			162, 17, 105
		})]
		private object getTargetInstance(Sequence target, XPathContext context)
		{
			// Converts argument 0 to theClass using converter 0. It therefore depends on typeCheck
			// or prepareForDynamicCall having filled that entry.
			PJConverter converter = argumentConverters[0];
			return converter.convert(target, theClass, context);
		}

		/// <exception cref="java.lang.IllegalAccessException"></exception>
		/// <exception cref="java.lang.reflect.InvocationTargetException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)835)]
		protected internal virtual object invokeMethod(global::java.lang.reflect.Method method, object instance, object[] @params)
		{
			// Protected virtual hook around Method.invoke. A static method receives a null
			// instance.
			return method.invoke(instance, @params);
		}

		/// <exception cref="java.lang.IllegalAccessException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)851)]
		protected internal virtual object getField(global::java.lang.reflect.Field field, object instance)
		{
			// Protected virtual hook around Field.get. A static field is read with a null
			// instance.
			return field.get(instance);
		}

		/// <summary>Get the name of this expression for use in diagnostics</summary>
		/// <returns>the diagnostic name of this expression</returns>
		public override string getExpressionName()
		{
			// The same name is used as the element name in export.
			return "javaCall";
		}

		/// <summary>Get the function that would be called if called via the callFunction() API</summary>
		/// <returns>the function that would be called, if known at this stage</returns>
		/// <param name="context">XPath dynamic evaluation context</param>
		/// <exception cref="net.sf.saxon.trans.XPathException">if a dynamic error occurs</exception>
		public override Function getTargetFunction(XPathContext context)
		{
			// No Function object stands behind this call, so callers of the callFunction route get
			// null.
			return null;
		}

		public override Expression preEvaluate(ExpressionVisitor visitor)
		{
			// Returns itself, so the call is never evaluated during compilation, even with
			// constant arguments.
			return this;
		}

		/// <summary>Type-check the expression.</summary>
		/// <remarks>
		/// Type-check the expression: check the arguments against the Java parameter types,
		/// allocate the argument converters and, if no return type was declared, the result converter.
		/// </remarks>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			77, 105, 100, 162, 135, 98, 98, 109, 104, 182, 
			112, 104, 150, 104, 150, 119, 105, 159, 0, 137, 113, 105, 
			102, 120, 110, 105, 116, 122, 109, 101, 109, 106, 60, 134, 
			103, 98, 146, 102, 42, 254, 72, 226, 58, 98, 116, 115, 
			140, 232, 69, 99, 112, 99, 104, 144, 103, 119, 127, 5, 
			159, 4, 176, 103, 98, 147, 104, 42, 254, 74, 226, 56, 
			98, 116, 115, 172, 110, 168, 108, 63, 1, 134, 230, 33, 
			235, 98, 107, 173, 110, 141, 117, 114, 114, 113, 158, 144, 
			111, 114, 114, 112, 98, 208, 109, 124, 134
		})]
		public override Expression typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			// Runs base type checking first. If that replaced the expression, the replacement is
			// returned and no converters are built here.
			Expression exp = base.typeCheck(visitor, contextInfo);
			if (exp != this)
			{
				return exp;
			}
			Configuration config = visitor.getConfiguration();
			int firstParamInTheMethodSignature = 0;
			// index in the list of arguments in the function signature
			int otherParamsInTheMethodSignature = 0;
			// Constructors fill the parameter array only if it is still null.
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Constructor)
			{
				if (theParameterTypes == null)
				{
					// this only happens for constructors
					theParameterTypes = ((global::java.lang.reflect.Constructor)theMethod).getParameterTypes();
				}
			}
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Method)
			{
				if (theParameterTypes == null)
				{
					theParameterTypes = ((global::java.lang.reflect.Method)theMethod).getParameterTypes();
				}
				if (theGenericParameterTypes == null)
				{
					theGenericParameterTypes = ((global::java.lang.reflect.Method)theMethod).getGenericParameterTypes();
				}
				bool isStatic = global::java.lang.reflect.Modifier.isStatic(((global::java.lang.reflect.Method)theMethod).getModifiers());
				// For an instance method, argument 0 is the target, so the Java parameter scan
				// starts at argument 1, as in prepareForDynamicCall.
				firstParamInTheMethodSignature = (isStatic) ? 0 : 1;
				// there is an extra parameter in the method signature to receive the instance
				// if there is an extra parameter of type XPathContext in the method
				otherParamsInTheMethodSignature = ((theParameterTypes.Length > 0 && theParameterTypes[0] == global::ikvm.@internal.ClassLiteral<
					XPathContext>.Value) ? 1 : 0);
			}
			// Converters are rebuilt on every typeCheck, so they always reflect the current static
			// types of the arguments.
			argumentConverters = new PJConverter[getArity()];
			TypeChecker tc = config.getTypeChecker(false);
			// The target argument is statically checked differently depending on its type. An
			// argument already typed as an external object must be exactly one external object of
			// theClass and is simply unwrapped. Anything else gets a converter from its static
			// type to theClass, plus a static check against the equivalent sequence type when one
			// exists.
			if (firstParamInTheMethodSignature != 0)
			{
				SequenceType type = SequenceType.makeSequenceType(config.getJavaExternalObjectType(theClass), StaticProperty.EXACTLY_ONE);
				ItemType incomingType = getArg(0).getItemType();
				if (incomingType is JavaExternalObjectType)
				{
					RoleDiagnostic role = new RoleDiagnostic(RoleDiagnostic.FUNCTION, getFunctionName().getDisplayName(), 0);
					setArg(0, tc.staticTypeCheck(getArg(0), type, role, visitor));
					argumentConverters[0] = PJConverter.UnwrapExternalObject.instance;
				}
				else
				{
					type = PJConverter.getEquivalentSequenceType(theClass);
					argumentConverters[0] = PJConverter.allocate(config, getArg(0).getItemType(), getArg(0).getCardinality(), theClass);
					if (type != null)
					{
						RoleDiagnostic role = new RoleDiagnostic(RoleDiagnostic.FUNCTION, getFunctionName().getDisplayName(), 0);
						try
						{
							setArg(0, tc.staticTypeCheck(getArg(0), type, role, visitor));
						}
						catch (XPathException e)
						{
							// In XSLT a type mismatch on an extension argument is reported as
							// XTDE1420 instead of XPTY0004. The error is rethrown either way.
							if (("XPTY0004" == e.getErrorCodeLocalPart()) && visitor.getStaticContext().getPackageData().getHostLanguage() == net.sf.saxon.Configuration.XSLT)
							{
								e.setErrorCode("XTDE1420");
							}
							throw;
						}
					}
				}
			}
			// The expected type of each argument is chosen in order: the parameterized type from
			// the generic signature; otherwise the argument's own external-object type when its
			// Java class equals the parameter class; otherwise the sequence type equivalent to the
			// parameter class. When none applies, no static check is made, but a converter is
			// still allocated.
			int j = otherParamsInTheMethodSignature;
			for (int i = firstParamInTheMethodSignature; i < getArity(); i++)
			{
				SequenceType type = null;
				if (theGenericParameterTypes != null)
				{
					type = PJConverter.getParameterizedSequenceType(theGenericParameterTypes[j]);
				}
				if (type == null)
				{
					if (getArg(i).getItemType() is JavaExternalObjectType && object.Equals(((JavaExternalObjectType)getArg(i).getItemType()).getJavaClass(), theParameterTypes[j]))
					{
						type = SequenceType.makeSequenceType(getArg(i).getItemType(), getArg(i).getCardinality());
					}
					else
					{
						type = PJConverter.getEquivalentSequenceType(theParameterTypes[j]);
					}
				}
				if (type != null)
				{
					RoleDiagnostic role = new RoleDiagnostic(RoleDiagnostic.FUNCTION, getFunctionName().getDisplayName(), i);
					try
					{
						setArg(i, tc.staticTypeCheck(getArg(i), type, role, visitor));
					}
					catch (XPathException e)
					{
						if (("XPTY0004" == e.getErrorCodeLocalPart()) && visitor.getStaticContext().getPackageData().getHostLanguage() == net.sf.saxon.Configuration.XSLT)
						{
							e.setErrorCode("XTDE1420");
						}
						// Before rethrowing, the failing parameter's entry is set to Object. This
						// changes theParameterTypes for any later use, including copies that share
						// the array.
						theParameterTypes[j] = global::ikvm.@internal.ClassLiteral<global::java.lang.Object>.Value;
						throw;
					}
				}
				argumentConverters[i] = PJConverter.allocate(config, getArg(i).getItemType(), getArg(i).getCardinality(), theParameterTypes[j]);
				j++;
			}
			// In the absence of an externally-declared return type, work it out here
			if (declaredType == null)
			{
				// Runs only when adjustRequiredType has not already fixed the result type. The
				// choice mirrors prepareForDynamicCall: constructors and void-as-this methods wrap
				// theClass, and other methods and fields use converters for their generic return
				// types.
				if (theMethod is global::java.lang.reflect.Constructor)
				{
					JavaExternalObjectType resultType = config.getJavaExternalObjectType(theClass);
					resultConverter = new JPConverter.ExternalObjectWrapper(resultType);
				}
				else
				{
					if (theMethod is global::java.lang.reflect.Method)
					{
						global::java.lang.Class returnClass = ((global::java.lang.reflect.Method)theMethod).getReturnType();
						global::java.lang.reflect.Type genericReturnType = ((global::java.lang.reflect.Method)theMethod).getGenericReturnType();
						if (genericReturnType == global::java.lang.Void.TYPE && isReturnVoidAsThis())
						{
							resultConverter = new JPConverter.ExternalObjectWrapper(config.getJavaExternalObjectType(theClass));
						}
						else
						{
							resultConverter = JPConverter.allocate(returnClass, genericReturnType, config);
						}
					}
					else
					{
						if (theMethod is global::java.lang.reflect.Field)
						{
							global::java.lang.Class returnClass = ((global::java.lang.reflect.Field)theMethod).getType();
							global::java.lang.reflect.Type genericReturnType = ((global::java.lang.reflect.Field)theMethod).getGenericType();
							resultConverter = JPConverter.allocate(returnClass, genericReturnType, config);
						}
						else
						{
							throw new global::java.lang.AssertionError((object)"Unknown component type");
						}
					}
				}
			}
			// checkForNodes is recomputed even when a declared type supplied the converter.
			ItemType rit = resultConverter.getItemType();
			checkForNodes = (rit == AnyItemType.getInstance() || rit is NodeTest);
			// Cached static properties such as cardinality and item type are cleared because the
			// result converter may have changed.
			resetLocalStaticProperties();
			return this;
		}

		/// <summary>
		/// Copy an expression. This makes a deep copy.
		/// </summary>
		/// <returns>the copy of the original expression</returns>
		/// <param name="rebindings">variables that need to be re-bound</param>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 227, 102, 108, 108, 108, 98, 127, 2, 116, 
			98, 103, 108, 108, 108, 108, 108, 108, 108, 103
		})]
		public override Expression copy(RebindingMap rebindings)
		{
			// Arguments are copied recursively with the rebindings, while the member, the
			// parameter arrays and the converters are shared by reference with the copy. A later
			// write to an array entry is therefore seen by both.
			JavaExtensionFunctionCall jfc = new JavaExtensionFunctionCall();
			jfc.name = getFunctionName();
			jfc.returnVoidAsThis = returnVoidAsThis;
			Expression[] args = new Expression[getArity()];
			int c = 0;
			global::java.util.Iterator iter = operands().iterator();
			while (iter.hasNext())
			{
				Operand o = (Operand)iter.next();
				args[c++] = o.getChildExpression().copy(rebindings);
			}
			jfc.setArguments(args);
			jfc.theMethod = theMethod;
			jfc.theParameterTypes = theParameterTypes;
			jfc.theGenericParameterTypes = theGenericParameterTypes;
			jfc.argumentConverters = argumentConverters;
			jfc.resultConverter = resultConverter;
			jfc.checkForNodes = checkForNodes;
			jfc.theClass = theClass;
			ExpressionTool.copyLocationInfo(this, jfc);
			return jfc;
		}

		/// <summary>Determine the data dependencies of this expression</summary>
		/// <returns>a mask indicating which kinds of dependencies are present</returns>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 254, 102, 109, 113, 111, 229, 70
		})]
		public override int getIntrinsicDependencies()
		{
			int properties = 33554432;
			// A method whose first parameter is XPathContext can read the focus, so dependencies
			// on the context item, position and last are added.
			if ((object)theMethod != null && theMethod is global::java.lang.reflect.Method)
			{
				global::java.lang.Class[] parameterTypes = ((global::java.lang.reflect.Method)theMethod).getParameterTypes();
				if (parameterTypes.Length > 0 && parameterTypes[0] == global::ikvm.@internal.ClassLiteral<XPathContext>.Value)
				{
					properties |= StaticProperty.DEPENDS_ON_CONTEXT_ITEM | StaticProperty.DEPENDS_ON_POSITION | StaticProperty.DEPENDS_ON_LAST;
				}
			}
			return properties;
		}

		public override bool isSubtreeExpression()
		{
			// Returns false for every member kind.
			return false;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)415)]
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			// Uses the inherited helper for external function calls.
			return addExternalFunctionCallToPathMap(pathMap, pathMapNodeSet);
		}

		/// <summary>Return an Iterator to iterate over the values of a sequence.</summary>
		/// <param name="context">supplies the context for evaluation</param>
		/// <returns>a SequenceIterator that can be used to iterate over the result of the expression</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if any dynamic error occurs evaluating the expression</exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;")]
		[LineNumberTable(new byte[]
		{
			161, 70, 108, 103, 104, 17, 198
		})]
		public override SequenceIterator iterate(XPathContext context)
		{
			// Each argument is wrapped by a lazy evaluator, so how much of it is evaluated depends
			// on the evaluator and the converters. call then receives the array and its result is
			// iterated.
			Sequence[] argValues = SequenceTool.makeSequenceArray(getArity());
			for (int i = 0; i < argValues.Length; i++)
			{
				Expression arg = getArg(i);
				argValues[i] = ExpressionTool.lazyEvaluator(arg, false).evaluate(arg, context);
			}
			return call(context, argValues).iterate();
		}

		/// <summary>Determine the item type of the result of calling this extension function.</summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 100, 104, 104, 109, 104, 180, 168
		})]
		public override ItemType getItemType()
		{
			// Before any converter exists this reports any item. A void converter reports the
			// external type of theClass when returnVoidAsThis is set, and any item otherwise.
			if (resultConverter == null)
			{
				return AnyItemType.getInstance();
			}
			if (resultConverter is JPConverter.VoidConverter)
			{
				if (returnVoidAsThis)
				{
					return config.getJavaExternalObjectType(theClass);
				}
				return AnyItemType.getInstance();
			}
			return resultConverter.getItemType();
		}

		/// <summary>Determine the static cardinality</summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 115, 103, 173, 134, 104, 134
		})]
		protected internal override int computeCardinality()
		{
			// A void return gives zero or one: the target under returnVoidAsThis, or empty.
			// Without a converter the cardinality is unknown. Otherwise zero is always added,
			// because a null Java result becomes the empty sequence. For example, a converter
			// cardinality of exactly one becomes zero or one.
			global::java.lang.Class returnClass = getReturnClass();
			if (object.Equals(returnClass, global::java.lang.Void.TYPE))
			{
				return StaticProperty.ALLOWS_ZERO_OR_ONE;
			}
			if (resultConverter == null)
			{
				return StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			return resultConverter.getCardinality() | StaticProperty.ALLOWS_ZERO;
		}

		/// <summary>Apply function coercion rules (that is, the function conversion rules</summary>
		/// <param name="suppliedValue">the supplied value</param>
		/// <param name="requiredType">the required type</param>
		/// <param name="functionName">the name of the function (or XSLT construct)</param>
		/// <param name="argPosition">identifies the argument position</param>
		/// <param name="context">the XPath dynamic evaluation context</param>
		/// <returns>the converted value</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/om/Sequence<*>;Lnet/sf/saxon/value/SequenceType;Lnet/sf/saxon/om/StructuredQName;ILnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/Sequence<*>;"
			)]
		[LineNumberTable(new byte[]
		{
			162, 247, 109, 110, 98, 44
		})]
		public static Sequence applyFunctionConversionRules(Sequence suppliedValue, SequenceType requiredType, StructuredQName functionName, int argPosition, XPathContext context)
		{
			// A static helper that materializes the supplied value, applies the type hierarchy's
			// function conversion rules with a role naming the function and argument position, and
			// reports no source location.
			TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
			RoleDiagnostic role = new RoleDiagnostic(RoleDiagnostic.FUNCTION, functionName.getDisplayName(), argPosition);
			return th.applyFunctionConversionRules(suppliedValue.materialize(), requiredType, role, ExplicitLocation.UNKNOWN_LOCATION);
		}

		/// <summary>Diagnostic print of expression structure.</summary>
		/// <remarks>Diagnostic print of expression structure. The abstract expression tree
		/// is written to the supplied output destination.</remarks>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			163, 44, 109, 113, 104, 150, 98, 127, 4, 103, 
			115, 127, 22, 101, 127, 1, 108, 98, 103
		})]
		public override void export(ExpressionPresenter @out)
		{
			// Writes a javaCall element with the function name and the optional declared type. A
			// first pass over the operands emits one attribute per argument, named by position
			// (two arguments give arg0type and arg1type), each holding the static item type and
			// cardinality. A second pass then writes each argument's own subtree.
			@out.startElement("javaCall", this);
			@out.emitAttribute("name", getFunctionName());
			if (declaredType != null)
			{
				@out.emitAttribute("declType", declaredType.toExportString());
			}
			int argNumber = 0;
			global::java.util.Iterator iter = operands().iterator();
			while (iter.hasNext())
			{
				Operand o = (Operand)iter.next();
				Expression arg = o.getChildExpression();
				SequenceType argType = SequenceType.makeSequenceType(arg.getItemType(), arg.getCardinality());
				@out.emitAttribute("arg" + argNumber++ + "type", argType.toExportString());
			}
			iter = operands().iterator();
			while (iter.hasNext())
			{
				Operand o = (Operand)iter.next();
				o.getChildExpression().export(@out);
			}
			@out.endElement();
		}
	}
}
