/*
 * Checks each item passing through a streamed pipeline against the required item type of an
 * ItemChecker. Matching items go on to the result feed, and the first mismatch raises an error
 * built by the role diagnostic. Items and selected parent nodes are checked directly. Events
 * written through getReceiver are checked by TypeCheckingReceiver, which builds a lightweight node
 * for each outermost document or element start and checks that node. Once a failure is recorded,
 * hasFailed makes each method stop forwarding to the result, close included.
 */
using System;

using com.weldelia.ee.stream.om;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.om;

namespace com.weldelia.ee.stream.feed {
    public class ItemCheckingFeed : ItemFeed {
        private ItemType requiredType;
        private RoleDiagnostic role;
        private Configuration config;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ItemCheckingFeed(Expression checker, Feed result, XPathContext context) : base(checker, result, context) {
            this.requiredType = ((ItemChecker) checker).getRequiredType();
            this.role = ((ItemChecker) checker).getRoleLocator();
            this.config = context.getConfiguration();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        private void checkItemType(Item item) {
            TypeHierarchy hierarchy = this.config.getTypeHierarchy();
            if (!this.hasFailed() && !this.requiredType.matches(item, hierarchy)) {
                string message = this.role.composeErrorMessage(this.requiredType, item, hierarchy);
                string errorCode = this.role.getErrorCode();
                if ("XPDY0050".Equals(errorCode)) {
                    XPathException exception =
                        new XPathException(message, errorCode, this.getExpression().getLocation());
                    exception.setIsTypeError(false);
                    this.dynamicError(exception);
                } else {
                    this.typeError(message, errorCode);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        private void typeError(string message, string errorCode) {
            XPathException exception = new XPathException(message, errorCode, this.getExpression().getLocation());
            exception.setIsTypeError(true);
            this.dynamicError(exception);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override SequenceReceiver getReceiver() {
            Receiver receiver = this.getResult().getReceiver();
            FleetingDocumentNode parent = new FleetingDocumentNode(-1L);
            parent.setConfiguration(this.config);

            return new ItemCheckingFeed.TypeCheckingReceiver(this, receiver, parent);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId) {
            if (!this.hasFailed()) {
                this.checkItemType(node);
                return this.hasFailed() ? null : this.getResult().startSelectedParentNode(node, locationId);
            } else {
                return null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void endSelectedParentNode(Location locationId) {
            if (!this.hasFailed()) {
                this.getResult().endSelectedParentNode(locationId);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
        public override void processItem(Item item) {
            if (!this.hasFailed()) {
                this.checkItemType(item);
                if (!this.hasFailed()) {
                    this.getResult().processItem(item);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            if (!this.hasFailed()) {
                this.getResult().close();
            }
        }

        /// <summary>
        /// Wraps the result's receiver and checks only top-level constructs: level counts open
        /// document and element starts, so a start at level 0 is a new item and nested starts
        /// simply pass through.
        /// </summary>
        internal class TypeCheckingReceiver : ProxyReceiver
        {
            internal int level;

            internal FleetingDocumentNode documentNode;

            internal ItemCheckingFeed feed;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal TypeCheckingReceiver(ItemCheckingFeed feed, Receiver receiver, FleetingDocumentNode fleetingDocumentNode)
                : base(receiver)
            {
                this.feed = feed;
                this.documentNode = fleetingDocumentNode;
                this.level = 0;
            }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            public override void startDocument(int properties)
            {
                // The post-increment means the check runs only when no document or element is
                // already open.
                if (this.level++ == 0)
                {
                    this.feed.checkItemType(new FleetingDocumentNode(-1L));
                }

                base.startDocument(properties);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            public override void startElement(NodeName nameCode, SchemaType typeCode, Location location,
                int properties)
            {
                if (this.level++ == 0)
                {
                    // The element is built from its name and type alone and given the shared
                    // fleeting document as its parent before matching.
                    FleetingElementNode element = new FleetingElementNode(nameCode, typeCode);
                    element.setParent(this.documentNode);
                    this.feed.checkItemType(element);
                }

                base.startElement(nameCode, typeCode, location, properties);
            }


            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            public override void endElement()
            {
                // Decrementing on each end returns level to 0 once the outermost element closes,
                // so the next top-level start is checked again.
                this.level--;
                base.endElement();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
            public override void endDocument()
            {
                this.level--;
                base.endDocument();
            }
        }

    }
}
