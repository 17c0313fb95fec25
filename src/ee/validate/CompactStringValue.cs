/*
 * Holds a string as a char array and presents it to Saxon as a sequence of exactly one atomic
 * string item. The only stored state is the value array, which the constructor fills. Methods that
 * need an item call head(), which builds a new StringValue from that array on every call, so no
 * item object is kept. Length is fixed at one, and item access, iteration, subsequence and the
 * string forms either rely on that or pass the work to the new StringValue. Explicit interface
 * members send Saxon's interface calls to public bridge methods, which then call head(), itemAt()
 * or iterate(). Behaviours such as materialize and forEach are handed to the interfaces'
 * default-method helpers.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

#pragma warning disable 1591

namespace com {
namespace weldelia {
namespace ee {
namespace validate {
[ImplementsAttribute(new string[] { "net.sf.saxon.om.AtomicSequence" })]
public class CompactStringValue : java.lang.Object, net.sf.saxon.om.AtomicSequence, net.sf.saxon.om.GroundedValue, net.sf.saxon.om.Sequence, java.lang.Iterable, System.Collections.IEnumerable
{

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(41)]
	public virtual net.sf.saxon.value.AtomicValue itemAt(int n) {
        // Position 0 is the only valid index because getLength reports 1. Any other n, including a
        // negative one, gives null rather than an exception.
        return n == 0 ? head() : null;
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(37)]
	public virtual net.sf.saxon.tree.iter.AtomicIterator iterate() {
        // Wraps a new StringValue in a single-item iterator, so two iterate() calls give iterators
        // over distinct but equal items.
        return new net.sf.saxon.tree.iter.SingleAtomicIterator(head());
    }

	public virtual int getLength() {
        return 1;
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(49)]
	public virtual java.lang.CharSequence getCanonicalLexicalRepresentation() {
        return head().getStringValueCS();
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(53)]
	public virtual System.IComparable getSchemaComparable() {
        // Builds the comparable straight from the char array without making a StringValue. The
        // explicit AtomicSequence.getSchemaComparable below asks the StringValue instead, so the
        // two entry points can return different objects.
        return new string(value);
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(57)]
	public virtual java.lang.CharSequence getStringValueCS() {
        return head().getStringValueCS();
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(61)]
	public virtual string getStringValue() {
        return head().getStringValue();
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(65)]
	public virtual net.sf.saxon.om.GroundedValue subsequence(int start, int length) {
        return head().subsequence(start, length);
    }

	
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(82)]
	public override string toString() {
        // Puts double quotes around the raw characters as they stand, so content abc gives "abc"
        // with the quotes included.
        return new java.lang.StringBuilder().append('\"').append(new string(value)).append('\"').toString();
    }

	/// <remarks>
	/// This method is part of a facade for a Java interface.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(18)]
	virtual public net.sf.saxon.om.Item headAsItem()
	{
		return head();
	}
	/// <remarks>
	/// This method is part of a facade for a Java interface.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(18)]
	virtual public net.sf.saxon.om.Item itemAtAsItem(int i)
	{
		return itemAt(i);
	}
	/// <remarks>
	/// This method is part of a facade for a Java interface.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(18)]
	virtual public net.sf.saxon.tree.iter.UnfailingIterator iterateUnfailing()
	{
		return iterate();
	}
	/// <remarks>
	/// This method is part of a facade for a Java interface.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
	[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(18)]
	virtual public net.sf.saxon.om.SequenceIterator iterateSequence()
	{
		return iterate();
	}

	// Each explicit member below handles one case where GroundedValue, Sequence and AtomicSequence
	// declare the same method name with different return types. It does this by forwarding to a
	// public bridge method that has its own name.
	net.sf.saxon.tree.iter.UnfailingIterator net.sf.saxon.om.GroundedValue.iterate() {
		return this.iterateUnfailing();
	}

	net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.itemAt(int par0) {
		return this.itemAtAsItem(par0);
	}

	net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.head() {
		return this.headAsItem();
	}

	net.sf.saxon.om.Item net.sf.saxon.om.Sequence.head() {
		return this.headAsItem();
	}

	net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate() {
		return this.iterateSequence();
	}

	net.sf.saxon.om.SequenceIterator net.sf.saxon.om.AtomicSequence.iterate() {
		return this.iterateSequence();
	}

	object net.sf.saxon.om.AtomicSequence.getStringValueCS() {
		return this.getStringValueCS();
	}

	java.lang.Comparable net.sf.saxon.om.AtomicSequence.getSchemaComparable() {
		return head().getSchemaComparable();
	}

	[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(69)]
	public virtual bool effectiveBooleanValue() {
        // Checks the stored array directly. Empty content gives false, and any non-empty content
        // gives true, even text such as "false" or "0".
        return value.Length != 0;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(73)]
	public virtual net.sf.saxon.om.GroundedValue reduce() {
        // A single item is its own grounded form, so reducing returns the new StringValue.
        return head();
    }

	[SignatureAttribute("()Ljava/util/Iterator<Lnet/sf/saxon/value/AtomicValue;>;")]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[LineNumberTable(77)]
	public virtual java.util.Iterator iterator() {
        return head().iterator();
    }

	[HideFromJava]
	public virtual java.lang.Iterable asIterable() {
        return net.sf.saxon.om.GroundedValue.__DefaultMethods.asIterable(this);
    }

	[HideFromJava]
	public virtual net.sf.saxon.om.GroundedValue materialize() {
        return net.sf.saxon.om.GroundedValue.__DefaultMethods.materialize(this);
    }

	[HideFromJava]
	public virtual net.sf.saxon.om.Sequence makeRepeatable() {
        return net.sf.saxon.om.Sequence.__DefaultMethods.makeRepeatable(this);
    }

	[HideFromJava]
	public virtual void forEach(java.util.function.Consumer par0) {
        java.lang.Iterable.__DefaultMethods.forEach(this, par0);
    }

	[HideFromJava]
	public virtual java.util.Spliterator spliterator() {
        return java.lang.Iterable.__DefaultMethods.spliterator(this);
    }

	[HideFromJava]
	public virtual string toShortString() {
        return net.sf.saxon.om.GroundedValue.__DefaultMethods.toShortString(this);
    }

	[HideFromJava]
	[SpecialName]
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
		// Lets .NET foreach walk this object by wrapping it, as an Iterable, in IKVM's
		// IterableEnumerator.
		return new ikvm.lang.IterableEnumerator(this);
	}

	
	[LineNumberTable(new byte[]
	{
		159, 170, 104, 108
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public CompactStringValue(string content) {
        // Stores content as a char array. Every later string, StringValue and emptiness check is
        // built from this array.
        this.value = java.lang.String.instancehelper_toCharArray(content);
    }

	[LineNumberTable(33)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual net.sf.saxon.value.AtomicValue head() {
        // A new string and a new StringValue are made on each call. Repeated head() calls
        // therefore return equal but distinct objects, and comparing them by reference shows them
        // as different.
        java.lang.CharSequence text = new string(value);
        return new net.sf.saxon.value.StringValue(text);
    }

	// The object's only state. It is internal, so code in the same assembly can read or replace
	// it, and each derived view reflects the array as it is when that view is built.
	internal char[] value;
}

}
}
}
}

#pragma warning restore 1591
