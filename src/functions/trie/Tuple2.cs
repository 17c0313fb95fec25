/*
 * An immutable pair of two values, read through _1 and _2, with value-based equals and hashCode.
 * Both methods treat a null component as matching only null and look at the components in order.
 * toString prints the pair in parentheses.
 */
namespace com.weldelia.functions.trie
{
	using System;
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;
	using IKVM.Runtime;
	using com.weldelia.functions.trie;

	[Signature("<T1:Ljava/lang/Object;T2:Ljava/lang/Object;>Ljava/lang/Object;")]
	public sealed class Tuple2 : global::java.lang.Object
	{
		[Signature("(TT1;TT2;)V")]
		[LineNumberTable(new byte[]
		{
			159, 150, 104, 103, 103
		})]
		public Tuple2(object v1, object v2)
		{
			this._1 = v1;
			this._2 = v2;
		}

		[LineNumberTable(new byte[]
		{
			159, 157, 102, 147, 135, 127, 6, 98, 127, 6,
			130
		})]
		public override bool equals(object o)
		{
			if (this == o)
			{
				return true;
			}
			// Requires the same runtime type; because Tuple2 is sealed, this accepts exactly the
			// other Tuple2 objects.
			if (o == null || base.GetType() != o.GetType())
			{
				return false;
			}
			Tuple2 tuple = (Tuple2)o;
			// Null-safe component test: a null _1 matches only a null _1, and otherwise _1's own
			// equals decides.
			if (this._1 != null)
			{
				if (!global::java.lang.Object.instancehelper_equals(this._1, tuple._1))
				{
					return false;
				}
			}
			else if (tuple._1 != null)
			{
				return false;
			}
			if (this._2 == null)
			{
				return tuple._2 == null;
			}
			if (!global::java.lang.Object.instancehelper_equals(this._2, tuple._2))
			{
				return false;
			}
			return true;
		}

		[LineNumberTable(new byte[]
		{
			159, 172, 119, 124
		})]
		public override int hashCode()
		{
			int hash = (this._1 != null) ? global::java.lang.Object.instancehelper_hashCode(this._1) : 0;
			// Combines the two hashes with a multiplier of 31, so swapped components usually hash
			// differently: hashes 1 and 2 give 31*1+2 = 33, while 2 and 1 give 64. A null
			// component counts as 0, and the arithmetic wraps on overflow.
			hash = 31 * hash + ((this._2 != null) ? global::java.lang.Object.instancehelper_hashCode(this._2) : 0);
			return hash;
		}

		[LineNumberTable(37)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			// Formats the pair as (a,b), with no space after the comma.
			return new global::java.lang.StringBuilder().append("(").append(this._1).append(',').append(this._2).append(')').toString();
		}

		[Signature("TT2;")]
		internal object second;
		[Signature("TT1;")]
		internal object first;

		/// <summary>
		/// Read-only from outside, because the setter is private; the constructor is where the
		/// value is assigned.
		/// </summary>
		[Modifiers(Modifiers.Public | Modifiers.Final)]
		public object _1
		{
			[HideFromJava]
			get
			{
				return this.first;
			}
			[HideFromJava]
			private set
			{
				this.first = value;
			}
		}

		[Modifiers(Modifiers.Public | Modifiers.Final)]
		public object _2
		{
			[HideFromJava]
			get
			{
				return this.second;
			}
			[HideFromJava]
			private set
			{
				this.second = value;
			}
		}
	}
}
