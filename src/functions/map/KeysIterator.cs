/*
 * Adapts a Java iterator over the keys of an immutable map to Saxon's iterator type, and keeps the
 * map itself for restarting.
 */
namespace com.weldelia.functions.map
{
    sealed partial class KeysIterator : global::net.sf.saxon.tree.iter.IteratorIterator
    {
        public override global::net.sf.saxon.tree.iter.UnfailingIterator getAnother()
        {
            // The new iterator comes from the stored map and is not derived from the wrapped
            // iterator, so consuming this one does not use up the other.
            return this.immutableMap.keys();
        }

        internal KeysIterator(global::com.weldelia.functions.map.ImmutableMap immutableMap, global::java.util.Iterator iterator) : base(iterator)
        {
            this.immutableMap = immutableMap;
        }
    }
}
