using System;
using com.weldelia.schema;
using com.weldelia.schema.fsa;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;
using net.sf.saxon.z;
using java.util;
namespace com.weldelia.validate
{
    /// <summary>
    /// Validates a sequence of child elements against a "children" content model. The content model
    /// is represented as an abstract state machine.
    /// </summary>

    public class ComplexContentValidator : AttributeValidator
    {
        /*@Nullable*/
        internal UserComplexType type;      // the schema type allowing for substitutions
        internal bool mixed;                // true if the type allows mixed content
        internal string fixedValue = null;  // a fixed value for the content, from <xs:element fixed="">
        internal string defaultValue = null;// a default value for the content
        internal State state;               // the current internal state of the FSA
        /// <summary>
        /// A fingerprint, or -1 before any child element has been accepted.
        /// </summary>
        internal int previousElement = -1;  // the most recently seen child element
        internal bool ignoreIgnorable;      // true to ignore ignorable whitespace
        internal FastStringBuffer buffer;   // used to accumulate text that might form part of a default value
        /// <summary>
        /// Once true, a default value is no longer supplied in endElement.
        /// </summary>
        internal bool foundChildren;        // true if the element has already been found to have child elements

        /// <summary>
        /// Construct a ComplexContentValidator
        /// </summary>
        /// <param name="declaration">The declaration of the element whose content is to be validated</param>
        /// <param name="type">The complex type containing the element content model information</param>
        /// <param name="next">The next node in the filter chain</param>
        /// <exception cref="ValidationException">may be thrown if the content model is
        /// ambiguous. Note that this is a validation exception, not a type exception, so the exception is
        /// thrown only when an instance is validated, not at schema validation time.</exception>

        public ComplexContentValidator(/*@Nullable*/ ElementDecl declaration,
                UserComplexType type, Receiver next)
                : base(next)
        {
            // Resets the state machine to its initial state and sets the annotation and attribute
            // group before the declaration's values are read.
            setSchemaType(type);

            if (declaration != null)
            {
                defaultValue = declaration.getDefaultValue();
                AtomicSequence @fixed = declaration.getFixedValue();
                if (@fixed != null)
                {
                    // The fixed value is kept as its string form because endElement compares it
                    // textually.
                    fixedValue = @fixed.getStringValue();
                }
            }
        }

        /// <summary>
        /// Set the schema type against which validation is to take place
        /// </summary>
        /// <param name="type">The type required.</param>
        /// <exception cref="ValidationException">may be thrown if the content model is
        /// ambiguous. Note that this is a validation exception, not a type exception, so the exception is
        /// thrown only when an instance is validated, not at schema validation time.</exception>

        public virtual void setSchemaType(UserComplexType type)
        {
            this.type = type;
            mixed = type.isMixedContent();
            state = type.getInitialState();
            setAnnotation(type);
            setAttributeGroup(type.getCombinedAttributeGroup());
        }

        /*
        ' Used when validation fails, to check whether the element is
        acceptable nevertheless, so we can continue with a reasonable
        approximation to schema-validity'
        */
        private void recover(NodeName elemName, int locationId, int properties)
        {
            // Select a type for the recovery: if there's a type against the element particle
            // then use it; otherwise, use anyType

            var elementCode = elemName.allocateNameCode(getNamePool()) & NamePool.FP_MASK;
            // The recovery type comes from the element particle for this name when one exists;
            // otherwise anyType is used.
            SchemaType suggestedType = type.getContextDeterminedTypeForElement(elementCode);
            if (suggestedType != null)
            {
                childValidator = ContentValidator.makeValidator(
                    null, elementCode, locationId, getValidationContext(), suggestedType, 8,
                    getPipelineConfiguration(), nextReceiver);
            }
            else
            {
                suggestedType = AnyType.getInstance();
                childValidator = new AnyTypeValidator(nextReceiver);
            }
            // The rejected element is passed downstream directly with the recovery annotation,
            // bypassing this class's startElement checks.
            nextReceiver.startElement(elemName, (SchemaType)suggestedType, locationId, properties);
        }

