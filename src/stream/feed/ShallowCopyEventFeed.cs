/*
 * Wraps a node's processing in a shallow copy of the context node. open starts a document or
 * starts an element with the node's name and namespaces, and for an element it applies templates
 * in the given mode to the node's attributes. close ends whichever was started and then runs the
 * base close. Both methods read the context item through getContext, so it must be the same node
 * at open and close for the start and end events to pair.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using Feed = com.weldelia.stream.feed.Feed;

namespace com.weldelia.stream.feed
{
    public class ShallowCopyEventFeed : EventFeed
    {
        /// <summary>
        /// Mode whose templates are applied to the copied element's attributes.
        /// </summary>
        internal net.sf.saxon.trans.Mode mode;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 174, 107, 103 })]
        [Signature("(Lnet/sf/saxon/trans/Mode;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public ShallowCopyEventFeed(net.sf.saxon.trans.Mode mode, Feed parentExpressionFeed, java.util.Stack contextStack)
            : base(null, parentExpressionFeed, contextStack) {
            this.mode = mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[]
    {
        159, 179, 102, 103, 103, 108, 106, 137, 115, 135,
        103, 109, 144
    })]
        public override void open() {
            base.open();
            net.sf.saxon.expr.XPathContext context = getContext();
            net.sf.saxon.@event.SequenceReceiver receiver = context.getReceiver();
            net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)context.getContextItem();
            // Node kind 9 is a document node. Only a document start is sent for it, and no
            // attributes are processed.
            if (nodeInfo.getNodeKind() == 9) {
                receiver.startDocument(0);
            }
            else {
                // The new element takes the source node's name and is annotated with AnyType, so
                // the source's type annotation is not kept.
                receiver.startElement(new net.sf.saxon.om.NameOfNode(nodeInfo), net.sf.saxon.type.AnyType.getInstance(), -1, 0);
                net.sf.saxon.tree.util.NamespaceIterator.sendNamespaces(nodeInfo, receiver);
                // A new major context whose current iterator runs over the attribute axis (axis
                // 2), so the apply-templates call below processes only the attributes, not the
                // children.
                net.sf.saxon.expr.XPathContextMajor xPathContextMajor = context.newContext();
                xPathContextMajor.setCurrentIterator(nodeInfo.iterateAxis(2));
                mode.applyTemplates(null, null, xPathContextMajor, -1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
    {
        4, 103, 103, 108, 106, 136, 134, 102
    })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            net.sf.saxon.expr.XPathContext context = getContext();
            net.sf.saxon.@event.SequenceReceiver receiver = context.getReceiver();
            net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)context.getContextItem();
            if (nodeInfo.getNodeKind() == 9) {
                receiver.endDocument();
            }
            else {
                receiver.endElement();
            }
            // The base close runs after the end event, so the end is written while this feed is
            // still open.
            base.close();
        }
    }
}
