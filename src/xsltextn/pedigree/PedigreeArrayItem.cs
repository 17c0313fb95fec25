/*
 * Wraps an array so that each member it hands out carries a Pedigree naming this array and the
 * member's position in it. get, remove, subArray and the members iteration each build a fresh
 * Pedigree per member and pass the member through makePedigreeValue, so nested maps and arrays
 * come back wrapped and other values unchanged. The array's own Pedigree says where it sits in its
 * parent. It defaults to the root for an array that is not inside another value.
 */
using System.ComponentModel;

using IKVM.Attributes;

using java.util;

using net.sf.saxon.ma.arrays;
using net.sf.saxon.om;
using net.sf.saxon.trans;

using java.util.function;



namespace com.weldelia.xsltextn.pedigree
{
	[Implements(new string[] { "com.weldelia.xsltextn.pedigree.PedigreeValue" })]
	public class PedigreeArrayItem : DelegatingArrayItem, PedigreeValue
	{
		[LineNumberTable(new byte[]
        {
            159, 169, 110
        }), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PedigreeArrayItem(ArrayItem @base) : this(@base, Pedigree.pedigreeRoot)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), LineNumberTable(new byte[]
        {
            159, 178, 105, 103
        })]
		public PedigreeArrayItem(ArrayItem @base, Pedigree pedigree) : base(@base)
		{
			this.pedigree = pedigree;
		}

		[Modifiers(Modifiers.Private | Modifiers.Synthetic), LineNumberTable(102), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private java.util.Iterator memberIterator(java.util.Iterator baseIterator)
		{
			// Called by MemberIterable for each iterator request, so each iteration gets its own
			// position counter.
			return new PedigreeArrayItem.MemberIterator(this, baseIterator);
		}

		[EditorBrowsable(EditorBrowsableState.Never), LineNumberTable(17), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), Modifiers(Modifiers.Public | Modifiers.Synthetic | Modifiers.Bridge)]
		public new virtual net.sf.saxon.om.Item getBaseItem()
		{
			// Returns the wrapped array, typed as Item.
			return base.getBaseItem();
		}

