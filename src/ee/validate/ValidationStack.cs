/*
 * Validates a stream of element, attribute and text events against a schema, keeping a stack with
 * one content validator for each open element. At the first start tag it chooses the root
 * validator: the preset initial validator, the next receiver if that is already a validator, one
 * built for the initial type, or one built from the element declaration, adjusted for any
 * xsi:type. For nested elements the parent validator supplies a child validator, which becomes the
 * underlying receiver until that element ends. When an element's type carries assertions, a
 * TinyBuilder captures its subtree so the assertions can be tested at the end tag. Optional
 * coverage statistics count the declarations and types seen and are handed to a recipient at
 * endDocument.
 */
using ikvm.@internal;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using java.util;
using java.util.function;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.wrapper;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.schema;

namespace com.weldelia.ee.validate
{
    /// <summary>
    /// Filter whose underlying receiver is switched to the validator on top of the stack, and back
    /// to the output receiver once the outermost element closes.
    /// </summary>
    public class ValidationStack : ValidatingFilter
    {
        /// <summary>
        /// ContentValidator objects; the top is the validator for the innermost open element, and
        /// an empty stack means no element is open.
        /// </summary>
        private Stack stack;
        /// <summary>
        /// Saved start-tag locations, pushed in startElement and popped in endElement, so that
        /// assertion failures found at the end tag can cite where the element began.
        /// </summary>
        private Stack locationStack;
        /// <summary>
        /// True once startContent has been sent for the current element; it is reset after each
        /// child is pushed so that text, a child start tag or the end tag sends it lazily.
        /// </summary>
        private bool contentStarted;
        /// <summary>
        /// The receiver given to the constructor; validators are wired to write to it, and it
        /// becomes the underlying receiver again when the stack empties.
        /// </summary>
        private Receiver outputReceiver;
        /// <summary>
        /// When set, it is used for the outermost element, but only if that element has no
        /// xsi:type.
        /// </summary>
        private ContentValidator initialValidator;
        /// <summary>
        /// Reported at every start tag whose validator is not a SkipValidator; it is read without a
        /// null check, so it must be set before the first startElement.
        /// </summary>
        private List xsiValidationErrors;
        /// <summary>
        /// Passed to ContentValidator.makeValidator when the root validator is built from an
        /// element declaration.
        /// </summary>
        private int initialValidationMode;
        /// <summary>
        /// Used to build the root validator when there is no xsi:type and the next receiver is not
        /// already a ContentValidator.
        /// </summary>
        private SchemaType initialType;
        /// <summary>
        /// When true, the flag value 16 is ORed into the properties of every start tag.
        /// </summary>
        private bool isNilled;
        /// <summary>
        /// Optional required name for the outermost element; a mismatch is reported as a validation
        /// error.
        /// </summary>
        private NodeName topLevelElement;
        /// <summary>
        /// Looked up by class name from the pipeline components and activated with the builder
        /// while a subtree is being captured for assertions.
        /// </summary>
        private AssertionTreeBuilder assertionBuilder;
        /// <summary>
        /// Non-null only while a subtree is being captured; an element with assertions nested
        /// inside an already captured element reuses it.
        /// </summary>
        private TinyBuilder builder;
        /// <summary>
        /// Number of elements still open since the builder was created, counting the element that
        /// started the capture; reaching zero at an end tag closes the capture.
        /// </summary>
        private int builderDepth;
        /// <summary>
        /// Map from schema component to Integer count; null when statistics are not being kept.
        /// </summary>
        private Map statistics;
        /// <summary>
        /// When false, a null root validator raises AssertionError.
        /// </summary>
        internal static bool assertionsDisabled;

        static ValidationStack()
        {
            assertionsDisabled = !ClassLiteral<ValidationStack>.Value.desiredAssertionStatus();
        }

