/*
 * Supplies the ixsl extension functions to Saxon and converts values between Saxon sequences and
 * Java strings, Doubles, Booleans and collections. The constructor stores config and then calls
 * init. The registerFunction override that init uses adds each of the ten definitions both to this
 * library and to the configuration's integrated function library, so config must be set first. An
 * engine object is held in one static field shared by every instance.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary : IntegratedFunctionLibrary
	{
		public const string NAMESPACE = "http://weldelia.com/ns/interactiveXSLT";

		/// <summary>
		/// Shared by every instance and every copy; obtainEngine throws while it is still null.
		/// </summary>
		public static object engine = null;

		protected internal Configuration config;

		/// <summary>
		/// Maps a Java value to a sequence. A string, Double or Boolean becomes one atomic item,
		/// and a Collection is flattened recursively in iteration order. Anything else, null
		/// included, becomes the empty sequence. Example: the list [2.0, [true, "x"]] gives (2.0,
		/// true, "x"), and an Integer member contributes nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] {
			160, 235, 104, 127, 4, 104, 120, 104, 115, 104,
			102, 124, 142, 108, 139, 98, 201
		})]
		private static Sequence convertFromJavaScript(object value)
		{
			if (value is string)
			{
				StringValue.hdk();
				java.lang.CharSequence cs = java.lang.CharSequence.Cast((string)value);
				return new StringValue(cs);
			}
			if (value is java.lang.Double)
			{
				DoubleValue.gyx();
				return new DoubleValue(((java.lang.Double)value).doubleValue());
			}
			if (value is java.lang.Boolean)
			{
				return BooleanValue.@get(((java.lang.Boolean)value).booleanValue());
			}
			if (!(value is java.util.Collection))
			{
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
			java.util.ArrayList arrayList = new java.util.ArrayList();
			java.util.Iterator iterator = ((java.util.Collection)value).iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				object member = iterator.next();
				SequenceIterator sequenceIterator = convertFromJavaScript(member).iterate();
				while (true)
				{
					Item item;
					if ((item = sequenceIterator.next()) == null)
					{
						break;
					}
					((java.util.List)arrayList).add(item);
				}
			}
			return new SequenceExtent((java.util.List)arrayList);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] {
			161, 64, 104, 115, 104, 115, 104, 142, 102, 135,
			106, 143, 104, 98, 105, 130
		})]
		private static object convertToJavaScript(Sequence value)
		{
			// Tested before the general AtomicValue case so numbers and booleans keep their type
			// instead of becoming strings; an integer 3 comes out as the Double 3.0.
			if (value is NumericValue)
			{
				return java.lang.Double.valueOf(((NumericValue)value).getDoubleValue());
			}
			if (value is BooleanValue)
			{
				return java.lang.Boolean.valueOf(((BooleanValue)value).getBooleanValue());
			}
			if (value is AtomicValue)
			{
				return ((AtomicValue)value).getStringValue();
			}
			java.util.ArrayList arrayList = new java.util.ArrayList();
			SequenceIterator sequenceIterator = value.iterate();
			while (true)
			{
				Item item;
				if ((item = sequenceIterator.next()) == null)
				{
					break;
				}
				((java.util.List)arrayList).add(convertToJavaScript(item));
			}
			// An empty sequence gives null, one item gives its value unwrapped, and more give an
			// ArrayList. So (1, 2) gives [1.0, 2.0] but (1) gives 1.0, which means a one-element
			// list comes back as a scalar.
			if (((java.util.List)arrayList).size() == 0)
			{
				return null;
			}
			return (((java.util.List)arrayList).size() > 1) ? arrayList : ((java.util.List)arrayList).get(0);
		}

		/// <summary>
		/// ScheduleAction and SetAttribute are built without a library; the other eight definitions
		/// keep a reference to this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 21, 109, 109, 109, 109, 109, 109, 109, 109, 107, 109 })]
		protected internal virtual void init()
		{
			registerFunction(new Page(this, null));
			registerFunction(new Source(this, null));
			registerFunction(new Window(this, null));
			registerFunction(new QueryParams(this, null));
			registerFunction(new Event(this, null));
			registerFunction(new Get(this, null));
			registerFunction(new Call(this, null));
			registerFunction(new Eval(this, null));
			registerFunction(new ScheduleAction());
			registerFunction(new SetAttribute());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 12, 103, 115 })]
		public override void registerFunction(net.sf.saxon.lib.ExtensionFunctionDefinition function)
		{
			base.registerFunction(function);
			config.getIntegratedFunctionLibrary().registerFunction(function);
		}

		/// <summary>
		/// config is assigned before init because registerFunction dereferences it for every
		/// definition.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 0, 104, 103, 104 })]
		public IxslFunctionLibrary(Configuration config)
		{
			this.config = config;
			init();
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 180, 103, 235, 70 })]
		public static object obtainEngine()
		{
			if (engine == null)
			{
				throw new java.lang.NoClassDefFoundError("javax.script.ScriptEngineManager");
			}
			return engine;
		}

		/// <summary>
		/// Going through the constructor reruns init, so every definition is registered with the
		/// same configuration again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(85)]
		public override FunctionLibrary copy()
		{
			return new IxslFunctionLibrary(config);
		}

		/// <summary>
		/// Internal forwarders that let other code in the assembly reach the private converters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		[LineNumberTable(32)]
		internal static object accessConvertToJavaScript(Sequence value)
		{
			return convertToJavaScript(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		[LineNumberTable(32)]
		internal static Sequence accessConvertFromJavaScript(object value)
		{
			return convertFromJavaScript(value);
		}
	}
}
