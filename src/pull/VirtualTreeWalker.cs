namespace com.weldelia.pull
{
    /// <summary>
    /// Pull provider that produces events straight from a document or element constructor and the
    /// content it would evaluate. Nested constructors are expanded as they are met, and existing
    /// nodes are replayed through a subordinate walker. constructorStack and iteratorStack grow and
    /// shrink together, one entry per open constructor.
    /// </summary>
    [IKVM.Attributes.ImplementsAttribute(new string[] { "net.sf.saxon.pull.PullProvider" })]
    public class VirtualTreeWalker : java.lang.Object, net.sf.saxon.pull.PullProvider
    {


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    25, 232, 30, 231, 69, 107, 107, 231, 69, 103, 135, 
                    231, 72, 237, 160, 134, 109, 247, 159, 133, 103, 103})]
        public VirtualTreeWalker(net.sf.saxon.expr.instruct.ParentNodeConstructor instruction, net.sf.saxon.expr.XPathContext context)
        {
            this.currentEvent = 0;
            this.allowAttributes = false;
            this.subordinateTreeWalker = null;
            this.constructorStack = new java.util.Stack();
            this.iteratorStack = new java.util.Stack();
            this.currentTextValue = default(java.lang.CharSequence);
            this.textNodeBuffer = new net.sf.saxon.tree.util.FastStringBuffer(64);
            // -1 means no open constructor has validation action 4. Otherwise this holds the
            // constructorStack depth of the outermost one that does, and schema types are
            // suppressed while it is open.
            this.stripDepth = -1;
            this.alreadyRead = false;
            this.additionalNamespaces = new java.util.ArrayList(10);
            this.instruction = instruction;
            this.context = context;
        }


        public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
        {
            this.pipe = pipe;
        }


        public virtual void setElementName(net.sf.saxon.om.NodeName elementName)
        {
            this.nodeName = elementName;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    73, 104, 113, 105, 103, 140, 236, 69, 107, 114, 119, 
                    145, 102, 118, 109, 109, 103, 137, 103, 125, 135, 146, 
                    103, 135, 172, 144, 146, 119, 114, 119, 145, 114, 148, 
                    103, 172, 151, 236, 70, 113, 104, 103, 103, 108, 139, 
                    159, 18, 130, 114})]
        public virtual int next()
        {
            try
            {
                // While an existing node is being replayed, every event comes from the subordinate
                // walker. When it reports -1, control returns to this walker's own content
                // iterator.
                if (this.subordinateTreeWalker != null)
                {
                    this.currentEvent = this.subordinateTreeWalker.next();
                    if (this.currentEvent == -1)
                    {
                        this.subordinateTreeWalker = null;
                        return this.next();

                    }
                    else
                    {
                        return this.currentEvent;
                    }
                }

                // First call only. The outermost constructor is pushed here, so later calls all go
                // through the iterator stack.
                if (this.currentEvent == 0)
                {
                    this.constructorStack.push(this.instruction);
                    if (this.stripDepth < 0 && this.instruction.getValidationAction() == net.sf.saxon.lib.Validation.STRIP)
                    {
                        // Recorded after the push, so the depth equals the stack size seen when
                        // this constructor's content runs out (see processItem).
                        this.stripDepth = this.constructorStack.size();
                    }

                    net.sf.saxon.om.FocusTrackingIterator fiter = new net.sf.saxon.om.FocusTrackingIterator(this.instruction.getContentExpression().iterate(this.context));
                    this.iteratorStack.push(fiter);

                    net.sf.saxon.expr.instruct.ParentNodeConstructor instruction = this.instruction;
                    if (instruction is net.sf.saxon.expr.instruct.DocumentInstr)
                    {
                        this.currentEvent = 2;
                        this.nodeName = null;
                        return this.currentEvent;
                    }
                    else
                    {
                        this.currentEvent = 4;
                        this.nodeName = ((net.sf.saxon.expr.instruct.ElementCreator)instruction).getElementName(this.context, null);
                        this.allowAttributes = true;
                        // Attributes and namespaces have to be known when the start-element event
                        // is returned, so they are read eagerly from the front of the content.
                        // Reading stops on the first child item, which is left as the iterator's
                        // current item.
                        this.processAttributesAndNamespaces((net.sf.saxon.expr.instruct.ElementCreator)instruction, fiter);
                        this.allowAttributes = false;
                        // Tells the next call to process iterator.current() instead of advancing,
                        // so the child that ended the attribute scan is not lost.
                        this.alreadyRead = true;
                        return this.currentEvent;
                    }
                }
                // Reached once the outermost constructor's iterator has been popped. After an end
                // event (3 or 5) the next call reports -1, the end of input.
                if (this.iteratorStack.isEmpty())
                {
                    if (this.currentEvent == 2 || this.currentEvent == 4)
                    {
                        net.sf.saxon.om.SequenceIterator iter = this.instruction.getContentExpression().iterate(this.context);

                        this.constructorStack.push(this.instruction);
                        if (this.stripDepth < 0 && this.instruction.getValidationAction() == net.sf.saxon.lib.Validation.STRIP)
                        {
                            this.stripDepth = this.constructorStack.size();
                        }

                        this.iteratorStack.push(new net.sf.saxon.om.FocusTrackingIterator(iter));
                    }
                    else if (this.currentEvent == 3 || this.currentEvent == 5)
                    {
                        this.currentEvent = -1;
                        return this.currentEvent;
                    }
                    else
                    {
                        this.currentEvent = (this.instruction is net.sf.saxon.expr.instruct.DocumentInstr) ? 3 : 5;
                        return this.currentEvent;
                    }
                }

                net.sf.saxon.om.FocusTrackingIterator iterator = (net.sf.saxon.om.FocusTrackingIterator)this.iteratorStack.peek();
                if (this.alreadyRead)
                {
                    net.sf.saxon.om.Item item = iterator.current();
                    this.alreadyRead = false;
                    // nextNameCode was set by processAttributesAndNamespaces for the child that
                    // stopped the scan.
                    this.nodeName = this.nextNameCode;
                    return this.processItem(iterator, item);
                }
                else
                {
                    return this.processItem(iterator, iterator.next());
                }
            }
            catch (net.sf.saxon.trans.XPathException err)
            {
                // The error is reported to the controller and then rethrown, so the caller still
                // sees it.
                this.context.getController().reportFatalError(err);
                throw;
            }
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    160, 253, 103, 107, 108, 104, 171, 138, 103, 99, 101, 
                    107, 103, 103, 103, 104, 104, 155, 107, 167, 104, 154, 
                    153, 136, 124, 105, 105, 114, 236, 61, 255, 10, 69, 108, 
                    108, 109, 109, 168, 103, 105, 114, 102, 230, 60, 255, 5, 
                    99, 103, 111, 179, 113, 226, 69, 101})]
        private void processAttributesAndNamespaces(net.sf.saxon.expr.instruct.ElementCreator instr, net.sf.saxon.om.SequenceIterator iter)
        {
            this.foundAttributes = false;
            this.additionalNamespaces.clear();
            this.activeNamespaces = instr.getActiveNamespaces();
            if (this.activeNamespaces == null)
            {
                this.activeNamespaces = net.sf.saxon.om.NamespaceBinding.EMPTY_ARRAY;
            }

            // Inside a stripDepth scope, attributes are given type untypedAtomic instead of the
            // source node's schema type.
            int checkValidity = (this.stripDepth < 0) ? 1 : 0;

            while (true)
            {
                net.sf.saxon.om.Item item = iter.next();
                if (item == null)
                {
                    return ;
                }

                if (!(item is net.sf.saxon.om.NodeInfo))
                {
                    return ;
                }

                net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)item;
                int nodeKind = node.getNodeKind();
                if (nodeKind == net.sf.saxon.type.Type.ATTRIBUTE)
                {
                    if (!this.foundAttributes)
                    {
                        if (this.attributes == null)
                        {
                            this.attributes = new net.sf.saxon.tree.util.AttributeCollectionImpl(this.context.getConfiguration());
                        }
                        this.attributes.clear();
                        this.foundAttributes = true;
                    }

                    int index;
                    // Duplicate names are found by fingerprint when the node has one, otherwise by
                    // URI plus local name.
                    if (node is net.sf.saxon.om.FingerprintedNode)
                    {
                        index = this.attributes.getIndexByFingerprint(((net.sf.saxon.om.FingerprintedNode)node).getFingerprint());
                    }
                    else
                    {
                        index = this.attributes.getIndex(node.getURI(), node.getLocalPart());
                    }

                    if (index >= 0)
                    {
                        // With host language 50, a later attribute of the same name replaces the
                        // earlier one in place. Any other host language raises XQDY0025.
                        if (this.context.getController().getExecutable().getHostLanguage() == net.sf.saxon.Configuration.XSLT)
                        {
                            this.attributes.setAttribute(index, net.sf.saxon.om.NameOfNode.makeName(node), (checkValidity == 0) ? net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC : (net.sf.saxon.type.SimpleType)node.getSchemaType(), node.getStringValue(), this.getSourceLocator(), 0);
                        }
                        else
                        {
                            net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("The attributes of an element must have distinct names");
                            err.setErrorCode("XQDY0025");
                            err.setXPathContext(this.context);
                            err.setLocator((javax.xml.transform.SourceLocator)this.getSourceLocator());
                            throw err;
                        }

                    }
                    else
                    {
                        this.attributes.addAttribute(net.sf.saxon.om.NameOfNode.makeName(node), (checkValidity == 0) ? net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC : (net.sf.saxon.type.SimpleType)node.getSchemaType(), node.getStringValue(), this.getSourceLocator(), 0);
                    }
                }
                else if (nodeKind == net.sf.saxon.type.Type.NAMESPACE)
                {
                    this.additionalNamespaces.add(node);
                }
                else
                {
                    // Zero-length text nodes are skipped so that they do not end the attribute
                    // phase. Attributes that follow them are still accepted.
                    if (nodeKind == net.sf.saxon.type.Type.TEXT && java.lang.String.instancehelper_isEmpty(node.getStringValue()))
                    {
                        continue;
                    }

                    // This child becomes the first content event. Its name is kept because
                    // nodeName currently holds the element's own name.
                    this.nextNameCode = net.sf.saxon.om.NameOfNode.makeName(node);
                    return ;
                }
            }
        }




        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    160, 98, 134, 115, 135, 113, 104, 108, 109, 103, 103, 
                    167, 137, 103, 103, 108, 199, 139, 103, 135, 109, 114, 
                    145, 97, 118, 104, 141, 137, 103, 113, 109, 103, 109, 
                    167, 107, 126, 108, 159, 13, 104, 105, 109, 191, 16, 
                    103, 103, 103, 135, 165, 103, 159, 44, 103, 127, 8, 167, 
                    104, 167, 104, 167, 139, 114, 140, 111, 142, 174, 140, 
                    111, 142, 172, 109, 109, 136, 113, 103, 167, 104, 108, 
                    108, 109, 109, 136, 113, 103, 167, 113, 113, 113, 113, 
                    167, 113, 113, 113, 113, 113, 167})]
        private int processItem(net.sf.saxon.om.SequenceIterator iter, net.sf.saxon.om.Item item)
        {

            if (item == null)
            {
                // Leaving the constructor that started the stripping scope. This is compared
                // before the pop because stripDepth was recorded as the stack size with that
                // constructor on it.
                if (this.stripDepth == this.constructorStack.size())
                {
                    this.stripDepth = -1;
                }

                net.sf.saxon.expr.instruct.ParentNodeConstructor instruction = (net.sf.saxon.expr.instruct.ParentNodeConstructor)this.constructorStack.pop();
                if (instruction is net.sf.saxon.expr.instruct.DocumentInstr)
                {
                    this.iteratorStack.pop();
                    // A nested document constructor yields no document events of its own. Its
                    // content is spliced into the parent, so evaluation just continues with the
                    // parent's iterator.
                    if (this.iteratorStack.isEmpty())
                    {
                        this.currentEvent = 3;
                        this.nodeName = null;
                        return this.currentEvent;
                    }
                    else
                    {
                        return this.next();
                    }
                }
                else
                {
                    this.currentEvent = 5;
                    this.nodeName = null;
                    this.iteratorStack.pop();
                    return this.currentEvent;

                }
            }
            else
            {
                // A nested constructor that has not been built. Its content is evaluated with the
                // context saved in the item, not this walker's context.
                if (item is UnconstructedParent)
                {
                    UnconstructedParent parent = (UnconstructedParent)item;
                    net.sf.saxon.expr.instruct.ParentNodeConstructor instruction = parent.getInstruction();
                    this.constructorStack.push(instruction);
                    if (this.stripDepth < 0 && instruction.getValidationAction() == net.sf.saxon.lib.Validation.STRIP)
                    {
                        this.stripDepth = this.constructorStack.size();
                    }

                    net.sf.saxon.om.FocusTrackingIterator fiter = new net.sf.saxon.om.FocusTrackingIterator(instruction.getContentExpression().iterate(parent.getXPathContext()));
                    if (instruction is net.sf.saxon.expr.instruct.DocumentInstr)
                    {
                        this.iteratorStack.push(fiter);
                        // No start event for a nested document. The first event is taken from its
                        // content.
                        return this.next();
                    }
                    else
                    {
                        this.currentEvent = 4;
                        this.nodeName = ((UnconstructedElement)item).getElementName();
                        this.processAttributesAndNamespaces((net.sf.saxon.expr.instruct.ElementCreator)instruction, fiter);
                        this.alreadyRead = true;
                        // Pushed after the attribute scan. That scan uses the local iterator, so
                        // the iterator stack is unchanged until the element is opened.
                        this.iteratorStack.push(fiter);
                        return this.currentEvent;

                    }
                }
                else if (item is net.sf.saxon.value.AtomicValue)
                {
                    // Adjacent atomic values become one text event, separated by single spaces.
                    // For example, 1, 2, 3 gives "1 2 3". The event value is the shared
                    // textNodeBuffer itself, so its contents change when the next run of atomic
                    // values is collected.
                    this.currentTextValue = java.lang.CharSequence.Cast(this.textNodeBuffer);
                    this.textNodeBuffer.setLength(0);
                    this.textNodeBuffer.append(item.getStringValueCS());
                    while (true)
                    {
                        net.sf.saxon.om.Item value = iter.next();
                        if (value is net.sf.saxon.value.AtomicValue)
                        {
                            this.textNodeBuffer.append(' ');
                            this.textNodeBuffer.append(value.getStringValueCS());
                        }
                        else
                        {
                            // The item that ended the run (a node or null) stays current.
                            // alreadyRead makes the next call handle it.
                            this.currentEvent = 8;
                            this.nodeName = null;
                            this.alreadyRead = true;
                            return this.currentEvent;

                        }
                    }

                }
                else
                {
                    this.nodeName = null;
                    switch (((net.sf.saxon.om.NodeInfo)item).getNodeKind())
                    {

                        case net.sf.saxon.type.Type.TEXT: 
                            this.currentEvent = 8;
                            this.currentTextValue = item.getStringValueCS();
                            return this.currentEvent;

                        case net.sf.saxon.type.Type.COMMENT: 
                            this.currentEvent = 9;
                            return this.currentEvent;

                        case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: 
                            this.currentEvent = 10;
                            return this.currentEvent;

                        case net.sf.saxon.type.Type.ATTRIBUTE: 
                            // allowAttributes is cleared again before next() returns the
                            // start-element event. An attribute item arriving here therefore
                            // follows child content, or sits directly under a document node.
                            if (!this.allowAttributes)
                            {
                                net.sf.saxon.trans.XPathException err;
                                if (this.constructorStack.peek() is net.sf.saxon.expr.instruct.DocumentInstr)
                                {
                                    err = new net.sf.saxon.trans.XPathException("Attributes cannot be attached to a document node");
                                    // Host language 51 selects the XQ error codes. Any other value
                                    // selects the XT codes.
                                    if (this.pipe.getHostLanguage() == net.sf.saxon.Configuration.XQUERY)
                                    {
                                        err.setErrorCode("XQTY0004");
                                    }
                                    else
                                    {
                                        err.setErrorCode("XTDE0420");
                                    }

                                }
                                else
                                {
                                    err = new net.sf.saxon.trans.XPathException("Attributes in the content of an element must come before the child nodes");
                                    if (this.pipe.getHostLanguage() == net.sf.saxon.Configuration.XQUERY)
                                    {
                                        err.setErrorCode("XQDY0024");
                                    }
                                    else
                                    {
                                        err.setErrorCode("XTDE0410");
                                    }

                                }

                                err.setXPathContext(this.context);
                                err.setLocator((javax.xml.transform.SourceLocator)this.getSourceLocator());
                                throw err;
                            }
                            else
                            {
                                this.nodeName = net.sf.saxon.om.NameOfNode.makeName((net.sf.saxon.om.NodeInfo)item);
                                this.currentEvent = 6;
                                return this.currentEvent;
                            }

                        case net.sf.saxon.type.Type.NAMESPACE: 
                            {
                                if (!this.allowAttributes)
                                {
                                    net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Namespace nodes in the content of an element must come before the child nodes");
                                    err.setErrorCode("XTDE0410");
                                    err.setXPathContext(this.context);
                                    err.setLocator((javax.xml.transform.SourceLocator)this.getSourceLocator());
                                    throw err;
                                }
                                this.nodeName = net.sf.saxon.om.NameOfNode.makeName((net.sf.saxon.om.NodeInfo)item);
                                this.currentEvent = 7;
                                return this.currentEvent;

                            }

                        case net.sf.saxon.type.Type.ELEMENT: 
                            // An existing element node is replayed by a TreeWalker. Its first
                            // event is returned now, and later events come through the delegation
                            // at the top of next().
                            this.subordinateTreeWalker = TreeWalker.makeTreeWalker((net.sf.saxon.om.NodeInfo)item);
                            this.subordinateTreeWalker.setPipelineConfiguration(this.pipe);
                            this.currentEvent = this.subordinateTreeWalker.next();
                            this.nodeName = this.subordinateTreeWalker.getNodeName();
                            return this.currentEvent;

                        case net.sf.saxon.type.Type.DOCUMENT: 
                            this.subordinateTreeWalker = TreeWalker.makeTreeWalker((net.sf.saxon.om.NodeInfo)item);
                            this.subordinateTreeWalker.setPipelineConfiguration(this.pipe);
                            // A copied document node is wrapped in DocumentEventIgnorer before its
                            // first event is read. Its content then continues inside the current
                            // parent.
                            this.subordinateTreeWalker = new DocumentEventIgnorer(this.subordinateTreeWalker);
                            this.subordinateTreeWalker.setPipelineConfiguration(this.pipe);
                            this.currentEvent = this.subordinateTreeWalker.next();
                            return this.currentEvent;
                    }

                    throw new java.lang.IllegalStateException();
                }
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)719)]
        public virtual net.sf.saxon.expr.parser.Location getSourceLocator()
        {

            return this.instruction.getLocation();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    162, 41, 104, 127, 10, 104, 159, 7, 104, 223, 1, 
                    255, 9, 69})]
        private void processText(net.sf.saxon.om.Item item, net.sf.saxon.tree.util.FastStringBuffer buffer)
        {

            if (item is UnconstructedParent)
            {
                buffer.append(item.getStringValueCS());
            }
            else if (item is net.sf.saxon.value.AtomicValue)
            {
                buffer.append(item.getStringValueCS());
            }
            else
            {
                net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)item;

                switch (node.getNodeKind())
                {

                    case net.sf.saxon.type.Type.ELEMENT: 
                    case net.sf.saxon.type.Type.TEXT: 
                    case net.sf.saxon.type.Type.DOCUMENT: 
                        buffer.append(item.getStringValueCS());
                        break;
                }
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    162, 115, 106, 144})]
        public virtual string getPrefix(int index)
        {
            // Namespace indexes cover activeNamespaces first, then additionalNamespaces. For
            // example, with 3 active bindings, index 4 is the second additional namespace node.
            // For a namespace node, the local part is the prefix.
            if (index < this.activeNamespaces.Length)
            {
                return this.activeNamespaces[index].getPrefix();
            }
            else
            {
                return ((net.sf.saxon.om.NodeInfo)this.additionalNamespaces.get(index - this.activeNamespaces.Length)).getLocalPart();

            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    162, 133, 106, 144})]
        public virtual string getURI(int index)
        {
            if (index < this.activeNamespaces.Length)
            {
                return this.activeNamespaces[index].getURI();
            }
            else
            {
                // The string value of a namespace node is its URI.
                return ((net.sf.saxon.om.NodeInfo)this.additionalNamespaces.get(index - this.activeNamespaces.Length)).getStringValue();

            }
        }


        public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
        {

            return this.pipe;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)106)]
        public virtual net.sf.saxon.om.NamePool getNamePool()
        {
            return this.pipe.getConfiguration().getNamePool();
        }


        public virtual int current()
        {

            return this.currentEvent;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 118, 104, 142, 104, 135})]
        public virtual net.sf.saxon.om.AttributeCollection getAttributes()
        {
            if (this.subordinateTreeWalker != null)
            {
                return this.subordinateTreeWalker.getAttributes();
            }
            else if (this.foundAttributes)
            {
                return this.attributes;
            }
            else
            {
                return net.sf.saxon.tree.util.AttributeCollectionImpl.EMPTY_ATTRIBUTE_COLLECTION;
            }

        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 147, 104, 142})]
        public virtual net.sf.saxon.om.NamespaceBinding[] getNamespaceDeclarations()
        {
            if (this.subordinateTreeWalker != null)
            {
                return this.subordinateTreeWalker.getNamespaceDeclarations();
            }
            else if (this.additionalNamespaces.isEmpty())
            {
                return this.activeNamespaces;

            }
            else
            {
                net.sf.saxon.om.NamespaceBinding[] result = new net.sf.saxon.om.NamespaceBinding[this.getNumberOfNamespaces()];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = this.getNamespaceBinding(i);
                }
                return result;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 165, 114, 139, 104, 142, 113, 104, 167, 103, 99, 
                    130, 98})]
        public virtual int skipToMatchingEnd()
        {
            // Only legal on a start-document or start-element event.
            if (this.currentEvent != 2 && this.currentEvent != 4)
            {
                throw new java.lang.IllegalStateException();
            }

            if (this.subordinateTreeWalker != null)
            {
                return this.subordinateTreeWalker.skipToMatchingEnd();
            }

            net.sf.saxon.om.SequenceIterator iterator = (net.sf.saxon.om.SequenceIterator)this.iteratorStack.peek();
            // Any child held back by the attribute scan is dropped along with the rest of the
            // content.
            if (this.alreadyRead)
            {
                this.alreadyRead = false;
            }

            // Drains the innermost content iterator without producing events. The return value is
            // the end event that matches the current start event.
            while (iterator.next() != null)
            {
            }

            return this.processItem(iterator, null);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 194, 104, 205})]
        public virtual void close()
        {
            if (this.subordinateTreeWalker != null)
            {
                this.subordinateTreeWalker.close();
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 227, 104, 142})]
        public virtual net.sf.saxon.om.NodeName getNodeName()
        {
            if (this.subordinateTreeWalker != null)
            {
                return this.subordinateTreeWalker.getNodeName();
            }
            else
            {
                return this.nodeName;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 249, 104, 127, 7, 105, 127, 2, 114, 114, 105, 152, 
                    159, 2, 105, 114, 99, 104, 105, 100, 152, 106, 108, 167, 
                    105, 100, 130, 108, 104, 137, 106, 100, 98})]
        public virtual java.lang.CharSequence getStringValue()
        {

            if (this.subordinateTreeWalker != null)
            {
                return this.subordinateTreeWalker.getStringValue();
            }
            else if (this.currentEvent == 8)
            {
                return this.currentTextValue;
            }
            else
            {

                // Events other than start events and text take the string value of the iterator's
                // current item, or "" when there is none.
                if (this.currentEvent != 4 && this.currentEvent != 2)
                {
                    net.sf.saxon.om.FocusTrackingIterator iterator = (net.sf.saxon.om.FocusTrackingIterator)this.iteratorStack.peek();
                    if (iterator.current() == null)
                    {
                        return java.lang.CharSequence.Cast("");
                    }

                    return java.lang.CharSequence.Cast(iterator.current().getStringValue());
                }
                else
                {
                    // For a start event, the string value is built by reading the rest of the
                    // content iterator. That content is therefore consumed by this call.
                    net.sf.saxon.tree.util.FastStringBuffer val = new net.sf.saxon.tree.util.FastStringBuffer(64);
                    net.sf.saxon.om.FocusTrackingIterator iter = (net.sf.saxon.om.FocusTrackingIterator)this.iteratorStack.peek();
                    bool isAtomicValue = false;
                    // Includes the child that the attribute scan already read. Clearing
                    // alreadyRead prevents the next read from appending it a second time.
                    if (this.alreadyRead)
                    {
                        net.sf.saxon.om.Item item = iter.current();
                        if (item == null)
                        {
                            return java.lang.CharSequence.Cast("");
                        }
                        else
                        {
                            this.processText(item, val);
                            isAtomicValue = (item is net.sf.saxon.value.AtomicValue);
                            this.alreadyRead = false;
                        }

                    }

                    while (true)
                    {
                        net.sf.saxon.om.Item item = iter.next();
                        if (item == null)
                        {
                            break;
                        }
                        else
                        {
                            bool isAtomValue = (item is net.sf.saxon.value.AtomicValue);
                            // A space is inserted only between two adjacent atomic values. A node
                            // between them breaks the run.
                            if (isAtomValue && isAtomicValue)
                            {
                                val.append(' ');
                            }

                            this.processText(item, val);
                            isAtomicValue = isAtomValue;
                        }
                    }

                    return java.lang.CharSequence.Cast(val);
                }

            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)691)]
        public virtual net.sf.saxon.value.AtomicValue getAtomicValue()
        {
            throw new java.lang.IllegalStateException();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    162, 77, 113, 142})]
        public virtual net.sf.saxon.type.SchemaType getSchemaType()
        {
            // Schema types are only available from a replayed existing node, and never inside a
            // stripDepth scope.
            if (this.subordinateTreeWalker != null && this.stripDepth < 0)
            {
                return this.subordinateTreeWalker.getSchemaType();
            }
            else
            {
                return null;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)727)]
        public virtual int getNumberOfNamespaces()
        {

            // Counts the element's in-scope bindings plus the namespace nodes found in its
            // content. getPrefix, getURI and getNamespaceBinding use the same index range.
            return this.activeNamespaces.Length + this.additionalNamespaces.size();
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    162, 153, 106, 137})]
        public virtual net.sf.saxon.om.NamespaceBinding getNamespaceBinding(int index)
        {
            if (index < this.activeNamespaces.Length)
            {
                return this.activeNamespaces[index];
            }
            else
            {
                // Indexes beyond activeNamespaces build a new binding from the namespace node on
                // each call.
                return new net.sf.saxon.om.NamespaceBinding(this.getPrefix(index), this.getURI(index));
            }
        }


        [IKVM.Attributes.SignatureAttribute("()Ljava/util/List<Lnet/sf/saxon/pull/UnparsedEntity;>;")]
        public virtual java.util.List getUnparsedEntities()
        {

            return null;
        }


        private net.sf.saxon.@event.PipelineConfiguration pipe;

        private int currentEvent;

        private net.sf.saxon.om.NodeName nodeName;

        // Name of the first child found by the attribute scan. It becomes nodeName when that child
        // is processed.
        private net.sf.saxon.om.NodeName nextNameCode;

        private net.sf.saxon.expr.instruct.ParentNodeConstructor instruction;

        private net.sf.saxon.expr.XPathContext context;

        private java.util.Stack constructorStack;

        [IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Lnet/sf/saxon/om/FocusTrackingIterator;>;")]
        private java.util.Stack iteratorStack;

        private net.sf.saxon.pull.PullProvider subordinateTreeWalker;

        // True when the innermost iterator's current item has been read but not yet turned into an
        // event.
        private bool alreadyRead;

        // True only while the outermost element's attributes are being scanned inside next().
        private bool allowAttributes;

        private int stripDepth;

        private net.sf.saxon.tree.util.AttributeCollectionImpl attributes;

        private bool foundAttributes;

        private net.sf.saxon.om.NamespaceBinding[] activeNamespaces;

        private java.util.ArrayList additionalNamespaces;

        // Reused for every run of atomic values. currentTextValue may point at it.
        private net.sf.saxon.tree.util.FastStringBuffer textNodeBuffer;

        private java.lang.CharSequence currentTextValue;
    }
}