        /// <summary>
        /// The pipeline configuration is taken from next, which may install a controller and turn
        /// on statistics before the assertion builder is looked up.
        /// </summary>
        public ValidationStack(Receiver next, int initialValidationMode, SchemaType initialType) : base(next)
        {
            stack = new Stack();
            locationStack = new Stack();
            contentStarted = false;
            isNilled = false;
            topLevelElement = null;
            outputReceiver = next;
            this.initialValidationMode = initialValidationMode;
            this.initialType = initialType;
            PipelineConfiguration pipe = next.getPipelineConfiguration();
            setPipelineConfiguration(pipe);
            assertionBuilder = (AssertionTreeBuilder)pipe.getComponent(ClassLiteral<AssertionTreeBuilder>.Value.getName());
        }

        /// <summary>
        /// Makes sure a controller exists, creating a schema-aware one if needed, and switches
        /// statistics on when the parse options name a recipient.
        /// </summary>
        public override void setPipelineConfiguration(PipelineConfiguration pipe)
        {
            base.setPipelineConfiguration(pipe);
            if (pipe.getController() == null)
            {
                Controller controller = new Controller(pipe.getConfiguration());
                controller.getExecutable().setSchemaAware(true);
                pipe.setController(controller);
            }
            if (pipe.getParseOptions().getValidationStatisticsRecipient() != null)
            {
                setKeepStatistics(true);
            }
        }

        public virtual void setTopLevelElement(NodeName name)
        {
            topLevelElement = name;
        }

        public virtual NodeName getTopLevelElement()
        {
            return topLevelElement;
        }

        public virtual void setInitialValidator(ContentValidator validator)
        {
            initialValidator = validator;
        }

        /// <summary>
        /// Turning statistics on always starts a fresh empty map, discarding any earlier counts.
        /// </summary>
        public virtual void setKeepStatistics(bool keep)
        {
            if (keep)
            {
                statistics = new HashMap();
            }
            else
            {
                statistics = null;
            }
        }

        public virtual void setIsNilled(bool nilled)
        {
            isNilled = nilled;
        }

        public virtual void setXsiValidationErrors(List errors)
        {
            xsiValidationErrors = errors;
        }

        /// <summary>
        /// Also passes the unparsed entity to the constraint checker, when there is one.
        /// </summary>
        public override void setUnparsedEntity(string name, string uri, string publicId)
        {
            base.setUnparsedEntity(name, uri, publicId);
            ConstraintChecker checker = getConstraintChecker();
            if (checker != null)
            {
                checker.setUnparsedEntity(name, uri, publicId);
            }
        }