        /// <summary>
        /// Generate a message to explain why the current event is non-matching.
        /// For efficieny, this is generated only on demand
        /// </summary>
        /// <param name="fingerprint">The fingerprint of an element, including end-element</param>
        /// <returns>a string supplying the reasson why the content model does not match</returns>
        private string supplyReasonForNonMatch(int fingerprint)
        {
            // The purpose of this method is to try to diagnose the problem when an element appears in an
            // unexpected position. If it finds a candidate elsewhere in the content model, it reports this
            // as an error. But if there's no candidate anywhere, we skip this error. This allows the relaxed
            // element validation for ##defined and ##definedSibling to take effect - Bugzilla 4038

            FastStringBuffer fsb = new FastStringBuffer(64);
            // -1 means no containing element is known, so the prefix is omitted.
            if (getContainingElement() != -1)
            {
                fsb.append("In content of " + getContainingElementName() + ": ");
            }

            bool reported = false;
            // A fingerprint of -1 stands for end-element: the content stopped before reaching a
            // final state.
            if (fingerprint == -1)
            {
                if (previousElement == -1)
                {
                    fsb.append("Empty content is not allowed. ");
                }
                else
                {
                    fsb.append("The content is incomplete. ");
                }
            }
            else if (state is SuffixState)
            {
                fsb.append("The content model does not allow element " +
                    Err.wrap(getNamePool().getClarkName(fingerprint), 1) +
                    " to appear after an element that matches the suffix open content wildcard. ");
                reported = true;
            }
            else
            {
                fsb.append("The content model does not allow element " +
                    Err.wrap(getNamePool().getClarkName(fingerprint), 1));
                if (previousElement == -1)
                {
                    // first element within the type
                    fsb.append(" to appear as the first child. ");
                }
                else if (previousElement == fingerprint)
                {
                    // element can't occur twice in a sequence
                    if (Cardinality.allowsMany(type.getElementParticleCardinality(fingerprint, false)))
                    {
                        fsb.append(" to appear this many times. ");
                    }
                    else
                    {
                        fsb.append(" to appear more than once. ");
                    }
                    reported = true;
                }
                else
                {
                    fsb.append(" to appear immediately after element " +
                      Err.wrap(getNamePool().getClarkName(previousElement), 1) + ". ");
                }


                // check if the element is expected somewhere in the content model
                if (!reported && type.getElementParticleType(fingerprint, false) != null)
                {
                    int expectedBefore = -1;
                    IntSet u = new IntHashSet();
                    // Consider each state from which there is an outgoing edge labelled with an element particle
                    Iterator iter = state.getEdges();
                    while (iter.hasNext())
                    {
                        Edge edge = (Edge)iter.next();
                        if (edge.getParticle() is ElementParticle)
                        {
                            int edgeFingerprint = edge.getParticle().getFingerprint();
                            // For each element that could come next, check whether the offending
                            // element could follow it. Those elements are the ones that must
                            // precede it.
                            AutomatonState s2 = state.getTransition(edgeFingerprint, type).getTargetState();
                            // Find out if the target state includes an edge corresponding to the unwanted element
                            if (s2.getTransition(fingerprint, type) != null)
                            {
                                expectedBefore = edgeFingerprint;
                                u.add(edgeFingerprint);
                            }
                        }
                    }
                    if (!u.isEmpty())
                    {
                        // One candidate is named. More than five are cut down to one example
                        // (expectedBefore, the last one found). Two to five are listed.
                        if (u.size() == 1)
                        {
                            fsb.append("It must be preceded by " +
                                Err.wrap(getNamePool().getClarkName(expectedBefore), 1) + ". ");
                        }
                        else if (u.size() > 5)
                        {
                            fsb.append("It must be preceded by another element, " +
                                "for example " + Err.wrap(getNamePool().getClarkName(expectedBefore), 1) + ". ");
                        }
                        else
                        {
                            fsb.append("It must be preceded by one of: ");
                            bool first = true;
                            IntIterator ii = u.iterator();
                            while (ii.hasNext())
                            {
                                int val = ii.next();
                                if (!first)
                                {
                                    fsb.append(", ");
                                }
                                // Candidates in the offending element's namespace are shown by
                                // local name; others by Clark name.
                                if (getNamePool().getURI(val).Equals(getNamePool().getURI(fingerprint)))
                                {
                                    fsb.append(Err.wrap(getNamePool().getLocalName(val), 1));
                                }
                                else
                                {
                                    fsb.append(Err.wrap(getNamePool().getClarkName(val), 1));
                                }
                                first = false;
                            }
                            fsb.append(". ");
                        }
                        reported = true;
                    }
                }

                // see if the element has the right local name but the wrong namespace

                if (!reported)
                {
                    Iterator edges = state.getEdges();
                    while (edges.hasNext())
                    {
                        String localName = getNamePool().getLocalName(fingerprint);
                        String uri = getNamePool().getURI(fingerprint);
                        Edge edge = (Edge)edges.next();
                        if (edge.getParticle() is ElementParticle)
                        {
                            String edgeLocalName = ((ElementParticle)edge.getParticle()).getName();
                            // Only the first edge with the same local name is reported, as a
                            // namespace mismatch.
                            if (edgeLocalName.Equals(localName))
                            {
                                string edgeURI = ((ElementParticle)edge.getParticle()).getNamespaceURI();
                                fsb.append("The element is in " + (!uri.Equals("") ? "namespace " + uri : "no namespace") +
                                        " but it should be in " + (!edgeURI.Equals("") ? "namespace " + edgeURI : "no namespace") + ". ");
                                reported = true;
                                break;
                            }
                        }
                    }
                }

                if (!reported)
                {
                    Wildcard openWild = type.getOpenContentWildcard();
                    if (openWild != null)
                    {
                        String openReason = openWild.reasonForNonMatch(fingerprint, true, getConfiguration(), type);
                        if (openReason != null)
                        {
                            fsb.append("It does not match the open content wildcard: ");
                            fsb.append(openReason);
                        }
                    }
                }
            }

            // Generic fallback when nothing more specific was found: list what the current state
            // accepts. The end-element case always comes here.
            if (!reported)
            {
                HashSet expectedElements = new HashSet();
                int sharedFingerprint = -1;
                HashSet targetNamespaces = new HashSet();
                String sharedURI = null;
                Iterator iter = state.getEdges();
                while (iter.hasNext())
                {
                    Edge edge = (Edge)iter.next();
                    if (edge.getParticle() is ElementParticle)
                    {
                        // sharedFingerprint and sharedURI keep only the last element edge seen.
                        // They are used only when there is exactly one expected element or one
                        // namespace.
                        sharedFingerprint = edge.getParticle().getNameCode();
                        expectedElements.add(((ElementParticle)edge.getParticle()).getDisplayName());
                        sharedURI = ((ElementParticle)edge.getParticle()).getNamespaceURI();
                        targetNamespaces.add(sharedURI);
                    }
                }

                HashSet expectedWildcards = new HashSet();
                iter = state.getEdges();
                while (iter.hasNext())
                {
                    Edge edge = (Edge)iter.next();
                    if (edge.getParticle() is ElementWildcard)
                    {
                        expectedWildcards.add(((ElementWildcard)edge.getParticle()).getWildcard());
                    }
                }

                if (expectedElements.isEmpty() && expectedWildcards.isEmpty())
                {
                    fsb.append("No further elements are allowed at this point. ");
                }
                else
                {
                    if (!expectedElements.isEmpty())
                    {
                        // if there's only one expected element, report it, together will all expected elements in the
                        // same namespace

                        if (expectedElements.size() == 1)
                        {
                            fsb.append("Expected ");

                            fsb.append(Err.wrap(getConfiguration().getNamePool().getClarkName(sharedFingerprint), 1));

                            if (state.isFinalState())
                            {
                                fsb.append(" or nothing");
                            }
                            fsb.append(". ");
                        }
                        else
                        {
                            // When every expected element shares a namespace, it is stated once
                            // and prefixes are stripped below.
                            bool oneNamespace = (targetNamespaces.size() == 1);
                            fsb.append("The following elements would be valid here");
                            if (oneNamespace)
                            {
                                fsb.append(", all in ");
                                fsb.append((!sharedURI.Equals("")
                                        ? "namespace " + sharedURI
                                        : "no namespace"));
                            }
                            fsb.append(": ");
                            // If they're all in the same namespace, we only report local names
                            int count = 0;
                            iter = expectedElements.iterator();
                            while (iter.hasNext())
                            {
                                String displayName = (String)iter.next();
                                // At most ten names are listed. For example, 13 expected elements
                                // give ten names followed by ", and 3 others".
                                if (count >= 10)
                                {
                                    fsb.append(", and " + (expectedElements.size() - 10) + " others");
                                    break;
                                }

                                if (count++ > 0)
                                {
                                    fsb.append(", ");
                                }
                                if (oneNamespace)
                                {
                                    int colon = displayName.IndexOf(':');
                                    if (colon < 0)
                                    {
                                        fsb.append(displayName);
                                    }
                                    else
                                    {
                                        fsb.append(displayName.Substring(colon + 1));
                                    }
                                }
                                else
                                {
                                    fsb.append(displayName);
                                }
                            }
                            if (state.isFinalState())
                            {
                                fsb.append(" (or nothing)");
                            }
                            fsb.append(". ");
                        }
                    }

                    // At end-element, wildcards are mentioned only as an alternative. At
                    // start-element, the wildcard's own reason for rejecting the name is reported.
                    if (fingerprint == -1)
                    {
                        if (!expectedWildcards.isEmpty())
                        {
                            if (!expectedElements.isEmpty())
                            {
                                fsb.append("Alternatively, an element that matches ");
                            }
                            else
                            {
                                fsb.append("Expected an element that matches ");
                            }
                            if (expectedWildcards.size() == 1)
                            {
                                fsb.append("the");
                            }
                            else
                            {
                                fsb.append("an");
                            }
                            fsb.append(" <xs:any> wildcard. ");
                        }
                    }
                    else
                    {
                        if (expectedWildcards.size() == 1)
                        {
                            iter = expectedWildcards.iterator();
                            while (iter.hasNext())
                            {
                                Wildcard wc = (Wildcard)iter.next();
                                fsb.append("There is an <xs:any> wildcard, but it does not match: ");
                                fsb.append(wc.reasonForNonMatch(fingerprint, true, getConfiguration(), type));
                            }
                        }
                        else if (expectedWildcards.size() > 1)
                        {
                            fsb.append("There are several <xs:any> wildcards, but none of them match. ");
                        }
                    }
                }
            }
            return fsb.toString();
        }


