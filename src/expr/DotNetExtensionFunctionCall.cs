/*
 * Lets XPath code call a .NET constructor, method, property or field found by reflection, and
 * converts values in both directions across that boundary. After init records the member, iterate
 * evaluates each argument eagerly and hands the array to the private call. call picks a branch by
 * the member's kind, turns the needed XPath arguments into .NET objects through convertToDotNet,
 * runs the member through one of the virtual invoke or get helpers, and wraps the result with
 * asIterator. Those helpers rethrow reflection exceptions as Java-style exceptions, and call's
 * catch clauses map each of these to an XPathException. getItemType and computeCardinality work
 * from the member's declared return type, and every instance shares the CLI_ type fields that the
 * static constructor fills.
 */
using System;
using System.Collections;
using System.Reflection;
using net.sf.saxon;
using net.sf.saxon.dotnet;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.wrapper;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Type = System.Type;

namespace com.weldelia.expr
{
	public partial class DotNetExtensionFunctionCall : FunctionCall, Callable
	{
		/// <summary>
		/// convertToDotNet and getAtomicValue compare target types against these handles with ==.
		/// The static constructor loads each one by name through type(), which returns
		/// System.Object when a name cannot be found, so a failed load makes a field equal
		/// CLI_OBJECT.
		/// </summary>
		public static Type CLI_BOOLEAN;

		public static Type CLI_INT64;

		public static Type CLI_INT32;

		public static Type CLI_INT16;

		public static Type CLI_DOUBLE;

		public static Type CLI_SINGLE;

		public static Type CLI_DECIMAL;

		public static Type CLI_STRING;

		public static Type CLI_OBJECT;

		public static Type CLI_ICOLLECTION;

		public static Type CLI_IENUMERABLE;

		public static Type CLI_ARRAYLIST;

		/// <summary>
		/// These handles come from the XPath library's own interfaces. They let convertToDotNet and
		/// convertDotNetToXPathType spot targets that can take library items, nodes, sequences and
		/// iterators as they are.
		/// </summary>
		public static Type CLI_NODEINFO;

		public static Type CLI_DOCUMENTINFO;

		public static Type CLI_ITEM;

		public static Type CLI_SEQUENCE;

		public static Type CLI_SEQUENCEITERATOR;

		/// <summary>
		/// The name this call was bound under, as returned by getFunctionName.
		/// </summary>
		private StructuredQName name;

		/// <summary>
		/// The reflected member to run. Its runtime kind selects the branch in call, getReturnType
		/// and getIntrinsicDependencies.
		/// </summary>
		[NonSerialized]
		private MemberInfo theMember;

		/// <summary>
		/// init clears this, and the first constructor or method call fills it. Later calls reuse
		/// it.
		/// </summary>
		[NonSerialized]
		private ParameterInfo[] theParameterTypes;

		/// <summary>
		/// When the member is not static, the first argument is converted to this type to get the
		/// target object. It is also the declared result type of a constructor.
		/// </summary>
		[NonSerialized]
		private Type containingType;

		/// <summary>
		/// Given to DotNetExternalObjectType when the return type maps to no XPath type.
		/// </summary>
		private Configuration config;

		/// <summary>
		/// Must be called before any evaluation, because the parameterless constructor leaves every
		/// field null. Setting theParameterTypes to null makes the next call read the parameters of
		/// the new member.
		/// </summary>
		public virtual void init(StructuredQName functionName, Type theClass, MemberInfo @object, Configuration config)
		{
			name = functionName;
			containingType = theClass;
			theMember = @object;
			theParameterTypes = null;
			this.config = config;
		}

		// The call of a function item that the library makes for this member.
		public virtual Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Hands over to the private overload, which takes its arguments in the other order.
			// The member runs right away, and the resulting iterator is wrapped as a lazy sequence
			// that is read as it is consumed.
			return SequenceTool.toLazySequence(call(arguments, context));
		}

