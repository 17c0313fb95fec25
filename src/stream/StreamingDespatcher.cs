using System;
using System.Collections.Generic;
using IKVM.Attributes;
using java.lang;

using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.instruct;
using net.sf.saxon.pattern;
using net.sf.saxon.style;
using net.sf.saxon.functions;
using net.sf.saxon.value;
using net.sf.saxon.xpath;
using net.sf.saxon.query;
using net.sf.saxon.type;
using net.sf.saxon.tree;
using net.sf.saxon.sort;
using net.sf.saxon.@event;

using org.xml.sax;

namespace com.weldelia.stream
{
    /// <summary>
    /// Receives the events of a streamed document and despatches each node to the
    /// template rule of the current mode, keeping stacks of modes, template
    /// inversions, dynamic contexts and positions while the document is read.
    /// </summary>
    public class StreamingDespatcher : java.lang.Object, net.sf.saxon.@event.Receiver, javax.xml.transform.Result
    {
        /// <summary>
        /// Modes used for matching; the top is the mode of the current level. The constructor seeds
        /// it, and child-process code 1 pushes the inversion's children mode at a node's start and
        /// pops it at endElement.
        /// </summary>
        [Signature("Ljava/util/Stack<Lnet/sf/saxon/trans/Mode;>;")]
        private java.util.Stack modeStack = new java.util.Stack();
        /// <summary>
        /// One template inversion per started document or element that is not inside a skipped
        /// subtree. While skipping, nothing is pushed, so the top stays the inversion whose
        /// child-process code started the skip, and the skipped-event branches read that code.
        /// </summary>
        [Signature("Ljava/util/Stack<Lcom/weldelia/stream/TemplateInversion;>;")]
        private java.util.Stack templateStack = new java.util.Stack();
        /// <summary>
        /// Contexts for started, unskipped nodes. The top's context item is the current node, which
        /// becomes the parent of the next node built, and the top's receiver gets all forwarded
        /// output. The whole stack is handed to each streaming action.
        /// </summary>
        [Signature("Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;")]
        private java.util.Stack contextStack = new java.util.Stack();
        /// <summary>
        /// Shared state for streaming actions; this class never reads it, only passes it to each
        /// action's process call alongside the context stack.
        /// </summary>
        [Signature("Ljava/util/Stack<Ljava/lang/Object;>;")]
        private java.util.Stack stateStack = new java.util.Stack();
        /// <summary>
        /// One child counter per open level. A node start pushes 0 for its own children, and each
        /// child increments its parent's counter, so the value on top is the position of the latest
        /// sibling.
        /// </summary>
        [Signature("Ljava/util/Stack<Ljava/lang/Integer;>;")]
        private java.util.Stack positionStack = new java.util.Stack();
        /// <summary>
        /// Depth of open document and element starts, counted even while skipping so the end event
        /// that closes a skipped subtree can be recognised.
        /// </summary>
        private int level;
        /// <summary>
        /// Zero while events are matched against templates; otherwise the level of the node whose
        /// child-process code (2 to 5) asked for its subtree to be skipped or forwarded. Nesting
        /// never overwrites it, since start events while skipping take the other branch.
        /// </summary>
        private int skipLevel;

        /// <summary>
        /// Source of the current element's local namespaces and attributes, read in startElement.
        /// The attribute and namespace events that follow therefore need no work while not
        /// skipping.
        /// </summary>
        private StartTagBuffer startTagBuffer;
        /// <summary>
        /// Context used to match document and element nodes, and the parent of the document's new
        /// context in startDocument.
        /// </summary>
        private net.sf.saxon.expr.XPathContext matchContext;

        private net.sf.saxon.@event.PipelineConfiguration pipe;
        private string systemId;

