/*
 * Iterates the keys of an ImmutableMap by wrapping a java.util Iterator in Saxon's
 * IteratorIterator. When a second pass is requested, it asks the same map for a brand-new key
 * iterator instead of copying its own position, so the copy always starts again from the first
 * key.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;

namespace com.weldelia.functions.map
{
	
	[Modifiers(Modifiers.Super), SourceFile("ImmutableMap.java"), InnerClass(null, default(Modifiers)), EnclosingMethodAttribute("com.weldelia.functions.map.ImmutableMap", "keys", "()Lnet.sf.saxon.tree.iter.UnfailingIterator;")]
	[Signature("Lnet/sf/saxon/tree/iter/IteratorIterator<Lnet/sf/saxon/value/AtomicValue;>;")]
	
	internal sealed class KeyIterator : IteratorIterator, SequenceIterator
	{
		[Signature("()Lnet/sf/saxon/tree/iter/UnfailingIterator<Lnet/sf/saxon/value/AtomicValue;>;")]
		
		[LineNumberTable(431), MethodImpl(MethodImplOptions.NoInlining)]
		public override UnfailingIterator getAnother()
		{
			// Builds a separate iterator from the map, so advancing the copy does not move this
			// one, and this one does not move the copy.
			return this.map.keys();
		}
		
		[LineNumberTable(428), MethodImpl(MethodImplOptions.NoInlining)]
		internal KeyIterator(ImmutableMap map, Iterator iterator) : base(iterator)
		{
			this.map = map;
		}
		
		[LineNumberTable(428), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Modifiers(Modifiers.Synthetic | Modifiers.Bridge | Modifiers.Public), MethodImpl(MethodImplOptions.NoInlining)]
		
		SequenceIterator SequenceIterator.getAnother()
		{
			// Meets the SequenceIterator contract, whose getAnother returns the wider
			// SequenceIterator type, by handing off to the override above.
			return this.getAnother();
		}
		
		/// <summary>
		/// Held only so getAnother can ask for fresh key iterators; the wrapped Iterator itself is
		/// passed to the base class.
		/// </summary>
		private ImmutableMap map;
	}
}
