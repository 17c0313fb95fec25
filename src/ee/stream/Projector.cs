/*
 * Filters a stream of document events so that only nodes reached by a path map are passed on to
 * the next receiver. A stack of path-map node sets tracks, for each open element, which path
 * positions the document has reached. Each start tag is matched against the arcs leaving those
 * positions, and attributes, text, comments and processing instructions are matched against the
 * arcs of the current set. Once an element's target position is atomized or returnable, its whole
 * subtree is copied without further matching. Namespace bindings declared on dropped elements are
 * held on a side stack and re-declared on the nearest kept descendant, and node counts feed an
 * optional reduction report at the end of the document.
 */
namespace com.weldelia.ee.stream {
    ///
    /// Document projection filter. This is a filter that analyzes a stream of events corresponding to an input
    /// document, discarding all events for nodes are not in the document projection defined by supplied
    /// PathMap.
    ///

    public class Projector : net.sf.saxon.@event.ProxyReceiver {
        ///
        /// Create a document projection
        ///
        /// the set of path maps describing the paths that need to be kept
        /// the receiver to which the events retained in the projection are written
        public Projector(net.sf.saxon.expr.parser.PathMap.PathMapRoot pathMapRoot, net.sf.saxon.@event.Receiver next) : base(next) {
            // The path stack starts with one entry, the set holding only the root, so it has one
            // more entry than there are open elements; isCopiedStack has one entry per open
            // element.
            this.pathPositionStack = new java.util.Stack();
            this.isCopiedStack = new java.util.Stack();
            pathPositionStack.push(new net.sf.saxon.expr.parser.PathMap.PathMapNodeSet(pathMapRoot));
        }

        ///
        /// Output statistics (for diagnostics). The statistics are sent to standard error output,
        /// from where they are likely to appear on the console; but they can also be output
        /// separately by running outputStatistics()
        ///
        /// the destination for the statistics
        public virtual void outputStatistics(java.io.PrintStream @out) {
            @out.println("Document projection for " + getSystemId());
            // The reduction is 100 minus the kept share in whole percent, using integer division:
            // 200 input nodes and 50 output nodes give 100 - 5000/200 = 75%.
            @out.println("-- Input nodes " + inputNodes + "; output nodes " + outputNodes + "; reduction = " + (100 - ((inputNodes == -1) ? -(100 * outputNodes) : (100 * outputNodes) / inputNodes)) + "%");
        }

        public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe) {
            base.setPipelineConfiguration(pipe);
            // Statistics are written at end of document only when the configuration has timing
            // switched on.
            this.displayStatistics = pipe.getConfiguration().isTiming();
        }

