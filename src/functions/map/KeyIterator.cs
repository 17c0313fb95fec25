/*
 * Adapts a Java iterator to Saxon's iterator type, keeping the ImmutableMap it came from.
 */
namespace com.weldelia.functions.map
{
    internal sealed partial class KeyIterator : net.sf.saxon.tree.iter.IteratorIterator
    {
        /// <summary>
        /// A fresh copy is obtained by asking the map for its keys again, not by copying the
        /// wrapped iterator.
        /// </summary>
        public override net.sf.saxon.tree.iter.UnfailingIterator getAnother() => 
            this.map.keys();

        internal KeyIterator(ImmutableMap map, java.util.Iterator iterator) : base(iterator)
        {
            this.map = map;
        }
    }
}
