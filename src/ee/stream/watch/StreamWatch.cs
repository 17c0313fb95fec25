/*
 * Watches for document nodes in a stream and, for each one, sets up a trigger from an inversion.
 * When a document node starts, it makes a one-node iterator the current iterator of the stored
 * context. It then wraps that context's receiver in a DecomposingFeed and asks the inversion for a
 * trigger that writes to that feed. Finally it anchors the trigger on the document node and
 * registers it with the watch manager. The watch has no anchor of its own and does nothing when
 * the document ends.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.query;
using net.sf.saxon.z;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using Receiver = net.sf.saxon.@event.Receiver;
namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// A <c>Watch</c> that matches document nodes. For each document node selected, a trigger
	/// is obtained from the inversion and registered with the watch manager.
	/// </summary>
	public class StreamWatch : com.weldelia.ee.stream.watch.AbstractWatch
	{
		/// <summary>
		/// Supplies a new trigger for each matched document node.
		/// </summary>
		private com.weldelia.ee.stream.Inversion action;
		private com.weldelia.ee.stream.watch.WatchManager watchManager;
		/// <summary>
		/// This single context is changed on every match, because each document start replaces its
		/// current iterator.
		/// </summary>
		private net.sf.saxon.expr.XPathContext context;
        [LineNumberTable(new byte[] {
        159, 166, 104, 103, 103, 103
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreamWatch(com.weldelia.ee.stream.Inversion action, com.weldelia.ee.stream.watch.WatchManager watchManager, net.sf.saxon.expr.XPathContext context)
		{
			this.action = action;
			this.watchManager = watchManager;
			this.context = context;
		}

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        [LineNumberTable(41)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matchesNode(com.weldelia.ee.stream.om.FleetingNode node, net.sf.saxon.expr.XPathContext context) => node.getNodeKind() == Type.DOCUMENT;

        /// <summary>
        /// This is true for any kind set that includes documents, so a kind covering all node kinds
        /// matches and an element-only kind does not.
        /// </summary>
        [LineNumberTable(50)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matchesNodesOfKind(UType kind) => kind.subsumes(UType.DOCUMENT);

		/// <summary>
		/// The anchor is ignored, because this watch works at the document level.
		/// </summary>
		public override void setAnchorNode(FleetingParentNode anchor)
		{
		}

		public override FleetingParentNode getAnchorNode()
		{
			return null;
		}

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        [LineNumberTable(new byte[] {
        39, 103, 103, 108, 113, 116, 103, 109
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, Location locationId)
		{
			com.weldelia.ee.stream.Inversion inversion = action;
			// The iterator holds just the matched document node, so expressions evaluated with the
			// context see that node as the context item.
			ManualIterator iterator = new ManualIterator(node);
			context.setCurrentIterator(iterator);
			// Output from the trigger's action goes through this feed into whatever receiver the
			// context currently holds.
			com.weldelia.ee.stream.feed.DecomposingFeed receiver = new DecomposingFeed(context.getReceiver());
			// The anchor set on the next line is what lets Trigger.open detect a document anchor
			// and install its parse-stopping terminator.
			com.weldelia.ee.stream.watch.Trigger w = inversion.getWatch(watchManager, receiver, context);
			((Watch)w).setAnchorNode(node);
			watchManager.addWatch(w, true);
			return null;
		}

        [IKVM.Attributes.Throws(new[] { "net.sf.saxon.trans.XPathException" })]
        public override void endSelectedParentNode(Location locationId)
		{
		}
	}
}
