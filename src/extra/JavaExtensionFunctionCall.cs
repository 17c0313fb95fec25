/*
 * Lets an XPath or XSLT expression call a Java constructor, method or field found by reflection,
 * converting XPath argument values to Java objects and the Java result back into an XPath
 * sequence. init records the target class and member, and typeCheck must run before iterate
 * because it is the only place that builds the argument and result converters. iterate evaluates
 * the arguments lazily and hands them to call, which dispatches on the member's kind and wraps
 * reflection failures in XPathException. Serialization stores a MethodRepresentation in place of
 * the non-serializable reflective member and looks it up again on read.
 */
using System;
using IKVM.Attributes;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.Serialization;
namespace com.weldelia.extra
{
	/// <summary>
	/// Function-call expression bound to one Java member, with converters derived from that
	/// member's signature during type checking.
	/// </summary>
	[Serializable]
	public class JavaExtensionFunctionCall : FunctionCall
	{
		/// <summary>
		/// Class that declares the member; it is also the conversion target for the instance
		/// argument and the result class of a constructor.
		/// </summary>
		private java.lang.Class theClass;

		/// <summary>
		/// Reflective Constructor, Method or Field; not serialized, so readObject rebuilds it from
		/// persistentMethod.
		/// </summary>
		[NonSerialized]
		private java.lang.reflect.AccessibleObject theMethod;

		/// <summary>
		/// Cached parameter types, filled lazily by call or typeCheck and reset to null by init and
		/// readObject.
		/// </summary>
		[NonSerialized]
		private java.lang.Class[] theParameterTypes;

		/// <summary>
		/// One converter per XPath argument, indexed by XPath argument position rather than Java
		/// parameter position; slot 0 converts the target object for instance members.
		/// </summary>
		private PJConverter[] argumentConverters;

		/// <summary>
		/// Converts the Java return value, constructed object or field value into an XPath value;
		/// null until typeCheck runs.
		/// </summary>
		private JPConverter resultConverter;

		/// <summary>
		/// Set by typeCheck when the result may contain nodes, so asIterator checks each node's
		/// Configuration.
		/// </summary>
		private bool checkForNodes;

		/// <summary>
		/// Serializable snapshot of theMethod, written only in writeObject.
		/// </summary>
		private MethodRepresentation persistentMethod;

		/// <summary>
		/// Created on first use by getCallerID and then shared by every reflective call made from
		/// this class.
		/// </summary>
		private static CallerID callerID;

		/// <summary>
		/// Item mapper that passes items through unchanged but rejects any node built under a
		/// Configuration not compatible with the one running the query.
		/// </summary>
		[SourceFile("JavaExtensionFunctionCall.java")]
		[Implements(new string[]
			{
				"net.sf.saxon.expr.ItemMappingFunction"
			})]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class ConfigurationCheckingFunction : java.lang.Object, ItemMappingFunction
		{
			private Configuration config;

			[LineNumberTable(new byte[]
				{
					162, 215, 104,
					103
				})]
			public ConfigurationCheckingFunction(Configuration config)
			{
				this.config = config;
			}

			[LineNumberTable(new byte[]
				{
					162, 227, 127,
					7, 176
				})]
			[Throws(new string[]
				{
					"net.sf.saxon.trans.XPathException"
				})]
			public Item map(Item item)
			{
				// Non-node items are never checked; a node whose Configuration is incompatible
				// stops the whole iteration with an XPathException.
				if (item is NodeInfo && !this.config.isCompatible(((NodeInfo)item).getConfiguration()))
				{
					throw new XPathException("NodeInfo returned by extension function was created with an incompatible Configuration");
				}
				return item;
			}
		}

