/*
 * Exposes the public instance methods of a wrapped Java object as an XPath map of function items.
 * makeMethodMap gathers the methods of the object's class under keys that match exactly one
 * method, and turns each into an extension-function item through makeFunction. toMap binds the
 * object as the first argument of every such function and adds a zero-arity "this" entry that
 * hands back the object itself. call is the XPath entry point: it takes an ObjectValue and builds
 * the full map. getFieldType gives the type a map entry has once the object is bound.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using com.weldelia.config;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using java.lang.invoke;
using java.lang.reflect;
using java.nio.charset;
using java.nio.file;
using java.util;
using java.util.stream;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	[SourceFile("ObjectMap.java")]
	public class ObjectMap : SystemFunction
	{
		/// <summary>
		/// Identity passed to Class.getMethods; getCallerID creates it on first use and then reuses
		/// it.
		/// </summary>
		private static CallerID callerID;

		[Signature("(Lnet/sf/saxon/Configuration;Ljava/lang/Class;Ljava/lang/String;)Ljava/util/Map<Ljava/lang/String;Lnet/sf/saxon/om/Function;>;")]
		[LineNumberTable(new byte[]
		{
			64, 134, 98, 104, 130, 102, 198, 108, 98, 123, 
			115, 113, 138, 127, 55, 109, 138, 139, 105, 235, 
			57, 232, 59, 235, 83, 114, 136, 127, 5, 120, 
			100, 144, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Map makeMethodMap(Configuration config, Class javaClass, string required)
		{
			HashMap functionsByKey = new HashMap();
			new ArrayList(10);
			// seenKeys remembers every key met so far, while methodsByKey keeps only the keys that
			// have matched exactly one method.
			HashSet seenKeys = new HashSet();
			HashMap methodsByKey = new HashMap();
			Method[] methods = javaClass.getMethods(getCallerID());
			int count = methods.Length;
			int i = 0;
			Method method;
			while (true)
			{
				if (i < count)
				{
					method = methods[i];
					// Only public, non-static, non-synthetic methods are taken, since each is
					// called on the wrapped instance.
					if (Modifier.isPublic(method.getModifiers()) && !Modifier.isStatic(method.getModifiers()) && !method.isSynthetic())
					{
						// Each method is offered under its bare name and under name_arity, so an
						// overload whose bare name clashes can still be reached by its arity.
						string[] keys = new string[]
						{
							method.getName(),
							new java.lang.StringBuilder().append(method.getName()).append("_").append(method.getParameterCount()).toString()
						};
						int keyCount = keys.Length;
						int j = 0;
						while (j < keyCount)
						{
							string key = keys[j];
							// When required is non-null, only the key equal to it is collected;
							// for example, required "size" takes size() under "size" but skips
							// "size_0".
							if (required == null || java.lang.String.instancehelper_equals(required, key))
							{
								// A key seen a second time is removed and stays out, because
								// seenKeys still holds it. For foo(int) and foo(String), both
								// "foo" and "foo_1" vanish; for foo() and foo(int), "foo" vanishes
								// but "foo_0" and "foo_1" remain.
								if (seenKeys.contains(key))
								{
									methodsByKey.remove(key);
								}
								else
								{
									seenKeys.add(key);
									methodsByKey.put(key, method);
								}
							}
							j++;
						}
					}
					i++;
					continue;
				}
				break;
			}
			JavaExtensionLibrary.ensureLoaded();
			// The cast requires config to be a ProfessionalConfiguration; any other configuration
			// makes it throw.
			JavaExtensionLibrary javaExtensionLibrary = new JavaExtensionLibrary((ProfessionalConfiguration)config);
			IndependentContext independentContext = new IndependentContext(config);
			Iterator iterator = methodsByKey.entrySet().iterator();
			while (iterator.hasNext())
			{
				Map.Entry entry = (Map.Entry)iterator.next();
				net.sf.saxon.om.Function function = makeFunction(javaExtensionLibrary, independentContext, javaClass, (Method)entry.getValue());
				// Methods for which the library returns no function item are left out of the
				// result.
				if (function != null)
				{
					functionsByKey.put(entry.getKey(), function);
				}
			}
			return functionsByKey;
		}

		[LineNumberTable(new byte[]
		{
			29, 103, 102, 111, 103, 162, 110, 127, 2, 111, 
			110, 101, 107, 106, 98, 109, 120
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.ma.map.MapItem toMap(net.sf.saxon.Configuration config, net.sf.saxon.value.ObjectValue value, string required)
		{
			object @object = value.getObject();
			net.sf.saxon.ma.map.DictionaryMap item = new net.sf.saxon.ma.map.DictionaryMap();
			// Returns an empty map unless the licensed feature is available and the configuration
			// allows external functions.
			if ((!config.isLicensedFeature(8)) || !config.getBooleanProperty(Feature.ALLOW_EXTERNAL_FUNCTIONS))
			{
				return item;
			}
			Map map = ObjectMap.makeMethodMap(config, java.lang.Object.instancehelper_getClass(@object), required);
			Iterator iterator = map.keySet().iterator();
			while (iterator.hasNext())
			{
				string text = (string)iterator.next();
				net.sf.saxon.om.Function function = (net.sf.saxon.om.Function)map.get(text);
				// Only the first slot is filled, binding the wrapped object as the target; the
				// other slots are left null.
				Sequence[] curriedArgs = new Sequence[function.getArity()];
				curriedArgs[0] = value;
				CurriedFunction value2 = new CurriedFunction(function, curriedArgs);
				item.initialPut(text, value2);
			}
			// The "this" entry is a zero-arity function that returns the original ObjectValue
			// unchanged.
			Callable callable = new ThisFunction(value);
			net.sf.saxon.functions.CallableFunction function2 = new net.sf.saxon.functions.CallableFunction(0, callable, AnyFunctionType.getInstance());
			item.initialPut("this", function2);
			return item;
		}

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private static Sequence returnThis(ObjectValue value, XPathContext context, Sequence[] arguments)
		{
			return value;
		}

		[LineNumberTable(new byte[] { 110, 117, 127, 6, 103, 100, 120, 132, 104, 127, 4, 98 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static net.sf.saxon.om.Function makeFunction(JavaExtensionLibrary library, StaticContext context, Class javaClass, Method method)
		{
			StructuredQName structuredQName;
			int arity;
			int staticArity;
			SymbolicName.F functionName;
			try
			{
				structuredQName = new StructuredQName("java", new java.lang.StringBuilder().append("java:").append(javaClass.getName()).append("?void=this").toString(), method.getName());
				arity = method.getParameterCount();
				// The wrapped object counts as an extra leading argument, but a leading
				// XPathContext parameter is not counted: get(int) gives arity 2, and
				// run(XPathContext, String) also gives 2.
				staticArity = 1 + arity;
				if (arity >= 1 && java.lang.Object.instancehelper_equals(method.getParameterTypes()[0], ClassLiteral<XPathContext>.Value))
				{
					staticArity += -1;
				}
				functionName = new SymbolicName.F(structuredQName, staticArity);
				return library.getFunctionItem(functionName, context);
			}
			catch (XPathException ex)
			{
				// An XPathException from the lookup escapes as an unchecked AssertionError.
				throw new AssertionError((object)ex);
			}
		}

		[LineNumberTable(new byte[] { 13, 110 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Only the first item of the argument is used, and no key is required, so every method
			// is mapped.
			net.sf.saxon.value.ObjectValue value = (net.sf.saxon.value.ObjectValue)(object)arguments[0].head();
			return ObjectMap.toMap(context.getConfiguration(), value, null);
		}

		[LineNumberTable(42)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectMap()
		{
		}

		[Signature("(Ljava/util/Map<Ljava/lang/String;Lnet/sf/saxon/om/Function;>;Ljava/lang/String;)Lnet/sf/saxon/value/SequenceType;")]
		[LineNumberTable(new byte[] { 160, 68, 109, 99, 130, 103, 103, 103, 112, 106 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static SequenceType getFieldType(Map functions, string name)
		{
			net.sf.saxon.om.Function function = (net.sf.saxon.om.Function)functions.get(name);
			if (function == null)
			{
				// An unknown name gives null rather than an error.
				return null;
			}
			FunctionItemType functionItemType = function.getFunctionItemType();
			SequenceType resultType = functionItemType.getResultType();
			SequenceType[] argumentTypes = functionItemType.getArgumentTypes();
			// Drops the first argument type, which is the wrapped object's slot, so a function
			// typed (object, xs:int) as xs:string is reported as exactly one function typed
			// (xs:int) as xs:string.
			SequenceType[] remainingTypes = Arrays.copyOfRange(argumentTypes, 1, argumentTypes.Length);
			SpecificFunctionType functionType = new SpecificFunctionType(remainingTypes, resultType);
			return SequenceType.makeSequenceType(functionType, StaticProperty.EXACTLY_ONE);
		}

		internal static CallerID getCallerID()
		{
			if (callerID == null)
			{
				callerID = new CallerIdentity();
			}
			return callerID;
		}

		/// <summary>
		/// Callable behind the "this" entry; it holds the object that returnThis hands back.
		/// </summary>
		private sealed class ThisFunction : Callable
		{
			private readonly ObjectValue value;

			internal ThisFunction(ObjectValue value)
			{
				this.value = value;
			}

			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				return ObjectMap.returnThis(value, context, arguments);
			}
		}

		/// <summary>
		/// Empty CallerID subclass whose only role is to be the identity that getCallerID hands to
		/// getMethods.
		/// </summary>
		private sealed class CallerIdentity : CallerID
		{
			internal CallerIdentity()
			{
			}
		}
	}
}