        /// <summary>
        /// The root start tag is sent straight to the output receiver with the validator's
        /// annotation; nested start tags are instead sent to the parent validator.
        /// </summary>
        public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
        {
            // Pushed before anything else so that endElement pops the matching location.
            locationStack.push(location.saveLocation());
            SchemaType xsiType = getValidationContext().getXSIType();
            if (isNilled)
            {
                properties |= 16;
            }
            PipelineConfiguration pipe = getPipelineConfiguration();
            try
            {
                int fingerprint = elemName.obtainFingerprint(getNamePool());
                if (stack.isEmpty())
                {
                    ContentValidator validator;
                    if (initialValidator != null && xsiType == null)
                    {
                        validator = initialValidator;
                    }
                    else
                    {
                        // A wrong top-level name is reported, but validation carries on with the
                        // element's actual name.
                        if (topLevelElement != null && !topLevelElement.Equals(elemName))
                        {
                            string required = Err.wrap(CharSequence.Cast(topLevelElement.getDisplayName()), 1);
                            string actual = Err.wrap(CharSequence.Cast(elemName.getDisplayName()), 1);
                            // If both display names read the same, for example the same prefix and
                            // local name bound to different namespaces, the EQName forms are used
                            // so the message shows the difference.
                            if (required.Equals(actual))
                            {
                                required = topLevelElement.getStructuredQName().getEQName();
                                actual = elemName.getStructuredQName().getEQName();
                            }
                            ValidationFailure failure = new ValidationFailure(
                                new java.lang.StringBuilder().append("Top-level element name is ").append(actual)
                                    .append(", required name is ").append(required).toString());
                            reportValidationError(failure, false, location);
                        }
                        Receiver next = getNextReceiver();
                        // Collects failures from the validator factory methods instead of throwing
                        // them.
                        List errors = new ArrayList(1);
                        if (xsiType == null)
                        {
                            // An existing validator in the next receiver is reused as the root
                            // validator.
                            if (next is ContentValidator)
                            {
                                validator = (ContentValidator)getNextReceiver();
                            }
                            else if (initialType != null)
                            {
                                validator = ContentValidator.makeValidatorForType(null, initialType, pipe, outputReceiver, errors);
                            }
                            else
                            {
                                ElementDecl declaration = (ElementDecl)getConfiguration().getElementDeclaration(fingerprint);
                                validator = ContentValidator.makeValidator(declaration, elemName.getStructuredQName(), location,
                                    getValidationContext(), null, initialValidationMode, pipe, outputReceiver, errors);
                            }
                        }
                        else if (next is EmptyContentValidator || next is AnyTypeValidator || next is LaxValidator)
                        {
                            // For these validators the xsi:type replaces the declared type
                            // outright, with no derivation check.
                            validator = ContentValidator.makeValidatorForType(null, xsiType, pipe, outputReceiver, errors);
                        }
                        else if (next is SimpleContentValidator)
                        {
                            SchemaType declaredType = ((SimpleContentValidator)next).getSchemaType();
                            try
                            {
                                // The xsi:type must derive from the declared type; a
                                // SchemaException is rethrown wrapped in an XPathException, and
                                // the existing validator's type is then changed in place.
                                getConfiguration().checkTypeDerivationIsOK(xsiType, declaredType, 0);
                            }
                            catch (SchemaException e)
                            {
                                throw new XPathException(e);
                            }
                            ((SimpleContentValidator)next).setSchemaType(xsiType);
                            validator = (ContentValidator)getNextReceiver();
                        }
                        else if (next is ComplexContentValidator)
                        {
                            SchemaType declaredType = ((ComplexContentValidator)next).getSchemaType();
                            try
                            {
                                getConfiguration().checkTypeDerivationIsOK(xsiType, declaredType, 0);
                            }
                            catch (SchemaException e)
                            {
                                throw new XPathException(e);
                            }
                            ((ComplexContentValidator)next).setSchemaType((UserComplexType)xsiType);
                            validator = (ContentValidator)getNextReceiver();
                        }
                        else
                        {
                            // No existing validator to adjust, so one is built from the global
                            // declaration together with the xsi:type.
                            ElementDecl declaration = (ElementDecl)getConfiguration().getElementDeclaration(fingerprint);
                            validator = ContentValidator.makeValidator(declaration, elemName.getStructuredQName(), location,
                                getValidationContext(), xsiType, initialValidationMode, pipe, outputReceiver, errors);
                        }

                        // Only the first collected error is reported, and validation continues
                        // with a LaxValidator over the next receiver.
                        if (!errors.isEmpty())
                        {
                            reportValidationError((ValidationFailure)errors.get(0), false, location);
                            validator = new LaxValidator(getNextReceiver());
                        }
                        if (!assertionsDisabled && validator == null)
                        {
                            throw new AssertionError();
                        }
                        // The new validator shares this filter's validation context.
                        validator.setValidationContext(getValidationContext());
                    }

                    SchemaType annotation = validator.getAnnotation();
                    validator.setConstraintChecker(getConstraintChecker());
                    if (isNilled)
                    {
                        properties |= 16;
                    }
                    // Pending xsi errors are not reported when the element is being skipped.
                    if (!(validator is SkipValidator) && !xsiValidationErrors.isEmpty())
                    {
                        Iterator errorIter = xsiValidationErrors.iterator();
                        while (errorIter.hasNext())
                        {
                            ValidationFailure failure = (ValidationFailure)errorIter.next();
                            reportValidationError(failure, false, location);
                        }
                    }
                    SchemaType schemaType = validator.getSchemaType();
                    // A simple-content root whose type is an ID type only gets a warning, not an
                    // error.
                    if (validator is SimpleContentValidator && schemaType.isIdType())
                    {
                        pipe.getErrorListener().warning(new XPathException("During validation, using an ID element at the outermost level has no effect"));
                    }
                    ConstraintChecker checker = getConstraintChecker();
                    if (checker != null)
                    {
                        ElementDecl elementDecl = validator.getElementDeclaration();
                        if (elementDecl != null)
                        {
                            checker.setElementDeclaration(elementDecl);
                        }
                    }
                    // The annotation was fetched from the validator above, so the output sees the
                    // validated type on the root start tag.
                    outputReceiver.startElement(elemName, annotation, location, properties);
                    // Starts a capture for the root, with line numbering, and replays the in-scope
                    // namespace bindings from the start tag buffer so that assertion expressions
                    // can resolve prefixes.
                    if (schemaType is UserComplexType && ((UserComplexType)schemaType).hasAssertions())
                    {
                        builder = new TinyBuilder(pipe);
                        builder.setStatistics(pipe.getConfiguration().getTreeStatistics().TEMPORARY_TREE_STATISTICS);
                        builder.setLineNumbering(true);
                        builder.open();
                        builder.startElement(elemName, typeCode, location, properties);
                        StartTagBufferEE startTag = getValidationContext().getStartTagBuffer();
                        Iterator prefixes = startTag.iteratePrefixes();
                        while (prefixes.hasNext())
                        {
                            string prefix = (string)prefixes.next();
                            string uri = startTag.getURIForPrefix(prefix, true);
                            builder.@namespace(new NamespaceBinding(prefix, uri), 0);
                        }
                        // Set to zero here; the increment after this branch makes it one for the
                        // element just opened.
                        builderDepth = 0;
                        assertionBuilder.activate(builder);
                    }
                    stack.push(validator);
                }
                else
                {
                    // A child start tag means the parent's start tag is complete, so startContent
                    // is sent to the parent first.
                    if (!contentStarted)
                    {
                        startContent();
                    }
                    ContentValidator parent = (ContentValidator)stack.peek();
                    // The parent checks the child against its content model and then supplies the
                    // validator for it.
                    parent.startElement(elemName, typeCode, location, properties);
                    ContentValidator child = parent.getChildValidator();
                    child.setValidationContext(getValidationContext());
                    child.setUnderlyingReceiver(outputReceiver);
                    if (statistics != null)
                    {
                        incrementStatistics(child.getElementDeclaration());
                        incrementStatistics(child.getSchemaType());
                    }
                    // Later events for this child go to its validator until its end tag restores
                    // the parent.
                    setUnderlyingReceiver(child);
                    stack.push(child);
                    // The new element has not started its content yet.
                    contentStarted = false;
                    if (!(child is SkipValidator) && !xsiValidationErrors.isEmpty())
                    {
                        Iterator errorIter = xsiValidationErrors.iterator();
                        while (errorIter.hasNext())
                        {
                            ValidationFailure failure = (ValidationFailure)errorIter.next();
                            reportValidationError(failure, false, location);
                        }
                    }
                    // Only one capture runs at a time; assertions on elements inside an existing
                    // capture are tested from that same builder in endElement.
                    if (builder == null)
                    {
                        SchemaType childType = child.getSchemaType();
                        if (childType is UserComplexType && ((UserComplexType)childType).hasAssertions())
                        {
                            // Same capture setup as for the root, except that line numbering is
                            // not switched on.
                            builder = new TinyBuilder(pipe);
                            builder.setStatistics(pipe.getConfiguration().getTreeStatistics().TEMPORARY_TREE_STATISTICS);
                            builder.open();
                            builder.startElement(elemName, typeCode, location, properties);
                            StartTagBufferEE startTag = getValidationContext().getStartTagBuffer();
                            Iterator prefixes = startTag.iteratePrefixes();
                            while (prefixes.hasNext())
                            {
                                string prefix = (string)prefixes.next();
                                string uri = startTag.getURIForPrefix(prefix, true);
                                builder.@namespace(new NamespaceBinding(prefix, uri), 0);
                            }
                            builderDepth = 0;
                            assertionBuilder.activate(builder);
                        }
                    }
                }
                // Every element started while a capture is active adds one to the depth, including
                // the element that began it.
                if (builder != null)
                {
                    builderDepth++;
                }
            }
            catch (ValidationException err)
            {
                // Each failure is reported once, and it is marked so that handlers further out do
                // not report it again.
                if (!err.hasBeenReported())
                {
                    reportValidationError(err.getValidationFailure(), true, location);
                    err.setHasBeenReported(true);
                }
                // When the pipeline recovers from validation errors the exception is swallowed and
                // the stream carries on.
                if (!pipe.isRecoverFromValidationErrors())
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Attributes go to the validator of the element they belong to, after it receives the
        /// start tag buffer; with statistics on, the attribute's type is counted when the validator
        /// can report it.
        /// </summary>
        public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, Location locationId, int properties)
        {
            ContentValidator validator = (ContentValidator)stack.peek();
            validator.setStartTagBuffer(getStartTagBuffer());
            validator.attribute(nameCode, typeCode, value, locationId, properties);
            if (statistics != null && validator is AttributeValidator)
            {
                SimpleType attributeType = ((AttributeValidator)validator).getMostRecentAttributeType();
                if (attributeType != null)
                {
                    incrementStatistics(attributeType);
                }
            }
        }

        /// <summary>
        /// Marks content as started so that the lazy calls elsewhere do not send it twice.
        /// </summary>
        public sealed override void startContent()
        {
            contentStarted = true;
            ContentValidator validator = (ContentValidator)stack.peek();
            validator.startContent();
        }

        /// <summary>
        /// Text ends the start tag, so startContent is sent first if it has not been.
        /// </summary>
        public override void characters(CharSequence chars, Location locationId, int properties)
        {
            if (!contentStarted)
            {
                startContent();
            }
            ContentValidator validator = (ContentValidator)stack.peek();
            validator.characters(chars, locationId, properties);
        }

        public override void endElement()
        {
            // Popped first, matching the push in startElement.
            Location location = (Location)locationStack.pop();
            if (!contentStarted)
            {
                startContent();
            }
            // The validator checks that the element's content is complete before it is discarded.
            ContentValidator validator = (ContentValidator)stack.pop();
            validator.endElement();
            if (builder != null)
            {
                builderDepth--;
                SchemaType schemaType = validator.getSchemaType();
                if (schemaType is UserComplexType && ((UserComplexType)schemaType).hasAssertions())
                {
                    // The last completed element is the one just ended. Example: root R and child
                    // C both have assertions; R's start tag gives depth 1, C's gives 2, C's end
                    // tag gives 1 so C is tested as a virtual copy, and R's end tag gives 0 so R
                    // is tested directly and the capture closes.
                    NodeInfo element = builder.getLastCompletedElement();
                    if (builderDepth != 0)
                    {
                        // Below the capture's root, a virtual copy is used so that the element is
                        // seen as the root of its own tree when the assertion is evaluated.
                        element = VirtualCopy.makeVirtualCopy(element);
                    }
                    testAssertions(element, (UserComplexType)schemaType, location);
                }
                // Depth zero means the element that started the capture has ended, so the builder
                // is closed and detached.
                if (builderDepth == 0)
                {
                    builder.close();
                    assertionBuilder.deactivate();
                    builder = null;
                }
            }
            // Events go back to the parent validator, or to the output receiver once the outermost
            // element has ended, at which point any invalidity is reported.
            if (!stack.isEmpty())
            {
                setUnderlyingReceiver((Receiver)stack.peek());
            }
            else
            {
                setUnderlyingReceiver(outputReceiver);
                reportIfInvalid();
            }
        }

        /// <summary>
        /// The end of the document goes directly to the next receiver; the statistics are then sent
        /// to the recipient named in the parse options.
        /// </summary>
        public override void endDocument()
        {
            nextReceiver.endDocument();
            reportIfInvalid();
            if (statistics != null)
            {
                getPipelineConfiguration().getParseOptions().getValidationStatisticsRecipient().notifyValidationStatistics(statistics);
            }
        }

        public virtual Map getCoverageStatistics()
        {
            return statistics;
        }

        /// <summary>
        /// Map.merge stores 1 on the first occurrence and adds 1 afterwards, so a type seen three
        /// times ends with a count of 3.
        /// </summary>
        private void incrementStatistics(SchemaComponent component)
        {
            statistics.merge(component, Integer.valueOf(1), new IntegerSum());
        }

        /// <summary>
        /// Tests each assertion of the type against the element and reports one failure for each
        /// assertion that returns offending nodes.
        /// </summary>
        private void testAssertions(NodeInfo element, UserComplexType type, Location location)
        {
            Set assertions = type.getAssertions();
            AtomicSequence typedValue = null;
            // For simple content, the typed value is built from the element's string value, with a
            // namespace resolver only when the content type is namespace-sensitive.
            if (type.isSimpleContent())
            {
                CharSequence text = element.getStringValueCS();
                SimpleType contentType = type.getSimpleContentType();
                NamespaceResolver resolver = !contentType.isNamespaceSensitive() ? null : new InscopeNamespaceResolver(element);
                ConversionRules rules = getConfiguration().getConversionRules();
                typedValue = contentType.getTypedValue(text, resolver, rules);
            }
            Iterator assertionIter = assertions.iterator();
            while (assertionIter.hasNext())
            {
                Assertion assertion = (Assertion)assertionIter.next();
                // An empty list of offending nodes means the assertion holds.
                List offenders = assertion.testComplex(element, typedValue, getValidationContext());
                if (!offenders.isEmpty())
                {
                    string message = new java.lang.StringBuilder().append("Element ").append(element.getDisplayName())
                        .append(" does not satisfy assertion").toString();
                    // The assertion's own message is appended when present; otherwise its
                    // condition text is appended with whitespace collapsed.
                    if (assertion.getMessage() != null)
                    {
                        message = new java.lang.StringBuilder().append(message).append(". ").append(assertion.getMessage()).toString();
                    }
                    else
                    {
                        CharSequence condition = Whitespace.collapseWhitespace(CharSequence.Cast(assertion.getConditionText()));
                        message = new java.lang.StringBuilder().append(message).append(" ").append(condition).toString();
                    }
                    ValidationFailure failure = new ValidationFailure(message);
                    failure.setLocator(location);
                    failure.setConstraintReference(1, "sec-cvc-assertion", "0");
                    Iterator offenderIter = offenders.iterator();
                    while (offenderIter.hasNext())
                    {
                        NodeInfo node = (NodeInfo)offenderIter.next();
                        // The element itself is never added as an offending node; only other
                        // returned nodes are.
                        if (node != element)
                        {
                            failure.addOffendingNode(node);
                        }
                    }
                    reportValidationError(failure, true, location);
                }
            }
        }

        /// <summary>
        /// Adds the two counts with plain int addition.
        /// </summary>
        private static Integer sumCounts(Integer left, Integer right)
        {
            return Integer.valueOf(left.intValue() + right.intValue());
        }

        /// <summary>
        /// Adapts sumCounts to the BiFunction interface that Map.merge expects.
        /// </summary>
        private sealed class IntegerSum : BiFunction
        {
            internal IntegerSum()
            {
            }

            public object apply(object left, object right)
            {
                return sumCounts((Integer)left, (Integer)right);
            }

            /// <summary>
            /// Uses the interface's default andThen behaviour.
            /// </summary>
            public BiFunction andThen(java.util.function.Function after)
            {
                return BiFunction.__DefaultMethods.andThen(this, after);
            }
        }
    }
}