		/// <summary>
		/// Records enough about a reflective member to find it again after deserialization: the
		/// declaring class, a kind code, a name and parameter types.
		/// </summary>
		[Serializable]
		[SourceFile("JavaExtensionFunctionCall.java")]
		[Implements(new string[]
			{
				"java.io.Serializable"
			})]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class MethodRepresentation : java.lang.Object, java.io.Serializable.__Interface, ISerializable
		{
			private java.lang.Class theClass;

			// Kind code: 0 for a method, 1 for a constructor, 2 for a field;
			// recoverAccessibleObject switches on it.
			private byte category;

			private string name;

			private java.lang.Class[] @params;

			private static CallerID callerID;

			// Constructors keep only the parameter types and fields keep only the name, so the
			// fields that do not apply stay null.
			[LineNumberTable(new byte[]
				{
					162, 177, 104,
					103, 107, 103,
					113, 118, 107,
					103, 150, 103,
					145
				})]
			public MethodRepresentation(java.lang.Class theClass, java.lang.reflect.AccessibleObject member)
			{
				this.theClass = theClass;
				if (member is java.lang.reflect.Method)
				{
					this.category = 0;
					this.name = ((java.lang.reflect.Method)member).getName();
					this.@params = ((java.lang.reflect.Method)member).getParameterTypes();
				}
				else if (member is java.lang.reflect.Constructor)
				{
					this.category = 1;
					this.@params = ((java.lang.reflect.Constructor)member).getParameterTypes();
				}
				else
				{
					// Every member that is neither a Method nor a Constructor is cast to Field
					// here.
					this.category = 2;
					this.name = ((java.lang.reflect.Field)member).getName();
				}
			}

			// Looks the member up again on theClass by name and parameter types; a lookup that
			// finds nothing throws rather than returning null.
			[LineNumberTable(new byte[]
				{
					162, 193, 157, 159,
					0, 153, 153
				})]
			[Throws(new string[]
				{
					"java.lang.NoSuchMethodException",
					"java.lang.NoSuchFieldException"
				})]
			public java.lang.reflect.AccessibleObject recoverAccessibleObject()
			{
				switch (this.category)
				{
				case 0:
					return this.theClass.getMethod(this.name, this.@params, getCallerID());
				case 1:
					return this.theClass.getConstructor(this.@params, getCallerID());
				case 2:
					return this.theClass.getField(this.name, getCallerID());
				// Reached only if category holds a value that the constructor never assigns.
				default:
					return null;
				}
			}

			// Lazily creates the caller identity passed to the reflective lookups above, then
			// reuses it.
			private static CallerID getCallerID()
			{
				if (callerID == null)
				{
					callerID = new RecoveryCallerIdentity();
				}
				return callerID;
			}

			// Delegates .NET serialization to the IKVM Java serialization bridge; the protected
			// constructor below reads the fields back the same way.
			[HideFromJava]
			protected void GetObjectData(SerializationInfo A_1, StreamingContext A_2)
			{
				ikvm.@internal.Serialization.writeObject(this, A_1);
			}

			void ISerializable.GetObjectData(SerializationInfo A_1, StreamingContext A_2)
			{
				GetObjectData(A_1, A_2);
			}

			[HideFromJava]
			protected MethodRepresentation(SerializationInfo A_1, StreamingContext A_2)
				: base()
			{
				ikvm.@internal.Serialization.readObject(this, A_1);
			}

			internal sealed class RecoveryCallerIdentity : CallerID
			{
				internal RecoveryCallerIdentity()
				{
				}
			}
		}

		private sealed class CallerIdentity : CallerID
		{
			internal CallerIdentity()
			{
			}
		}

