/*
 * Extends Saxon's sequence wrapper so map items are written as nested XML elements instead of
 * going to the base wrapper. open prepares the four element names that append then uses, so open
 * must run before any map is appended. A map becomes one map element holding a map-entry per
 * key-value pair, each with a map-key and a map-value child; every other item is handed to the
 * base wrapper.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.type;
using net.sf.saxon.tree.iter;
using net.sf.saxon.@event;
using net.sf.saxon.serialize;
using Iterator = java.util.Iterator;

namespace com.weldelia.serialize
{
    /// <summary>
    /// A filter that can be inserted in a pipeline to wrap items in an XML element.
    /// </summary>
    public class SequenceWrapperPE : SequenceWrapper
    {
        private FingerprintedQName resultMap;

        private FingerprintedQName resultMapEntry;

        private FingerprintedQName resultMapKey;

        private FingerprintedQName resultMapValue;

        [LineNumberTable(new byte[] { 
            159, 178, 105
        })]
        public SequenceWrapperPE(Receiver destination) : base(destination)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 
            159, 182, 102, 122, 122, 122, 122
        })]
        public override void open()
        {
            // The names are built after base.open, in the wrapper's result namespace with the
            // prefix result.
            base.open();
            this.resultMap = new FingerprintedQName("result", SequenceWrapper.RESULT_NS, "map");
            this.resultMapEntry = new FingerprintedQName("result", SequenceWrapper.RESULT_NS, "map-entry");
            this.resultMapKey = new FingerprintedQName("result", SequenceWrapper.RESULT_NS, "map-key");
            this.resultMapValue = new FingerprintedQName("result", SequenceWrapper.RESULT_NS, "map-value");
        }


        /// <exception cref="XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 
            3, 107, 103, 115, 103, 127, 4, 115, 115, 108, 102, 115, 
            141, 108, 138, 102, 102, 101, 102, 98, 139
        })]
        public override void append(Item item, Location locationId, int copyNamespaces)
        {
            if (item is MapItem)
            {
                // Each map entry becomes an element holding a key element and a value element.
                Receiver destination = this.getDestination();
                // Every wrapper element is written untyped with properties 0 directly to the
                // destination, not through this wrapper's append.
                destination.startElement(resultMap, net.sf.saxon.type.Untyped.getInstance(), locationId, 0);
                destination.startContent();

                MapItem mapItem = (MapItem)item;
                Iterator it = mapItem.keyValuePairs().iterator();
                while (it.hasNext())
                {
                    KeyValuePair pair = (KeyValuePair)it.next();

                    destination.startElement(resultMapEntry, net.sf.saxon.type.Untyped.getInstance(), locationId, 0);
                    destination.startContent();

                    destination.startElement(resultMapKey, net.sf.saxon.type.Untyped.getInstance(), locationId, 0);
                    destination.startContent();
                    // The key goes through the single-argument append of this wrapper, so it lands
                    // inside the map-key element just opened.
                    this.append((Item)pair.key);
                    destination.endElement();

                    destination.startElement(resultMapValue, net.sf.saxon.type.Untyped.getInstance(), locationId, 0);
                    destination.startContent();
                    // A value may be a sequence and each item is appended in turn: a value of (1,
                    // 2, 3) puts three items inside one map-value, and an empty value leaves
                    // map-value empty.
                    UnfailingIterator valueIterator = pair.value.iterate();
                    Item nextItem;
                    while ((nextItem = valueIterator.next()) != null)
                    {
                        this.append(nextItem);
                    }
                    destination.endElement();
                    // Two closes in a row: first map-value, then the enclosing map-entry.
                    destination.endElement();
                }
                destination.endElement();
            }
            else
            {
                // The default Saxon serialization
                base.append(item, locationId, copyNamespaces);
            }
        }
    }
}