		[Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        }), LineNumberTable(new byte[]
        {
            1, 104, 104
        }), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), Signature("(I)Lnet/sf/saxon/om/GroundedValue<*>;")]
		public override GroundedValue get(int index)
		{
			// The lookup goes to the wrapped array, and the result is then tagged: get(2) returns
			// the base member at 2 with Pedigree(this, 2).
			GroundedValue value = base.get(index);
			Pedigree pedigree = new Pedigree(this, index);
			return pedigree.makePedigreeValue(value);
		}

		[LineNumberTable(new byte[]
        {
            19, 115, 98, 127, 7, 100, 132, 109,
            111, 98
        }), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override ArrayItem remove(int index)
		{
			java.util.ArrayList.__clinit();
			// Capacity is one less than the current length; for an empty array that is -1, which
			// java.util.ArrayList rejects with IllegalArgumentException before base.remove runs.
			ArrayList arrayList = new ArrayList(this.arrayLength() - 1);
			int position = 0;
			java.util.Iterator enumerator = base.remove(index).members().iterator();
			while (true)
			{
				if (!enumerator.hasNext())
				{
					break;
				}
				GroundedValue value = (GroundedValue)enumerator.next();
				// Skipping the removed position keeps each survivor's original index: remove(1) on
				// four members tags the remaining three with 0, 2 and 3.
				if (position == index)
				{
					position++;
				}
				PedigreeArrayItem pedigreeArrayItem = this;
				int j = position;
				position++;
				// The pedigree names this array, not the returned one, so the positions refer to
				// the array before removal.
				Pedigree pedigree = new Pedigree(pedigreeArrayItem, j);
				arrayList.add(pedigree.makePedigreeValue(value));
			}
			// The result is a plain SimpleArrayItem with no pedigree of its own; only its members
			// carry records pointing back here.
			return new net.sf.saxon.ma.arrays.SimpleArrayItem(arrayList);
		}

		[LineNumberTable(new byte[]
        {
            33, 105, 98, 127, 8, 109, 111, 98
        }), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override ArrayItem subArray(int start, int end)
		{
			ArrayList arrayList = new ArrayList(end - start);
			// Counting starts at start, so members keep their positions in this array: if
			// subArray(1, 3) yields two members, they are tagged 1 and 2.
			int position = start;
			java.util.Iterator enumerator = base.subArray(start, end).members().iterator();
			while (true)
			{
				if (!enumerator.hasNext())
				{
					break;
				}
				GroundedValue value = (GroundedValue)enumerator.next();
				PedigreeArrayItem pedigreeArrayItem = this;
				int j = position;
				position++;
				Pedigree pedigree = new Pedigree(pedigreeArrayItem, j);
				arrayList.add(pedigree.makePedigreeValue(value));
			}
			return new net.sf.saxon.ma.arrays.SimpleArrayItem(arrayList);
		}

		[Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/om/GroundedValue<*>;>;"), LineNumberTable(new byte[]
        {
            51, 108
        }), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override java.lang.Iterable members()
		{
			// The base members are kept, so each iterator() call on the returned Iterable starts
			// from a fresh base iterator.
			return new PedigreeArrayItem.MemberIterable(this, base.members());
		}

		// This array's own place in its parent, not the records given to its members.
		public virtual Pedigree getPedigree()
		{
			return this.pedigree;
		}

		[HideFromJava]
		public virtual PedigreeValue getOrigin()
		{
			// Resolved by the PedigreeValue default helper from this item.
			return PedigreeValue.defaultGetOrigin(this);
		}

		internal Pedigree pedigree;

		// Tags members with positions by counting next calls from 0, so the base iterator must
		// yield members in array order from the first.
		[System.Runtime.CompilerServices.SpecialName, Signature("Ljava/lang/Object;Ljava/util/Iterator<Lnet/sf/saxon/om/GroundedValue<*>;>;"), EnclosingMethod(null, "lambda$members$0", "(Ljava.util.Iterator;)Ljava.util.Iterator;")]
		internal class MemberIterator : java.lang.Object, java.util.Iterator
		{
			[LineNumberTable(new byte[]
			{
				52, 150
			}), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal MemberIterator(PedigreeArrayItem array, java.util.Iterator baseIterator)
			{
				this.array = array;
				this.baseIterator = baseIterator;
				this.index = 0;
			}

			[LineNumberTable(new byte[]
			{
				63, 113, 127, 5
			}), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), Signature("()Lnet/sf/saxon/om/GroundedValue<*>;")]
			public virtual net.sf.saxon.om.GroundedValue next()
			{
				GroundedValue value = (GroundedValue)this.baseIterator.next();
				// Makes sure Pedigree's static constructor has run before a record is built.
				Pedigree.ensureInitialized();
				// Post-increment: the first member gets index 0, the second 1, and so on.
				Pedigree pedigree = new Pedigree(this.array, this.index++);
				return pedigree.makePedigreeValue(value);
			}

			[LineNumberTable(108), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public virtual bool hasNext()
			{
				// No lookahead: hasNext only forwards, and the counter advances only in next.
				return this.baseIterator.hasNext();
			}

			[LineNumberTable(102), Modifiers(Modifiers.Public | Modifiers.Synthetic | Modifiers.Bridge), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			object java.util.Iterator.next()
			{
				// The untyped Iterator.next returns the same tagged value as the typed next.
				return next();
			}

			[HideFromJava]
			public virtual void remove()
			{
				// Java's default Iterator.remove throws UnsupportedOperationException, so members
				// cannot be removed through this iterator.
				java.util.Iterator.defaultRemove(this);
			}

			[HideFromJava]
			public virtual void forEachRemaining(Consumer consumer)
			{
				java.util.Iterator.defaultForEachRemaining(this, consumer);
			}

			internal int index;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal java.util.Iterator baseIterator;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal PedigreeArrayItem array;
		}

		// Iterable view of the members. iterator() wraps a fresh base iterator on every call.
		[System.Runtime.CompilerServices.SpecialName]
		private sealed class MemberIterable : java.lang.Iterable
		{
			internal MemberIterable(PedigreeArrayItem array, java.lang.Iterable source)
			{
				this.array = array;
				this.source = source;
			}

			public java.util.Iterator iterator()
			{
				// Asks the source for a new iterator each time, so each iteration restarts its
				// position count at 0.
				return this.array.memberIterator(this.source.iterator());
			}

			[System.Runtime.CompilerServices.SpecialName]
			public void forEach(Consumer consumer)
			{
				java.lang.Iterable.defaultForEach(this, consumer);
			}

			[System.Runtime.CompilerServices.SpecialName]
			public java.util.Spliterator spliterator()
			{
				return java.lang.Iterable.defaultSpliterator(this);
			}

			/// <summary>
			/// The array whose positions the member records refer to.
			/// </summary>
			private readonly PedigreeArrayItem array;

			/// <summary>
			/// The wrapped array's members, iterated again on each iterator call.
			/// </summary>
			private readonly java.lang.Iterable source;
		}
	}
}