		/// <summary>
		/// Removes each hyphen and upper-cases the character that follows it, for example
		/// "get-first-name" becomes "getFirstName"; a name with no hyphen is returned unchanged and
		/// nothing is printed.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				158, 207, 131, 110,
				108, 98, 110, 105,
				105, 135, 102, 146,
				136, 226, 54, 230,
				77, 104, 102, 191,
				1
			})]
		public static string toCamelCase(string name, bool debug, java.io.PrintStream diag)
		{
			// When debug is set, diag is used after an adjusted name is built, so it must be
			// non-null in that case.
			int num = debug ? 1 : 0;
			if (name.IndexOf('-') >= 0)
			{
				net.sf.saxon.om.FastStringBuffer fastStringBuffer = new net.sf.saxon.om.FastStringBuffer(name.Length);
				int num2 = 0;
				for (int i = 0; i < name.Length; i++)
				{
					char c = name[i];
					// A hyphen is dropped and only marks the next character; "a--b" gives "aB" and
					// a trailing hyphen simply disappears.
					if (c == '-')
					{
						num2 = 1;
						continue;
					}
					if (num2 > 0)
					{
						fastStringBuffer.append(java.lang.Character.toUpperCase((char)c));
					}
					else
					{
						fastStringBuffer.append((char)c);
					}
					// Clearing the marker after every kept character means only the first
					// character after a run of hyphens is upper-cased.
					num2 = 0;
				}
				name = fastStringBuffer.toString();
				if (num > 0)
				{
					diag.println("Seeking a method with adjusted name " + name);
				}
			}
			return name;
		}

		/// <summary>
		/// Binds this call to a function name and a reflective member; typeCheck must still run
		/// afterwards to build the converters.
		/// </summary>
		[LineNumberTable(new byte[] { 3, 103, 103, 103, 103 })]
		public virtual void init(StructuredQName functionName, java.lang.Class theClass, java.lang.reflect.AccessibleObject @object, Configuration config)
		{
			this.setFunctionName(functionName);
			this.theClass = theClass;
			this.theMethod = @object;
			// Clearing the cache forces the parameter types to be read again from the newly
			// supplied member.
			this.theParameterTypes = null;
		}

		/// <summary>
		/// Runs the bound member using already-evaluated arguments: it builds the Java argument
		/// array, invokes the constructor, method or field and turns the result into a
		/// SequenceIterator. Reflection errors become XPathExceptions, and an exception thrown by
		/// the target goes through wrapTargetException.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				160, 185, 112, 108,
				107, 140, 141, 177,
				105, 127, 127, 98,
				114, 98, 114, 98,
				114, 97, 112, 98,
				105, 108, 141, 159,
				1, 140, 223, 45,
				112, 109, 142, 107,
				141, 159, 9, 103,
				135, 103, 144, 203,
				142, 103, 165, 255,
				13, 71, 173, 177,
				159, 115, 159, 109,
				98, 114, 98, 114,
				98, 114, 98, 105,
				108, 141, 159, 1,
				140, 223, 45, 208,
				109, 142, 103, 135,
				103, 144, 235, 71,
				107, 159, 44, 98,
				114, 98, 178
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal virtual net.sf.saxon.om.SequenceIterator call(net.sf.saxon.om.ValueRepresentation[] argValues, net.sf.saxon.expr.XPathContext context)
		{
			object instance;
			if (theMethod is java.lang.reflect.Constructor)
			{
				java.lang.reflect.Constructor constructor = (java.lang.reflect.Constructor)theMethod;
				// Lazily cached so repeated calls do not query reflection again.
				if (theParameterTypes == null)
				{
					theParameterTypes = constructor.getParameterTypes();
				}
				// A constructor has no target object, so XPath argument 0 fills Java parameter 0.
				object[] array = new object[theParameterTypes.Length];
				setupParams(argValues, array, theParameterTypes, 0, 0, context);
				try
				{
					object obj = invokeConstructor(constructor, array);
					return asIterator(obj, context);
				}
				catch (java.lang.InstantiationException ex)
				{
					throw new XPathException("Cannot instantiate class", ex);
				}
				catch (java.lang.IllegalAccessException ex2)
				{
					throw new XPathException("Constructor access is illegal", ex2);
				}
				catch (java.lang.IllegalArgumentException ex3)
				{
					throw new XPathException("Argument is of wrong type", ex3);
				}
				catch (java.lang.NullPointerException)
				{
					throw new XPathException("Object is null");
				}
				catch (java.lang.reflect.InvocationTargetException ex5)
				{
					throw wrapTargetException(ex5, context);
				}
			}
			if (theMethod is java.lang.reflect.Method)
			{
				java.lang.reflect.Method method = (java.lang.reflect.Method)theMethod;
				// A static method needs no target object, so every XPath argument maps to a
				// parameter.
				bool flag = java.lang.reflect.Modifier.isStatic(method.getModifiers());
				if (theParameterTypes == null)
				{
					theParameterTypes = method.getParameterTypes();
				}
				// A leading XPathContext parameter is supplied by the processor, not by the
				// caller, so Java parameters are offset by one.
				int num2 = (theParameterTypes.Length > 0 && (object)theParameterTypes[0] == (object)ClassLiteral<XPathContext>.Value) ? 1 : 0;
				if (flag)
				{
					instance = null;
				}
				else
				{
					// For an instance method, XPath argument 0 is the receiver, converted to
					// theClass by getTargetInstance.
					if (argValues.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function");
					}
					instance = getTargetInstance(argValues[0], context);
				}
				// Example: instance method m(XPathContext, String) called with (obj, "s") gives
				// slot 0 = context and slot 1 = converted "s", with obj used as the receiver.
				object[] array2 = new object[theParameterTypes.Length];
				if (num2 > 0)
				{
					array2[0] = context;
				}
				// The third value is the Java slot where converted arguments start, and the last
				// value is the first XPath argument that counts as a parameter.
				setupParams(argValues, array2, theParameterTypes, num2, flag ? 0 : 1, context);
				try
				{
					object obj4 = invokeMethod(method, instance, array2);
					// A void method yields an empty sequence whatever invoke returned.
					if ((object)method.getReturnType() == (object)java.lang.Void.TYPE)
					{
						return EmptyIterator.getInstance();
					}
					return asIterator(obj4, context);
				}
				catch (java.lang.IllegalAccessException ex6)
				{
					throw new XPathException("Method access is illegal", ex6);
				}
				catch (java.lang.IllegalArgumentException ex7)
				{
					throw new XPathException("Argument is of wrong type", ex7);
				}
				catch (java.lang.NullPointerException ex8)
				{
					throw new XPathException("Object is null", ex8);
				}
				catch (java.lang.reflect.InvocationTargetException ex9)
				{
					throw wrapTargetException(ex9, context);
				}
			}
			// A field takes no parameters; only the optional target-object argument is used.
			if (theMethod is java.lang.reflect.Field)
			{
				java.lang.reflect.Field field = (java.lang.reflect.Field)theMethod;
				bool flag = java.lang.reflect.Modifier.isStatic(field.getModifiers());
				if (flag)
				{
					instance = null;
				}
				else
				{
					if (argValues.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function");
					}
					instance = getTargetInstance(argValues[0], context);
				}
				try
				{
					object field2 = getField(field, instance);
					return asIterator(field2, context);
				}
				catch (java.lang.IllegalAccessException ex14)
				{
					throw new XPathException("Field access is illegal", ex14);
				}
				catch (java.lang.IllegalArgumentException ex15)
				{
					throw new XPathException("Argument is of wrong type", ex15);
				}
			}
			// Reached only when theMethod is null or is some other kind of AccessibleObject.
			throw new java.lang.AssertionError((object)("property " + java.lang.String.valueOf((object)theMethod) + " is neither constructor, method, nor field"));
		}

		/// <summary>
		/// An XPathException thrown by the extension code is passed on unchanged, so its error code
		/// is kept.
		/// </summary>
		private System.Exception wrapTargetException(java.lang.reflect.InvocationTargetException ex, net.sf.saxon.expr.XPathContext context)
		{
			System.Exception target = ex.getTargetException();
			if (target is XPathException)
			{
				return (XPathException)target;
			}
			// The stack trace is printed only when the controller is tracing or the configuration
			// traces external functions.
			if (context.getController().isTracing() || context.getConfiguration().isTraceExternalFunctions())
			{
				java.lang.Throwable.instancehelper_printStackTrace(ex.getTargetException());
			}
			return new XPathException("Exception in extension function {" + theMethod.toString() + "}: " + java.lang.Throwable.instancehelper_toString(ex.getTargetException()), target);
		}

		/// <summary>
		/// Converts XPath arguments from position argPos onward into answer from position
		/// argArrayPos onward, each with its own converter. Example: static f(XPathContext, int,
		/// int) called with (a, b) gives answer[1] = a and answer[2] = b.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				161, 129, 99, 107,
				120, 4, 198
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private void setupParams(net.sf.saxon.om.ValueRepresentation[] arguments, object[] answer, java.lang.Class[] paramTypes, int argArrayPos, int argPos, net.sf.saxon.expr.XPathContext context)
		{
			int num = argArrayPos;
			for (int i = argPos; i < arguments.Length; i++)
			{
				answer[num] = argumentConverters[i].convert(arguments[i], paramTypes[num], context);
				num++;
			}
		}

		[LineNumberTable(688)]
		[Throws(new string[]
			{
				"java.lang.InstantiationException",
				"java.lang.IllegalAccessException",
				"java.lang.reflect.InvocationTargetException"
			})]
		protected internal virtual object invokeConstructor(java.lang.reflect.Constructor constructor, object[] @params)
		{
			return constructor.newInstance(@params, getCallerID());
		}

		/// <summary>
		/// Null becomes the empty sequence, and a returned SequenceIterator is used as is without
		/// resultConverter; any other object goes through resultConverter.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				161, 77, 102, 168,
				107, 140, 147, 107,
				181
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private net.sf.saxon.om.SequenceIterator asIterator(object result, net.sf.saxon.expr.XPathContext context)
		{
			if (result == null)
			{
				return EmptyIterator.getInstance();
			}
			SequenceIterator sequenceIterator;
			sequenceIterator = ((!(result is net.sf.saxon.om.SequenceIterator)) ? Value.asIterator(resultConverter.convert(result, context)) : ((net.sf.saxon.om.SequenceIterator)result));
			// Wrapping is applied only when typeCheck decided the result type can include nodes.
			if (checkForNodes)
			{
				return new ItemMappingIterator(sequenceIterator, new ConfigurationCheckingFunction(context.getConfiguration()), true);
			}
			return sequenceIterator;
		}

		/// <summary>
		/// Reduces the first argument to a value and converts it to theClass with the converter
		/// typeCheck allocated for slot 0.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				161, 58, 204, 105
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private object getTargetInstance(net.sf.saxon.om.ValueRepresentation arg0, net.sf.saxon.expr.XPathContext context)
		{
			Value value = Value.asValue(arg0).reduce();
			PJConverter pJConverter = argumentConverters[0];
			return pJConverter.convert(value, theClass, context);
		}

		[LineNumberTable(707)]
		[Throws(new string[]
			{
				"java.lang.IllegalAccessException",
				"java.lang.reflect.InvocationTargetException"
			})]
		protected internal virtual object invokeMethod(java.lang.reflect.Method method, object instance, object[] @params)
		{
			return method.invoke(instance, @params, getCallerID());
		}

		[LineNumberTable(722)]
		[Throws(new string[] { "java.lang.IllegalAccessException" })]
		protected internal virtual object getField(java.lang.reflect.Field field, object instance)
		{
			return field.get(instance, getCallerID());
		}

		/// <summary>
		/// Declared Java type of the result: a method's return type, a field's type, or the class
		/// for a constructor; null if no member is bound.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				162, 16, 112, 115,
				112, 115, 112, 167
			})]
		public virtual java.lang.Class getReturnClass()
		{
			if (theMethod is java.lang.reflect.Method)
			{
				return ((java.lang.reflect.Method)theMethod).getReturnType();
			}
			if (theMethod is java.lang.reflect.Field)
			{
				return ((java.lang.reflect.Field)theMethod).getType();
			}
			if (theMethod is java.lang.reflect.Constructor)
			{
				return theClass;
			}
			return null;
		}

		[LineNumberTable(42)]
		public JavaExtensionFunctionCall()
		{
		}

		/// <summary>
		/// Returning this prevents evaluation at compile time, so the Java member runs only when
		/// the expression is evaluated.
		/// </summary>
		public override Expression preEvaluate(net.sf.saxon.expr.ExpressionVisitor visitor)
		{
			return this;
		}

		/// <summary>
		/// Static typing pass that checks each argument against the XPath type equivalent to its
		/// Java parameter type, allocates one PJConverter per argument and a JPConverter for the
		/// result, and sets checkForNodes. call, getTargetInstance and asIterator all depend on
		/// what is built here.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				21, 105, 103, 162,
				103, 103, 98, 99,
				112, 107, 182, 112,
				107, 150, 119, 112,
				159, 9, 143, 114,
				103, 109, 103, 159,
				6, 187, 191, 16,
				99, 114, 112, 103,
				191, 7, 255, 30,
				74, 229, 56, 98,
				159, 9, 172, 110,
				168, 159, 22, 230,
				44, 235, 87, 240,
				69, 119, 112, 114,
				110, 117, 114, 110,
				101, 176, 109, 127,
				6, 134
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(net.sf.saxon.expr.ExpressionVisitor visitor, ItemType contextItemType)
		{
			// If the superclass rewrote the expression, that replacement is returned and no
			// converters are built here.
			Expression expression = base.typeCheck(visitor, contextItemType);
			if (expression != this)
			{
				return expression;
			}
			Configuration configuration = visitor.getConfiguration();
			TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			// num counts processor-supplied leading parameters and num2 counts target-object
			// arguments; both are 0 or 1.
			int num = 0;
			int num2 = 0;
			if (theMethod is java.lang.reflect.Constructor && theParameterTypes == null)
			{
				theParameterTypes = ((java.lang.reflect.Constructor)theMethod).getParameterTypes();
			}
			if (theMethod is java.lang.reflect.Method)
			{
				if (theParameterTypes == null)
				{
					theParameterTypes = ((java.lang.reflect.Method)theMethod).getParameterTypes();
				}
				bool flag = java.lang.reflect.Modifier.isStatic(((java.lang.reflect.Method)theMethod).getModifiers());
				num2 = ((!flag) ? 1 : 0);
				num = (theParameterTypes.Length > 0 && (object)theParameterTypes[0] == (object)ClassLiteral<XPathContext>.Value) ? 1 : 0;
			}
			else if (theMethod is java.lang.reflect.Field)
			{
				// For an instance field, argument 0 is the target object, checked against theClass.
				num2 = java.lang.reflect.Modifier.isStatic(((java.lang.reflect.Field)theMethod).getModifiers()) ? 0 : 1;
			}
			// Sized by XPath argument count; for an instance member slot 0 is the target converter
			// built just below.
			argumentConverters = new PJConverter[base.argument.Length];
			// The static check is applied only when PJConverter can name an equivalent XPath type
			// for the class; otherwise only a converter is allocated.
			if (num2 > 0)
			{
				SequenceType equivalentItemType = PJConverter.getEquivalentItemType(theClass);
				if (equivalentItemType != null)
				{
					RoleLocator roleLocator = new RoleLocator(0, java.io.Serializable.Cast(getFunctionName()), 0);
					argument[0] = TypeChecker.staticTypeCheck(argument[0], equivalentItemType, false, roleLocator, visitor);
				}
				argumentConverters[0] = PJConverter.allocate(configuration, base.argument[0].getItemType(typeHierarchy), base.argument[0].getCardinality(), theClass);
			}
			// num9 walks Java parameter types from after any XPathContext slot, while num7 walks
			// XPath arguments from after any target argument, matching the offsets used in call.
			int num9 = num;
			for (int num7 = num2; num7 < base.argument.Length; num7++)
			{
				SequenceType equivalentItemType2 = PJConverter.getEquivalentItemType(theParameterTypes[num9]);
				if (equivalentItemType2 != null)
				{
					RoleLocator roleLocator2 = new RoleLocator(0, java.io.Serializable.Cast(getFunctionName()), num7);
					try
					{
						base.argument[num7] = TypeChecker.staticTypeCheck(base.argument[num7], equivalentItemType2, false, roleLocator2, visitor);
					}
					catch (XPathException ex)
					{
						XPathException ex2 = ex;
						// Rewrites the error code only for XPTY0004 and only when the host
						// language test on this line matches.
						if ("XPTY0004".Equals(ex2.getErrorCodeLocalPart()) && visitor.getExecutable().getHostLanguage() == 50)
						{
							ex2.setErrorCode("XTDE1420");
						}
						// The parameter slot is set to java.lang.Object before the error
						// propagates.
						theParameterTypes[num9] = ClassLiteral<java.lang.Object>.Value;
						throw ex2;
					}
				}
				argumentConverters[num7] = PJConverter.allocate(configuration, base.argument[num7].getItemType(typeHierarchy), base.argument[num7].getCardinality(), theParameterTypes[num9]);
				num9++;
			}
			// The result converter is chosen from the constructed class, the method's return type
			// or the field's type.
			if (theMethod is java.lang.reflect.Constructor)
			{
				resultConverter = JPConverter.allocate(theClass, configuration);
			}
			else if (theMethod is java.lang.reflect.Method)
			{
				java.lang.Class returnType = ((java.lang.reflect.Method)theMethod).getReturnType();
				resultConverter = JPConverter.allocate(returnType, configuration);
			}
			else if (theMethod is java.lang.reflect.Field)
			{
				java.lang.Class type = ((java.lang.reflect.Field)theMethod).getType();
				resultConverter = JPConverter.allocate(type, configuration);
			}
			else
			{
				throw new java.lang.AssertionError((object)"Unknown component type");
			}
			net.sf.saxon.type.ItemType itemType = resultConverter.getItemType();
			// Nodes can appear when the result type is any item or a node test, so only those
			// results are checked for a compatible Configuration.
			checkForNodes = itemType == AnyItemType.getInstance() || itemType is NodeTest;
			// Cached static properties such as item type and cardinality depend on
			// resultConverter, which has just been set, so they are recomputed.
			resetLocalStaticProperties();
			return this;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void checkArguments(net.sf.saxon.expr.ExpressionVisitor visitor)
		{
		}

		/// <summary>
		/// This call cannot be copied; any caller that asks for a copy gets
		/// UnsupportedOperationException.
		/// </summary>
		[LineNumberTable(172)]
		public override Expression copy()
		{
			throw new java.lang.UnsupportedOperationException();
		}

		/// <summary>
		/// Starts from one fixed dependency flag and adds more only when the bound method takes an
		/// XPathContext first, since such a method can read the dynamic context.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				160, 68, 102, 112,
				113, 117, 229, 70
			})]
		public override int getIntrinsicDependencies()
		{
			int num = 16777216;
			if (theMethod is java.lang.reflect.Method)
			{
				java.lang.Class[] @params = ((java.lang.reflect.Method)theMethod).getParameterTypes();
				if (@params.Length > 0 && (object)@params[0] == (object)ClassLiteral<XPathContext>.Value)
				{
					num |= 0xE;
				}
			}
			return num;
		}

		public override bool isSubtreeExpression()
		{
			return false;
		}

		[LineNumberTable(229)]
		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			return addExternalFunctionCallToPathMap(pathMap, pathMapNodeSet);
		}

		/// <summary>
		/// Wraps each argument with ExpressionTool.lazyEvaluate, so an argument may not be fully
		/// evaluated until a converter reads it, then delegates to call.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				160, 126, 109, 106,
				50, 198
			})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
		{
			ValueRepresentation[] array = new ValueRepresentation[base.argument.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = ExpressionTool.lazyEvaluate(base.argument[i], context, 1);
			}
			return call(array, context);
		}

		public virtual java.lang.Class getTargetClass()
		{
			return theClass;
		}

		public virtual java.lang.reflect.AccessibleObject getTargetMethod()
		{
			return theMethod;
		}

		public virtual java.lang.Class[] getParameterTypes()
		{
			return theParameterTypes;
		}

		/// <summary>
		/// Before typeCheck has allocated resultConverter, the item type is reported as any item.
		/// </summary>
		[LineNumberTable(new byte[] { 161, 151, 107, 136 })]
		public override ItemType getItemType(TypeHierarchy th)
		{
			if (resultConverter == null)
			{
				return AnyItemType.getInstance();
			}
			return resultConverter.getItemType();
		}

		/// <summary>
		/// A void return gets its own fixed cardinality, and before typeCheck a fallback value is
		/// used; after that the converter decides.
		/// </summary>
		[LineNumberTable(new byte[] { 161, 220, 103, 176, 134, 107, 134 })]
		protected internal override int computeCardinality()
		{
			java.lang.Class returnClass = getReturnClass();
			if (java.lang.Object.instancehelper_equals(returnClass, java.lang.Void.TYPE))
			{
				return 24576;
			}
			if (resultConverter == null)
			{
				return 57344;
			}
			return resultConverter.getCardinality();
		}

		public virtual PJConverter[] getArgumentConverters()
		{
			return argumentConverters;
		}

		public virtual JPConverter getResultConverter()
		{
			return resultConverter;
		}

		/// <summary>
		/// Saves a MethodRepresentation first, because theMethod itself is marked non-serialized.
		/// </summary>
		[LineNumberTable(new byte[] { 162, 105, 119, 102 })]
		[Throws(new string[] { "java.io.IOException" })]
		private void writeObject(java.io.ObjectOutputStream objectOutputStream)
		{
			persistentMethod = new MethodRepresentation(theClass, theMethod);
			objectOutputStream.defaultWriteObject();
		}

		/// <summary>
		/// Restores the fields, looks up the reflective member again and clears the parameter-type
		/// cache so it is refilled lazily; every failure is reported as an IOException.
		/// </summary>
		[LineNumberTable(new byte[]
			{
				162, 116, 102, 113,
				255, 47, 73, 229,
				56, 97, 159, 11,
				97, 255, 63, 69
			})]
		[Throws(new string[] { "java.io.IOException" })]
		private void readObject(java.io.ObjectInputStream objectInputStream)
		{
			try
			{
				objectInputStream.defaultReadObject();
				// Looks the member up on the class stored in persistentMethod, so the class must
				// be loadable when the object is read.
				theMethod = persistentMethod.recoverAccessibleObject();
				theParameterTypes = null;
			}
			catch (java.lang.ClassNotFoundException ex)
			{
				throw new java.io.IOException("Cannot load a class containing extension functions used by the stylesheet: " + ex.getMessage());
			}
			catch (java.lang.Exception ex2)
			{
				throw new java.io.IOException("Failed to read compiled representation of extension function call to " + ((theClass != null) ? theClass.getName() : "*unknown class*") + ": " + ex2.getMessage());
			}
		}

		/// <summary>
		/// Lazily creates the caller identity used by invokeConstructor, invokeMethod and getField,
		/// then reuses it.
		/// </summary>
		private static CallerID getCallerID()
		{
			if (callerID == null)
			{
				callerID = new CallerIdentity();
			}
			return callerID;
		}

		[HideFromJava]
		protected JavaExtensionFunctionCall(SerializationInfo A_1, StreamingContext A_2)
			: base(A_1, A_2)
		{
		}
	}
}