        /// <summary>
        /// Seeds the mode stack with the initial mode and the position stack with the counter for
        /// top-level nodes, so the first document or root element gets position 1.
        /// </summary>
        [LineNumberTable(new byte[] {159, 189, 232, 52, 107, 107,
                                     107, 107, 139, 135, 231, 69,
                                     109, 103, 103, 114})]
        public StreamingDespatcher(net.sf.saxon.trans.Mode mode, net.sf.saxon.@event.StartTagBuffer buffer, net.sf.saxon.expr.XPathContext matchContext)
        {
            modeStack.push(mode);
            startTagBuffer = buffer;
            this.matchContext = matchContext;
            positionStack.push(java.lang.Integer.valueOf(0));
        }

        public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
        {
            this.pipe = pipe;
        }

        public virtual string getSystemId()
        {
            return systemId;
        }

        [LineNumberTable(new byte[] { 161, 244, 120, 114, 104, 103 })]
        private void setCurrentNode(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.NodeInfo node)
        {
            // Takes the next position from the parent level's counter and stores it back, so later
            // siblings continue from it. Callers must do this before pushing the new node's own
            // counter; otherwise the node would count itself among its own children.
            int p = ((java.lang.Integer)positionStack.pop()).intValue() + 1;
            positionStack.push(java.lang.Integer.valueOf(p));
            // A one-item iterator at position p makes the node the context item, and p its
            // position, for everything evaluated in this context.
            com.weldelia.stream.ManualIterator si = new com.weldelia.stream.ManualIterator(node, p);
            context.setCurrentIterator((net.sf.saxon.om.SequenceIterator)si);
        }

        [LineNumberTable(new byte[] { 161, 251, 120, 114 })]
        private void incrementPosition()
        {
            // Used for a child that matches no rule and gets no context of its own, so that later
            // siblings still get the correct position. For example, element, unmatched comment,
            // element gives positions 1 and 3 to the elements.
            int p = ((java.lang.Integer)positionStack.pop()).intValue() + 1;
            positionStack.push(java.lang.Integer.valueOf(p));
        }

        public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
        {
            return pipe;
        }

        public virtual void setSystemId(string systemId)
        {
            this.systemId = systemId;
        }

        /// <summary>
        /// Nothing to prepare; all setup happens in the constructor and in startDocument.
        /// </summary>
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void open()
        {
        }

        /// <summary>
        /// Unparsed entities are ignored.
        /// </summary>
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void setUnparsedEntity(string name, string systemID, string publicID)
        {
        }