        /// <summary>Handle a character event</summary>

        public override void characters(java.lang.CharSequence chars, int locationId, int properties)
        {
            noCharactersWhenNil(locationId);
            if (mixed)
            {
                // Created on first use, sized to the first chunk. Null and empty are treated alike
                // in endElement.
                if (buffer == null)
                {
                    // Only do the following if needed because "new" generates a lot of overhead
                    buffer = new FastStringBuffer(chars.length());
                }
                // Text is accumulated only for mixed content. endElement reads it to compare
                // against fixed and default values.
                buffer.append(chars);
                nextReceiver.characters(chars, locationId, properties);
            }
            else
            {
                // Whitespace is allowed in element-only content. It is forwarded unless the
                // configuration strips whitespace.
                if (!Whitespace.isWhite(chars))
                {
                    String message = "The content model for " + getContainingElementName() +
                        " does not allow character content";
                    ValidationException err = new ValidationException(message);
                    err.setSchemaType(type);
                    err.setConstraintReference(1, "cvc-complex-type", "2.3");
                    reportValidationError(err, true, locationId);
                }
                else if (!ignoreIgnorable)
                {
                    nextReceiver.characters(chars, locationId, properties);
                }
            }
        }

        public override void setPipelineConfiguration(PipelineConfiguration pipe)
        {
            base.setPipelineConfiguration(pipe);
            // Any nonzero whitespace-stripping setting makes whitespace in element-only content be
            // dropped.
            ignoreIgnorable = (getConfiguration().getStripsWhiteSpace() != 0);
        }

