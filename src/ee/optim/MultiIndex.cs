/*
 * Builds lookup tables, lazily and on demand, that map the atomized values of an expression to the
 * positions of items in a fixed grounded sequence. It then answers lookups for a sequence of keys
 * with an iterator over the matching items. findItems picks a target type for each key and asks
 * findIndex for an existing table of that type. If there is none, it calls buildIndex, which
 * evaluates the expression with each item as focus, converts untypedAtomic results to the target
 * type and records item positions under comparison keys. Type compatibility is checked through a
 * PrimitiveTypeTester during building and against typesPresent on later lookups, raising XPTY0004
 * on a mismatch; matches across keys are unioned and returned as an empty, single-item or
 * SelectedItemsIterator.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using java.util;

namespace com.weldelia.ee.optim
{
	/// <summary>An Index is a mapping from the values of some expression to the items that the expression
	/// returns when applied to those items. The expression is normally a path expression that is
	/// independent of context (that is, it depends only on one fixed component, the "indexed document").
	/// 
	/// <para>This index supports the possibility of multiple value types. If the expression applied to
	/// two different items have thevalues 5 and 5.0 (or xs:untypedAtomic writh values "5" and "5.0",
	/// respectively), then the XPath "eq" operator will match the values (whatever type of values
	/// are compared). So the index has to preserve two separate mappings, one for atomic values, and
	/// one for untypedAtomic values.</para>
	/// 
	/// <para>We distinguish untypedAtomic from string because untypedAtomic doesn't work reliably as
	/// a map key (you can't retrieve an untyped value using an untypedAtomic key for example)</para>
	/// </summary>
	[Signature("<T::Lnet/sf/saxon/om/Item<*>;>Ljava/lang/Object;")]
	public class MultiIndex : java.lang.Object
	{
		/// <summary>
		/// The sequence being indexed. Positions stored in every table are zero-based offsets into
		/// it and are read back with itemAt.
		/// </summary>
		[Signature("Lnet/sf/saxon/om/GroundedValue<TT;>;")]
		private GroundedValue indexedValue;

		/// <summary>
		/// Holds one ValueIndex per target type for untyped values. It starts empty and findItems
		/// adds a table the first time a type is requested.
		/// </summary>
		[Signature("Ljava/util/List<Lcom/weldelia/ee/optim/MultiIndex$ValueIndex;>;")]
		private List indexList;

		[LineNumberTable(new byte[]
		{
			11, 232, 51, 236, 
			78, 103
		})]
		[Signature("(Lnet/sf/saxon/om/GroundedValue<TT;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiIndex(GroundedValue indexedValue)
		{
			this.indexList = new java.util.ArrayList(4);
			this.indexedValue = indexedValue;
		}

		[LineNumberTable(new byte[]
		{
			160, 98, 144, 129, 
			106, 159, 12, 103, 
			107, 103, 135
		})]
		[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void checkGeneralComparable(BuiltInAtomicType atomicType, BuiltInAtomicType untypedType)
		{
			// Under general comparison there is no static check when either side is untypedAtomic,
			// because the untyped value is converted to the other side's type. As called from the
			// testers, the first argument is the key's type and the second a type found among the
			// indexed values.
			if (untypedType == BuiltInAtomicType.UNTYPED_ATOMIC || atomicType == BuiltInAtomicType.UNTYPED_ATOMIC)
			{
				return;
			}
			if (!net.sf.saxon.type.Type.isGuaranteedComparable(untypedType, atomicType, false))
			{
				XPathException xpe = new XPathException(new java.lang.StringBuilder().append("General comparison: cannot compare ").append(untypedType).append(" to ").append(atomicType).toString());
				xpe.setErrorCode("XPTY0004");
				xpe.setIsTypeError(true);
				throw xpe;
			}
		}

		[LineNumberTable(new byte[]
		{
			160, 113, 98, 104, 
			134, 98, 104, 134, 
			106, 127, 12, 103, 
			107, 103, 135
		})]
		[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void checkValueComparable(BuiltInAtomicType atomicType, BuiltInAtomicType untypedType)
		{
			// Value comparison treats untypedAtomic as xs:string on both sides, so the check is
			// the same as comparing xs:string with the other type.
			BuiltInAtomicType u = untypedType != BuiltInAtomicType.UNTYPED_ATOMIC ? untypedType : BuiltInAtomicType.STRING;
			BuiltInAtomicType a = atomicType != BuiltInAtomicType.UNTYPED_ATOMIC ? atomicType : BuiltInAtomicType.STRING;
			if (!net.sf.saxon.type.Type.isGuaranteedComparable(u, a, false))
			{
				XPathException xpe = new XPathException(new java.lang.StringBuilder().append("Value comparison: cannot compare ").append(untypedType).append(" to ").append(atomicType).toString());
				xpe.setErrorCode("XPTY0004");
				xpe.setIsTypeError(true);
				throw xpe;
			}
		}

		[LineNumberTable(new byte[]
		{
			36, 104, 104, 103, 
			104, 115, 110, 106, 
			137, 163, 140, 137, 
			148, 100, 108, 112, 
			105, 112, 155, 113, 
			105, 108, 105, 136, 
			201, 180, 100, 237, 
			69, 110, 111, 100, 
			103, 139, 138, 101, 
			102, 101, 108
		})]
		[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private MultiIndex.ValueIndex buildIndex(Expression expr, BuiltInAtomicType untypedType, PrimitiveTypeTester primitiveTypeTester, XPathContext context, StringCollator collator)
		{
			// Keys are AtomicMatchKeys from getXPathComparable and values are sets of item
			// positions. The map is handed to the ValueIndex by reference, so entries put below
			// are visible through it.
			HashMap index = new java.util.HashMap(100);
			MultiIndex.ValueIndex valueIndex = new MultiIndex.ValueIndex(untypedType, index);
			IntHashSet typesSeen = new net.sf.saxon.z.IntHashSet(4);
			// The new context's focus is moved through indexedValue, so expr is evaluated once
			// with each item as the context item.
			XPathContextMajor context2 = context.newContext();
			FocusIterator iterator = context2.trackFocus(this.indexedValue.iterate());
			ConversionRules rules = context.getConfiguration().getConversionRules();
			// Used only for untypedAtomic results, turning them into untypedType before keying.
			// For example, with untypedType xs:double, untyped "5.0" becomes 5.0e0 and shares a
			// key with a double 5 taken from another item.
			StringConverter stringConverter = untypedType.getStringConverter(rules);
			int implicitTimezone = context.getImplicitTimezone();
			// Zero-based position of the current item. It is advanced only after all of that
			// item's values are keyed, so every value of one item records the same position.
			int itemPos = 0;
			while (iterator.next() != null)
			{
				// Each value produced is cast to AtomicValue, so expr must yield atomic values
				// only.
				SequenceIterator values = expr.iterate(context2);
				AtomicValue key;
				while ((key = (AtomicValue) values.next()) != null)
				{
					AtomicValue convertedKey = key;
					if (key is UntypedAtomicValue)
					{
						ConversionResult conversion = stringConverter.convert(key);
						// A failed conversion aborts the whole build with FORG0001. Since
						// findItems stores the table only after buildIndex returns, nothing is
						// added to indexList in that case.
						if (conversion is ValidationFailure)
						{
							XPathException xpe = new XPathException(new java.lang.StringBuilder().append("Failure converting untypedAtomic value to ").append(untypedType.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure) conversion).getMessage()).toString());
							xpe.setErrorCode("FORG0001");
							xpe.setXPathContext(context);
							throw xpe;
						}
						convertedKey = (AtomicValue) conversion;
					}
					// The set's add reports a fingerprint as new only on first sight, so the
					// tester runs once per distinct converted primitive type, not once per key. It
					// is passed that converted type, the one recorded in typesPresent.
					bool seen = typesSeen.@add(convertedKey.getPrimitiveType().getFingerprint());
					if (seen)
					{
						primitiveTypeTester.test(convertedKey.getPrimitiveType());
					}
					// Keys use the supplied collator and implicit timezone. findItems derives
					// lookup keys with the same collator and timezone, which is what lets equal
					// values meet.
					AtomicMatchKey matchKey = convertedKey.getXPathComparable(false, collator, implicitTimezone);
					MonotonicIntSet positions = (MonotonicIntSet) index.@get(matchKey);
					if (positions == null)
					{
						positions = new MonotonicIntSet();
						index.put(matchKey, positions);
					}
					// Because itemPos only grows, positions reach each set in non-decreasing
					// order.
					positions.@add(itemPos);
				}
				itemPos++;
			}
			// Records the fingerprint of every primitive type seen after conversion. findItems
			// later checks new key types against this set and converts untypedAtomic keys to each
			// of these types.
			valueIndex.typesPresent = new net.sf.saxon.z.IntArraySet(typesSeen);
			return valueIndex;
		}

		[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/om/SequenceIterator<+Lnet/sf/saxon/value/AtomicValue;>;ZZLnet/sf/saxon/lib/StringCollator;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<TT;>;")]
		[LineNumberTable(new byte[]
		{
			159, 96, 133, 98, 
			109, 201, 147, 99, 
			105, 110, 169, 135, 
			169, 170, 132, 99, 
			240, 79, 238, 82, 
			113, 110, 197, 117, 
			111, 142, 108, 105, 
			110, 108, 127, 15, 
			105, 108, 104, 136, 
			101, 244, 71, 113, 
			142, 108, 105, 206, 
			108, 105, 113, 155, 
			113, 105, 108, 105, 
			136, 233, 69, 127, 
			0, 100, 99, 138, 
			169, 133, 194, 127, 
			0, 100, 99, 170, 
			233, 69, 110, 104, 
			137, 176, 165, 99, 
			168, 104, 100, 104, 
			101, 104, 137, 176
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.SequenceIterator findItems(net.sf.saxon.expr.Expression use, net.sf.saxon.om.SequenceIterator values, bool convertUntypedToOther, bool firstOnly, net.sf.saxon.lib.StringCollator collator, net.sf.saxon.expr.XPathContext context)
		{
			// Union of matching positions over all keys. It stays null until some key matches,
			// which tells "no match yet" apart from an empty set.
			net.sf.saxon.z.IntSet result = null;
			ConversionRules conversionRules = context.getConfiguration().getConversionRules();
			int implicitTimezone = context.getImplicitTimezone();
			AtomicValue key;
			while ((key = (AtomicValue) values.next()) != null)
			{
				net.sf.saxon.type.BuiltInAtomicType untypedType;
				// Chooses the table type. Under general-comparison rules it is the key's own
				// primitive type, with xs:decimal (and types derived from it) widened to
				// xs:double; otherwise it is xs:string, so untyped values are compared as strings.
				if (convertUntypedToOther)
				{
					BuiltInAtomicType type = key.getPrimitiveType();
					untypedType = !type.equals(BuiltInAtomicType.DECIMAL) ? type : BuiltInAtomicType.DOUBLE;
				}
				else
				{
					untypedType = BuiltInAtomicType.STRING;
				}
				BuiltInAtomicType keyType = key.getPrimitiveType();
				MultiIndex.ValueIndex valueIndex = this.findIndex(untypedType);
				// The first request for this type builds the table, running the matching tester on
				// each distinct primitive type found. The table is stored only after building
				// succeeds.
				if (valueIndex == null)
				{
					PrimitiveTypeTester checker = convertUntypedToOther ? new MultiIndex.CheckGeneralComparable(keyType) : new MultiIndex.CheckValueComparable(keyType);
					valueIndex = this.buildIndex(use, untypedType, checker, context, collator);
					this.indexList.@add(valueIndex);
				}
				else if (keyType != BuiltInAtomicType.UNTYPED_ATOMIC && !valueIndex.typesChecked.contains(keyType.getFingerprint()))
				{
					// Each non-untyped key type is checked against every type present the first
					// time it reaches this table. It is then remembered in typesChecked, so later
					// keys of that type skip the loop.
					IntIterator typesPresent = valueIndex.typesPresent.iterator();
					while (typesPresent.hasNext())
					{
						int seenType = typesPresent.next();
						BuiltInAtomicType seen = (BuiltInAtomicType) net.sf.saxon.type.BuiltInType.getSchemaType(seenType);
						if (!net.sf.saxon.type.Type.isGuaranteedComparable(keyType, seen, false))
						{
							string message = new java.lang.StringBuilder().append("Cannot compare ").append(seen).append(" to ").append(keyType).toString();
							XPathException xpe = new XPathException(message);
							xpe.setErrorCode("XPTY0004");
							xpe.setIsTypeError(true);
							throw xpe;
						}
					}
					valueIndex.typesChecked.@add(keyType.getFingerprint());
				}
				// Reached when an untypedAtomic key arrives under general comparison. The key is
				// converted to each primitive type present in the table and every converted form
				// is looked up, so untyped "5" can match both a stored double 5 and a stored
				// string "5".
				if (untypedType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
				{
					IntIterator i = valueIndex.typesPresent.iterator();
					while (i.hasNext())
					{
						int fingerprint = i.next();
						BuiltInAtomicType itemType = (BuiltInAtomicType) net.sf.saxon.type.BuiltInType.getSchemaType(fingerprint);
						ConversionResult convertedKey = net.sf.saxon.type.Converter.convert(key, itemType, conversionRules);
						if (convertedKey is net.sf.saxon.type.ValidationFailure)
						{
							string message = new java.lang.StringBuilder().append("Failure converting untypedAtomic value to ").append(itemType.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure) convertedKey).getMessage()).toString();
							XPathException xpe = new XPathException(message);
							xpe.setErrorCode("FORG0001");
							xpe.setXPathContext(context);
							throw xpe;
						}
						AtomicValue t = (AtomicValue) convertedKey;
						net.sf.saxon.z.IntSet fs = (net.sf.saxon.z.IntSet) valueIndex.index.@get(t.getXPathComparable(false, collator, implicitTimezone));
						if (fs != null)
						{
							// The first match is copied so that result is never the set held in
							// the index; later matches are unioned in.
							result = ((result != null) ? result.union(fs) : fs.copy());
						}
					}
				}
				else
				{
					net.sf.saxon.z.IntSet fs = (net.sf.saxon.z.IntSet) valueIndex.index.@get(key.getXPathComparable(false, collator, implicitTimezone));
					if (fs != null)
					{
						result = ((result != null) ? result.union(fs) : fs.copy());
					}
				}
				// With firstOnly, the method returns as soon as any key has matched, giving the
				// item at the first position the result's iterator yields. Remaining keys are not
				// read.
				if (firstOnly && result != null && !result.isEmpty())
				{
					IntIterator iter = result.iterator();
					if (iter.hasNext())
					{
						return singletonIterator(iter.next());
					}
				}
			}
			// If no key matched, or values was empty, an empty iterator is returned.
			if (result == null)
			{
				return EmptyIterator.emptyIterator();
			}
			int n = result.size();
			if (n == 0)
			{
				return EmptyIterator.emptyIterator();
			}
			// A single position is served straight from the item. Larger results go through
			// SelectedItemsIterator over the same indexed sequence.
			if (n == 1)
			{
				IntIterator it = result.iterator();
				if (it.hasNext())
				{
					return singletonIterator(it.next());
				}
			}
			return new MultiIndex.SelectedItemsIterator(this.indexedValue, result);
		}

		[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
		[Signature("(I)Lnet/sf/saxon/tree/iter/UnfailingIterator<TT;>;")]
		[LineNumberTable(new byte[]
		{
			160, 236, 109, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private UnfailingIterator singletonIterator(int pos)
		{
			// pos is a zero-based offset as recorded by buildIndex. The item's own iterate yields
			// it as a one-item sequence.
			Item item = SequenceTool.itemAt(this.indexedValue, pos);
			return item.iterate();
		}

		[LineNumberTable(new byte[]
		{
			104, 114, 114, 110, 
			226, 61, 230, 70
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private MultiIndex.ValueIndex findIndex(BuiltInAtomicType untypedType)
		{
			// Scans from the newest entry. findItems adds a table only when this returns null, so
			// there is at most one table per type and the first hit is the only one.
			for (int i = this.indexList.size() - 1; i >= 0; i += -1)
			{
				MultiIndex.ValueIndex indv = (MultiIndex.ValueIndex) this.indexList.@get(i);
				if (indv.untypedType.equals(untypedType))
				{
					return indv;
				}
			}
			return null;
		}

		/// <summary>
		/// The check buildIndex runs on each distinct primitive type it meets; throwing from test
		/// aborts the build.
		/// </summary>
		[InnerClass(null, Modifiers.Private | Modifiers.Static | Modifiers.Interface | Modifiers.Abstract)]
		internal interface PrimitiveTypeTester
		{
			[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
			void test(BuiltInAtomicType p0);
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class ValueIndex : java.lang.Object
		{
			/// <summary>
			/// The target type untypedAtomic values were converted to, and the value findIndex
			/// matches on.
			/// </summary>
			public BuiltInAtomicType untypedType;
			/// <summary>
			/// Fingerprints of the primitive types among the indexed values after conversion.
			/// </summary>
			public net.sf.saxon.z.IntSet typesPresent;
			/// <summary>
			/// Fingerprints of key types already checked against typesPresent by findItems.
			/// </summary>
			public net.sf.saxon.z.IntSet typesChecked;

			[Signature("Ljava/util/HashMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/z/MonotonicIntSet;>;")]
			public HashMap index;

			[Signature("(Lnet/sf/saxon/type/BuiltInAtomicType;Ljava/util/HashMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/z/MonotonicIntSet;>;)V")]
			[LineNumberTable(new byte[]
			{
				161, 88, 104, 103, 
				107, 107, 103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ValueIndex(BuiltInAtomicType untypedType, HashMap index)
			{
				this.untypedType = untypedType;
				// typesPresent starts empty and is replaced by buildIndex once the table is
				// filled.
				this.typesPresent = new net.sf.saxon.z.IntArraySet();
				this.typesChecked = new net.sf.saxon.z.IntArraySet();
				this.index = index;
			}
		}

		/// <summary>A SelectedItemsIterator contains a subset of the items in an underlying sequence.</summary>
		[Implements(new[] {"net.sf.saxon.om.SequenceIterator", "net.sf.saxon.expr.LastPositionFinder", "net.sf.saxon.tree.iter.LookaheadIterator"})]
		[Signature("<T::Lnet/sf/saxon/om/Item<*>;>Ljava/lang/Object;Lnet/sf/saxon/om/SequenceIterator<TT;>;Lnet/sf/saxon/expr/LastPositionFinder;Lnet/sf/saxon/tree/iter/LookaheadIterator<TT;>;")]
		public class SelectedItemsIterator : java.lang.Object, SequenceIterator, java.io.Closeable, java.lang.AutoCloseable, IDisposable, LastPositionFinder, LookaheadIterator
		{
			// Positions to return, in the order the set's iterator gives them. getLength reports
			// their full count even after some have been read.
			internal IntSet selection;
			internal IntIterator iter;
			// The last position returned by next, or 0 before the first call.
			internal int current;

			[Signature("Lnet/sf/saxon/om/GroundedValue<TT;>;")]
			internal GroundedValue indexedValue;

			[Signature("(Lnet/sf/saxon/om/GroundedValue<TT;>;Lnet/sf/saxon/z/IntSet;)V")]
			[LineNumberTable(new byte[]
			{
				160, 254, 232, 61, 199, 103, 103, 108
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SelectedItemsIterator(GroundedValue indexedValue, IntSet selection)
			{
				this.current = 0;
				this.indexedValue = indexedValue;
				this.selection = selection;
				this.iter = selection.iterator();
			}

			[LineNumberTable(386)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual bool hasNext()
			{
				return this.iter.hasNext();
			}

			[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
			[Signature("()TT;")]
			[LineNumberTable(new byte[]
			{
				161, 34, 109, 113, 
				148
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Item next()
			{
				// Once the positions run out, next returns null, which ends the sequence.
				if (this.iter.hasNext())
				{
					this.current = this.iter.next();
					return SequenceTool.itemAt(this.indexedValue, this.current);
				}
				return null;
			}

			public virtual void close()
			{
			}

			[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
			[LineNumberTable(424)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual int getLength()
			{
				return this.selection.size();
			}

			public virtual int getProperties()
			{
				return 6;
			}

			[HideFromJava]
			void IDisposable.Dispose()
			{
				this.close();
			}

			[HideFromJava]
			public virtual void forEachOrFail(net.sf.saxon.om.ItemConsumer action)
			{
				SequenceIterator.__DefaultMethods.forEachOrFail(this, action);
			}

			[HideFromJava]
			public virtual GroundedValue materialize()
			{
				return SequenceIterator.__DefaultMethods.materialize(this);
			}
		}

		/// <summary>
		/// Used when untyped values follow general-comparison rules. It passes the key type first
		/// and the indexed type second to checkGeneralComparable.
		/// </summary>
		private sealed class CheckGeneralComparable : MultiIndex.PrimitiveTypeTester
		{
			private readonly BuiltInAtomicType keyType;

			internal CheckGeneralComparable(BuiltInAtomicType keyType)
			{
				this.keyType = keyType;
			}

			[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
			public void test(BuiltInAtomicType atomicType)
			{
				MultiIndex.checkGeneralComparable(this.keyType, atomicType);
			}
		}

		/// <summary>
		/// Used for value-comparison rules, where untyped values on either side are treated as
		/// strings before the check.
		/// </summary>
		private sealed class CheckValueComparable : MultiIndex.PrimitiveTypeTester
		{
			private readonly BuiltInAtomicType keyType;

			internal CheckValueComparable(BuiltInAtomicType keyType)
			{
				this.keyType = keyType;
			}

			[Throws(new[] {"net.sf.saxon.trans.XPathException"})]
			public void test(BuiltInAtomicType atomicType)
			{
				MultiIndex.checkValueComparable(this.keyType, atomicType);
			}
		}
	}
}
