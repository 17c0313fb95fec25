/*
 * Emits the string value of each selected node as it is streamed, in document order. A selected
 * leaf's value is known at once. A selected parent's value is built by a receiver that writes into
 * a buffer until the parent ends. Parents can nest, so each one reserves a slot in the output list
 * when it starts and fills it when it ends. Nothing is emitted until the outermost pending parent
 * ends, and then all slots are emitted in order and the list is cleared.
 */
namespace com.weldelia.stream.watch {
    public class StringValueWatch : ComposingWatch {
        [IKVM.Attributes.InnerClassAttribute(null, IKVM.Attributes.Modifiers.Private|IKVM.Attributes.Modifiers.Static)]
        [IKVM.Attributes.SourceFileAttribute("StringValueWatch.java")]
        internal sealed class PendingItem : java.lang.Object {
            /// <summary>
            /// The index of this node's reserved slot in nodesReadyToBeOutput.
            /// </summary>
            public int sequence;
            /// <summary>
            /// The buffer that the receiver returned for this node writes into.
            /// </summary>
            public net.sf.saxon.tree.util.FastStringBuffer buffer;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.LineNumberTableAttribute(new byte[]{59, 104, 103, 103})]
            public PendingItem(int i, net.sf.saxon.tree.util.FastStringBuffer b) {
                this.sequence = i;
                this.buffer = b;
            }
            
        }
        
        [IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Lcom/weldelia/stream/watch/StringValueWatch$PendingItem;>;")]
        internal java.util.Stack nodesUnderConstructionStack;
        [IKVM.Attributes.SignatureAttribute("Ljava/util/List<Ljava/lang/String;>;")]
        internal java.util.List nodesReadyToBeOutput;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 177, 0xea, 60, 107, 204})]
        [IKVM.Attributes.SignatureAttribute("(Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public StringValueWatch(com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : 
                base(result, contextStack) {
            this.nodesUnderConstructionStack = new java.util.Stack();
            this.nodesReadyToBeOutput = new java.util.ArrayList(5);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{2, 104, 114, 109, 113})]
        public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.stream.om.FleetingNode node, int locationId) {
            net.sf.saxon.tree.util.FastStringBuffer accumulatingBuffer = new net.sf.saxon.tree.util.FastStringBuffer(100);
            // The slot index is the list size before the placeholder is added, so it points at the
            // placeholder.
            StringValueWatch.PendingItem pendingItem = new StringValueWatch.PendingItem(this.nodesReadyToBeOutput.size(), accumulatingBuffer);
            this.nodesUnderConstructionStack.push(pendingItem);
            // Reserving the slot now keeps this node ahead of any nested nodes that finish before
            // it.
            this.nodesReadyToBeOutput.add("");
            // The returned receiver writes into the same buffer that pendingItem holds.
            return new StringValueAccumulator(accumulatingBuffer);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{20, 113, 103, 120, 109, 127, 1, 127, 4, 98, 139})]
        public override void endSelectedParentNode(int locationId) {
            // Nodes end in the reverse order of their starts, so the top of the stack is the node
            // that is ending.
            StringValueWatch.PendingItem completedNode = (StringValueWatch.PendingItem)(object)this.nodesUnderConstructionStack.pop();
            int seq = completedNode.sequence;
            // For example, outer A takes slot 0 and inner B takes slot 1. When B ends, slot 1 is
            // filled but A is still pending, so nothing is emitted. When A ends, A and then B are
            // emitted.
            this.nodesReadyToBeOutput.set(seq, completedNode.buffer.ToString());
            // java.util.Stack extends Vector, which provides isEmpty.
            if (((java.util.Vector)this.nodesUnderConstructionStack).isEmpty()) {
                for (java.util.Iterator it = this.nodesReadyToBeOutput.iterator(); it.hasNext(); ) {
                    string s = (string)it.next();
                    this.getResult().append(new net.sf.saxon.value.StringValue(s));
                }
                
                // Clearing makes the next outermost parent start again at slot 0.
                this.nodesReadyToBeOutput.clear();
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{39, 103, 141, 223, 4, 141})]
        public override void notifySelectedLeafNode(com.weldelia.stream.om.FleetingNode node, int locationId) {
            string val = node.getStringValue();
            // With no parent pending there is no earlier slot to wait for, so the value goes out
            // at once.
            if (((java.util.Vector)this.nodesUnderConstructionStack).isEmpty()) {
                this.getResult().append(new net.sf.saxon.value.StringValue(val));
            }else {
                // Inside a pending parent, the value is appended after the slots already reserved
                // and waits for the outermost parent to end.
                this.nodesReadyToBeOutput.add(val);
            }
            
        }
    }
}