        public override SchemaType getSchemaType()
        {
            return type;
        }

        /// <summary>
        /// Handle an element-start event
        /// </summary>
        /// <param name="elemName">the name of the element</param>
        /// <param name="typeCode">type annotation for the element</param>
        /// <param name="locationId">identifies location of event in original source text.</param>
        /// <param name="properties">bit fields holding other properties of the element event.</param>

        public override void startElement(NodeName elemName, SchemaType typeCode, int locationId, int properties)
        {
            // Once one child has been rejected, every later child goes straight to recovery. The
            // state machine is never advanced again, so no cascade of follow-on content-model
            // errors is reported.
            if (locallyInvalid)
            {
                recover(elemName, locationId, properties);
                return;
            }

            // Placeholder child validator. The recover and makeChildValidator paths below replace
            // it.
            childValidator = new LaxValidator(getUnderlyingReceiver());

            SchemaType elementType;
            // With a fixed value, the content must be text only, so any child element is an error
            // regardless of the content model.
            if (fixedValue != null)
            {
                String message = "Element " + Err.wrap(elemName.getDisplayName(), 1) + " cannot appear here, because the containing " +
                    getContainingElementName() + " element has fixed content";
                ValidationException err = new ValidationException(message);
                err.setConstraintReference(1, "cvc-elt", "5.2.2.1");
                err.setSchemaType(type);
                reportValidationError(err, true, locationId);
                locallyInvalid = true;
                recover(elemName, locationId, properties);
                return;
            }
            // This is set before the state-machine check, so even a rejected child element
            // suppresses the default value in endElement.
            foundChildren = true;

            // Masking removes the prefix bits from the name code, leaving the fingerprint that
            // transitions are keyed on.
            int fingerprint = elemName.allocateNameCode(getNamePool()) & NamePool.FP_MASK;
            Edge step = state.getTransition(fingerprint, type);
            if (step == null)
            {
                // Element does not fit the model.
                // The element may have an open content wildcard (XSD 1.1 feature) that allows it
                FiniteStateMachine fsm = type.getFiniteStateMachine();
                Wildcard w = fsm.getOpenContentWildcard();
                // Open content applies only when no content-model edge matched. In interleave mode
                // the element is accepted anywhere and the state is left unchanged. In suffix mode
                // it is accepted only once the model is complete.
                if (w != null && w.matches(fingerprint, true, getConfiguration(), type))
                {
                    if (fsm.isOpenContentInterleaved())
                    {
                        elementType = processWildcardTerm(w, fingerprint, locationId);
                        base.startElement(elemName, elementType, locationId, properties);
                        return;

                    }
                    else if (state.isFinalState())
                    {
                        // After the first suffix wildcard match, SuffixState stops any further
                        // content-model element from matching.
                        state = SuffixState.getInstance();
                        elementType = processWildcardTerm(w, fingerprint, locationId);
                        base.startElement(elemName, elementType, locationId, properties);
                        return;
                    }
                }

                // For the error message, build a list of acceptable transitions
                String message = supplyReasonForNonMatch(fingerprint);
                ValidationException err = new ValidationException(message);

                err.setConstraintReference(1, "cvc-complex-type", "2.4");
                err.setSchemaType(type);
                reportValidationError(err, true, locationId);
                locallyInvalid = true;
                recover(elemName, locationId, properties);
                return;
            }
            else
            {
                try
                {
                    // previousElement is updated before makeTransition. If the transition throws,
                    // it already holds the rejected element's fingerprint.
                    previousElement = fingerprint;
                    // makeTransition may throw ValidationException. Its message is re-issued with
                    // the same "In content of" prefix that supplyReasonForNonMatch uses, keeping
                    // the original locator and constraint reference.
                    state = step.makeTransition(state);
                }
                catch (ValidationException err)
                {
                    String message = err.getMessage();
                    if (getContainingElement() != -1)
                    {
                        message = "In content of " + getContainingElementName() + ": " + message;
                    }
                    ValidationException newErr = new ValidationException(message);
                    newErr.setSourceLocator(err.getLocator());
                    newErr.setConstraintReference(err.getConstraintSchemaPart(), err.getConstraintName(),
                            err.getConstraintClauseNumber());
                    newErr.setSchemaType(type);
                    reportValidationError(newErr, true, locationId);
                    locallyInvalid = true;
                    recover(elemName, locationId, properties);
                    return;
                }
            }
            Term term = step.getTerm();
            // A transition's term is either an element declaration or a wildcard.
            if (term is ElementDecl)
            {
                ElementDecl decl = (ElementDecl)term;
                makeChildValidator(decl, fingerprint, locationId, 0);
                childValidator.setContainingElement(decl.getFingerprint(), locationId);
                elementType = childValidator.getAnnotation();
            }
            else
            {
                Wildcard w = (Wildcard)term;
                elementType = processWildcardTerm(w, fingerprint, locationId);

            }
            base.startElement(elemName, elementType, locationId, properties);
        }