		/// <summary>
		/// Branches on the member's kind. For an instance method, property or field, arguments[0]
		/// is converted to containingType and becomes the target object. Every reflection failure
		/// arrives as a Java-style exception from the helpers and leaves as an XPathException.
		/// </summary>
		private SequenceIterator call(Sequence[] arguments, XPathContext context)
		{
			if (theMember is ConstructorInfo)
			{
				ConstructorInfo constructor = (ConstructorInfo)theMember;
				if (theParameterTypes == null)
				{
					theParameterTypes = constructor.GetParameters();
				}
				object[] parameters = new object[theParameterTypes.Length];
				// For a constructor, every argument maps to the parameter at the same index.
				// setupParams walks the arguments, so the argument count decides how many
				// parameters get filled, and any left over stay null.
				setupParams(arguments, parameters, theParameterTypes, 0, 0, context);
				try
				{
					object result = invokeConstructor(constructor, parameters);
					return asIterator(result, context);
				}
				catch (java.lang.InstantiationException ex)
				{
					throw new XPathException("Cannot instantiate class", ex);
				}
				catch (java.lang.IllegalAccessException ex)
				{
					throw new XPathException("Constructor access is illegal", ex);
				}
				catch (java.lang.IllegalArgumentException ex)
				{
					throw new XPathException("Argument is of wrong type", ex);
				}
				catch (Exception ex) when (ex is java.lang.NullPointerException || ex is NullReferenceException)
				{
					throw new XPathException("Object is null");
				}
				catch (java.lang.reflect.InvocationTargetException ex)
				{
					Exception target = ex.getTargetException();
					if (target is XPathException)
					{
						throw (XPathException)target;
					}
					if (context.getController().isTracing() || context.getConfiguration().getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS))
					{
						java.lang.Throwable.instancehelper_printStackTrace(ex.getTargetException());
					}
					XPathException error = new XPathException("Exception thrown by extension function: " + java.lang.Throwable.instancehelper_toString(ex.getTargetException()), target);
					error.setLocation(getLocation());
					error.setErrorCode("SXJE0052");
					throw error;
				}
			}
			if (theMember is MethodInfo)
			{
				MethodInfo method = (MethodInfo)theMember;
				bool isStatic = method.IsStatic;
				if (theParameterTypes == null)
				{
					theParameterTypes = method.GetParameters();
				}
				// A method whose first parameter is XPathContext gets the current context in that
				// slot instead of an argument. getIntrinsicDependencies uses the same test.
				bool wantsContext = theParameterTypes.Length > 0 && theParameterTypes[0].ParameterType.FullName == "net.sf.saxon.expr.XPathContext";
				object instance;
				if (isStatic)
				{
					instance = null;
				}
				else
				{
					// For an instance method, arguments[0] names the target object, so a call with
					// no arguments has nothing to invoke on.
					if (arguments.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function");
					}
					instance = convertToDotNet(arguments[0], containingType, context);
				}
				object[] parameters = new object[theParameterTypes.Length];
				if (wantsContext)
				{
					parameters[0] = context;
				}
				// Example: an instance method taking one string, called with XPath arguments (obj,
				// 'a'), gives firstArgument 1 and firstParameter 0, so 'a' fills parameters[0].
				// With a leading XPathContext parameter, firstParameter becomes 1 and 'a' fills
				// parameters[1].
				setupParams(arguments, parameters, theParameterTypes, wantsContext ? 1 : 0, isStatic ? 0 : 1, context);
				try
				{
					object result = invokeMethod(method, instance, parameters);
					// A void method yields the empty sequence whatever Invoke returned.
					if (method.ReturnType == Type.GetType("System.Void"))
					{
						return EmptyIterator.getInstance();
					}
					return asIterator(result, context);
				}
				catch (java.lang.IllegalAccessException ex)
				{
					throw new XPathException("Method access is illegal", ex);
				}
				catch (java.lang.IllegalArgumentException ex)
				{
					throw new XPathException("Argument is of wrong type", ex);
				}
				catch (Exception ex) when (ex is java.lang.NullPointerException || ex is NullReferenceException)
				{
					throw new XPathException("Object is null", ex);
				}
				catch (java.lang.reflect.InvocationTargetException ex)
				{
					Exception target = ex.getTargetException();
					// Unlike the constructor branch, an XPathException thrown by the method gets
					// this call's location if it has none.
					if (target is XPathException)
					{
						((XPathException)target).maybeSetLocation(getLocation());
						throw (XPathException)target;
					}
					if (context.getController().isTracing() || context.getConfiguration().getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS))
					{
						java.lang.Throwable.instancehelper_printStackTrace(ex.getTargetException());
					}
					XPathException error = new XPathException("Exception thrown by extension function: " + java.lang.Throwable.instancehelper_toString(ex.getTargetException()), target);
					error.setLocation(getLocation());
					error.setErrorCode("SXJE0052");
					throw error;
				}
			}
			if (theMember is PropertyInfo)
			{
				PropertyInfo property = (PropertyInfo)theMember;
				// Only the getter is used, and it decides whether the property is static. No
				// arguments after the optional target object are read.
				bool isStatic = property.GetGetMethod().IsStatic;
				object instance;
				if (isStatic)
				{
					instance = null;
				}
				else
				{
					if (arguments.Length == 0)
					{
						throw new XPathException("Must supply an argument for an instance-level extension function");
					}
					instance = convertToDotNet(arguments[0], containingType, context);
				}
				try
				{
					// getProperty calls the getter with an empty argument array. The result goes
					// through asIterator typed by the getter's declared return type.
					object result = getProperty(property, instance);
					return asIterator(result, context);
				}
				catch (java.lang.IllegalAccessException ex)
				{
					throw new XPathException("Property access is illegal", ex);
				}
				catch (java.lang.IllegalArgumentException ex)
				{
					throw new XPathException("Argument is of wrong type", ex);
				}
			}
			if (theMember is FieldInfo)
			{
				FieldInfo field = (FieldInfo)theMember;
				// As with properties, only the target object is taken from the arguments, and any
				// later ones are ignored.
				bool isStatic = field.IsStatic;
				object instance;
				if (isStatic)
				{
					instance = null;
				}
				else
				{
					if (arguments.Length == 0)
					{
						throw new XPathException("Must supply an argument for a non-static extension function");
					}
					instance = convertToDotNet(arguments[0], containingType, context);
				}
				try
				{
					object result = getField(field, instance);
					return asIterator(result, context);
				}
				catch (java.lang.IllegalAccessException ex)
				{
					throw new XPathException("Field access is illegal", ex);
				}
				catch (java.lang.IllegalArgumentException ex)
				{
					throw new XPathException("Argument is of wrong type", ex);
				}
			}
			// Reached only when the member is none of the four kinds handled above.
			throw new java.lang.AssertionError("property " + theMember + " is neither constructor, method, property, nor field");
		}

		/// <summary>
		/// Converts arguments[firstArgument..] in order into parameters[firstParameter..], each to
		/// the declared type of the parameter slot it lands in. The two offsets differ when a
		/// leading context parameter or a target-object argument is skipped.
		/// </summary>
		private void setupParams(Sequence[] arguments, object[] parameters, ParameterInfo[] parameterTypes, int firstParameter, int firstArgument, XPathContext context)
		{
			int p = firstParameter;
			for (int i = firstArgument; i < arguments.Length; i++)
			{
				parameters[p] = convertToDotNet(arguments[i], parameterTypes[p].ParameterType, context);
				p++;
			}
		}

		/// <summary>
		/// Maps .NET reflection exceptions to the Java-style ones that call catches. Access
		/// failures become IllegalAccessException, and bad or wrongly counted arguments become
		/// InstantiationException. An exception thrown inside the constructor becomes
		/// InvocationTargetException carrying the inner exception.
		/// </summary>
		protected internal virtual object invokeConstructor(ConstructorInfo constructor, object[] @params)
		{
			try
			{
				return constructor.Invoke(@params);
			}
			catch (MethodAccessException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (ArgumentException ex)
			{
				throw new java.lang.InstantiationException(ex.Message);
			}
			catch (TargetParameterCountException ex)
			{
				throw new java.lang.InstantiationException(ex.Message);
			}
			catch (TargetInvocationException ex)
			{
				throw new java.lang.reflect.InvocationTargetException(ex.InnerException);
			}
		}

		/// <summary>
		/// null gives the empty sequence, and values already in XPath form pass through. Anything
		/// else is converted using the member's declared return type, not the value's runtime type.
		/// </summary>
		private SequenceIterator asIterator(object value, XPathContext context)
		{
			if (value == null)
			{
				return EmptyIterator.getInstance();
			}
			if (value is SequenceIterator)
			{
				return (SequenceIterator)value;
			}
			if (value is Sequence)
			{
				return ((Sequence)value).iterate();
			}
			Sequence converted = convertFromDotNet(value, getReturnType(), context);
			return converted.iterate();
		}

		/// <summary>
		/// Turns an XPath value into an object for a .NET parameter of targetType. A registered
		/// DotNetObjectModel gets the first chance. After that, cases are tried in order: Object,
		/// String, the boolean and numeric primitives, library sequence types, arrays, collections,
		/// item and node types, and finally atomizing to one value and retrying.
		/// </summary>
		public static object convertToDotNet(Sequence value, Type targetType, XPathContext context)
		{
			// A wrapped .NET object is unwrapped whatever the target type.
			if (value is DotNetObjectValue)
			{
				return ((DotNetObjectValue)value).getObject();
			}
			// Only the first DotNetObjectModel found is asked. A null answer ends the search and
			// falls through to the built-in rules below.
			java.util.Iterator iterator = context.getConfiguration().getExternalObjectModels().iterator();
			while (iterator.hasNext())
			{
				ExternalObjectModel externalObjectModel = (ExternalObjectModel)iterator.next();
				if (externalObjectModel is DotNetObjectModel)
				{
					object converted = ((DotNetObjectModel)externalObjectModel).convertXPathValueToObject(value, targetType);
					if (converted == null)
					{
						break;
					}
					return converted;
				}
			}
			if (targetType == CLI_OBJECT)
			{
				// A single item maps to the nearest .NET value, and a wrapped node gives the node
				// it wraps.
				if (value is Item)
				{
					Item item = value.head();
					if (item is VirtualNode)
					{
						return ((VirtualNode)item).getRealNode();
					}
					if (item is NodeInfo)
					{
						return item;
					}
					if (item is NumericValue)
					{
						if (item is Int64Value)
						{
							return ((Int64Value)item).longValue();
						}
						if (item is DoubleValue)
						{
							return ((DoubleValue)item).getDoubleValue();
						}
						if (item is FloatValue)
						{
							return ((FloatValue)item).getFloatValue();
						}
						// Other numeric kinds, such as xs:decimal, are parsed from their lexical
						// form with the invariant culture, so 1.5 becomes 1.5m whatever the
						// locale.
						return decimal.Parse(item.getStringValue(), System.Globalization.CultureInfo.InvariantCulture);
					}
					if (item is BooleanValue)
					{
						return ((BooleanValue)item).getBooleanValue();
					}
					if (item is StringValue)
					{
						return item.getStringValue();
					}
					// An item of any other kind is passed on as the XPath value itself.
					return value;
				}
				// A value that is not a single item becomes an ArrayList, with each member
				// converted as for Object.
				return convertToDotNetList(value, new ArrayList(20), context);
			}
			if (targetType == CLI_STRING)
			{
				// Gets the string value of the single atomized item, or null for an empty
				// sequence.
				return getAtomicValue(value, targetType, context)?.getStringValue();
			}
			AtomicValue atomicValue;
			// Each primitive branch reduces the value to at most one atomic value and accepts only
			// the matching XPath type, or fail throws. An empty sequence gives null, which matches
			// no type and so also fails.
			if (targetType == CLI_BOOLEAN)
			{
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is BooleanValue)
				{
					return ((BooleanValue)atomicValue).getBooleanValue();
				}
				fail(value, "System.Boolean");
			}
			else if (targetType == CLI_INT64)
			{
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is Int64Value)
				{
					return ((Int64Value)atomicValue).longValue();
				}
				fail(value, "System.Int64");
			}
			else if (targetType == CLI_INT32)
			{
				// Only integer values qualify, so a double such as 3.0 fails. The cast keeps only
				// the low bits unless checked arithmetic is on, so 4294967297 becomes 1.
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is Int64Value)
				{
					return (int)((Int64Value)atomicValue).longValue();
				}
				fail(value, "System.Int32");
			}
			else if (targetType == CLI_INT16)
			{
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is Int64Value)
				{
					return (short)((Int64Value)atomicValue).longValue();
				}
				fail(value, "System.Int16");
			}
			else if (targetType == CLI_DOUBLE)
			{
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is NumericValue)
				{
					return ((NumericValue)atomicValue).getDoubleValue();
				}
				fail(value, "System.Double");
			}
			else if (targetType == CLI_SINGLE)
			{
				atomicValue = getAtomicValue(value, targetType, context);
				if (atomicValue is NumericValue)
				{
					// Goes through double, so any precision a float cannot hold is lost.
					return (float)((NumericValue)atomicValue).getDoubleValue();
				}
				fail(value, "System.Single");
			}
			else if (targetType == CLI_DECIMAL)
			{
				// Any exception here is reported through fail. That includes one from
				// getAtomicValue, or the overflow that new decimal raises for a double that is
				// NaN, infinite or too large.
				try
				{
					atomicValue = getAtomicValue(value, targetType, context);
					if (atomicValue is DoubleValue)
					{
						return new decimal(((DoubleValue)atomicValue).getDoubleValue());
					}
					if (atomicValue is FloatValue)
					{
						return new decimal(((FloatValue)atomicValue).getFloatValue());
					}
					if (atomicValue is Int64Value)
					{
						return new decimal(((Int64Value)atomicValue).longValue());
					}
					if (atomicValue is DecimalValue)
					{
						return decimal.Parse(atomicValue.getStringValue(), System.Globalization.CultureInfo.InvariantCulture);
					}
					fail(value, "System.Decimal");
				}
				catch (Exception)
				{
					fail(value, "System.Decimal");
				}
			}
			// Targets that can hold a library Sequence take the value unchanged, and those that
			// can hold a SequenceIterator take its iterator.
			if (targetType.IsAssignableFrom(CLI_SEQUENCE))
			{
				return value;
			}
			if (targetType.IsAssignableFrom(CLI_SEQUENCEITERATOR))
			{
				return value.iterate();
			}
			if (targetType.IsArray)
			{
				Type elementType = targetType.GetElementType();
				// When the element type could hold a library item or node, members are stored as
				// they are. Otherwise atomic values convert as for Object, and wrapped nodes are
				// unwrapped.
				bool convertItems = !(elementType.IsAssignableFrom(CLI_ITEM) || elementType.IsAssignableFrom(CLI_NODEINFO) || elementType.IsAssignableFrom(CLI_DOCUMENTINFO));
				// Materializing gives a known length, so the array can be sized before it is
				// filled.
				GroundedValue groundedValue = value.materialize();
				int length = groundedValue.getLength();
				Array cliArray = Array.CreateInstance(elementType, length);
				for (int i = 0; i < length; i++)
				{
					Item member = groundedValue.itemAt(i);
					try
					{
						object converted = member;
						if (convertItems)
						{
							if (member is AtomicValue)
							{
								converted = convertToDotNet(member, CLI_OBJECT, context);
							}
							else if (member is VirtualNode)
							{
								converted = ((VirtualNode)member).getRealNode();
							}
						}
						cliArray.SetValue(converted, i);
					}
					catch (Exception ex) when (ex is java.lang.IllegalArgumentException || ex is InvalidCastException)
					{
						// A converted value the element type cannot hold ends up here, with the
						// failing index in the message.
						XPathException error = new XPathException("Item " + i + " in supplied sequence cannot be converted to the component type of the CLI array (" + elementType + ")", ex);
						error.setXPathContext(context);
						throw error;
					}
				}
				return cliArray;
			}
			// An ArrayList is used when it can be assigned to the target. Otherwise the target
			// must have a public parameterless constructor that yields an IList.
			if (CLI_ICOLLECTION.IsAssignableFrom(targetType))
			{
				IList list;
				if (targetType.IsAssignableFrom(CLI_ARRAYLIST))
				{
					list = new ArrayList(100);
				}
				else
				{
					try
					{
						list = (IList)targetType.GetConstructor(Type.EmptyTypes).Invoke(null);
					}
					catch (Exception)
					{
						XPathException error = new XPathException("Cannot instantiate collection class " + targetType);
						error.setXPathContext(context);
						throw error;
					}
				}
				return convertToDotNetList(value, list, context);
			}
			// Item and node targets take exactly one item without conversion, and its runtime
			// class must be assignable to the target.
			if (targetType.IsAssignableFrom(CLI_ITEM) || targetType.IsAssignableFrom(CLI_NODEINFO) || targetType.IsAssignableFrom(CLI_DOCUMENTINFO))
			{
				return extractSingleton(value, targetType, context);
			}
			// A non-atomic value is atomized and must give at most one item. An empty result gives
			// null. A single item is passed on as it is if its class already fits the target, and
			// otherwise goes through conversion again as an atomic value.
			if (!(value is AtomicValue))
			{
				SequenceIterator sequenceIterator = Atomizer.getAtomizingIterator(value.iterate(), false);
				Item single = null;
				Item next;
				while ((next = sequenceIterator.next()) != null)
				{
					if (single != null)
					{
						XPathException error = new XPathException("Sequence contains more than one value; .NET method expects only one");
						error.setXPathContext(context);
						throw error;
					}
					single = next;
				}
				if (single == null)
				{
					return null;
				}
				if (targetType.IsAssignableFrom(type(java.lang.Object.instancehelper_getClass(single).getName())))
				{
					return single;
				}
				return convertToDotNet(single, targetType, context);
			}
			// An atomic value whose target matched none of the cases above ends here.
			throw new XPathException("Cannot convert supplied XPath value to the required type for the extension function");
		}

		/// <summary>
		/// Maps reflection exceptions so that call can handle them. An exception thrown inside the
		/// method becomes InvocationTargetException carrying the inner exception. Every other
		/// failure caught here becomes IllegalAccessException, including bad arguments, a wrong
		/// parameter count and a missing or wrong target object.
		/// </summary>
		protected internal virtual object invokeMethod(MethodInfo method, object instance, object[] @params)
		{
			try
			{
				return method.Invoke(instance, @params);
			}
			catch (TargetException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (MethodAccessException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (ArgumentException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (TargetInvocationException ex)
			{
				throw new java.lang.reflect.InvocationTargetException(ex.InnerException);
			}
			catch (TargetParameterCountException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
		}

		/// <summary>
		/// Calls the getter with no arguments and maps each of the listed reflection exceptions to
		/// IllegalAccessException.
		/// </summary>
		protected internal virtual object getProperty(PropertyInfo property, object instance)
		{
			object[] noArguments = new object[0];
			try
			{
				return property.GetGetMethod().Invoke(instance, noArguments);
			}
			catch (TargetException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (NotSupportedException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (ArgumentException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (FieldAccessException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
		}

		/// <summary>
		/// Reads the field from instance, which is null for a static field, and maps each of the
		/// listed reflection exceptions to IllegalAccessException.
		/// </summary>
		protected internal virtual object getField(FieldInfo field, object instance)
		{
			try
			{
				return field.GetValue(instance);
			}
			catch (TargetException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (NotSupportedException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (ArgumentException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
			catch (FieldAccessException ex)
			{
				throw new java.lang.IllegalAccessException(ex.Message);
			}
		}

		/// <summary>
		/// Gives the declared type each member kind produces: a constructor produces its containing
		/// type and a property its getter's return type. Anything else gives null, which
		/// getItemType and computeCardinality read as any item and zero or more.
		/// </summary>
		private Type getReturnType()
		{
			if (theMember is MethodInfo)
			{
				return ((MethodInfo)theMember).ReturnType;
			}
			if (theMember is FieldInfo)
			{
				return ((FieldInfo)theMember).FieldType;
			}
			if (theMember is ConstructorInfo)
			{
				return containingType;
			}
			if (theMember is PropertyInfo)
			{
				return ((PropertyInfo)theMember).GetGetMethod().ReturnType;
			}
			return null;
		}

		/// <summary>
		/// Maps a declared .NET type to a static XPath item type, first by full name and then by
		/// assignability, in the order shown. Arrays map to their element type, so string[] gives
		/// xs:string.
		/// </summary>
		private ItemType convertDotNetToXPathType(Type dotNetType)
		{
			if (dotNetType == null)
			{
				return AnyItemType.getInstance();
			}
			string typeName = dotNetType.FullName;
			if (typeName == "net.sf.saxon.value.Value")
			{
				return AnyItemType.getInstance();
			}
			if (dotNetType.ToString() == "void")
			{
				return AnyItemType.getInstance();
			}
			if (typeName == "System.String" || typeName == "net.sf.saxon.value.StringValue")
			{
				return BuiltInAtomicType.STRING;
			}
			if (typeName == "System.Boolean" || typeName == "net.sf.saxon.value.BooleanValue")
			{
				return BuiltInAtomicType.BOOLEAN;
			}
			if (typeName == "System.Double" || typeName == "net.sf.saxon.value.DoubleValue")
			{
				return BuiltInAtomicType.DOUBLE;
			}
			if (typeName == "System.Single" || typeName == "net.sf.saxon.value.FloatValue")
			{
				return BuiltInAtomicType.FLOAT;
			}
			if (typeName == "System.Int64" || typeName == "System.Int64" || typeName == "System.Int32" || typeName == "System.Int16" || typeName == "System.Byte" || typeName == "net.sf.saxon.value.IntegerValue")
			{
				return BuiltInAtomicType.INTEGER;
			}
			if (typeName == "System.Decimal" || typeName == "net.sf.saxon.value.DecimalValue")
			{
				return BuiltInAtomicType.DECIMAL;
			}
			if (typeName == "Saxon.Api.XdmValue" || typeName == "Saxon.Api.XdmItem")
			{
				return AnyItemType.getInstance();
			}
			if (typeName == "Saxon.Api.XdmNode")
			{
				return AnyNodeTest.getInstance();
			}
			if (typeName == "Saxon.Api.XdmAtomicValue")
			{
				return BuiltInAtomicType.ANY_ATOMIC;
			}
			// Any type whose full name begins with System.Xml.Xml is typed as a node.
			if (typeName.StartsWith("System.Xml.Xml", StringComparison.Ordinal))
			{
				return AnyNodeTest.getInstance();
			}
			if (CLI_SEQUENCE.IsAssignableFrom(dotNetType) || CLI_SEQUENCEITERATOR.IsAssignableFrom(dotNetType))
			{
				return AnyItemType.getInstance();
			}
			if (CLI_NODEINFO.IsAssignableFrom(dotNetType))
			{
				return AnyNodeTest.getInstance();
			}
			if (CLI_ICOLLECTION.IsAssignableFrom(dotNetType))
			{
				return AnyItemType.getInstance();
			}
			if (dotNetType.IsArray)
			{
				Type elementType = dotNetType.GetElementType();
				return convertDotNetToXPathType(elementType);
			}
			// System.Object is checked only after the collection and array cases, so those keep
			// their own mapping.
			if (typeName == "System.Object")
			{
				// A plain Object return is typed as any item. Other unknown classes become
				// external object types.
				return AnyItemType.getInstance();
			}
			return new DotNetExternalObjectType(dotNetType, config);
		}

		/// <summary>
		/// Appends each item to the given list and returns that same list. Atomic values convert as
		/// for an Object parameter, wrapped nodes are unwrapped, and other items are added as they
		/// are.
		/// </summary>
		private static ICollection convertToDotNetList(Sequence value, IList list, XPathContext context)
		{
			SequenceIterator sequenceIterator = value.iterate();
			Item item;
			while ((item = sequenceIterator.next()) != null)
			{
				if (item is AtomicValue)
				{
					list.Add(convertToDotNet(item, CLI_OBJECT, context));
				}
				else if (item is VirtualNode)
				{
					list.Add(((VirtualNode)item).getRealNode());
				}
				else
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Reduces value to one atomic value suited to targetType, or to null for an empty
		/// sequence. An untyped value is cast from its string to the kind the target needs. For
		/// example, untyped "12" for an Int32 target goes through the integer converter, and
		/// convertToDotNet then narrows the result.
		/// </summary>
		private static AtomicValue getAtomicValue(Sequence value, Type targetType, XPathContext context)
		{
			if (value is UntypedAtomicValue)
			{
				UntypedAtomicValue untypedAtomicValue = (UntypedAtomicValue)value;
				ConversionResult converted;
				if (targetType == CLI_BOOLEAN)
				{
					converted = StringConverter.StringToBoolean.INSTANCE.convert(untypedAtomicValue);
				}
				else if (targetType == CLI_STRING)
				{
					converted = new StringValue(java.lang.CharSequence.Cast(untypedAtomicValue.getStringValue()));
				}
				else if (targetType == CLI_INT64 || targetType == CLI_INT32 || targetType == CLI_INT16)
				{
					converted = StringConverter.StringToInteger.INSTANCE.convert(untypedAtomicValue);
				}
				else if (targetType == CLI_DOUBLE)
				{
					ConversionRules rules = context.getConfiguration().getConversionRules();
					converted = BuiltInAtomicType.DOUBLE.getStringConverter(rules).convert(untypedAtomicValue);
				}
				else if (targetType == CLI_SINGLE)
				{
					ConversionRules rules = context.getConfiguration().getConversionRules();
					converted = BuiltInAtomicType.FLOAT.getStringConverter(rules).convert(untypedAtomicValue);
				}
				else if (targetType == CLI_DECIMAL)
				{
					converted = StringConverter.StringToDecimal.INSTANCE.convert(untypedAtomicValue);
				}
				else
				{
					converted = new StringValue(java.lang.CharSequence.Cast(untypedAtomicValue.getStringValue()));
				}
				return converted.asAtomic();
			}
			if (value is AtomicValue)
			{
				return (AtomicValue)value;
			}
			// A non-atomic value is atomized, and at most one item may come out.
			SequenceIterator sequenceIterator = Atomizer.getAtomizingIterator(value.iterate(), false);
			// An empty sequence gives null, so converting it to a primitive target fails. A String
			// target receives null.
			AtomicValue atomicValue = (AtomicValue)sequenceIterator.next();
			if (atomicValue == null)
			{
				return null;
			}
			Item item = sequenceIterator.next();
			if (item != null)
			{
				throw new XPathException("Supplied sequence contains more than one item, but the external function expects a single value");
			}
			// The single item goes back through this method, so an untyped value from atomizing a
			// node gets the same casting as one passed in directly.
			return getAtomicValue(atomicValue, targetType, context);
		}

		/// <summary>
		/// Always throws an XPathException that names the value's string form and the required .NET
		/// type.
		/// </summary>
		private static void fail(Sequence value, string requiredType)
		{
			string message = "Cannot convert value " + Err.wrap(java.lang.CharSequence.Cast(SequenceTool.getStringValue(value))) + " to required type " + requiredType;
			throw new XPathException(message);
		}

		/// <summary>
		/// Returns null for an empty sequence. It throws for more than one item, or for an item
		/// whose runtime class, looked up by name through type(), cannot be assigned to targetType.
		/// </summary>
		private static Item extractSingleton(Sequence value, Type targetType, XPathContext context)
		{
			SequenceIterator sequenceIterator = value.iterate();
			Item item = null;
			Item next;
			while ((next = sequenceIterator.next()) != null)
			{
				if (item != null)
				{
					XPathException error = new XPathException("Sequence contains more than one value; .NET method expects only one");
					error.setXPathContext(context);
					throw error;
				}
				item = next;
			}
			if (item == null)
			{
				return null;
			}
			if (targetType.IsAssignableFrom(type(java.lang.Object.instancehelper_getClass(item).getName())))
			{
				return item;
			}
			throw new XPathException("Cannot convert supplied XPath value to the required type for the extension function");
		}

		/// <summary>
		/// Resolves a type by name. When the lookup fails it prints a message to the error stream
		/// and returns System.Object, so callers never get null.
		/// </summary>
		public static Type type(string name)
		{
			Type type = Type.GetType(name);
			if (type == null)
			{
				java.lang.System.err.println("** Failed to load type " + name);
				type = Type.GetType("System.Object");
			}
			return type;
		}

		public DotNetExtensionFunctionCall()
		{
		}

		public override StructuredQName getFunctionName()
		{
			return name;
		}

		public override Function getTargetFunction(XPathContext context)
		{
			return null;
		}

		/// <summary>
		/// Returns itself, so the call is not run early at compile time even when its arguments are
		/// constant.
		/// </summary>
		public override Expression preEvaluate(ExpressionVisitor visitor)
		{
			return this;
		}

		public override PathMap.PathMapNodeSet addToPathMap(PathMap pathMap, PathMap.PathMapNodeSet pathMapNodeSet)
		{
			return addExternalFunctionCallToPathMap(pathMap, pathMapNodeSet);
		}

		/// <summary>
		/// Always sets the base flags. A method whose first parameter is XPathContext adds further
		/// flags, matching the wantsContext test in call.
		/// </summary>
		public override int getIntrinsicDependencies()
		{
			int dependencies = 33554432;
			if (theMember is MethodInfo)
			{
				ParameterInfo[] parameters = ((MethodInfo)theMember).GetParameters();
				if (parameters.Length > 0 && parameters[0].ParameterType.FullName == "net.sf.saxon.expr.XPathContext")
				{
					dependencies |= 14;
				}
			}
			return dependencies;
		}

		/// <summary>
		/// Copying is not supported, so any rewrite that needs to copy this expression fails here.
		/// </summary>
		public override Expression copy(RebindingMap rebindings)
		{
			throw new java.lang.UnsupportedOperationException();
		}

		/// <summary>
		/// Evaluates every argument eagerly before the member runs, so it sees fully evaluated
		/// values. Errors are rethrown with the member prefixed to the message, plus this call's
		/// context and location and the original error code.
		/// </summary>
		public override SequenceIterator iterate(XPathContext context)
		{
			Sequence[] arguments = SequenceTool.makeSequenceArray(getArity());
			for (int i = 0; i < arguments.Length; i++)
			{
				arguments[i] = ExpressionTool.eagerEvaluate(getArg(i), context);
			}
			try
			{
				return call(arguments, context);
			}
			catch (XPathException ex)
			{
				string message = ex.getMessage();
				message = "Error in call to extension function {" + theMember + "}: " + message;
				XPathException error = new XPathException(message, ex.getException());
				error.setXPathContext(context);
				error.setLocation(getLocation());
				error.setErrorCodeQName(ex.getErrorCodeQName());
				throw error;
			}
		}

		public virtual Type getTargetClass()
		{
			return containingType;
		}

		public virtual MemberInfo getTargetMethod()
		{
			return theMember;
		}

		/// <summary>
		/// Derived from the member's declared type through convertDotNetToXPathType, never from
		/// actual results.
		/// </summary>
		public override ItemType getItemType()
		{
			return convertDotNetToXPathType(getReturnType());
		}

		/// <summary>
		/// Collections, arrays and library sequence or iterator types allow any number of items,
		/// and so does XdmValue, checked by name. A primitive such as int or double gives exactly
		/// one item. Other reference types allow zero or one, because a null result becomes the
		/// empty sequence.
		/// </summary>
		protected internal override int computeCardinality()
		{
			Type returnType = getReturnType();
			if (returnType == null)
			{
				return StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			string typeName = returnType.FullName;
			if (CLI_SEQUENCE.IsAssignableFrom(returnType) || CLI_SEQUENCEITERATOR.IsAssignableFrom(returnType) || CLI_ICOLLECTION.IsAssignableFrom(returnType) || returnType.IsArray)
			{
				return StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			if (returnType.IsPrimitive)
			{
				if (returnType.Equals(java.lang.Void.TYPE))
				{
					return StaticProperty.ALLOWS_ZERO_OR_ONE;
				}
				return StaticProperty.EXACTLY_ONE;
			}
			if (typeName == "Saxon.Api.XdmValue")
			{
				return StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			return StaticProperty.ALLOWS_ZERO_OR_ONE;
		}

		/// <summary>
		/// Runs once before the class is first used and fills every CLI_ field. A type that cannot
		/// be loaded becomes System.Object, and a message goes to the error stream.
		/// </summary>
		static DotNetExtensionFunctionCall()
		{
			CLI_BOOLEAN = type("System.Boolean");
			CLI_INT64 = type("System.Int64");
			CLI_INT32 = type("System.Int32");
			CLI_INT16 = type("System.Int16");
			CLI_DOUBLE = type("System.Double");
			CLI_SINGLE = type("System.Single");
			CLI_DECIMAL = type("System.Decimal");
			CLI_STRING = type("System.String");
			CLI_OBJECT = type("System.Object");
			CLI_ICOLLECTION = type("System.Collections.ICollection");
			CLI_IENUMERABLE = type("System.Collections.IEnumerable");
			CLI_ARRAYLIST = type("System.Collections.ArrayList");
			CLI_NODEINFO = type("net.sf.saxon.om.NodeInfo");
			CLI_DOCUMENTINFO = type("net.sf.saxon.om.DocumentInfo");
			CLI_ITEM = type("net.sf.saxon.om.Item");
			CLI_SEQUENCE = type("net.sf.saxon.om.Sequence");
			CLI_SEQUENCEITERATOR = type("net.sf.saxon.om.SequenceIterator");
		}
	}
}
