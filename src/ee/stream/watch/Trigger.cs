/*
 * Pairs a selection pattern, held by the PatternWatch base, with a Feed that receives everything
 * the trigger sees. Node matching uses the context supplied at construction, not the caller's.
 * Start, end, item and close events are passed straight to the feed. Setting a pattern records
 * whether it matches the current group. When the trigger is anchored on a document node, open
 * gives the feed a terminator that throws QuitParsingException, so the feed can stop parsing
 * early.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using Receiver = net.sf.saxon.@event.Receiver;
namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// A Trigger defines what should happen when some node is streamed past: a pattern that identifies
	/// the node to be matched, and an action to perform.
	/// </summary>
	public class Trigger : com.weldelia.ee.stream.watch.PatternWatch
	{
        private com.weldelia.ee.stream.feed.Feed action;
        /// <summary>
        /// Used for all pattern matching in place of the context passed to matchesNode.
        /// </summary>
        private net.sf.saxon.expr.XPathContext selectionContext;

        /// <summary>
		/// Indicates whether the selection pattern matches the current group.
		/// </summary>
		private bool matchCurrentGroup = false;

        /// <summary>
        /// The call to setSelection runs the override below, so the current-group flag is set from
        /// the pattern when the trigger is created.
        /// </summary>
        [LineNumberTable(new byte[] {
        159, 169, 232, 61, 199, 103, 103, 105
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Trigger(net.sf.saxon.pattern.Pattern selection, com.weldelia.ee.stream.feed.Feed action, net.sf.saxon.expr.XPathContext selectionContext)
		{
            this.action = action;
			this.selectionContext = selectionContext;
			setSelection(selection);
		}

        public virtual void setMatchCurrentGroup(bool matchCurrentGroup)
        {
            // The round trip through an int keeps the value unchanged: true gives 1 and then true,
            // false gives 0 and then false.
            int registerNumber = matchCurrentGroup ? 1 : 0;
            this.matchCurrentGroup = registerNumber != 0;
        }

		public virtual com.weldelia.ee.stream.feed.Feed getAction()
		{
			return action;
		}

		public virtual bool isMatchCurrentGroup()
		{
			return matchCurrentGroup;
		}

        [LineNumberTable(new byte[] {
        93, 103, 104, 137
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void setSelection(net.sf.saxon.pattern.Pattern selection)
		{
			base.setSelection(selection);

            // Only a true result changes the flag. A pattern that does not match the current group
            // leaves any earlier value in place.
            if (selection.matchesCurrentGroup())
            {
                setMatchCurrentGroup(true);
            }
		}

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        [LineNumberTable(39)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matchesNode(com.weldelia.ee.stream.om.FleetingNode node, net.sf.saxon.expr.XPathContext context) => base.matchesNode(node, selectionContext);

        [LineNumberTable(new byte[] {
        8, 103, 109, 232, 71, 110
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
		{
			// The anchor is the node set by the creating watch, for example the document node from
			// StreamWatch.
			com.weldelia.ee.stream.om.FleetingParentNode node = getAnchorNode();

			// If there is no anchor, or the anchor is not a document, the caller's terminator is
			// passed through unchanged.
			if (node != null && node.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT)
			{
				// For a document anchor the feed gets a terminator that really aborts the parse,
				// instead of the no-op default.
				terminator = new Trigger.ParsingTerminator(this);
            }

            action.open(terminator);
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        [LineNumberTable(85)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, Location locationId) => action.startSelectedParentNode(node, locationId);

        /// <summary>
        /// Only forwards the event; the feed decides what ending a selected node means.
        /// </summary>
        [LineNumberTable(new byte[] {
        48, 110
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override void endSelectedParentNode(Location locationId)
		{
            action.endSelectedParentNode(locationId);
        }

        /// <summary>
        /// Each streamed item goes to the feed without any further filtering.
        /// </summary>
        [LineNumberTable(new byte[] { 60, 110 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        [Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
        public override void processItem(Item item)
		{
            action.processItem(item);
        }

        /// <summary>
        /// Closing the trigger closes its feed.
        /// </summary>
        [LineNumberTable(new byte[] { 70, 109 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override void close()
		{
			action.close();
		}

		/// <summary>
		/// Its terminate ignores the stored trigger and throws a new QuitParsingException(false)
		/// each time it is called.
		/// </summary>
		[EnclosingMethod(null, "open", "(Lcom.weldelia.ee.stream.watch.Terminator;)V")]
		internal class ParsingTerminator : com.weldelia.ee.stream.watch.Terminator
		{
			[Modifiers(IKVM.Attributes.Modifiers.Final | IKVM.Attributes.Modifiers.Synthetic)]
			internal Trigger trigger;
            [LineNumberTable(60)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal ParsingTerminator(Trigger trigger)
			{
                this.trigger = trigger;
            }

            /// <exception cref="net.sf.saxon.trans.QuitParsingException"></exception>
            [IKVM.Attributes.Throws(new[] { "net.sf.saxon.trans.QuitParsingException" })]
            [LineNumberTable(63)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void terminate() => throw new QuitParsingException(false);
        }
	}
}