        protected internal override ContentValidator getChildValidator()
        {
            return childValidator;
        }

        /// <summary>
        /// Handle an end-element event
        /// </summary>

        public override void endElement()
        {
            ValidationException err;
            if (fixedValue != null)
            {
                // A nil element with a fixed value is an error. Returning here also skips the
                // default-value and completeness checks.
                if (isNil())
                {
                    String message = "Element " + getContainingElementName() + " has a fixed value so it must not be nil";
                    err = new ValidationException(message);
                    err.setConstraintReference(1, "cvc-elt", "3.2.2");
                    err.setSchemaType(type);
                    reportValidationError(err, true, getContainingElementLocationId());
                    nextReceiver.endElement();
                    return;
                }
                // It's not nil, so test the content
                if (buffer == null || buffer.length() == 0)
                {
                    // Empty content takes the fixed value. It is emitted as a text event so
                    // downstream sees it, and in mixed content it also fills the buffer, which
                    // keeps the default value from being added as well.
                    characters(fixedValue, 0, 0);
                }
                else if (!buffer.toString().Equals(fixedValue))
                {
                    String message = "The content of " + getContainingElementName() +
                        " differs from the fixed value defined in the schema. Fixed value is " +
                        Err.wrap(fixedValue, 4) + ", actual value is " +
                        Err.wrap(buffer.toString(), 4);
                    err = new ValidationException(message);
                    err.setSchemaType(type);
                    err.setConstraintReference(1, "cvc-elt", "5.2.2.2");
                    reportValidationError(err, true, getContainingElementLocationId());
                }
            }

            // If the element had a default value, and no children were found and it is not nil, then add a text node child now
            if (defaultValue != null && !foundChildren && !isNil())
            {
                if (buffer == null || buffer.length() == 0)
                {
                    characters(defaultValue, 0, 0);
                }
            }

            // Completeness is not checked for a nil element or after an earlier child error, so
            // one problem is not reported twice.
            if (!state.isFinalState() && !isNil() && !locallyInvalid)
            {
                String message = supplyReasonForNonMatch(-1);
                err = new ValidationException(message);
                err.setSchemaType(type);
                err.setConstraintReference(1, "cvc-complex-type", "2.4");
                reportValidationError(err, true, getContainingElementLocationId());
            }
            // The end event is always forwarded, including after errors.
            nextReceiver.endElement();
        }
    }
}
