/*
 * Answers value lookups against a fixed sequence by building hash indexes on demand. Each index
 * maps the comparison keys of every item's computed key values to the positions of the items in
 * that sequence. For each search value, findItems picks an index by the type untypedAtomic keys
 * are converted to; when none matches, it builds one through buildIndex and caches it in
 * indexList. The matching positions of the search values are unioned into one set. That set
 * becomes an empty result, a single item, or a SelectedItemsIterator that reads items back from
 * indexedValue by position.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.expr
{
	public class MultiIndex : global::java.lang.Object
	{
		/// <summary>
		/// Returns the items of indexedValue whose key values, computed by use, match any value in
		/// values under comparer. Example: items (a, b, c) with keys a→"p", b→"q", c→"p" and search
		/// value "p" give positions {0,2}, returned through SelectedItemsIterator; search value "q"
		/// gives {1}, so b's own iterator is returned.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual global::net.sf.saxon.om.SequenceIterator findItems(global::net.sf.saxon.expr.Expression use, global::net.sf.saxon.om.SequenceIterator values, bool convertUntypedToOther, bool firstOnly, global::net.sf.saxon.expr.sort.AtomicComparer comparer, global::net.sf.saxon.expr.XPathContext context)
		{
			int untypedToOther = (convertUntypedToOther ? 1 : 0);
			int onlyFirst = (firstOnly ? 1 : 0);
			IntSet intSet = null;
			ConversionRules conversionRules = context.getConfiguration().getConversionRules();
			for (; ; )
			{
				AtomicValue atomicValue = (AtomicValue)values.next();
				if (atomicValue == null)
				{
					break;
				}
				BuiltInAtomicType builtInAtomicType = null;
				if (untypedToOther != 0)
				{
					// Integer search values use the decimal index, so xs:integer 3 and xs:decimal
					// 3.0 share one index rather than each building its own.
					builtInAtomicType = atomicValue.getPrimitiveType();
					if (builtInAtomicType.equals(BuiltInAtomicType.INTEGER))
					{
						builtInAtomicType = BuiltInAtomicType.DECIMAL;
					}
				}
				else
				{
					// In string mode every search value uses the string index, whatever its own
					// type.
					builtInAtomicType = BuiltInAtomicType.STRING;
				}
				BuiltInAtomicType primitiveType = atomicValue.getPrimitiveType();
				ValueIndex valueIndex = this.findIndex(builtInAtomicType);
				if (valueIndex == null)
				{
					object tester;
					// The tester is chosen by conversion mode and given the search value's
					// primitive type; buildIndex runs it on each distinct primitive type found
					// among the converted keys.
					if (untypedToOther != 0)
					{
						tester = new ConvertingTypeTester(this, primitiveType);
					}
					else
					{
						tester = new StringTypeTester(this, primitiveType);
					}
					valueIndex = this.buildIndex(use, builtInAtomicType, (MultiIndex.PrimitiveTypeTester)tester, context, comparer);
					// Caching lets later search values with the same required type, and later
					// calls on this MultiIndex, reuse the index without rescanning indexedValue.
					this.indexList.add(valueIndex);
				}
				else if ((object)primitiveType != (object)BuiltInAtomicType.UNTYPED_ATOMIC && !valueIndex.typesChecked.contains(primitiveType.getFingerprint()))
				{
					// A cached index is checked once per search primitive type: every type present
					// among its keys must be comparable with it, or an XPTY0004 type error is
					// raised. untypedAtomic search values skip this check, and a freshly built
					// index starts with typesChecked empty.
					IntIterator enumerator = valueIndex.typesPresent.iterator();
					while (enumerator.hasNext())
					{
						int i = enumerator.next();
						BuiltInAtomicType builtInAtomicType2 = (BuiltInAtomicType)BuiltInType.getSchemaType(i);
						if (!net.sf.saxon.type.Type.isGuaranteedComparable(primitiveType, builtInAtomicType2, false))
						{
							string errorCode = new global::java.lang.StringBuilder().append("Cannot compare ").append(builtInAtomicType2).append(" to ").append(primitiveType).toString();
							XPathException ex = new XPathException(errorCode);
							ex.setErrorCode("XPTY0004");
							ex.setIsTypeError(true);
							throw ex;
						}
					}
					valueIndex.typesChecked.add(primitiveType.getFingerprint());
				}
				// Reached only in conversion mode with an untypedAtomic search value. The value is
				// converted to each type present in the index and looked up once per type.
				// Example: with string and double keys present, untyped "1" is looked up as string
				// "1" and as double 1. Any failed conversion raises FORG0001.
				if (builtInAtomicType.equals(BuiltInAtomicType.UNTYPED_ATOMIC))
				{
					IntIterator enumerator2 = valueIndex.typesPresent.iterator();
					while (enumerator2.hasNext())
					{
						int j = enumerator2.next();
						BuiltInAtomicType builtInAtomicType3 = (BuiltInAtomicType)BuiltInType.getSchemaType(j);
						ConversionResult conversionResult = net.sf.saxon.type.Converter.convert(atomicValue, builtInAtomicType3, conversionRules);
						if (conversionResult is ValidationFailure)
						{
							string errorCode2 = new global::java.lang.StringBuilder().append("Failure converting untypedAtomic value to ").append(builtInAtomicType3.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure)conversionResult).getMessage()).toString();
							XPathException ex2 = new XPathException(errorCode2);
							ex2.setErrorCode("FORG0001");
							ex2.setXPathContext(context);
							throw ex2;
						}
						AtomicValue atomicValue2 = (AtomicValue)conversionResult;
						IntSet intSet2 = (IntSet)valueIndex.index.get(comparer.getComparisonKey(atomicValue2));
						if (intSet2 != null)
						{
							// The first hit is copied rather than held directly, so the result set
							// is not the set stored in valueIndex.index.
							if (intSet == null)
							{
								intSet = intSet2.copy();
							}
							else
							{
								intSet = intSet.union(intSet2);
							}
						}
					}
				}
				else
				{
					IntSet intSet3 = (IntSet)valueIndex.index.get(comparer.getComparisonKey(atomicValue));
					if (intSet3 != null)
					{
						if (intSet == null)
						{
							intSet = intSet3.copy();
						}
						else
						{
							intSet = intSet.union(intSet3);
						}
					}
				}
				// With firstOnly, the loop stops at the first search value that yields a match and
				// returns the item at the first position the set's iterator gives, leaving the
				// remaining search values unread.
				if (onlyFirst != 0 && intSet != null && !intSet.isEmpty())
				{
					net.sf.saxon.z.IntIterator intIterator = intSet.iterator();
					if (intIterator.hasNext())
					{
						return net.sf.saxon.om.SequenceTool.itemAt((net.sf.saxon.om.Sequence)this.indexedValue, intIterator.next()).iterate();
					}
				}
			}
			if (intSet == null)
			{
				return EmptyIterator.getInstance();
			}
			// A single match is returned as that item's own iterator; larger sets are read lazily
			// through SelectedItemsIterator.
			int count = intSet.size();
			if (count == 0)
			{
				return EmptyIterator.getInstance();
			}
			if (count == 1)
			{
				net.sf.saxon.z.IntIterator intIterator2 = intSet.iterator();
				if (intIterator2.hasNext())
				{
					return net.sf.saxon.om.SequenceTool.itemAt((net.sf.saxon.om.Sequence)this.indexedValue, intIterator2.next()).iterate();
				}
			}
			return new MultiIndex.SelectedItemsIterator(this, intSet);
		}

		/// <summary>
		/// Scans indexList from the most recently added entry backwards and returns the first index
		/// whose untypedType equals the requested type, or null. findItems adds an index only after
		/// this returns null, so the list holds at most one index per type.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private MultiIndex.ValueIndex findIndex(BuiltInAtomicType requiredUntypedAtomicType)
		{
			for (int i = this.indexList.size() - 1; i >= 0; i--)
			{
				MultiIndex.ValueIndex valueIndex = (MultiIndex.ValueIndex)this.indexList.get(i);
				if (valueIndex.untypedType.equals(requiredUntypedAtomicType))
				{
					return valueIndex;
				}
			}
			return null;
		}

		/// <summary>
		/// Evaluates use once per item of indexedValue and maps the comparison key of each
		/// resulting atomic value to the set of 0-based positions of the items producing it.
		/// Untyped keys are first converted to requiredUntypedAtomicType, raising FORG0001 on
		/// failure. Example: keys a→"x", b→"x","y", c→none give x→{0,1}, y→{1}, and c appears in no
		/// entry.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private MultiIndex.ValueIndex buildIndex(Expression use, BuiltInAtomicType requiredUntypedAtomicType, MultiIndex.PrimitiveTypeTester tester, XPathContext context, AtomicComparer comparer)
		{
			global::java.util.HashMap hashMap = new global::java.util.HashMap(100);
			MultiIndex.ValueIndex valueIndex = new MultiIndex.ValueIndex(requiredUntypedAtomicType, hashMap);
			global::net.sf.saxon.z.IntHashSet intHashSet = new global::net.sf.saxon.z.IntHashSet(4);
			global::net.sf.saxon.om.SequenceIterator sequenceIterator = this.indexedValue.iterate();
			// The new context's current iterator is the item iterator itself, so each evaluation
			// of use sees the item just returned by next as its focus.
			XPathContextMajor xpathContextMajor = context.newContext();
			xpathContextMajor.setCurrentIterator(sequenceIterator);
			ConversionRules conversionRules = context.getConfiguration().getConversionRules();
			StringConverter stringConverter = conversionRules.getStringConverter(requiredUntypedAtomicType);
			int position = 0;
			global::net.sf.saxon.om.Item item;
			while ((item = sequenceIterator.next()) != null)
			{
				global::net.sf.saxon.om.SequenceIterator sequenceIterator2 = use.iterate(xpathContextMajor);
				for (; ; )
				{
					AtomicValue atomicValue = (AtomicValue)sequenceIterator2.next();
					if (atomicValue == null)
					{
						break;
					}
					AtomicValue atomicValue2 = atomicValue;
					if (atomicValue is UntypedAtomicValue)
					{
						ConversionResult conversionResult = stringConverter.convert(atomicValue);
						if (conversionResult is ValidationFailure)
						{
							string errorCode = new global::java.lang.StringBuilder().append("Failure converting untypedAtomic value to ").append(requiredUntypedAtomicType.getDisplayName()).append(" during comparison operation. ").append(((ValidationFailure)conversionResult).getMessage()).toString();
							XPathException ex = new XPathException(errorCode);
							ex.setErrorCode("FORG0001");
							ex.setXPathContext(context);
							throw ex;
						}
						atomicValue2 = (AtomicValue)conversionResult;
					}
					// The tester runs only for the first occurrence of each primitive type, keyed
					// by the converted value's type. It is passed the type of the converted
					// value.
					if (intHashSet.add(atomicValue2.getPrimitiveType().getFingerprint()))
					{
						tester.test(atomicValue2.getPrimitiveType());
					}
					ComparisonKey comparisonKey = comparer.getComparisonKey(atomicValue2);
					IntArraySet intArraySet = (IntArraySet)hashMap.get((object)comparisonKey);
					if (intArraySet == null)
					{
						intArraySet = new IntArraySet();
						hashMap.put((object)comparisonKey, (object)intArraySet);
					}
					intArraySet.add(position);
				}
				// Position advances once per item, not per key, so it equals the item's index in
				// indexedValue as later read by SequenceTool.itemAt.
				position++;
			}
			// Records the fingerprints of the primitive types among the converted keys; findItems
			// uses them for comparability checks and for converting untyped search values.
			valueIndex.typesPresent = new IntArraySet(intHashSet);
			return valueIndex;
		}

		/// <summary>
		/// Accessor through which SelectedItemsIterator reaches the indexed sequence.
		/// </summary>
		internal static GroundedValue GetIndexedValue(MultiIndex x0)
		{
			return x0.indexedValue;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MultiIndex(GroundedValue indexedValue)
		{
			this.indexList = new global::java.util.ArrayList(4);
			this.indexedValue = indexedValue;
		}

		/// <summary>
		/// The sequence that all positions in every index refer to; set once in the constructor.
		/// </summary>
		private GroundedValue indexedValue;

		/// <summary>
		/// ValueIndex entries built lazily by findItems, at most one per required untyped type.
		/// </summary>
		private global::java.util.List indexList;

		/// <summary>
		/// One index over indexedValue for a single conversion target of untypedAtomic keys.
		/// </summary>
		internal sealed class ValueIndex : global::java.lang.Object
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ValueIndex(BuiltInAtomicType untypedType, global::java.util.HashMap index)
			{
				this.untypedType = untypedType;
				this.typesPresent = new IntArraySet();
				this.typesChecked = new IntArraySet();
				this.index = index;
			}

			public BuiltInAtomicType untypedType;

			/// <summary>
			/// Fingerprints of primitive types among this index's keys, filled in by buildIndex.
			/// </summary>
			public IntSet typesPresent;

			/// <summary>
			/// Fingerprints of search types already found comparable with every type in
			/// typesPresent.
			/// </summary>
			public IntSet typesChecked;

			/// <summary>
			/// Maps comparison keys to positions in indexedValue.
			/// </summary>
			[global::IKVM.Attributes.Signature("Ljava/util/HashMap<Lnet/sf/saxon/expr/sort/ComparisonKey;Lnet/sf/saxon/z/IntArraySet;>;")]
			public global::java.util.HashMap index;
		}

		/// <summary>
		/// Returns the items at the positions of an IntSet, in the order that set's iterator gives,
		/// reading each from the owning MultiIndex's indexedValue.
		/// </summary>
		[global::IKVM.Attributes.Implements(new string[]
		{
			"net.sf.saxon.om.SequenceIterator",
			"net.sf.saxon.expr.LastPositionFinder",
			"net.sf.saxon.tree.iter.LookaheadIterator"
		})]
		[global::IKVM.Attributes.SourceFile("MultiIndex.java")]
		internal sealed class SelectedItemsIterator : global::java.lang.Object, SequenceIterator, LookaheadIterator, LastPositionFinder
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public SelectedItemsIterator(MultiIndex multiIndex, IntSet selection)
			{
				this.multiIndex = multiIndex;
				this.consumedCount = 0;
				this.currentItemPosition = 0;
				this.selection = selection;
				this.iter = selection.iterator();
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool hasNext()
			{
				return this.iter.hasNext();
			}

			// Advances the position iterator, counts the item for position, and keeps its index so
			// current can reread it; returns null once the selection is exhausted.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Item next()
			{
				if (!this.iter.hasNext())
				{
					return null;
				}
				this.consumedCount++;
				this.currentItemPosition = this.iter.next();
				return global::net.sf.saxon.om.SequenceTool.itemAt((global::net.sf.saxon.om.Sequence)MultiIndex.GetIndexedValue(this.multiIndex), this.currentItemPosition);
			}

			// Rereads the item at the last position returned by next; a failed reread is reported
			// as an AssertionError instead of an XPathException.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Item current()
			{
				try
				{
					return global::net.sf.saxon.om.SequenceTool.itemAt((global::net.sf.saxon.om.Sequence)MultiIndex.GetIndexedValue(this.multiIndex), this.currentItemPosition);
				}
				catch (XPathException)
				{
					throw new global::java.lang.AssertionError((object)"Rereading an item failed");
				}
			}

			// One-based count of items returned so far by next; zero before the first call.
			public int position()
			{
				return this.consumedCount;
			}

			public void close()
			{
			}

			// Starts again from the first position of the same selection, whatever this iterator's
			// progress.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public SequenceIterator getAnother()
			{
				return new MultiIndex.SelectedItemsIterator(this.multiIndex, this.selection);
			}

			// Length is the whole selection size, regardless of how many items have been consumed.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public int getLength()
			{
				return this.selection.size();
			}

			public int getProperties()
			{
				return 6;
			}

			internal IntSet selection;

			internal global::net.sf.saxon.z.IntIterator iter;

			internal int consumedCount = 0;

			internal int currentItemPosition = 0;

			internal MultiIndex multiIndex;
		}

		/// <summary>
		/// Callback that buildIndex runs once for each distinct primitive type among an index's
		/// converted keys.
		/// </summary>
		public interface PrimitiveTypeTester
		{
			void test(BuiltInAtomicType type);
		}
	}
}
