/*
 * A persistent singly linked list in which each NonEmptyList cell holds one element and a
 * reference to the rest of the list. Chains built by prepending onto nil() end at one shared
 * EmptyList instance. prepend puts a new cell in front of the receiver without changing it, so
 * lists built on the same tail share that tail. size follows tail() directly, while equals and
 * toString walk the list through iterator(). The non-generic GetEnumerator wraps the same Iterable
 * so .NET code can use foreach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.functions.trie;

namespace com.weldelia.functions.trie
{
	/// <summary>
	/// This class has been written in the style of a fully functional immutable
	/// linked list data structure.
	/// </summary>
	[Implements(new string[] { "java.lang.Iterable" })]
	[Signature("<T:Ljava/lang/Object;>Ljava/lang/Object;Ljava/lang/Iterable<TT;>;")]
	public abstract class ImmutableList : global::java.lang.Object, global::java.lang.Iterable, global::System.Collections.IEnumerable
	{
		[LineNumberTable(84)]
		static ImmutableList()
		{
			// Created once when the type is initialised, so nil() hands every caller the same
			// empty instance.
			EMPTY_LIST = new ImmutableList.EmptyList();
		}

		public abstract bool isEmpty();

		// Counts cells by following tail() until isEmpty() is true, so it takes time linear in the
		// length; for example nil().prepend(b).prepend(a) gives 2. The check comes before tail()
		// because tail() on the empty list throws.
		[LineNumberTable(new byte[] { 159, 156, 98, 98, 104, 100, 137 })]
		public int size()
		{
			ImmutableList immutableList = this;
			int num = 0;
			while (!immutableList.isEmpty())
			{
				num++;
				immutableList = immutableList.tail();
			}
			return num;
		}

		[Signature("(TT;)Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
		[LineNumberTable(25)]
		public virtual ImmutableList prepend(object element)
		{
			// The receiver becomes the new cell's rest unchanged, so prepending 3 to [1, 2] yields
			// [3, 1, 2] while [1, 2] stays as it was.
			return new ImmutableList.NonEmptyList(element, this);
		}

		[Signature("()Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
		public abstract ImmutableList tail();

		[Signature("()TT;")]
		public abstract object head();

		[LineNumberTable(new byte[] { 159, 175, 104, 130, 100, 130, 103, 108, 112, 115, 162 })]
		public override bool equals(object o)
		{
			// Any object that is not an ImmutableList is unequal, and null also fails this test.
			if (!(o is ImmutableList))
			{
				return false;
			}
			if (o == this)
			{
				return true;
			}
			// Compares elements pairwise in order using each element's own equals, and the loop
			// breaks as soon as the other list runs out first.
			global::java.util.Iterator iterator = this.iterator();
			global::java.util.Iterator iterator2 = ((ImmutableList)o).iterator();
			while (iterator.hasNext())
			{
				if (!iterator2.hasNext())
				{
					break;
				}
				if (!global::java.lang.Object.instancehelper_equals(iterator.next(), iterator2.next()))
				{
					return false;
				}
			}
			// The lists are equal only if both iterators ran out together; for [1, 2] against [1,
			// 2, 3] the second still has an element left, so the result is false.
			return iterator.hasNext() == iterator2.hasNext();
		}

		[Signature("()Ljava/util/Iterator<TT;>;")]
		[LineNumberTable(50)]
		public virtual global::java.util.Iterator iterator()
		{
			return new ImmutableListIterator(this);
		}

		[LineNumberTable(new byte[]
		{
			21, 107, 98, 118, 99, 140, 104,
			132, 105
		})]
		public override string toString()
		{
			// Prints elements from head to tail as [a, b, c]; flag suppresses the separator before
			// the first element, and the empty list prints as [].
			global::java.lang.StringBuilder stringBuilder = new global::java.lang.StringBuilder("[");
			bool flag = true;
			global::java.util.Iterator iterator = this.iterator();
			while (iterator.hasNext())
			{
				object obj = iterator.next();
				if (!flag)
				{
					stringBuilder.append(", ");
				}
				stringBuilder.append(obj);
				flag = false;
			}
			stringBuilder.append(']');
			return stringBuilder.toString();
		}

		[Signature("<T:Ljava/lang/Object;>()Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
		public static ImmutableList nil()
		{
			return ImmutableList.EMPTY_LIST;
		}

		// A single cell holding one element and the list after it; both fields are assigned only
		// in the constructor.
		[Signature("<T:Ljava/lang/Object;>Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[SourceFile("ImmutableList.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class NonEmptyList : ImmutableList
		{
			[Signature("(TT;Lcom/weldelia/functions/trie/ImmutableList<TT;>;)V")]
			[LineNumberTable(new byte[]
			{
				57, 104, 103, 103
			})]
			internal NonEmptyList(object element, ImmutableList rest)
			{
				this.element = element;
				this.rest = rest;
			}

			[Signature("()TT;")]
			public override object head()
			{
				return this.element;
			}

			[Signature("()Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
			public override ImmutableList tail()
			{
				return this.rest;
			}

			public override bool isEmpty()
			{
				return false;
			}

			[Signature("TT;")]
			[Modifiers(Modifiers.Final | Modifiers.Private)]
			private object element;
			[Modifiers(Modifiers.Final | Modifiers.Private)]
			[Signature("Lcom/weldelia/functions/trie/ImmutableList<TT;>;")]
			private ImmutableList rest;
		}

		[LineNumberTable(new byte[]
		{
			159, 148, 232, 160, 97
		})]
		public ImmutableList()
		{
		}

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static readonly ImmutableList.EmptyList EMPTY_LIST;

		// The end of a list. head() and tail() throw NoSuchElementException here, so callers test
		// isEmpty() first, as size() does.
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[SourceFile("ImmutableList.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class EmptyList : ImmutableList
		{
			[LineNumberTable(86)]
			internal EmptyList()
			{
			}

			public override bool isEmpty()
			{
				return true;
			}

			[LineNumberTable(89)]
			public override object head()
			{
				string s = "head() called on empty list";
				throw new global::java.util.NoSuchElementException(s);
			}

			[LineNumberTable(94)]
			public override ImmutableList tail()
			{
				string s = "tail() called on empty list";
				throw new global::java.util.NoSuchElementException(s);
			}
		}

		// Adapts the Java iterator() so .NET code can enumerate the list with foreach.
		[HideFromJava]
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return new global::ikvm.lang.IterableEnumerator(this);
		}
	}
}