        [LineNumberTable(new byte[] { 67, 110, 107, 102, 113, 108,
                                      189, 102, 102, 150, 108, 135,
                                      141, 109, 109, 105, 104, 110,
                                      146, 104, 127, 4, 149, 159,
                                      11, 108, 133, 108, 133, 109,
                                      133, 133, 108, 133, 108, 109,
                                      133, 223, 11})]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void startDocument(int properties)
        {
            // Level is raised before the skip test, so a document inside a skipped subtree still
            // keeps its matching endDocument in step.
            level++;
            if (skipLevel == 0)
            {
                // Needs the pipeline configuration, so setPipelineConfiguration must have been
                // called first.
                net.sf.saxon.Configuration config = pipe.getConfiguration();
                com.weldelia.stream.om.FleetingDocumentNode doc =
                    new com.weldelia.stream.om.FleetingDocumentNode();
                doc.setConfiguration(config);
                doc.setSystemId(getSystemId());
                // Rules are looked up in the mode on top of the stack, matched against
                // matchContext rather than a stacked context.
                net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)modeStack.peek();
                net.sf.saxon.trans.Rule rule = mode.getRule(doc, matchContext);
                TemplateInversion dig;
                net.sf.saxon.trans.Mode processMode;
                // No matching rule: the built-in document inversion is used, and its children stay
                // in the current mode.
                if (rule == null)
                {
                    dig = TemplateInversion.BUILT_IN_DOCUMENT_TEMPLATE; 
                    processMode = (net.sf.saxon.trans.Mode)modeStack.peek();
                }
                else
                {
                    // A matching rule for a document must carry a template inversion; the cast
                    // fails for any other action type.
                    dig = (TemplateInversion)rule.getAction();
                    processMode = dig.getProcessChildrenMode(); 
                }
                // Pushed before any action runs, so the matching endDocument pops exactly this
                // inversion.
                templateStack.push(dig);
                // The document's context derives from matchContext, not the context stack, which
                // may be empty before the first document.
                net.sf.saxon.expr.XPathContextMajor context = matchContext.newContext();
                context.openStackFrame(dig.getStackFrame());
                // Increments the outer level's counter and makes the document the context item
                // before its own counter is pushed below.
                setCurrentNode(context, doc);
                context.setCurrentTemplateRule(rule);

                //pass context to action stack for top-level actions
                contextStack.push(context);
                // New counter for the document's children, popped again in endDocument.
                positionStack.push(java.lang.Integer.valueOf(0));

                //process to-do streaming actions
                global::java.util.List actionList = dig.getLeftAction();
                // Left actions see the document's context on top of the context stack.
                global::java.util.Iterator stepIterator = actionList.iterator();
                while(stepIterator.hasNext())
                {
                    com.weldelia.stream.action.StreamingAction action = (com.weldelia.stream.action.StreamingAction)stepIterator.next();
                    action.process(contextStack, stateStack);
                }

                //go on to process children
                switch (dig.getChildProcess())
                {
                // Codes 2, 3, 4 and 5 set skipLevel to this level so the children bypass matching,
                // and the skipped-event branches decide what is dropped or forwarded. Code 1
                // matches the children in the inversion's mode, and code 6 keeps the current mode.
                case 3:
                    skipLevel = level;
                    break;
                case 4:
                    skipLevel = level;
                    break;
                case 1:
                    modeStack.push(processMode);
                    break;
                case 6:
                    break;
                case 2:
                    skipLevel = level;
                    break;
                case 5:
                    skipLevel = level;
                    //treat document() like startElement
                    context.getReceiver().startDocument(properties);
                    break;
                default:
                    // Any child-process code outside 1 to 6 aborts processing.
                    var msg = "Unknown child process: " + dig.getChildProcess();
                    throw new UnsupportedOperationException(msg);
                }
            }
        }
        
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        [LineNumberTable(new byte[] { 126, 126, 135, 107, 113, 108,
                                      103, 127, 3, 149, 140})]
        public virtual void endDocument()
        {
            // The post-decrement gives the level being closed. If it equals skipLevel, this end
            // closes the node that began the skip. For example, with skipLevel 1 and level 1,
            // level drops to 0, skipLevel resets and the document's own end handling runs below.
            int exitLevel = skipLevel;
            var _level = level--;
            if (exitLevel == _level)
            {
                skipLevel = 0;
            }
            // Reached only for a document whose start was matched, so the pop below matches its
            // push in startDocument.
            if (skipLevel == 0)
            {
                // The stack is popped before the receiver is used, but the document's context
                // stays on top until the right actions have run.
                TemplateInversion dig = (TemplateInversion)templateStack.pop();
                // Unlike endElement, the document's position counter is popped before the right
                // actions, and no mode is popped for any child-process code; only code 5
                // forwards the end event.
                if (dig.getChildProcess() == 5)
                {
                    ((net.sf.saxon.expr.XPathContext)contextStack.peek()).getReceiver().endDocument();
                }
                positionStack.pop();
                //process to-do streaming actions
                global::java.util.List actionList = dig.getRightAction();
                // Right actions run with the document's context still on top of the context stack;
                // it is popped only afterwards.
                global::java.util.Iterator stepIterator = actionList.iterator();
                while(stepIterator.hasNext())
                {
                    com.weldelia.stream.action.StreamingAction action = (com.weldelia.stream.action.StreamingAction)stepIterator.next();
                    action.process(contextStack, stateStack);
                }
                //pop context from context stack
                contextStack.pop();
            }
        }

        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        [LineNumberTable(new byte[] { 160, 89, 110, 107, 102, 127, 1, 103, 103, 103, 113, 187, 189, 102, 102, 150, 108, 135, 141, 119, 109, 105, 104, 110, 146, 104, 127, 4, 149, 159, 11, 108, 133, 108, 133, 109, 133, 133, 108, 133, 108, 145, 133, 191, 11, 101, 119, 159, 7, 133, 197, 165, 114, 113, 133, 191, 7 })]
        public virtual void startElement(int nameCode, int typeCode, int locationId, int properties)
        {
            // Counted even while skipping; endElement uses it to find the end of the skipped
            // subtree.
            level++;
            if (skipLevel == 0)
            {
                // The new element's parent is the context item of the top context, so the context
                // stack must hold at least one context, for example the one pushed by
                // startDocument.
                com.weldelia.stream.om.FleetingElementNode ev = new com.weldelia.stream.om.FleetingElementNode();
                ev.setParent((com.weldelia.stream.om.FleetingNode)((net.sf.saxon.expr.XPathContext)contextStack.peek()).getContextItem());
                ev.setNodeKind(net.sf.saxon.type.Type.ELEMENT);
                ev.setNameCode(nameCode);
                ev.setTypeAnnotation(typeCode);
                ev.setLocalNamespaces(startTagBuffer.getLocalNamespaces());
                // Attributes come from the start-tag buffer at this point, because the following
                // attribute events do nothing while not skipping.
                ev.setAttributes(AttributeCollectionImpl.copy((AttributeCollectionImpl)startTagBuffer.getAllAttributes()));
                net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)modeStack.peek();
                // Elements are matched with matchContext, like the document, while text, comment
                // and processing-instruction nodes use the current stacked context.
                net.sf.saxon.trans.Rule rule = mode.getRule(ev, matchContext);
                TemplateInversion dig;
                net.sf.saxon.trans.Mode processMode;
                // No rule: the built-in element inversion applies and children stay in the current
                // mode.
                if (rule == null)
                {
                    dig = TemplateInversion.BUILT_IN_ELEMENT_TEMPLATE;
                    processMode = (net.sf.saxon.trans.Mode)modeStack.peek();
                }
                else
                {
                    dig = (TemplateInversion)rule.getAction();
                    processMode = dig.getProcessChildrenMode(); 
                }
                templateStack.push(dig);
                // Unlike startDocument, the new context derives from the parent node's context on
                // top of the stack.
                net.sf.saxon.expr.XPathContextMajor context = ((net.sf.saxon.expr.XPathContext)contextStack.peek()).newContext();
                context.openStackFrame(dig.getStackFrame());
                // Takes the element's position from its parent's counter before the element's own
                // counter is pushed below.
                setCurrentNode(context, ev);
                context.setCurrentTemplateRule(rule);

                //pass context to action stack for top-level actions
                contextStack.push(context);
                // Counter for this element's children, popped in endElement.
                positionStack.push(java.lang.Integer.valueOf(0));

                //process to-do streaming actions
                global::java.util.List actionList = dig.getLeftAction();
                global::java.util.Iterator stepIterator = actionList.iterator();
                while(stepIterator.hasNext())
                {
                    com.weldelia.stream.action.StreamingAction action = (com.weldelia.stream.action.StreamingAction)stepIterator.next();
                    action.process(contextStack, stateStack);
                }

                //go on to process children, if any
                switch (dig.getChildProcess())
                {
                // Codes 2, 3, 4 and 5 mark this level as skipped, code 1 pushes the children mode
                // and code 6 keeps the current one. Only code 5 also forwards the matched
                // element's own start tag to the receiver.
                case 3:
                    skipLevel = level;
                    break;
                case 4:
                    skipLevel = level;
                    break;
                case 1:
                    modeStack.push(processMode);
                    break;
                case 6:
                    break;
                case 2:
                    skipLevel = level;
                    break;
                case 5:
                    skipLevel = level;
                    // The start tag goes to the receiver of the element's new context, which stays
                    // on top of the context stack for the whole subtree.
                    context.getReceiver().startElement(nameCode, typeCode, locationId, properties);
                    break;
                default:
                    var msg = "Unknown child process: " + dig.getChildProcess();
                    throw new UnsupportedOperationException(msg);
                }
            }
            else
            {
                // Inside a skipped subtree the top inversion is the one that started the skip.
                // Child-process codes 2 and 5 copy nested start tags to the receiver, and codes 1,
                // 3, 4 and 6 drop them.
                int p = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 2:
                case 5:
                    // The top context is the one belonging to the skipping node, because no
                    // context is pushed while skipping.
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    context.getReceiver().startElement(nameCode, typeCode, locationId, properties);
                    break;

                default:
                    string msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }
        
