/*
 * Turns each item reaching the feed into a snapshot. Items that are already grounded are copied
 * whole through SnapshotFn.snapshotSingle. A streamed parent node instead gets a
 * PendingSnapshotAction, which opens copies of the node's ancestors and gathers the node's events
 * into a tree builder. On delivery it closes those ancestors and returns the marked copy. getWatch
 * is the entry point: it wraps a new feed in a Trigger for a selection pattern. copyAccumulators
 * starts true and is read each time a gatherer is requested, so changing it affects only later
 * gatherers.
 */
namespace com.weldelia.ee.stream.feed
{
    #region Imports

    using Watch = com.weldelia.ee.stream.watch.Watch;
    using Trigger = com.weldelia.ee.stream.watch.Trigger;
    using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
    using Item = net.sf.saxon.om.Item;
    using Pattern = net.sf.saxon.pattern.Pattern;
    using SnapshotFn = net.sf.saxon.functions.SnapshotFn;
    using XPathContext = net.sf.saxon.expr.XPathContext;
    using XPathException = net.sf.saxon.trans.XPathException;

    #endregion

    public class SnapshotFeed : AbsorptionFeed
    {

        private WatchManager watchManager;
        private bool copyAccumulators;

        public SnapshotFeed(WatchManager watchManager, Feed result, XPathContext context)
            : base(result, context)
        {
            this.watchManager = watchManager;
            copyAccumulators = true;
        }

        public static Trigger getWatch(Feed result, Pattern selection, WatchManager wm, XPathContext context)
        {
            SnapshotFeed sf = new SnapshotFeed(wm, result, context);
            // The trigger drives this feed for nodes matching selection, and it takes its pipeline
            // configuration from the watch manager.
            Trigger watch = new Trigger(selection, sf, context);
            watch.setPipelineConfiguration(wm.getPipelineConfiguration());
            return watch;
        }

        public virtual void setCopyAccumulators(bool copy)
        {
            copyAccumulators = copy;
        }

        /// <exception cref="XPathException"/>
        protected internal override AbsorptionFeed.PendingItem makePendingItem(int sequenceNr, com.weldelia.ee.stream.om.FleetingParentNode node)
        {
            return new PendingSnapshotAction(this, sequenceNr, node);
        }

        protected internal override net.sf.saxon.om.Sequence processGroundedItem(net.sf.saxon.om.Item item)
        {
            return SnapshotFn.snapshotSingle(item);
        }


        internal class PendingSnapshotAction : AbsorptionFeed.PendingItem
        {
            public int sequence;

            public net.sf.saxon.@event.BuilderMonitor monitor;

            public global::java.util.List ancestorList;

            internal SnapshotFeed outer;


            /// <exception cref="XPathException"/>
            public PendingSnapshotAction(SnapshotFeed feed, int sequenceNr, com.weldelia.ee.stream.om.FleetingParentNode node)
                : base(sequenceNr)
            {
                outer = feed;
                sequence = sequenceNr;
                // The ancestor list is built before openAncestors, which uses it to start the
                // enclosing copies on the monitor. markNextNode then flags the next node of this
                // node's kind, so deliver returns that copy rather than an outer ancestor.
                ancestorList = SnapshotFn.makeAncestorList(node);
                monitor = SnapshotFn.openAncestors(node, ancestorList, feed.getContext());
                monitor.markNextNode(node.getNodeKind());
            }

            /// <exception cref="XPathException"/>
            public override net.sf.saxon.@event.Receiver getGatherer()
            {
                // The cast assumes openAncestors built the monitor over a TinyBuilder; any other
                // downstream receiver makes it fail.
                net.sf.saxon.tree.tiny.TinyBuilder builder = (net.sf.saxon.tree.tiny.TinyBuilder)monitor.getNextReceiver();
                if (outer.copyAccumulators)
                {
                    // Wrapping the monitor and builder lets accumulator values travel with the
                    // copied node.
                    return new CopyOfFeed.AccumulatorCopier(outer.watchManager, monitor, builder);
                }
                return monitor;
            }

            /// <exception cref="XPathException"/>
            public override net.sf.saxon.om.Sequence deliver()
            {
                // Ancestors are closed before the marked node is read so the builder finishes the
                // tree that holds it.
                SnapshotFn.closeAncestors(ancestorList, monitor);
                return monitor.getMarkedNode();
            }

            /// <summary>
            /// Left empty, so events already passed to the builder are not undone.
            /// </summary>
            public override void rollback()
            {
            }
        }
    }
}
