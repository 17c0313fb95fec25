/*
 * Numbers elements in copy order and files each one in the owning validator's ring buffer, so that
 * a later pipeline stage can map an element event back to its tree node.
 */
using System;
using java.util;
using System.Runtime.CompilerServices;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;

namespace com.weldelia.ee.validate
{
    public partial class InSituValidator
    {

        [InnerClass(null, Modifiers.Private)]
        [Signature("Ljava/lang/Object;Lnet/sf/saxon/event/CopyInformee<Lnet/sf/saxon/expr/parser/Location;>;")]
        internal class NodeCounter : Object, CopyInformee
        {
            internal int counter;
            [ModifiersAttribute(Modifiers.Final | Modifiers.Synthetic)]
            internal InSituValidator outer;

            [LineNumberTable(new byte[] {47, 127, 5})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual Location notifyElementNode(NodeInfo e)
            {
              MutableNodeInfo[] nodeInfoArray = InSituValidator.accessNodeBuffer(this.outer);
              nodeInfoArray[this.counter % 16] = (MutableNodeInfo) e;
              // The sequence number rides in the location's line number, which NodeUpdater reads
              // back; the first element gets 0 and lands in slot 0, and the seventeenth gets 16
              // and overwrites slot 0.
              return new ExplicitLocation(e.getSystemId(), this.counter++, 998877);
            }

            [LineNumberTable(new byte[] {35, 15, 199})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public NodeCounter(InSituValidator _this, Receiver next)
            {
              this.outer = _this;
              this.counter = 0;
            }

            /// <summary>
            /// Explicit interface form that returns the same location typed as an object.
            /// </summary>
            object CopyInformee.notifyElementNode(NodeInfo n) => (object) this.notifyElementNode(n);
        }
    }
}