        [LineNumberTable(new byte[] { 160, 191, 176, 118, 255, 6,
                                      71, 133, 113, 109, 133, 191,
                                      6 })]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void @namespace(int namespaceCode, int properties)
        {
            // While matching, namespaces already reached the element through the start-tag buffer
            // in startElement.
            if (skipLevel == 0)
            {
                //no further processing required at this stage
            }
            else
            {
                // While skipping, only code 5 passes namespaces on. Code 2 forwards start tags
                // without their namespace events.
                int childProcess = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (childProcess)
                {
                case 3:
                    break;
                case 4:
                    break;
                case 1:
                    break;
                case 6:
                    break;
                case 2:
                    break;
                case 5:
                    // Sent to the skipping node's receiver, after the start tag that startElement
                    // forwarded for this element.
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    context.getReceiver().@namespace(namespaceCode, properties);
                    break;
                default:
                    string msg = "Unknown child process: " + childProcess;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        [LineNumberTable(new byte[] { 159, 56, 107, 176, 118, 255, 6, 71, 133, 113, 127, 13, 133, 191, 6 })]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void attribute(int nameCode, int typeCode, CharSequence value, int locationId, int properties)
        {
            // While matching, attributes already reached the element through the start-tag buffer
            // in startElement.
            if (skipLevel == 0)
            {
                //no further processing required at this stage
            }
            else
            {
                // As with namespaces, only code 5 forwards attributes. Code 2 copies elements
                // without their attributes, and the other codes drop them.
                int p = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 2:
                    break;

                case 5:
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    // Forwarded unchanged to the receiver of the skipping node's context.
                    context.getReceiver().attribute(nameCode, typeCode, value, locationId, properties);
                    break;

                default:
                    var msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        /// <summary>
        /// Attributes and namespaces were taken from the start-tag buffer in startElement, so the
        /// end of the start tag needs no action.
        /// </summary>
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void startContent()
        {
            //nothing to do
        }

        [LineNumberTable(new byte[] { 161, 14, 126, 167, 107, 113,
                                      103, 159, 6, 133, 133, 108,
                                      133, 133, 133, 122, 133, 159,
                                      6, 104, 108, 127, 4, 149, 108,
                                      101, 119, 159, 7, 133, 197, 165,
                                      114, 108, 133, 191, 7})]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void endElement()
        {
            // Same end-of-skip test as endDocument. For example, an element at level 3 with code 3
            // sets skipLevel 3; a child's end sees 4 and stays skipped, while the element's own
            // end sees 3 and resets skipLevel, so its inversion is popped below.
            int exitLevel = skipLevel;
            var _level = level--;
            if (exitLevel == _level)
            {
                skipLevel = 0;
            }
            if (skipLevel == 0)
            {
                // Pops the inversion pushed by this element's startElement; undoing the
                // child-process effect depends on its code.
                TemplateInversion dig = (TemplateInversion)templateStack.pop();
                int cp = dig.getChildProcess();
                switch (cp)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    // Removes the children mode that code 1 pushed in startElement, so the
                    // siblings that follow match in the parent's mode again.
                    modeStack.pop();
                    break;

                case 6:
                    break;

                case 2:
                    break;

                case 5:
                    ((net.sf.saxon.expr.XPathContext)contextStack.peek()).getReceiver().endElement();
                    break;

                default:
                    string msg = "Unknown child process: " + cp;
                    throw new UnsupportedOperationException(msg);
                }

                //process to-do streaming actions
                global::java.util.List actionList = dig.getRightAction();
                // The element's child counter is popped before the right actions, leaving the
                // parent's counter on top.
                positionStack.pop();
                global::java.util.Iterator stepIterator = actionList.iterator();
                while(stepIterator.hasNext())
                {
                    com.weldelia.stream.action.StreamingAction action = (com.weldelia.stream.action.StreamingAction)stepIterator.next();
                    // Right actions run while the element's context is still on top of the context
                    // stack.
                    action.process(contextStack, stateStack);
                }

                //pop context from context stack
                contextStack.pop();
            }
            else
            {
                // An end inside a skipped subtree. Codes 2 and 5 forward it to balance the start
                // tag they forwarded, and the other codes drop it as they dropped the start.
                int p = ((com.weldelia.stream.TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 2:
                case 5:
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    context.getReceiver().endElement();
                    break;

                default:
                    string msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        [LineNumberTable(new byte[] { 159, 30, 139, 107, 113, 102,
                                      113, 103, 121, 121, 103, 104,
                                      102, 127, 5, 101, 104, 137,
                                      110, 169, 101, 119, 159, 7,
                                      197, 197, 114, 127, 10, 133,
                                      191, 7})]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void characters(CharSequence chars, int locationId, int properties)
        {
            // Text is never pushed as a level, so level and skipLevel stay unchanged.
            if (skipLevel == 0)
            {
                net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                com.weldelia.stream.om.FleetingNode ev = new com.weldelia.stream.om.FleetingNode();
                // The parent is the current context item, the nearest open unskipped node.
                ev.setParent((com.weldelia.stream.om.FleetingNode)context.getContextItem());
                ev.setNodeKind(net.sf.saxon.type.Type.TEXT);
                ev.setStringValue(chars);
                net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)modeStack.peek();
                // Text is matched with the current stacked context, not matchContext.
                net.sf.saxon.trans.Rule rule = mode.getRule(ev, context);
                if (rule == null)
                {
                    // No matching rule: the built-in behaviour copies the text to the receiver of
                    // the current context.
                    var r = context.getReceiver();
                    //Built-in template for text nodes; text nodes aren't
                    //really pushed or popped, but we count as if it were
                    incrementPosition();
                    r.characters(chars, locationId, properties);
                }
                else
                {
                    // A matching rule runs at once as an ordinary template, in a child context
                    // whose current node is the text node. No inversion or stack entry is
                    // involved.
                    net.sf.saxon.expr.XPathContextMajor pushcontext =
                                                   context.newContext();
                    setCurrentNode(pushcontext, ev);
                    // Rules matching text must carry a Template action; the cast fails for a
                    // template inversion.
                    net.sf.saxon.instruct.Template target = (net.sf.saxon.instruct.Template)rule.getAction();
                        target.apply(pushcontext);
                }
            }
            else
            {
                // While skipping, text is forwarded for codes 2, 4 and 5 and dropped for codes 1,
                // 3 and 6. Code 4 is the only code that keeps text but drops elements.
                int p = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 4:
                case 2:
                case 5:
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    // Goes to the receiver of the skipping node's context.
                    net.sf.saxon.@event.SequenceReceiver r = context.getReceiver();
                    r.characters(chars, locationId, properties);
                    break;

                default:
                    string msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        [LineNumberTable(new byte[] { 159, 16, 75, 107, 113, 102,
                                      113, 103, 124, 121, 121, 135,
                                      139, 104, 105, 110, 137, 101,
                                      119, 159, 7, 197, 133, 165,
                                      114, 127, 12, 133, 191, 7})]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void processingInstruction(string name, CharSequence data, int locationId, int properties)
        {
            // Handled like text: a leaf node, matched in the current context, with nothing pushed
            // onto the stacks.
            if (skipLevel == 0)
            {
                net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                com.weldelia.stream.om.FleetingNode ev = new com.weldelia.stream.om.FleetingNode();
                ev.setParent((com.weldelia.stream.om.FleetingNode)context.getContextItem());
                ev.setNodeKind(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION);
                // The target name gets a name code from the context's name pool with empty prefix
                // and namespace URI.
                ev.setNameCode(context.getNamePool().allocate("", "", name));
                ev.setStringValue(data);
                net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)modeStack.peek();
                net.sf.saxon.trans.Rule rule = mode.getRule(ev, context);
                // Unlike text, an unmatched processing instruction produces no output; it only
                // takes a position.
                if (rule == null)
                {
                    incrementPosition();
                }
                else
                {
                    // A matched processing instruction runs its template immediately in a child
                    // context with the instruction as current node.
                    net.sf.saxon.expr.XPathContextMajor pushContext = context.newContext();
                    setCurrentNode(pushContext, ev);
                    net.sf.saxon.instruct.Template app = (net.sf.saxon.instruct.Template)rule.getAction();
                        app.apply(pushContext);
                }
            }
            else
            {
                // While skipping, only codes 2 and 5 forward processing instructions; code 4 drops
                // them, unlike text.
                int p = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 2:
                case 5:
                    net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    net.sf.saxon.@event.SequenceReceiver r = context.getReceiver();
                    r.processingInstruction(name, data, locationId, properties);
                    break;

                default:
                    string msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        [LineNumberTable(new byte[] { 159, 3, 75, 107, 113, 102, 113, 103, 121, 121, 135, 139, 104, 105, 110, 137, 101, 119, 159, 7, 197, 133, 165, 114, 127, 10, 133, 191, 7 })]
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void comment(CharSequence content, int locationId, int properties)
        {
            // Handled like a processing instruction: matched in the current context, template
            // applied at once or position counted.
            if (skipLevel == 0) {
                net.sf.saxon.expr.XPathContext context = (net.sf.saxon.expr.XPathContext)contextStack.peek();
                com.weldelia.stream.om.FleetingNode ev = new com.weldelia.stream.om.FleetingNode();
                ev.setParent((com.weldelia.stream.om.FleetingNode)context.getContextItem());
                ev.setNodeKind(net.sf.saxon.type.Type.COMMENT);
                ev.setStringValue(content);
                net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)modeStack.peek();
                net.sf.saxon.trans.Rule rule = mode.getRule(ev, context);
                // An unmatched comment writes nothing but still takes a position, so later
                // siblings keep their numbering.
                if (rule == null)
                    incrementPosition();
                else
                {
                    // A matched comment runs its template in a child context with the comment as
                    // current node.
                    net.sf.saxon.expr.XPathContextMajor pushContext =
                            context.newContext();
                    setCurrentNode(pushContext, ev);
                    net.sf.saxon.instruct.Template app = (net.sf.saxon.instruct.Template)rule.getAction();
                        app.apply(pushContext);
                }
            }
            else {
                // While skipping, only codes 2 and 5 forward comments; codes 1, 3, 4 and 6 drop
                // them.
                int p = ((TemplateInversion)templateStack.peek()).getChildProcess();
                switch (p)
                {
                case 3:
                    break;

                case 4:
                    break;

                case 1:
                    break;

                case 6:
                    break;

                case 2:
                case 5:
                    net.sf.saxon.expr.XPathContext context =
                                        (net.sf.saxon.expr.XPathContext)contextStack.peek();
                    context.getReceiver().comment(content, locationId, properties);
                    break;

                default:
                    string msg = "Unknown child process: " + p;
                    throw new UnsupportedOperationException(msg);
                }
            }
        }

        /// <summary>
        /// Nothing is flushed or released; the stacks are left as the last end event left them.
        /// </summary>
        [ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
        public virtual void close()
        {
            //do nothing (yet)
        }

        /// <summary>
        /// Reports that type annotations are used, so element and attribute type codes are passed
        /// to this receiver.
        /// </summary>
        public virtual bool usesTypeAnnotations()
        {
            return true;
        }
    }
}
