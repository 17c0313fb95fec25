/*
 * Represents an optional value as one of two private subclasses: Some wraps a value, and None
 * holds nothing. A single None instance is made in the static constructor and shared. Callers
 * build values through option, some and none, and read them with isDefined and get, or with
 * getOrElse, which falls back to a default when empty. The Iterable view yields zero or one
 * element, so an Option can be looped over like a collection, including from .NET through
 * GetEnumerator.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.functions.trie;

namespace com.weldelia.functions.trie
{
	/// <summary>
	/// An Option holds either a value (Some) or no value (None), in place
	/// of a null reference.
	/// </summary>
	[Implements(new string[] { "java.lang.Iterable" })]
	[Signature("<T:Ljava/lang/Object;>Ljava/lang/Object;Ljava/lang/Iterable<TT;>;")]
	public abstract class Option : global::java.lang.Object, global::java.lang.Iterable, global::System.Collections.IEnumerable
	{
		[LineNumberTable(44)]
		static Option()
		{
			NONE = new Option.None();
		}

		public abstract bool isDefined();

		[Signature("(TT;)TT;")]
		[LineNumberTable(18)]
		public object getOrElse(object defaultVal)
		{
			// Tests isDefined before calling get because None.get throws; none().getOrElse(5)
			// returns 5, while some(2).getOrElse(5) returns 2.
			if (!this.isDefined())
			{
				return defaultVal;
			}
			return this.get();
		}

		[Signature("()Ljava/util/Iterator<TT;>;")]
		[LineNumberTable(22)]
		public virtual global::java.util.Iterator iterator()
		{
			// Gives None an iterator over an empty set and gives Some an iterator over a
			// one-element set holding its value.
			if (!this.isDefined())
			{
				return global::java.util.Collections.emptySet().iterator();
			}
			return global::java.util.Collections.singleton(this.get()).iterator();
		}

		[Signature("()TT;")]
		public abstract object get();

		[Signature("<T:Ljava/lang/Object;>(TT;)Lcom/weldelia/functions/trie/Option<TT;>;")]
		[LineNumberTable(new byte[] { 159, 169, 99, 136 })]
		public static Option option(object value)
		{
			// Maps null to None and any other reference to Some, so option(null) is never defined;
			// some(null), by contrast, builds a Some that holds null.
			if (value == null)
			{
				return Option.none();
			}
			return Option.some(value);
		}

		[Signature("<T:Ljava/lang/Object;>(TT;)Lcom/weldelia/functions/trie/Option<TT;>;")]
		[LineNumberTable(41)]
		public static Option some(object value)
		{
			return new Option.Some(value);
		}

		[Signature("<T:Ljava/lang/Object;>()Lcom/weldelia/functions/trie/Option<TT;>;")]
		public static Option none()
		{
			// Returns the one shared instance built by the static constructor, not a new object.
			return Option.NONE;
		}

		[LineNumberTable(new byte[]
		{
			159, 154, 232, 116
		})]
		public Option()
		{
		}

		[SourceFile("Option.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[Modifiers(Modifiers.Super)]
		internal sealed class None : Option
		{
			[LineNumberTable(46)]
			internal None()
			{
			}

			public override bool isDefined()
			{
				return false;
			}

			[LineNumberTable(50)]
			public override object get()
			{
				throw new global::java.util.NoSuchElementException("get() called on None");
			}

			public override string toString()
			{
				return "None";
			}
		}

		[Signature("<T:Ljava/lang/Object;>Lcom/weldelia/functions/trie/Option<TT;>;")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[Modifiers(Modifiers.Super)]
		[SourceFile("Option.java")]
		internal sealed class Some : Option
		{
			[Signature("(TT;)V")]
			[LineNumberTable(new byte[]
			{
				17, 104, 103
			})]
			public Some(object value)
			{
				this.value = value;
			}

			[Modifiers(Modifiers.Private | Modifiers.Final)]
			[Signature("TT;")]
			private object value;

			[Signature("()TT;")]
			public override object @get()
			{
				return this.value;
			}

			/// <summary>
			/// Two Somes are equal when their values are equal by the value's own equals; a Some is
			/// never equal to None or to any object that is not a Some.
			/// </summary>
			[LineNumberTable(87)]
			public override bool equals(object other)
			{
				return other is Option.Some && global::java.lang.Object.instancehelper_equals(((Option.Some)other).value, this.value);
			}

			public override bool isDefined()
			{
				return true;
			}

			[LineNumberTable(83)]
			public override string toString()
			{
				return new global::java.lang.StringBuilder().append("Some(").append(this.value).append(")").toString();
			}
		}

		// Shared None instance, set once by the static constructor.
		private static Option.None NONE;

		[HideFromJava]
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return new global::ikvm.lang.IterableEnumerator(this);
		}
	}
}
