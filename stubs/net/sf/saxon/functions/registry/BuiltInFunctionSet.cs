// Stand-in for the base engine's BuiltInFunctionSet: a library of system functions, each
// registered by name and arity with its implementing class, result type and argument types.
namespace net.sf.saxon.functions.registry
{
	public class BuiltInFunctionSet : java.lang.Object, net.sf.saxon.functions.FunctionLibrary
	{
		// The value an argument takes when the supplied value is empty, for functions whose result
		// is then fixed.
		public static readonly net.sf.saxon.om.Sequence EMPTY = net.sf.saxon.value.EmptySequence.getInstance();

		public const int ONE = net.sf.saxon.expr.StaticProperty.EXACTLY_ONE;

		public const int OPT = net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE;

		public const int STAR = net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE;

		public const int PLUS = net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE;

		// A dependency flag: the call is evaluated when its value is needed, not earlier.
		public const int LATE = 1 << 9;

		private readonly global::System.Collections.Generic.Dictionary<string, Entry> functionTable = new global::System.Collections.Generic.Dictionary<string, Entry>();

		private net.sf.saxon.Configuration configuration;

		public static void __clinit()
		{
		}

		public virtual string getConventionalPrefix()
		{
			return "fn";
		}

		public virtual string getNamespace()
		{
			return net.sf.saxon.lib.NamespaceConstant.FN;
		}

		public virtual void setConfiguration(net.sf.saxon.Configuration config)
		{
			this.configuration = config;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		public virtual Entry register(string name, int arity, java.lang.Class implementationClass, net.sf.saxon.type.ItemType itemType, int cardinality, int properties, int dependencies)
		{
			Entry e = new Entry();
			e.name = new net.sf.saxon.om.StructuredQName(getConventionalPrefix(), getNamespace(), name);
			e.arity = arity;
			e.implementationClass = implementationClass;
			e.itemType = itemType;
			e.cardinality = cardinality;
			e.properties = properties;
			e.dependencies = dependencies;
			e.argumentTypes = new net.sf.saxon.type.ItemType[arity];
			e.argumentCardinalities = new int[arity];
			e.resultIfEmpty = new net.sf.saxon.om.Sequence[arity];
			functionTable[name + "#" + arity] = e;
			return e;
		}

		// Registers the entry keyed "name#arity" again under each arity from min to max.
		public virtual void registerReducedArityVariants(string key, int min, int max)
		{
			Entry master;
			if (!functionTable.TryGetValue(key, out master))
			{
				return;
			}
			string name = key.Substring(0, key.IndexOf('#'));
			for (int arity = min; arity <= max; arity++)
			{
				Entry e = master.copy();
				e.arity = arity;
				functionTable[name + "#" + arity] = e;
			}
		}

		public virtual void importFunctionSet(object importee)
		{
			foreach (var e in ((BuiltInFunctionSet)importee).functionTable)
			{
				functionTable[e.Key] = e.Value;
			}
		}

		public virtual Entry getFunctionDetails(string name, int arity)
		{
			Entry e;
			return functionTable.TryGetValue(name + "#" + arity, out e) ? e : null;
		}

		public virtual net.sf.saxon.functions.SystemFunction makeFunction(string name, int arity)
		{
			Entry e = getFunctionDetails(name, arity);
			if (e == null)
			{
				return null;
			}
			net.sf.saxon.functions.SystemFunction f = (net.sf.saxon.functions.SystemFunction)global::System.Activator.CreateInstance((global::System.Type)e.implementationClass);
			f.setDetails(e);
			f.setArity(arity);
			return f;
		}

		public virtual bool isAvailable(net.sf.saxon.trans.SymbolicName.F functionName)
		{
			net.sf.saxon.om.StructuredQName name = functionName.getComponentName();
			return name.hasURI(getNamespace()) && getFunctionDetails(name.getLocalPart(), functionName.getArity()) != null;
		}

		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env, java.util.List reasons)
		{
			net.sf.saxon.om.StructuredQName name = functionName.getComponentName();
			if (!name.hasURI(getNamespace()))
			{
				return null;
			}
			net.sf.saxon.functions.SystemFunction f = makeFunction(name.getLocalPart(), functionName.getArity());
			return f == null ? null : f.makeFunctionCall(staticArgs);
		}

		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			return this;
		}

		public virtual net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.StaticContext staticContext)
		{
			net.sf.saxon.om.StructuredQName name = functionName.getComponentName();
			net.sf.saxon.functions.SystemFunction f = name.hasURI(getNamespace()) ? makeFunction(name.getLocalPart(), functionName.getArity()) : null;
			if (f != null)
			{
				f.setRetainedStaticContext(staticContext.makeRetainedStaticContext());
			}
			return f;
		}

		public class Entry : java.lang.Object
		{
			public net.sf.saxon.om.StructuredQName name;

			public java.lang.Class implementationClass;

			public int arity;

			public net.sf.saxon.type.ItemType itemType;

			public int cardinality;

			public int properties;

			public int dependencies;

			public int opcode;

			public net.sf.saxon.type.ItemType[] argumentTypes;

			public int[] argumentCardinalities;

			public net.sf.saxon.om.Sequence[] resultIfEmpty;

			public net.sf.saxon.ma.map.OptionsParameter optionDetails;

			// The type, cardinality and empty-argument result of argument a.
			public virtual Entry arg(int a, net.sf.saxon.type.ItemType type, int cardinality, net.sf.saxon.om.Sequence resultIfEmpty)
			{
				argumentTypes[a] = type;
				argumentCardinalities[a] = cardinality;
				this.resultIfEmpty[a] = resultIfEmpty;
				return this;
			}

			public virtual Entry setProperties(int properties)
			{
				this.properties = properties;
				return this;
			}

			internal Entry copy()
			{
				return (Entry)MemberwiseClone();
			}
		}
	}
}
