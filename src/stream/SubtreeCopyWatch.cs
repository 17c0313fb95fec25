/*
 * Buffers each matched subtree of a streamed document in a TinyBuilder tree and writes the
 * finished nodes to the SequenceWriter in the order their matches began. activate pushes a frame
 * and returns the receiver for the subtree's events. deactivate pops that frame, stores the built
 * root in the slot reserved for it, and flushes all slots once no frame remains. Calls must come
 * in nested activate/deactivate pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.instruct;
using net.sf.saxon.om;
using net.sf.saxon.tinytree;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Stack = java.util.Stack;
using Vector = java.util.Vector;
using String = System.String;
using List = java.util.List;
using ArrayList = java.util.ArrayList;
using Iterator = java.util.Iterator;

namespace com.weldelia.stream {
    public class SubtreeCopyWatch : java.lang.Object, Watch {

        /// <summary>
        /// Holds one frame per open activation, either a PendingItem or an AttributeCopier, so
        /// deactivate always finds the innermost one.
        /// </summary>
        internal Stack builderStack = new Stack();
        /// <summary>
        /// Output slots in activation order; a slot holds EmptySequence until its subtree finishes,
        /// then its root node.
        /// </summary>
        internal List pendingOutput = new ArrayList(5);
        /// <summary>
        /// Counts reuses of previousBuilder: after 50 reuses the next top-level match gets a fresh
        /// builder, so one builder serves at most 51 subtrees.
        /// </summary>
        internal int forestSize = 0;
        internal Selection selection;
        internal PipelineConfiguration pipe;
        internal SequenceWriter pusher;
        internal TinyBuilder previousBuilder;

        public SubtreeCopyWatch(Selection selection, PipelineConfiguration pipe,
                                SequenceWriter pusher) {
            this.selection = selection;
            this.pipe = pipe;
            this.pusher = pusher;
        }

        public virtual Receiver activate(int locationId, int matchKind) {
            if ((matchKind & 1) != 0) {
                TinyBuilder builder;
                // A nested match cannot share the builder still receiving its enclosing subtree,
                // so only a match with no pending output may reuse one.
                if (pendingOutput.isEmpty()) {
                    if (forestSize < 50 && previousBuilder != null) {
                        builder = previousBuilder;
                        forestSize++;
                    } else {
                        forestSize = 0;
                        builder = new TinyBuilder();
                        previousBuilder = builder;
                    }
                } else {
                    builder = new TinyBuilder();
                }
                builder.setPipelineConfiguration(pipe);

                // Reserving the slot now keeps start order: if an outer match takes slot 0 and an
                // inner one slot 1, the inner finishes first and fills slot 1, yet the flush still
                // writes 0 then 1.
                PendingItem item = new PendingItem(pendingOutput.size(), builder);
                pendingOutput.add(EmptySequence.getInstance());
                builderStack.push(item);
                return builder;
            } else {
                AttributeCopier recv = new AttributeCopier(selection, pusher);
                builderStack.push(recv);
                return recv;
            }
        }

        public virtual void close()  {
            pusher.close();
        }

        public virtual void deactivate(int locationId) {
            Object item = builderStack.pop();
            if (item is PendingItem) {
                PendingItem pending = (PendingItem)item;
                TinyBuilder builder = pending.builder;
                int seq = pending.sequence;
                NodeInfo result = builder.getCurrentRoot();
                builder.reset();
                pendingOutput.set(seq, result);
            }
            // Output is written only when the outermost match closes; until then finished subtrees
            // wait in pendingOutput.
            if (builderStack.isEmpty()) {
                // Just release output
                for (int i = 0; i < pendingOutput.size(); i++) {
                    pusher.write((NodeInfo)pendingOutput.get(i));
                }
                pendingOutput.clear();
            }
        }

        public virtual int getOriginDepth() {
            return -1;
        }

        public virtual Selection getSelection() {
            return selection;
        }

        public virtual void setPipelineConfiguration(PipelineConfiguration pipe) {
            this.pipe = pipe;
        }

        public virtual void setNamespaceResolver(NamespaceResolver resolver) {
            // No action
        }

        public virtual void setOriginDepth(int depth) {
            // No action
        }

        internal sealed class PendingItem : java.lang.Object {

            public TinyBuilder builder;
            public int sequence;

            public PendingItem(int seq, TinyBuilder build) {
                sequence = seq;
                builder = build;
            }
        }
    }
}
