/*
 * Yields the keys of an ImmutableMap as Saxon items by wrapping the given Java iterator in
 * IteratorIterator, and keeps the map so that a new pass over the keys can be started.
 */
namespace com.weldelia.functions.map
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.om;
	using net.sf.saxon.query;
	using net.sf.saxon.trans;
	using net.sf.saxon.value;
	using net.sf.saxon.tree.iter;

	using System;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.functions.map.ImmutableMap", "keys", "()Lnet.sf.saxon.tree.iter.UnfailingIterator;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("ImmutableMap.java")]
	[Signature("Lnet/sf/saxon/tree/iter/IteratorIterator<Lnet/sf/saxon/value/AtomicValue;>;")]
	internal sealed class MapKeyIterator : IteratorIterator
	{
		private readonly ImmutableMap map;

		/// <summary>
		/// Returns whatever map.keys() yields, so the copy starts from the map's keys and does not
		/// share this iterator's current position.
		/// </summary>
		public override net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			return map.keys();
		}

		[LineNumberTable(431)]
		internal MapKeyIterator(ImmutableMap map, java.util.Iterator iterator)
			: base(iterator)
		{
			this.map = map;
		}
	}
	
}
