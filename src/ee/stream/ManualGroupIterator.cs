/*
 * Combines a manual iterator over one item with a current group of items and a grouping key, so
 * code that groups by hand can fill the group and answer group queries. Callers set the key, then
 * build the group with startNewCurrentGroup and appendToCurrentGroup, or swap in a list with
 * setCurrentGroup. iterateCurrentGroup and currentGroupContains read that same list.
 */
using System;
using System.Runtime.CompilerServices;
using java.io;
using java.lang;
using java.util;
using IKVM.Attributes;
using ikvm.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream
{
	[Implements(new string[] { "net.sf.saxon.expr.sort.GroupIterator" })]
	[Signature("Lnet/sf/saxon/tree/iter/ManualIterator<Lnet/sf/saxon/om/Item<*>;>;Lnet/sf/saxon/expr/sort/GroupIterator;")]
	public class ManualGroupIterator : ManualIterator, GroupIterator, SequenceIterator, global::java.io.Closeable, global::java.lang.AutoCloseable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(72)]
		public virtual bool currentGroupContains(Item item)
		{
			// Membership uses the list's contains, so it depends on the items' equals and scans
			// the group linearly.
			return this.currentGroupItems.contains(item);
		}

		[LineNumberTable(new byte[]
		{
			159,
			177,
			234,
			54,
			235,
			75
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ManualGroupIterator(Item item, int position) : base(item, position)
		{
			// Starts with an empty group; the key stays null until setCurrentGroupingKey is
			// called.
			this.currentGroupItems = new ArrayList();
		}

		// Returns this instance rather than a copy, so a snapshot sees later key and group
		// changes.
		public virtual ManualGroupIterator getSnapShot(XPathContext context)
		{
			return this;
		}

		public virtual void setCurrentGroupingKey(AtomicSequence key)
		{
			this.currentGroupingKey = key;
		}

		public virtual AtomicSequence getCurrentGroupingKey()
		{
			return this.currentGroupingKey;
		}

		[Signature("(Ljava/util/List<Lnet/sf/saxon/om/Item<*>;>;)V")]
		public virtual void setCurrentGroup(List group)
		{
			// Keeps the caller's list itself, so later appends and clears also change that list.
			this.currentGroupItems = group;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			8,
			107,
			109
		})]
		public virtual void appendToCurrentGroup(Item item)
		{
			this.currentGroupItems.add(item);
		}

		[LineNumberTable(new byte[]
		{
			13,
			107,
			109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void startNewCurrentGroup(Item item)
		{
			// Clearing first leaves the given item as the only member of the new group.
			this.currentGroupItems.clear();
			this.currentGroupItems.add(item);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(68)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("()Lnet/sf/saxon/om/SequenceIterator<*>;")]
		public virtual SequenceIterator iterateCurrentGroup()
		{
			// Each call gives a fresh iterator that starts at the first member of the list held
			// now.
			return new net.sf.saxon.tree.iter.ListIterator(this.currentGroupItems);
		}

		void IDisposable.Dispose()
		{
			// Forwards to close, so a using block closes the iterator.
			this.close();
		}

		private AtomicSequence currentGroupingKey;

		[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item<*>;>;")]
		private List currentGroupItems;
	}
}
