/*
 * Extends the higher-order function registry to XPath 3.1. It imports the XPath 3.1 set and the
 * XPath 3.0 higher-order set, then registers load-xquery-module with one or two arguments,
 * random-number-generator with zero or one argument, and the three-argument sort. As in the
 * sibling registries, the static constructor builds the single instance, its constructor runs
 * init, and getInstance returns it.
 */
using com.weldelia.functions.hof;

using net.sf.saxon.functions.registry;
using net.sf.saxon.ma.map;
using net.sf.saxon.type;

using SequenceType = net.sf.saxon.value.SequenceType;


namespace com.weldelia.functions.registry
{
	public class XPath31HOFunctionSet : BuiltInFunctionSet
	{
		private static XPath31HOFunctionSet THE_INSTANCE;

		[System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		public static XPath31HOFunctionSet getInstance()
		{
			return THE_INSTANCE;
		}

		private void init()
		{
			importFunctionSet(XPath31FunctionSet.getInstance());
			// Calling XPath30HOFunctionSet.getInstance runs that type's static constructor if
			// needed, so its registrations are complete before they are imported.
			importFunctionSet(XPath30HOFunctionSet.getInstance());

			register("load-xquery-module", 1, ikvm.@internal.ClassLiteral<LoadXqueryModule>.Value, MapType.ANY_MAP_TYPE, ONE, 256, LATE)
				.arg(0, BuiltInAtomicType.STRING, ONE, null);

			// Only the two-argument form takes an options map, which defaults to EMPTY, and
			// optionDetails attaches the option description from LoadXqueryModule to this entry
			// alone.
			register("load-xquery-module", 2, ikvm.@internal.ClassLiteral<LoadXqueryModule>.Value, MapType.ANY_MAP_TYPE, ONE, 256, LATE)
				.arg(0, BuiltInAtomicType.STRING, ONE, null)
				.arg(1, MapType.ANY_MAP_TYPE, ONE, BuiltInFunctionSet.EMPTY)
				.optionDetails = LoadXqueryModule.makeOptionsParameter();

			register("random-number-generator", 0, ikvm.@internal.ClassLiteral<RandomNumberGenerator>.Value, RandomNumberGenerator.RETURN_TYPE, ONE, 256, LATE);

			register("random-number-generator", 1, ikvm.@internal.ClassLiteral<RandomNumberGenerator>.Value, RandomNumberGenerator.RETURN_TYPE, ONE, 256, LATE)
				.arg(0, BuiltInAtomicType.ANY_ATOMIC, OPT, null);

			SpecificFunctionType.__clinit();
			// The sort key callback maps one item to a sequence of atomic values. The second
			// argument, a collation string, is declared OPT, so it may be empty.
			SpecificFunctionType keyFunctionType = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM }, SequenceType.ATOMIC_SEQUENCE);
			register("sort", 3, ikvm.@internal.ClassLiteral<Sort_3>.Value, AnyItemType.getInstance(), STAR, 256, 0)
				.arg(0, AnyItemType.getInstance(), STAR, null)
				.arg(1, BuiltInAtomicType.STRING, OPT, null)
				.arg(2, keyFunctionType, ONE, null);
		}

		private XPath31HOFunctionSet()
		{
			init();
		}

		static XPath31HOFunctionSet()
		{
			BuiltInFunctionSet.__clinit();
			THE_INSTANCE = new XPath31HOFunctionSet();
		}
	}
}
