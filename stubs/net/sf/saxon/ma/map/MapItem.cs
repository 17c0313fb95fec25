// Stand-in for the base engine's MapItem: the members that the files call or override.
namespace net.sf.saxon.ma.map
{
	public interface MapItem : net.sf.saxon.om.Function
	{
		// A map is a function of arity one from its keys to their values.
		int net.sf.saxon.om.Function.getArity()
		{
			return 1;
		}

		net.sf.saxon.om.StructuredQName net.sf.saxon.om.Function.getFunctionName()
		{
			return null;
		}

		net.sf.saxon.query.AnnotationList net.sf.saxon.om.Function.getAnnotations()
		{
			return null;
		}

		net.sf.saxon.type.FunctionItemType net.sf.saxon.om.Function.getFunctionItemType()
		{
			return (net.sf.saxon.type.FunctionItemType)net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE;
		}

		net.sf.saxon.om.Sequence net.sf.saxon.om.Function.call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			net.sf.saxon.om.GroundedValue value = get((net.sf.saxon.value.AtomicValue)args[0].head());
			return value == null ? (net.sf.saxon.om.Sequence)net.sf.saxon.value.EmptySequence.getInstance() : value;
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.Item.atomize()
		{
			throw new net.sf.saxon.trans.XPathException("Cannot atomize a map", "FOTY0013");
		}

		string net.sf.saxon.om.Item.getStringValue()
		{
			throw new global::java.lang.UnsupportedOperationException("A map has no string value");
		}

		global::java.lang.CharSequence net.sf.saxon.om.Item.getStringValueCS()
		{
			throw new global::java.lang.UnsupportedOperationException("A map has no string value");
		}

		net.sf.saxon.om.Item itemAtBridge(int param_0)
		{
			throw new net.sf.saxon.trans.XPathException("MapItem.itemAtBridge is not available in the engine stand-in");
		}

		net.sf.saxon.ma.map.MapItem addEntry(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.GroundedValue value);

		bool conforms(net.sf.saxon.type.AtomicType atomicType0, net.sf.saxon.value.SequenceType sequenceType1, net.sf.saxon.type.TypeHierarchy typeHierarchy2);

		public static string defaultToShortString(net.sf.saxon.ma.map.MapItem map)
		{
			return "map(size " + map.size() + ")";
		}

		public static net.sf.saxon.ma.map.MapItem defaultItemAt(net.sf.saxon.ma.map.MapItem map, int arg1)
		{
			return arg1 == 0 ? map : null;
		}

		public static net.sf.saxon.om.Genre defaultGetGenre(net.sf.saxon.ma.map.MapItem map)
		{
			return net.sf.saxon.om.Genre.MAP;
		}

		public static bool defaultIsArray(net.sf.saxon.ma.map.MapItem map)
		{
			return false;
		}

		public static bool defaultIsMap(net.sf.saxon.ma.map.MapItem map)
		{
			return true;
		}

		public static net.sf.saxon.query.AnnotationList defaultGetAnnotations(net.sf.saxon.ma.map.MapItem map)
		{
			return net.sf.saxon.query.AnnotationList.EMPTY;
		}

		public static net.sf.saxon.om.AtomicSequence defaultAtomize(net.sf.saxon.ma.map.MapItem map)
		{
			throw new net.sf.saxon.trans.XPathException("Cannot atomize a map", "FOTY0013");
		}

		public static net.sf.saxon.expr.OperandRole[] defaultGetOperandRoles(net.sf.saxon.ma.map.MapItem map)
		{
			return new net.sf.saxon.expr.OperandRole[] { net.sf.saxon.expr.OperandRole.ATOMIC_SEQUENCE };
		}

		public static net.sf.saxon.type.FunctionItemType defaultGetFunctionItemType(net.sf.saxon.ma.map.MapItem map)
		{
			return (net.sf.saxon.type.FunctionItemType)net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE;
		}

		public static net.sf.saxon.om.StructuredQName defaultGetFunctionName(net.sf.saxon.ma.map.MapItem map)
		{
			return null;
		}

		public static string defaultGetDescription(net.sf.saxon.ma.map.MapItem map)
		{
			return "map";
		}

		public static int defaultGetArity(net.sf.saxon.ma.map.MapItem map)
		{
			return 1;
		}

		public static net.sf.saxon.expr.XPathContext defaultMakeNewContext(net.sf.saxon.ma.map.MapItem map, net.sf.saxon.expr.XPathContext xPathContext1, net.sf.saxon.expr.ContextOriginator contextOriginator2)
		{
			return xPathContext1;
		}

		public static net.sf.saxon.om.Sequence defaultCall(net.sf.saxon.ma.map.MapItem map, net.sf.saxon.expr.XPathContext xPathContext1, net.sf.saxon.om.Sequence[] sequences2)
		{
			net.sf.saxon.om.GroundedValue value = map.get((net.sf.saxon.value.AtomicValue)sequences2[0].head());
			return value == null ? (net.sf.saxon.om.Sequence)net.sf.saxon.value.EmptySequence.getInstance() : value;
		}

		public static string defaultGetStringValue(net.sf.saxon.ma.map.MapItem map)
		{
			throw new global::java.lang.UnsupportedOperationException("A map has no string value");
		}

		public static global::java.lang.CharSequence defaultGetStringValueCS(net.sf.saxon.ma.map.MapItem map)
		{
			throw new global::java.lang.UnsupportedOperationException("A map has no string value");
		}

		public static net.sf.saxon.om.SequenceIterator defaultGetTypedValue(net.sf.saxon.ma.map.MapItem map)
		{
			throw new net.sf.saxon.trans.XPathException("Cannot atomize a map", "FOTY0013");
		}

		public static bool defaultDeepEquals(net.sf.saxon.ma.map.MapItem map, net.sf.saxon.om.Function function1, net.sf.saxon.expr.XPathContext xPathContext2, net.sf.saxon.expr.sort.AtomicComparer atomicComparer3, int arg4)
		{
			throw new net.sf.saxon.trans.XPathException("MapItem.defaultDeepEquals is not available in the engine stand-in");
		}

		public static bool defaultEffectiveBooleanValue(net.sf.saxon.ma.map.MapItem map)
		{
			throw new net.sf.saxon.trans.XPathException("Effective boolean value is not defined for a map", "FORG0006");
		}

		public static void defaultExport(net.sf.saxon.ma.map.MapItem map, net.sf.saxon.trace.ExpressionPresenter expressionPresenter1)
		{
		}

		public static bool defaultIsTrustedResultType(net.sf.saxon.ma.map.MapItem map)
		{
			return false;
		}

		public static net.sf.saxon.om.Item defaultItemAtBridge(net.sf.saxon.ma.map.MapItem map, int arg1)
		{
			return arg1 == 0 ? map : null;
		}

		net.sf.saxon.om.GroundedValue get(net.sf.saxon.value.AtomicValue key);

		net.sf.saxon.type.ItemType getItemType(net.sf.saxon.type.TypeHierarchy param_0);

		net.sf.saxon.type.UType getKeyUType();

		bool isEmpty();

		global::java.util.Iterator iterator();

		net.sf.saxon.tree.iter.AtomicIterator keys();

		global::java.lang.Iterable keyValuePairs();

		net.sf.saxon.ma.map.MapItem remove(net.sf.saxon.value.AtomicValue atomicValue0);

		int size();
	}
}
