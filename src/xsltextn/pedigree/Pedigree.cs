/*
 * Records where a value sits inside its parent: a container that is itself a PedigreeValue, plus
 * either an atomic key for a map entry or an integer position for an array member.
 * makePedigreeValue wraps a map or array in a pedigree wrapper carrying this record and returns
 * any other value unchanged. A static root record with no container marks values that are not
 * inside another value.
 */
using IKVM.Attributes;

using java.util;

using net.sf.saxon.om;



namespace com.weldelia.xsltextn.pedigree
{
	public class Pedigree : java.lang.Object
	{
		[LineNumberTable(37)]
		static Pedigree()
		{
			// The root has a null container and a null key, and its index stays -1.
			Pedigree.pedigreeRoot = new Pedigree(null, null);
		}

		[LineNumberTable(new byte[]
		{
			159, 188, 232, 47, 231, 82, 103, 103
		}), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Pedigree(PedigreeValue container, net.sf.saxon.value.AtomicValue key)
		{
			// An index of -1 marks a key-based record, since array positions start at 0.
			this.index = -1;
			this.container = container;
			this.key = key;
		}

		[LineNumberTable(new byte[]
		{
			9, 232, 34, 231, 95, 103, 103
		}), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Pedigree(PedigreeValue container, int index)
		{
			this.index = -1;
			this.container = container;
			// For an array position the key is left null, so at most one of key and index (index
			// not -1) is set.
			this.index = index;
		}

		[LineNumberTable(new byte[]
		{
			52, 104, 116, 104, 116, 104, 111, 104,
			143
		}), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), Signature("(Lnet/sf/saxon/om/GroundedValue<*>;)Lnet/sf/saxon/om/GroundedValue<*>;")]
		public virtual GroundedValue makePedigreeValue(GroundedValue value)
		{
			// Existing pedigree wrappers are tested first and rebuilt from their base item, so the
			// new record replaces the old one and wrappers never wrap wrappers.
			if (value is PedigreeArrayItem)
			{
				return new PedigreeArrayItem(((DelegatingArrayItem)(PedigreeArrayItem)value).getBaseItem(), this);
			}
			if (value is PedigreeMapItem)
			{
				return new PedigreeMapItem(((DelegatingMapItem)(PedigreeMapItem)value).getBaseItem(), this);
			}
			if (value is net.sf.saxon.ma.arrays.ArrayItem)
			{
				return new PedigreeArrayItem((net.sf.saxon.ma.arrays.ArrayItem)value, this);
			}
			if (value is net.sf.saxon.ma.map.MapItem)
			{
				return new PedigreeMapItem((net.sf.saxon.ma.map.MapItem)value, this);
			}
			// Values that are neither arrays nor maps, such as atomic values or nodes, get no
			// wrapper and lose no information here.
			return value;
		}

		public virtual PedigreeValue getContainer()
		{
			return this.container;
		}

		public virtual int getIndex()
		{
			return this.index;
		}

		public virtual net.sf.saxon.value.AtomicValue getKey()
		{
			return this.key;
		}

		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static Pedigree PEDIGREE_ROOT
		{
			[HideFromJava]
			get
			{
				return Pedigree.pedigreeRoot;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public static void ensureInitialized()
		{
		}

		private PedigreeValue container;

		private int index;

		private net.sf.saxon.value.AtomicValue key;

		/// <summary>
		/// Internal, so PedigreeArrayItem's one-argument constructor can read the root directly
		/// without the PEDIGREE_ROOT property.
		/// </summary>
		internal static Pedigree pedigreeRoot;
	}
}
