/*
 * Filters a receiver pipeline so the namespace bindings declared on each element reach the next
 * receiver sorted by prefix. startElement clears the pending list and passes the element on,
 * namespace calls only collect bindings into that list, and startContent sorts the list and emits
 * each binding before content begins. The list is shared across elements, so the ordering depends
 * on each element's namespace events arriving between its startElement and startContent.
 */
using System.Collections;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using Iterator = java.util.Iterator;
using List = java.util.List;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.serialize
{
    /// <summary>
    /// A filter that can be inserted into the output pipeline.
    /// The Namespace Sorter maintains a list of namespaces until it encounters next receiver's element event.
    /// At this point it sorts the list of namespaces by prefix and outputs the namespaces followed by the element event.
    /// </summary>
    [Implements(new string[] { "net.sf.saxon.expr.sort.Sortable" })]
    public class NamespaceSorter : ProxyReceiver , Sortable
    {
        [Signature("Ljava/util/List<Lnet/sf/saxon/om/NamespaceBinding;>;")]
        private List namespaces;

        [LineNumberTable(new byte[] {
            159, 178, 233, 55, 235, 74
        })]
        public NamespaceSorter(Receiver next)
            : base(next)
        {
            this.namespaces = new java.util.ArrayList();
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 190, 107, 109 })]
        public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
        {
            // Clearing here discards bindings left over from the previous element so they are not
            // emitted again.
            namespaces.clear();
            base.startElement(elemName, typeCode, location, properties);
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 4, 123, 109, 98 })]
        public override void @namespace(NamespaceBindingSet namespaceBindings, int properties)
        {
            // Bindings are buffered rather than forwarded, and the properties flags of this call
            // are not kept.
            for (Iterator iterator = namespaceBindings.iterator(); iterator.hasNext(); )
            {
                NamespaceBinding binding = (NamespaceBinding)iterator.next();
                this.namespaces.add(binding);
            }
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 17, 110, 146, 127, 1, 109, 98, 104 })]
        public override void startContent()
        {
            // The sorter calls back into compare and swap on this object, over indexes from 0 up
            // to the list size.
            if (this.namespaces.size() > 1)
            {
                GenericSorter.quickSort(0, this.namespaces.size(), this);
            }
            for (Iterator iterator = this.namespaces.iterator(); iterator.hasNext(); )
            {
                NamespaceBinding binding = (NamespaceBinding)iterator.next();
                // Each binding is sent as its own namespace event with properties 0, in sorted
                // order.
                this.nextReceiver.@namespace(binding, 0);
            }
            base.startContent();
        }

        [LineNumberTable(new byte[] { 32, 119, 119 })]
        public virtual int compare(int a, int b)
        {
            string prefixA = ((NamespaceBinding)this.namespaces.get(a)).getPrefix();
            string prefixB = ((NamespaceBinding)this.namespaces.get(b)).getPrefix();
            // Ordinal string comparison, so the default namespace's empty prefix sorts first and
            // upper case sorts before lower case: prefixes "xs", "a" and "" come out as "", "a",
            // "xs".
            return java.lang.String.instancehelper_compareTo(prefixA, prefixB);
        }

        [LineNumberTable(new byte[] { 41, 114, 121, 110 })]
        public virtual void swap(int a, int b)
        {
            NamespaceBinding tempNS = (NamespaceBinding)this.namespaces.get(a);
            this.namespaces.set(a, this.namespaces.get(b));
            this.namespaces.set(b, tempNS);
        }
    }
}
