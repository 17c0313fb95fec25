/*
 * Builds one shared registry of built-in higher-order functions. It first imports the XPath 3.0
 * and XPath 2.0 function sets, then registers apply, filter, fold-left, fold-right, for-each,
 * for-each-pair, function-arity, function-lookup and function-name. The static constructor creates
 * the single instance, and its constructor runs init, so all registrations happen once, when the
 * type is first used. Each register call returns an entry, and its chained arg calls declare each
 * argument's expected type, cardinality and optional default. Function-typed arguments get a
 * SpecificFunctionType built just before the register call that uses it.
 */
using com.weldelia.functions.hof;

using net.sf.saxon.functions.registry;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.type;

using SequenceType = net.sf.saxon.value.SequenceType;


namespace com.weldelia.functions.registry
{
	public class XPath30HOFunctionSet : BuiltInFunctionSet
	{
		/// <summary>
		/// Assigned only by the static constructor; getInstance returns it with no further checks.
		/// </summary>
		private static XPath30HOFunctionSet THE_INSTANCE;

		[System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		public static XPath30HOFunctionSet getInstance()
		{
			return THE_INSTANCE;
		}

		private void init()
		{
			// Both imported sets are fetched through getInstance, so their own static constructors
			// finish their registrations before anything is copied in here; the 3.0 set is
			// imported before the 2.0 set.
			importFunctionSet(XPath30FunctionSet.getInstance());
			importFunctionSet(XPath20FunctionSet.getInstance());

			register("apply", 2, ikvm.@internal.ClassLiteral<net.sf.saxon.functions.ApplyFn>.Value, AnyItemType.getInstance(), STAR, 256, LATE)
				.arg(0, AnyFunctionType.getInstance(), ONE, null)
				.arg(1, ArrayItemType.ANY_ARRAY_TYPE, ONE, null);

			SpecificFunctionType.__clinit();
			// The filter callback must accept exactly one item and return a single boolean.
			SpecificFunctionType functionType = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM }, SequenceType.SINGLE_BOOLEAN);
			register("filter", 2, ikvm.@internal.ClassLiteral<FilterFn>.Value, AnyItemType.getInstance(), STAR, 256, 513)
				.arg(0, AnyItemType.getInstance(), STAR, BuiltInFunctionSet.EMPTY)
				.arg(1, functionType, ONE, null);

			SpecificFunctionType.__clinit();
			// The functionType variable is reassigned for each later function, so each
			// SpecificFunctionType has to be built right before its own register call. The
			// fold-left callback takes the accumulator sequence first and the item second.
			functionType = new SpecificFunctionType(new SequenceType[] { SequenceType.ANY_SEQUENCE, SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
			register("fold-left", 3, ikvm.@internal.ClassLiteral<FoldLeftFn>.Value, AnyItemType.getInstance(), STAR, 256, LATE)
				.arg(0, AnyItemType.getInstance(), STAR, null)
				.arg(1, AnyItemType.getInstance(), STAR, null)
				.arg(2, functionType, ONE, null);

			SpecificFunctionType.__clinit();
			// The fold-right callback takes the parameters in the reverse order from fold-left:
			// the single item first, then the accumulator sequence.
			functionType = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM, SequenceType.ANY_SEQUENCE }, SequenceType.ANY_SEQUENCE);
			register("fold-right", 3, ikvm.@internal.ClassLiteral<FoldRightFn>.Value, AnyItemType.getInstance(), STAR, 256, LATE)
				.arg(0, AnyItemType.getInstance(), STAR, null)
				.arg(1, AnyItemType.getInstance(), STAR, null)
				.arg(2, functionType, ONE, null);

			SpecificFunctionType.__clinit();
			functionType = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
			register("for-each", 2, ikvm.@internal.ClassLiteral<ForEachFn>.Value, AnyItemType.getInstance(), STAR, 256, LATE)
				.arg(0, AnyItemType.getInstance(), STAR, BuiltInFunctionSet.EMPTY)
				.arg(1, functionType, ONE, null);

			SpecificFunctionType.__clinit();
			// The for-each-pair callback receives one item from each of the two input sequences
			// per call.
			functionType = new SpecificFunctionType(new SequenceType[] { SequenceType.SINGLE_ITEM, SequenceType.SINGLE_ITEM }, SequenceType.ANY_SEQUENCE);
			register("for-each-pair", 3, ikvm.@internal.ClassLiteral<ForEachPairFn>.Value, AnyItemType.getInstance(), STAR, 256, LATE)
				.arg(0, AnyItemType.getInstance(), STAR, BuiltInFunctionSet.EMPTY)
				.arg(1, AnyItemType.getInstance(), STAR, BuiltInFunctionSet.EMPTY)
				.arg(2, functionType, ONE, null);

			register("function-arity", 1, ikvm.@internal.ClassLiteral<FunctionArity>.Value, BuiltInAtomicType.INTEGER, ONE, 256, 0)
				.arg(0, AnyFunctionType.getInstance(), ONE, null);

			// The result is declared OPT because function-lookup yields the empty sequence when no
			// function matches the given QName and arity.
			register("function-lookup", 2, ikvm.@internal.ClassLiteral<FunctionLookup>.Value, AnyFunctionType.getInstance(), OPT, 256, 23100)
				.arg(0, BuiltInAtomicType.QNAME, ONE, null)
				.arg(1, BuiltInAtomicType.INTEGER, ONE, null);

			register("function-name", 1, ikvm.@internal.ClassLiteral<FunctionName>.Value, BuiltInAtomicType.QNAME, OPT, 256, 0)
				.arg(0, AnyFunctionType.getInstance(), ONE, null);
		}

		private XPath30HOFunctionSet()
		{
			init();
		}

		/// <summary>
		/// BuiltInFunctionSet.__clinit is called before the instance is constructed, so the base
		/// type is initialised before init issues any register calls.
		/// </summary>
		static XPath30HOFunctionSet()
		{
			BuiltInFunctionSet.__clinit();
			THE_INSTANCE = new XPath30HOFunctionSet();
		}
	}
}
