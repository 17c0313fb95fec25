/*
 * Holds a fully read sequence of items in an array so it can be searched and read again.
 * makeSearchableValue drains an iterator into an array, then picks SmallSearchableValue for fewer
 * than 8 items or IndexedValue otherwise, and those subclasses supply findItems. The shared state
 * is the value array and end, the count of filled leading slots. The array can be longer than end,
 * so the length, iteration, indexing and subsequence members stop at end. The remaining members
 * adapt the value to the sequence, Iterable and .NET enumeration interfaces by delegating to the
 * shared default implementations.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;

namespace com.weldelia.ee.optim
{
	[Implements(new string[] { "net.sf.saxon.om.GroundedValue" })]
	[Signature("<T::Lnet/sf/saxon/om/Item<*>;>Ljava/lang/Object;Lnet/sf/saxon/om/GroundedValue<TT;>;")]
	public abstract class SearchableValue : global::java.lang.Object, GroundedValue, global::net.sf.saxon.om.Sequence, global::java.lang.Iterable, global::System.Collections.IEnumerable
	{
		// Backing array. The array that makeSearchableValue hands to the subclasses can be longer
		// than the item count, which is why the reads below stop at end.
		[Signature("[TT;")]
		protected internal global::net.sf.saxon.om.Item[] value;

		// Number of valid leading slots in value. getLength returns it, and iterate and itemAt
		// stop at it.
		protected internal int end;

		// Left to subclasses, so the lookup used depends on which class makeSearchableValue picked
		// by size.
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/om/SequenceIterator<+Lnet/sf/saxon/value/AtomicValue;>;ZZLnet/sf/saxon/expr/sort/AtomicComparer;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<TT;>;")]
		public abstract global::net.sf.saxon.om.SequenceIterator findItems(global::net.sf.saxon.expr.Expression e, global::net.sf.saxon.om.SequenceIterator si, bool b1, bool b2, global::net.sf.saxon.expr.sort.AtomicComparer ac, global::net.sf.saxon.expr.XPathContext xpc);

		// Reads the iterator to its end once. When bit 2 of its properties is clear the size is
		// unknown, so the array grows as items arrive. Otherwise the iterator is treated as a
		// LastPositionFinder and an array of exactly the reported length is filled.
		[LineNumberTable(new byte[] { 159, 171, 109, 98, 141, 106, 103, 143, 170, 104, 141, 98, 98, 108, 108, 130, 106, 170, 100, 138 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("<T::Lnet/sf/saxon/om/Item<*>;>(Lnet/sf/saxon/om/SequenceIterator<+TT;>;)Lcom/weldelia/ee/optim/SearchableValue<TT;>;")]
		public static global::com.weldelia.ee.optim.SearchableValue makeSearchableValue(global::net.sf.saxon.om.SequenceIterator iter)
		{
			int count = 0;
			global::net.sf.saxon.om.Item[] items;
			int length;
			// When bit 2 is set, the iterator must also be a LastPositionFinder, or the cast in
			// the sized branch throws.
			if ((iter.getProperties() & 2) == 0)
			{
				count = 0;
				items = new global::net.sf.saxon.om.Item[20];
				while (true)
				{
					global::net.sf.saxon.om.Item item;
					if ((item = iter.next()) == null)
					{
						break;
					}
					// Growth happens one slot early, so the array always keeps at least one spare
					// slot. The first growth comes at 19 items (20 to 38), so count * 2 is never
					// zero here.
					if (count >= items.Length - 1)
					{
						items = (global::net.sf.saxon.om.Item[])(object)global::java.util.Arrays.copyOf((object[])items, count * 2);
					}
					items[count++] = item;
				}
				// Spare slots are trimmed only when there are more than 100. With 150 items the
				// array grows 20, 38, 74, 146, 290, which leaves 140 spare, so it is cut to 150.
				// With 25 items it ends at 38 slots with 13 spare and is kept as is.
				if (items.Length - count > 100)
				{
					items = (global::net.sf.saxon.om.Item[])(object)global::java.util.Arrays.copyOf((object[])items, count);
				}
				// The length passed on is the number of items actually read, not the array size.
				length = count;
			}
			else
			{
				// The reported length sizes the array exactly. The subclass receives this length,
				// not the count reached by the loop below.
				length = ((global::net.sf.saxon.expr.LastPositionFinder)(object)iter).getLength();
				items = new global::net.sf.saxon.om.Item[length];
				count = 0;
				while (true)
				{
					global::net.sf.saxon.om.Item item;
					if ((item = iter.next()) == null)
					{
						break;
					}
					items[count++] = item;
				}
			}
			// Fewer than 8 items go to SmallSearchableValue and 8 or more to IndexedValue. An
			// empty iterator gives a SmallSearchableValue of length 0.
			if (length < 8)
			{
				return new global::com.weldelia.ee.optim.SmallSearchableValue(items, length);
			}
			return new global::com.weldelia.ee.optim.IndexedValue(items, length);
		}

		public virtual int getLength()
		{
			return end;
		}

		[Signature("()Lnet/sf/saxon/tree/iter/UnfailingIterator<TT;>;")]
		[LineNumberTable(74)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual global::net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			// Iterates only slots 0 to end-1, so spare slots past end never appear.
			return new global::net.sf.saxon.tree.iter.ArrayIterator(value, 0, end);
		}

		[Signature("(I)TT;")]
		[LineNumberTable(new byte[] { 38, 109, 130 })]
		public virtual global::net.sf.saxon.om.Item itemAt(int n)
		{
			// A negative position, or one at or after end, gives null rather than an exception.
			if (n < 0 || n >= end)
			{
				return null;
			}
			return value[n];
		}

		[LineNumberTable(new byte[] { 159, 163, 136 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SearchableValue()
		{
			// Starts with no array, so value must be assigned before iterate, head, itemAt or
			// subsequence runs, since each of them dereferences it.
			this.value = null;
		}

		[Signature("(II)Lnet/sf/saxon/om/GroundedValue<TT;>;")]
		[LineNumberTable(new byte[] { 85, 105, 136 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual global::net.sf.saxon.om.GroundedValue subsequence(int start, int length)
		{
			// Clamps length so the sublist never runs past end. A start beyond end is moved to
			// end, and a negative length becomes zero.
			if (start > end)
			{
				start = end;
			}
			// Example: with end 10, start 7 and length 5, length becomes 3 and the result holds
			// items 7 to 9.
			if (length > end - start)
			{
				length = end - start;
			}
			if (length < 0)
			{
				length = 0;
			}
			// The result is a view over the backing array. A negative start is not range-checked,
			// so it fails in subList.
			return new global::net.sf.saxon.value.SequenceExtent(global::java.util.Arrays.asList((object[])(object)value).subList(start, start + length));
		}

		[LineNumberTable(142)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool effectiveBooleanValue()
		{
			// Goes through the explicit Sequence.iterate, which forwards to iterateBridge and then
			// iterate, so only the first end items are considered.
			return ExpressionTool.effectiveBooleanValue((global::net.sf.saxon.om.SequenceIterator)(object)((global::net.sf.saxon.om.Sequence)this).iterate());
		}

		[LineNumberTable(146)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getStringValue()
		{
			return SequenceTool.getStringValue(this);
		}

		[LineNumberTable(150)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			// Gives the same text as getStringValue, returned as a CharSequence.
			return global::java.lang.CharSequence.Cast(SequenceTool.getStringValue(this));
		}

		[Signature("()TT;")]
		[LineNumberTable(160)]
		public virtual global::net.sf.saxon.om.Item head()
		{
			// Tests the array length rather than end, so it reads the first array slot whenever
			// the array is non-empty.
			if (value.Length > 0)
			{
				return value[0];
			}
			return null;
		}

		[Signature("()Lnet/sf/saxon/om/GroundedValue<TT;>;")]
		[LineNumberTable(new byte[] { 122, 103, 99, 104, 100, 138 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual global::net.sf.saxon.om.GroundedValue reduce()
		{
			// A length of 1 returns the single item itself, since an Item is also a GroundedValue.
			// Two or more items return this value unchanged.
			int length = ((global::net.sf.saxon.om.GroundedValue)this).getLength();
			if (length == 0)
			{
				return global::net.sf.saxon.value.EmptySequence.getInstance();
			}
			if (length == 1)
			{
				return ((global::net.sf.saxon.om.GroundedValue)this).itemAt(0);
			}
			return (global::net.sf.saxon.om.GroundedValue)(object)this;
		}

		[LineNumberTable(21)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual global::net.sf.saxon.om.SequenceIterator iterateBridge()
		{
			// Widens the UnfailingIterator from iterate to a plain SequenceIterator. The explicit
			// Sequence.iterate at the end of the class routes through here.
			return iterate();
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual global::java.lang.Iterable asIterable()
		{
			// This member and those that follow forward to the interfaces' shared default
			// implementations and pass this value as the target.
			return global::net.sf.saxon.om.GroundedValue.__DefaultMethods.asIterable((global::net.sf.saxon.om.GroundedValue)(object)this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual global::net.sf.saxon.om.GroundedValue materialize()
		{
			return global::net.sf.saxon.om.GroundedValue.__DefaultMethods.materialize((global::net.sf.saxon.om.GroundedValue)(object)this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual global::net.sf.saxon.om.Sequence makeRepeatable()
		{
			return global::net.sf.saxon.om.Sequence.__DefaultMethods.makeRepeatable((global::net.sf.saxon.om.Sequence)(object)this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual global::java.util.Iterator iterator()
		{
			return global::net.sf.saxon.om.GroundedValue.__DefaultMethods.iterator((global::net.sf.saxon.om.GroundedValue)(object)this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual void forEach(global::java.util.function.Consumer a0)
		{
			global::java.lang.Iterable.__DefaultMethods.forEach((global::java.lang.Iterable)(object)this, a0);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual global::java.util.Spliterator spliterator()
		{
			return global::java.lang.Iterable.__DefaultMethods.spliterator((global::java.lang.Iterable)(object)this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public virtual string toShortString()
		{
			return global::net.sf.saxon.om.GroundedValue.__DefaultMethods.toShortString(this);
		}

		[SpecialName]
		[HideFromJava]
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			// Wraps this value as a Java Iterable so that .NET foreach can enumerate its items
			// through the Iterable interface.
			return new global::ikvm.lang.IterableEnumerator((global::java.lang.Iterable)(object)this);
		}

		global::net.sf.saxon.om.SequenceIterator global::net.sf.saxon.om.Sequence.iterate()
		{
			return this.iterateBridge();
		}
	}
}
