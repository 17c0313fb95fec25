/*
 * Wraps a Java key iterator for an immutable map. When another iterator is requested, it asks the
 * map for its keys again instead of copying the wrapped iterator's position.
 */
#pragma warning disable 1591

namespace com.weldelia.functions.map
{
	internal sealed class ImmutableMapKeyIterator : global::net.sf.saxon.tree.iter.IteratorIterator
	{
		private readonly global::com.weldelia.functions.map.ImmutableMap map;

		internal ImmutableMapKeyIterator(global::com.weldelia.functions.map.ImmutableMap map, global::java.util.Iterator iterator)
			: base(iterator)
		{
			this.map = map;
		}

		public override global::net.sf.saxon.tree.iter.UnfailingIterator getAnother()
		{
			return this.map.keys();
		}
	}
}

#pragma warning restore 1591