        public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties) {
            this.level++;
            // nsCountStack is indexed by depth minus one, so it is doubled before depth reaches
            // its length; starting at 20, the 20th nesting level grows it to 40.
            if (this.level >= this.nsCountStack.Length) {
                this.nsCountStack = java.util.Arrays.copyOf(this.nsCountStack, this.nsCountStack.Length * 2);
            }
            inputNodes++;
            int wanted = 0;
            // copyAllLevel stays at Integer.MAX_VALUE unless an ancestor's target position was
            // atomized or returnable; strictly deeper elements are then copied without consulting
            // the path map.
            if (this.level > this.copyAllLevel) {
                base.startElement(elemName, typeCode, location, properties);
                wanted = 1;
                // A placeholder keeps the path stack in step with open elements so endElement can
                // pop unconditionally; every handler tests copyAllLevel before peeking, so the
                // placeholder is not read as a node set.
                pathPositionStack.push("dummy");
            } else {
                net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentNodes = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
                net.sf.saxon.expr.parser.PathMap.PathMapNodeSet newSet = new net.sf.saxon.expr.parser.PathMap.PathMapNodeSet();
                int match = 0;
                // Every arc leaving every current position is tried; the new set collects the
                // targets of arcs whose test accepts this element's name and type.
                for (java.util.Iterator it = currentNodes.iterator(); it.hasNext(); ) {
                    net.sf.saxon.expr.parser.PathMap.PathMapNode pathPosition = (net.sf.saxon.expr.parser.PathMap.PathMapNode)it.next();
                    net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = pathPosition.getArcs();
                    for (int a = 0; a < arcs.Length; a++) {
                        net.sf.saxon.expr.parser.PathMap.PathMapArc arc = arcs[a];

                        if (arc.getNodeTest().matches(net.sf.saxon.type.Type.ELEMENT, elemName, typeCode)) {
                            match = 1;
                            net.sf.saxon.expr.parser.PathMap.PathMapNode destination = arc.getTarget();
                            newSet.add(destination);
                            if (destination.isAtomized() || destination.isReturnable()) {
                                // Atomizing or returning a node needs its full content, so
                                // everything below this element is copied; copyAllLevel records
                                // this depth until endElement climbs back above it.
                                this.copyAllLevel = this.level;
                            }
                        }
                        // A descendant arc keeps its source position in the new set so that
                        // elements further down can still match it, even when this element does
                        // not.
                        if (arc.getAxis() == net.sf.saxon.om.AxisInfo.DESCENDANT) {
                            // descendant::* matches all elements at any level
                            newSet.add(pathPosition);
                        }
                    }
                }

                // any matching arcs in the path map will push a new state onto the stack. Non-matching arcs
                // will push the old unchanged state onto the stack.
                pathPositionStack.push(newSet);
                // we need to create the element node if it is matched by any of the arcs
                if (match != 0) {
                    base.startElement(elemName, typeCode, location, properties);
                    wanted = 1;
                }
            }
            if (wanted != 0) {
                outputNodes++;
                int namespacesToProcess = 0;
                // Walks ancestors from the parent (index depth minus two) toward the root and sums
                // the namespace counts saved by dropped ancestors, stopping at the first kept one,
                // whose bindings already reached the output.
                for (int i = this.level - 2; i >= 0; i--) {
                    if (((java.lang.Boolean)isCopiedStack.get(i)).booleanValue()) {
                    	break; 
                    }

                    namespacesToProcess += this.nsCountStack[i];
                }

                // The saved bindings for those ancestors are the topmost entries of nsStack, in
                // document order. Example: dropped a declares p=x and dropped child c declares
                // p=y, then kept grandchild b finds [p=x, p=y]; the inner loop sees p redeclared
                // later and skips p=x, so only p=y, the binding in scope, is emitted on b.
                for (int i = this.nsStackTop - namespacesToProcess; i < this.nsStackTop; i++) {
                    int wantedNS = 0;
                    for (int j = i + 1; j < this.nsStackTop; j++) {
                        if (java.lang.String.instancehelper_equals(this.nsStack[j].getPrefix(), this.nsStack[i].getPrefix())) {
                            wantedNS = 1;
                            break;
                        }
                    }
                    if (wantedNS == 0) {
                        base.@namespace(this.nsStack[i], 0);
                    }
                }
            }
            // Pushed last so that namespace events following this start tag see this element's own
            // flag on top.
            isCopiedStack.push(wanted != 0 ? java.lang.Boolean.valueOf(true) : java.lang.Boolean.valueOf(false));
        }

        public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties) {
            inputNodes++;
            // Inside a wholesale-copied subtree every attribute is kept.
            if (this.level > this.copyAllLevel) {
                base.attribute(nameCode, typeCode, value, locationId, properties);
                outputNodes++;
                return;
            }
            // if the parent node is not required in the projection, the attribute is discarded
            if (!((java.lang.Boolean)isCopiedStack.peek()).booleanValue())
            {
                return;
            }

            // The top set is the one pushed for the owning element, so the attribute is kept when
            // any arc from those positions accepts it; the early return forwards it at most once
            // even when several arcs match.
            net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentNodes = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
            for (java.util.Iterator it = currentNodes.iterator(); it.hasNext(); ) {
                net.sf.saxon.expr.parser.PathMap.PathMapNode pathPosition = (net.sf.saxon.expr.parser.PathMap.PathMapNode)it.next();
                net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = pathPosition.getArcs();
                for (int a = 0; a < arcs.Length; a++) {
                    net.sf.saxon.expr.parser.PathMap.PathMapArc arc = arcs[a];
                    net.sf.saxon.pattern.NodeTest nt = arc.getNodeTest();
                    if (nt.matches(net.sf.saxon.type.Type.ATTRIBUTE, nameCode, typeCode)) {
                        base.attribute(nameCode, typeCode, value, locationId, properties);
                        outputNodes++;
                        return;
                    }
                }
            }
        }

        // namespace node:

        public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties) {
            if (((java.lang.Boolean)isCopiedStack.peek()).booleanValue())
            {
                // Copy all namespaces on an element that is kept
                base.@namespace(namespaceBindings, properties);
            } else {
                // Save all namespaces on elements that may not be kept, so we can work out
                // what to do later.
                for (java.util.Iterator iter = namespaceBindings.iterator(); iter.hasNext(); ) {
                    net.sf.saxon.om.NamespaceBinding ns = (net.sf.saxon.om.NamespaceBinding)iter.next();
                    // nsStack starts with room for 20 bindings and doubles when full.
                    if (this.nsStack.Length <= this.nsStackTop) {
                        this.nsStack = java.util.Arrays.copyOf(this.nsStack, this.nsStack.Length * 2);
                    }

                    this.nsStack[this.nsStackTop++] = ns;
                    // The count is kept per depth so endElement can drop exactly this element's
                    // bindings and a later kept descendant knows how many entries to re-declare.
                    this.nsCountStack[this.level - 1]++;
                }
            }
        }

        // text node

        public override void characters(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties) {
            inputNodes++;
            // Text is copied when the depth equals copyAllLevel as well as below it, so character
            // content directly inside the element that switched on wholesale copying is kept.
            if (this.level >= this.copyAllLevel) {
                base.characters(chars, locationId, properties);
                outputNodes++;
                return;
            }
            net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentNodes = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
            for (java.util.Iterator it = currentNodes.iterator(); it.hasNext(); ) {
                net.sf.saxon.expr.parser.PathMap.PathMapNode pathPosition = (net.sf.saxon.expr.parser.PathMap.PathMapNode)it.next();
                net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = pathPosition.getArcs();
                for (int a = 0; a < arcs.Length; a++) {
                    net.sf.saxon.expr.parser.PathMap.PathMapArc arc = arcs[a];
                    net.sf.saxon.pattern.NodeTest nt = arc.getNodeTest();
                    // Text nodes have no name or type, so the test is given only the node kind.
                    if (nt.matches(net.sf.saxon.type.Type.TEXT, null, null)) {
                        base.characters(chars, locationId, properties);
                        outputNodes++;
                        return;
                    }
                }
            }
        }

        // comment node

        public override void comment(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties) {
            inputNodes++;
            // This comparison is strict, so a comment directly inside the element that switched on
            // wholesale copying still goes through arc matching; only deeper comments pass
            // unconditionally.
            if (this.level > this.copyAllLevel) {
                base.comment(chars, locationId, properties);
                outputNodes++;
                return;
            }
            net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentNodes = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
            for (java.util.Iterator it = currentNodes.iterator(); it.hasNext(); ) {
                net.sf.saxon.expr.parser.PathMap.PathMapNode pathPosition = (net.sf.saxon.expr.parser.PathMap.PathMapNode)it.next();
                net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = pathPosition.getArcs();
                for (int a = 0; a < arcs.Length; a++) {
                    net.sf.saxon.expr.parser.PathMap.PathMapArc arc = arcs[a];
                    net.sf.saxon.pattern.NodeTest nt = arc.getNodeTest();
                    if (nt.matches(net.sf.saxon.type.Type.COMMENT, null, null)) {
                        base.comment(chars, locationId, properties);
                        outputNodes++;
                        return;
                    }
                }
            }
        }

        // processing instruction node

        public override void processingInstruction(string target, java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties) {
            inputNodes++;
            if (this.level > this.copyAllLevel) {
                base.processingInstruction(target, data, locationId, properties);
                outputNodes++;
                return;
            }
            net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentNodes = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
            for (java.util.Iterator it = currentNodes.iterator(); it.hasNext(); ) {
                net.sf.saxon.expr.parser.PathMap.PathMapNode pathPosition = (net.sf.saxon.expr.parser.PathMap.PathMapNode)it.next();
                net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = pathPosition.getArcs();
                for (int a = 0; a < arcs.Length; a++) {
                    net.sf.saxon.expr.parser.PathMap.PathMapArc arc = arcs[a];
                    net.sf.saxon.pattern.NodeTest nt = arc.getNodeTest();
                    // The target is wrapped as an unprefixed name so that name tests on processing
                    // instructions compare against it.
                    if (nt.matches(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION, new net.sf.saxon.om.NoNamespaceName(target), null)) {
                        base.processingInstruction(target, data, locationId, properties);
                        outputNodes++;
                        return;
                    }
                }
            }
        }

        // end of element is generic

        public override void endElement() {
            // The end tag is forwarded only if the matching start tag was, keeping the output's
            // start and end events balanced.
            bool copied = ((java.lang.Boolean)isCopiedStack.pop()).booleanValue();
            if (copied) {
                base.endElement();
            }
            pathPositionStack.pop();
            this.level--;
            // Leaving the element that started wholesale copying ends it: with copyAllLevel 3,
            // closing a depth-4 child leaves level 3 and copying goes on, while closing the
            // depth-3 element drops level to 2 and resets the limit.
            if (this.level < this.copyAllLevel) {
                this.copyAllLevel = java.lang.Integer.MAX_VALUE;
            }
            // After the decrement, index level is the closing element's own slot, so its saved
            // bindings are popped from nsStack and its count is cleared for the next element at
            // that depth.
            this.nsStackTop -= this.nsCountStack[this.level];
            this.nsCountStack[this.level] = 0;
        }

        public override void endDocument() {
            // Statistics are printed before the end-document event is passed on.
            if (displayStatistics) {
                outputStatistics(java.lang.System.err);
            }
            base.endDocument();
        }
        /// <summary>
        /// One entry per open element plus the root entry: a PathMapNodeSet of positions reached,
        /// or a placeholder string inside a wholesale-copied subtree.
        /// </summary>
        private java.util.Stack pathPositionStack;
        /// <summary>
        /// Boolean per open element telling whether its start tag was forwarded; read by attribute,
        /// namespace and endElement.
        /// </summary>
        private java.util.Stack isCopiedStack;
        /// <summary>
        /// Depth of the innermost open element; 0 outside any element.
        /// </summary>
        private int level = 0;
        /// <summary>
        /// Depth of the element whose subtree is being copied whole, or Integer.MAX_VALUE when none
        /// is.
        /// </summary>
        private int copyAllLevel = java.lang.Integer.MAX_VALUE;
        /// <summary>
        /// Counters for the statistics report; attributes, text, comments and processing
        /// instructions count as nodes alongside elements, namespaces do not.
        /// </summary>
        private int inputNodes = 0;
        private int outputNodes = 0;
        private bool displayStatistics = false;
        /// <summary>
        /// Bindings declared on dropped, still-open elements, oldest first; nsStackTop is the
        /// number in use.
        /// </summary>
        private net.sf.saxon.om.NamespaceBinding[] nsStack = new net.sf.saxon.om.NamespaceBinding[20];
        private int nsStackTop = 0;
        /// <summary>
        /// The entry at depth minus one counts the bindings that element pushed onto nsStack.
        /// </summary>
        private int[] nsCountStack = new int[20];
    }
}
