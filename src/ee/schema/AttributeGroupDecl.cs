using System;
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.z;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using Type = net.sf.saxon.type.Type;
using ValidationStatus = net.sf.saxon.type.SchemaComponent.ValidationStatus;

namespace com.weldelia.ee.schema {


    /// <summary>
    /// Named attribute group declaration in the schema
    /// Attribute group: For each attributeGroup definition in the schema there is an object
    ///	of class AttributeGroupDecl that records the information that is not accessible through
    ///	the XDM schema navigation interfaces: fingerprint of name, and references to components
    ///	of the model group.
    /// </summary>

    public sealed class AttributeGroupDecl : SchemaStructure, UserSchemaComponent, SchemaComponent, SerializableSchemaComponent {

        /**
         * Fingerprint of the built-in type xs:ID
         */
        private const int XsIdFingerprint = 573;

        private java.util.List attributes;          // the local attribute declarations in this group
        private java.util.List references;      // references to other attribute groups

        /*@Nullable*/ private AttributeWildcard anyAttribute;                   // the local attribute wildcard

        private StructuredQName attributeGroupName;         //the name of this attribute group definition
        /*@Nullable*/ private IntHashMap declaredAttributes;

        /**
         * A map from the attribute fingerprint to a counter from 0 to N indicating its position within
         * the attribute group
         */

        private IntToIntMap counterMap;

        private AttributeGroupDecl redefinedAttributeGroup;


        /**
         * Get a function corresponding to this component
         *
         * @return a Function whose name and signature correspond to the item type test of the
         * component in question
         */
        /*@NotNull*/
        public Function getComponentAsFunction() {
            Callable callable = new ComponentCallable(this);
            // Arity 1: the function takes the property name as its only argument.
            return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        /**
         * Get the name of the element or other definition that renders this structure
         *
         * @return the name of the attribute group
         */

        public string getName() {
            // Local part only. The namespace is available from getTargetNamespace.
            return attributeGroupName.getLocalPart();
        }

        /**
         * Get the namespace URI of the attribute group.
         *
         * @return the namespace URI
         */

        public string getTargetNamespace() {
            return attributeGroupName.getURI();
        }

        /**
         * Get list of AttributeUse objects for the attributes declared within this attribute group, Includes those
         * obtained by chasing references to other groups.
         *
         * @return a list of the AttributeUse objects
         */

        public java.util.List getAttributeUses() {
            java.util.ArrayList attList = new java.util.ArrayList(20);
            gatherAttributeUses(attList);
            return attList;
        }

        /**
         * Get the local attribute wildcard defined on this group (if any)
         *
         * @return the local AttributeWildcard
         */
        public AttributeWildcard getLocalAttributeWildcard() {
            return anyAttribute;
        }

        /**
         * Get the name of this attribute group
         *
         * @return the structured name of this attribute group
         */
        public StructuredQName getAttributeGroupName() {
            return attributeGroupName;
        }

        /**
         * Get the local Attribute Group References as a list.
         *
         * @return the attribute group references.
         */

        public java.util.List getLocalAttributeGroupReferences() {
            // The live list is returned, so changes made by the caller affect this group.
            return references;
        }


        /**
         * Create an anonymous intersection attribute wildcard.
         *
         * @param compiler
         * @return the AttributeWildcard
         * @throws MissingComponentException
         */

        protected internal AttributeWildcard getAttributeWildcard(SchemaCompiler compiler, /*@NotNull*/ java.util.Stack stack) {
            AttributeWildcard w = getLocalAttributeWildcard();
            Wildcard wc = w == null ? null : w.getWildcard();
            // A group already on the stack is part of a reference cycle; returning null makes it
            // add no wildcard, so the recursion ends instead of looping.
            if (stack.contains(this)) {
                // we have a circularity
                return null;
            }
            stack.push(this);
            // The local wildcard is intersected with the wildcard of each referenced group, so an
            // attribute name is allowed only if every wildcard present allows it. A null result
            // means no wildcard, not an empty one. With no local wildcard and one referencing
            // group, that group's wildcard is used as it is.
            for (java.util.Iterator it = getLocalAttributeGroupReferences().iterator(); it.hasNext(); ) {
                AttributeGroupReference helmsley = (AttributeGroupReference)it.next();
                AttributeWildcard w2 = helmsley.getAttributeWildcard(compiler, stack);
                Wildcard wc2 = w2 == null ? null : w2.getWildcard();
                if (wc2 != null) {
                    if (wc == null) {
                        wc = wc2;
                    } else {
                        wc = Wildcard.makeIntersection(wc, wc2, getConfiguration().getNamePool());
                    }
                }
            }
            // Each push must have a matching pop before returning. Otherwise a group reached twice
            // along separate, non-circular paths would be taken for a cycle.
            stack.pop();
            // A new AttributeWildcard is always returned, even when the result is only the local
            // wildcard.
            return wc == null ? null : new AttributeWildcard(wc);
        }

        /**
         * Set the attribute group that this attribute group redefines
         *
         * @param other the redefined attribute group
         */

        public void setRedefinedAttributeGroupDecl(AttributeGroupDecl other) {
            this.redefinedAttributeGroup = other;
        }

        /**
         * Get local attributes
         *
         * @return the list of local attribute uses
         */
        public java.util.List getLocalAttributes() {
            return attributes;
        }

        /**
         * Get the map from attribute fingerprint to the position of the attribute within the group
         *
         * @return the counter map
         */
        public IntToIntMap getCounterMap() {
            return counterMap;
        }

        /**
         * Get the display name of the attribute group
         *
         * @return the display name
         */
        public string getDisplayName() {
            return attributeGroupName.getDisplayName();
        }

        /**
         * Gather all AttributeUses into a list
         *
         * @param attList
         * @throws MissingComponentException
         */
        private void gatherAttributeUses(/*@NotNull*/ java.util.List attList) {
            gatherAttributeUses(attList, new java.util.Stack());
        }

        /**
         * Gather attributes referenced by reference on behalf of parent ComplexTypeDecl, checking for no cycles.
         *
         * @param attList
         * @param stack
         * @throws MissingComponentException
         */

        private void gatherAttributeUses(/*@NotNull*/ java.util.List attList, java.util.Stack stack) {
            // Local uses come first, then each referenced group's uses in reference order. The
            // positions in buildCounterMap depend on this order.
            attList.addAll(attributes);
            for (java.util.Iterator it = references.iterator(); it.hasNext(); ) {
                AttributeGroupReference @ref = (AttributeGroupReference)it.next();
                AttributeGroupDecl target = (AttributeGroupDecl) @ref.getTarget();
                // This group is pushed before the check, so a reference to itself, or to any group
                // still being gathered, is skipped. A group referenced twice along non-circular
                // paths is still gathered twice, and its uses then appear twice in attList.
                stack.push(this);
                if (!stack.contains(target)) {
                    target.gatherAttributeUses(attList, stack);
                }
                stack.pop();
            }
        }

        /**
         * Perform fixup after the XML has been read.
         *
         * @param compiler
         * @throws net.sf.saxon.type.SchemaException
         */

        public override bool fixup(SchemaCompiler compiler) {
            // Any call when the status is not UNVALIDATED does no resolution work; it returns
            // false once fixup has failed, and true otherwise. Setting VALIDATING first is what
            // stops a reference back to this group, directly or through other groups, from
            // recursing forever.
            if (getFixupStatus() == ValidationStatus.INVALID) {
                return false;
            }
            if (getFixupStatus() == ValidationStatus.UNVALIDATED) {
                setFixupStatus(ValidationStatus.VALIDATING);
                // The loop goes on after a failure, so every attribute use and every group
                // reference is resolved and checked in this single pass.
                for (java.util.Iterator it = attributes.iterator(); it.hasNext(); ) {
                    AttributeUse use = (AttributeUse)it.next();
                    AttributeDecl attributeRef = (AttributeDecl) PreparedSchema.validateReference(use, compiler, false);
                    if (attributeRef == null) {
                        // Means we couldn't resolve the reference
                        setFixupStatus(ValidationStatus.INVALID);
                    } else {
                        bool ok = attributeRef.fixup(compiler);
                        if (!ok) {
                            setFixupStatus(ValidationStatus.INVALID);
                        }
                    }
                }
                for (java.util.Iterator it = references.iterator(); it.hasNext(); ) {
                    AttributeGroupReference rut = (AttributeGroupReference)it.next();
                    AttributeGroupDecl refGrp = (AttributeGroupDecl) PreparedSchema.validateReference(rut, compiler, false);
                    if (refGrp == null) {
                        // Means we couldn't resolve the reference
                        rut.setFixupStatus(ValidationStatus.INVALID);
                        setFixupStatus(ValidationStatus.INVALID);
                    } else {
                        bool ok = refGrp.fixup(compiler);
                        if (!ok) {
                            setFixupStatus(ValidationStatus.INVALID);
                        }
                    }
                }
                if (getFixupStatus() == ValidationStatus.INVALID) {
                    return false;
                }
                // The cycle check runs only once all references have resolved, because
                // lookForCycles follows their targets.
                lookForCycles(new java.util.Stack(), compiler);

            }
            setFixupStatus(ValidationStatus.VALIDATED);
            return true;
        }

        /**
         * Check for circular attribute group references
         *
         * @param references current definition stack
         * @throws SchemaException if circular references found
         */

        public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler) {
            // Under language version 11 no circularity error is raised here. Cycles are then
            // handled by the stack checks in gatherAttributeUses and getAttributeWildcard, which
            // skip groups already being visited.
            if (compiler.getLanguageVersion() == 11) {
                return;
            }
            // Throws rather than reporting through the compiler, so the first cycle found ends the
            // search.
            if (references.contains(this)) {
                throw new SchemaException("The definition of attribute group " +
                        Err.wrap(getAttributeGroupName().getDisplayName()) + " is circular", this);
            }
            references.push(this);
            for (java.util.Iterator it = getLocalAttributeGroupReferences().iterator(); it.hasNext(); ) {
                AttributeGroupReference @ref = (AttributeGroupReference)it.next();
                @ref.lookForCycles(references, compiler);
            }
            references.pop();
        }

        /**
         * Create an anonymous intersection attribute wildcard.
         *
         * @param compiler
         * @return
         * @throws MissingComponentException
         */

        public AttributeWildcard getAttributeWildcard(SchemaCompiler compiler) {
            return getAttributeWildcard(compiler, new java.util.Stack());
        }

        /**
         * Construct a counter map for this group
         *
         * @throws MissingComponentException
         */

        public void buildCounterMap() {
            java.util.ArrayList attList = new java.util.ArrayList();
            gatherAttributeUses(attList);
            int size = attList.size();
            // Small groups use an array map and larger ones a hash map. Either way the capacity is
            // the number of uses plus 2.
            if (size < 8) {
                counterMap = new IntToIntArrayMap(size + 2);
            } else {
                counterMap = new IntToIntHashMap(size + 2);
            }
            int i = 0;
            // Positions follow the gathering order. For local uses a, b and a referenced group
            // holding c, the map is a→0, b→1, c→2. If a fingerprint occurs twice, the later
            // position overwrites the earlier one.
            for (java.util.Iterator it = attList.iterator(); it.hasNext(); ) {
                AttributeUse use = (AttributeUse)it.next();
                counterMap.put(use.getAttributeDeclaration().getFingerprint(), i++);
            }
        }

        /**
         * Check whether the proposed declaration is a valid restriction of this one.
         *
         * @param base
         * @param compiler
         * @return
         * @throws SchemaException
         */

        public bool isValidRestriction(AttributeGroupDecl @base, SchemaCompiler compiler) {
            bool ok = true;
            // This group is the restriction and base is the group it restricts. Prohibited uses
            // here need no counterpart in the base.
            for (java.util.Iterator it = getAttributeUses().iterator(); it.hasNext(); ) {
                AttributeUse npg = (AttributeUse)it.next();
                if (npg.isProhibited()) {
                    continue;
                }
                StructuredQName attName = npg.getTargetComponentName();
                AttributeUse baseUse = @base.getAttributeUse(attName);
                // An attribute that the base lacks or prohibits is allowed only if the base's
                // combined wildcard matches its name. The same message is used whether the
                // wildcard is absent or just does not match.
                if (baseUse == null || baseUse.isProhibited()) {
                    AttributeWildcard wildcard = @base.getAttributeWildcard(compiler);
                    if (wildcard == null) {
                        compiler.error("Invalid restriction: attribute " +
                                Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                " is " + (baseUse == null ? "not defined" : "prohibited") +
                                " in the base type", this);
                        ok = false;
                    } else if (!wildcard.getWildcard().matches(npg.getTargetComponentName(), false,
                            getConfiguration(), null)) {
                        compiler.error("Invalid restriction: attribute " +
                                Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                " is " + (baseUse == null ? "not defined" : "prohibited") +
                                " in the base type", this);
                        ok = false;
                    }
                } else {
                    // A required base attribute may not become optional. Optional-to-required is
                    // allowed.
                    if (baseUse.isRequired() && !npg.isRequired()) {
                        compiler.error("Invalid restriction: attribute " +
                                Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                " is optional but the base attribute is required", this);
                        ok = false;
                    }

                    if (baseUse.isInheritable() != npg.isInheritable()) {
                        if (npg.isInheritable()) {
                            compiler.error("Invalid restriction: attribute " +
                                    Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                    " is inheritable, but the corresponding attribute in the base type is not", this);
                        } else {
                            compiler.error("Invalid restriction: attribute " +
                                    Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                    " is not inheritable, but the corresponding attribute in the base type is", this);
                        }
                        ok = false;
                    }

                    AttributeDecl attributeDecl = (AttributeDecl) npg.getTarget();
                    AttributeDecl baseAttributeDecl = (AttributeDecl) baseUse.getTarget();
                    // Check the types derive properly
                    string reason = UserSimpleType.isTypeDerivationOK(attributeDecl.getSimpleType(),
                            baseAttributeDecl.getSimpleType(), 0);
                    if (reason != null) {
                        compiler.error("Invalid restriction: attribute " +
                                Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                " is inconsistent with the base type. " + reason, this);
                        ok = false;
                    }
                    // A fixed value on the base attribute use takes precedence over one on its
                    // declaration. Only if neither has one is this check skipped.
                    AtomicSequence derivedFixed = baseUse.getFixedValue();
                    if (derivedFixed == null) {
                        derivedFixed = baseAttributeDecl.getFixedValue();
                    }
                    if (derivedFixed != null) {
                        if (npg.getUnderlyingDefaultValue() != null) {
                            compiler.error("Invalid restriction: attribute " +
                                    Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                    " has a default value but the base attribute is fixed", this);
                            ok = false;
                        }
                        AtomicSequence myFixed = npg.getUnderlyingFixedValue();
                        // Values are compared through their schema-comparable forms, so two values
                        // with the same typed value count as equal even when their lexical forms
                        // differ.
                        if (myFixed != null && !(myFixed.getSchemaComparable().Equals(derivedFixed.getSchemaComparable()))) {
                            compiler.error("Invalid restriction: attribute " +
                                    Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                    " has a fixed value different from that of the base attribute", this);
                            ok = false;
                        } else if (myFixed == null) {
                            compiler.error("Invalid restriction: attribute " +
                                    Err.wrap(npg.getDisplayName(), Err.ATTRIBUTE) +
                                    " must have the same fixed value as the base attribute", this);
                            ok = false;
                        }
                    }
                }
            }

            // Every required base attribute must have some use of the same name here. This check
            // only tests that it is present, not whether it is required or prohibited.
            for (java.util.Iterator it = @base.getAttributeUses().iterator(); it.hasNext(); ) {
                AttributeUse baseUse = (AttributeUse)it.next();
                if (baseUse.isRequired()) {
                    AttributeUse derivedUse = getAttributeUse(baseUse.getTargetComponentName());
                    if (derivedUse == null) {
                        compiler.error("Invalid restriction: base type has a required attribute " +
                                Err.wrap(baseUse.getDisplayName(), Err.ATTRIBUTE), this);
                        ok = false;
                    }
                }
            }

            // Both wildcards are the combined ones, including those from referenced groups. Each
            // failure below returns false at once, so the later wildcard checks are not reported.
            AttributeWildcard aw = getAttributeWildcard(compiler);
            if (aw != null) {
                AttributeWildcard baseAW = @base.getAttributeWildcard(compiler);
                if (baseAW == null) {
                    compiler.error("Invalid restriction: this type has an <xs:anyAttribute> but the base type does not", this);
                    return false;
                }
                if (!aw.getWildcard().isSubset(baseAW.getWildcard(), compiler.getNamePool())) {
                    compiler.error("Invalid restriction: this type has an <anyAttribute> wildcard which allows attribute names " +
                            "that are not permitted by the <anyAttribute> on the base type", this);
                    return false;
                }
                // A positive result means the base wildcard has the stronger processContents.
                if (baseAW.getWildcard().compareStrength(aw.getWildcard()) > 0) {
                    compiler.error("Invalid <anyAttribute> restriction: this type has a weaker processContents than the base type", this);
                    return false;
                }
            }
            return ok;
        }


        /**
         * Get all the declared attributes. This is a map where the key is the integer fingerprint of the
         * attribute name, and the value is the AttributeUse. This method is used in the construction of a
         * ComplexType object
         */

        /*@NotNull*/
        public IntHashMap getDeclaredAttributes() {
            // The map is built once and cached, so uses added after the first call are not
            // reflected. Where fingerprints repeat, the last use wins.
            if (declaredAttributes == null) {
                IntHashMap attributes = new IntHashMap(10);
                for (java.util.Iterator it = getAttributeUses().iterator(); it.hasNext(); ) {
                    AttributeUse use = (AttributeUse)it.next();
                    attributes.put(use.getAttributeDeclaration().getFingerprint(), use);
                }
                declaredAttributes = attributes;
            }
            return declaredAttributes;
        }

        /**
         * Get the AttributeUse for a given AttributeName
         *
         * @param attributeName the name of the attribute required
         * @return attribute data structure or null if there is no attribute with this name
         */

        /*@Nullable*/
        public AttributeUse getAttributeUse(StructuredQName attributeName) {
            // The full list, including referenced groups, is rebuilt on every call, and the first
            // use with a matching name is returned.
            for (java.util.Iterator it = getAttributeUses().iterator(); it.hasNext(); ) {
                AttributeUse use = (AttributeUse)it.next();
                if (use.getTargetComponentName().equals(attributeName)) {
                    return use;
                }
            }
            return null;
        }

        /**
         * Serialize the contents of this attribute group as XML, back to the schema export format
         * @param serializer
         */

        public void serializeContents(SchemaModelSerializer serializer) {
            // References are flattened: the uses of referenced groups are written inline here, and
            // the wildcard written is the combined one, not the local one.
            for (java.util.Iterator it = getAttributeUses().iterator(); it.hasNext(); ) {
                AttributeUse use = (AttributeUse)it.next();
                use.serialize(serializer);
            }
            // No compiler is passed here. The combined wildcard is computed a second time just to
            // be written out.
            if (getAttributeWildcard(null) != null) {
                getAttributeWildcard(null).serialize(serializer);
            }
        }

        /**
         * Constructor.
         *
         * @param config The configuration (includes schemacompiler information)
         */

        public AttributeGroupDecl(EnterpriseConfiguration config) {
            setConfiguration(config);
            attributes = new java.util.ArrayList(10);
            references = new java.util.ArrayList(10);
        }

        /**
         * Add an attribute use to the attribute group
         *
         * @param use
         */

        public void addAttributeUse(/*@Nullable*/ AttributeUse use) {
            // Null uses are ignored, so callers can pass the result of a failed parse without
            // checking it.
            if (use == null) {
                return;
            }
            attributes.add(use);
        }

        /**
         * Add an attribute group reference to the attribute group (xs:attributeGroup)
         *
         * @param attrGroup
         */

        public void addAttributeGroupReference(/*@Nullable*/ AttributeGroupReference attrGroup) {
            // Null references are ignored in the same way.
            if (attrGroup == null) {
                return;
            }
            references.add(attrGroup);
        }

        /**
         * Set the local attribute wildcard defined on this group
         *
         * @param wildcard
         */

        public void setAnyAttribute(AttributeWildcard wildcard) {
            anyAttribute = wildcard;
        }

        /**
         * Validate the attribute group.
         *
         * @param compiler The schema compiler containing the schema document of which this group
         *                 forms part
         * @return true if valid
         */

        public bool validate(/*@NotNull*/ SchemaCompiler compiler) {

            // This method copes with recursive definitions. If our status is VALIDATING, then
            // we must be in the middle of validating this component, so the recursion must have come back
            // to this point.

            bool ok = true;

            // Fixup runs first if needed, because validation relies on all references being
            // resolved.
            if (getFixupStatus() == ValidationStatus.UNVALIDATED) {
                ok = fixup(compiler);
            }

            if (getFixupStatus() == ValidationStatus.INVALID) {
                setValidationStatus(ValidationStatus.INVALID);
                return false;
            }

            ValidationStatus status = getValidationStatus();
            // Only VALIDATED returns true after real validation work. A group whose fixup failed
            // has already returned false above.
            if (status == ValidationStatus.VALIDATED) {
                return true;
            } else if (status == ValidationStatus.INVALID) {
                return false;
            } else if (status == ValidationStatus.VALIDATING) {
                compiler.error("The definition of attribute group " +
                        Err.wrap(getAttributeGroupName().getDisplayName()) + " is circular", this);
                return false;
            } else {
                setValidationStatus(ValidationStatus.VALIDATING);
                for (java.util.Iterator it = attributes.iterator(); it.hasNext(); ) {
                    object attribute = it.next();
                    UserSchemaComponent att = (UserSchemaComponent) attribute;
                    ok &= att.validate(compiler);
                }
                for (java.util.Iterator it = references.iterator(); it.hasNext(); ) {
                    AttributeGroupReference reference = (AttributeGroupReference)it.next();
                    ok &= reference.validate(compiler);
                }
                // The combined wildcard and duplicate checks are skipped when any member failed,
                // since they rely on resolved, valid targets.
                if (!ok) {
                    setValidationStatus(ValidationStatus.INVALID);
                    return false;
                }
                AttributeWildcard anyAttribute = getAttributeWildcard(compiler);
                if (anyAttribute != null) {
                    ok = anyAttribute.validate(compiler);
                }

                if (ok) {
                    string idAtt = null;
                    java.util.ArrayList atts = new java.util.ArrayList();
                    gatherAttributeUses(atts);
                    java.util.Iterator outerIter = atts.iterator();
                    // Also check that no two attributes have the same name.
                    java.util.HashSet names = new java.util.HashSet(atts.size() * 2);
                    TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
                    while (outerIter.hasNext()) {
                        AttributeUse u = (AttributeUse)outerIter.next();
                        ok &= u.validate(compiler);
                        // Once ok is false, later uses are still validated but no longer checked
                        // for ID types or duplicate names.
                        if (ok) {
                            AttributeDecl d = (AttributeDecl) u.getTarget();
                            SimpleType type = d.getSimpleType();
                            if (type.isAtomicType() &&
                                    th.isSubType((AtomicType) type, BuiltInAtomicType.ID)) {
                                // More than one ID attribute is an error only under language
                                // version 10. idAtt is updated anyway, so the error names the two
                                // most recent ID attributes.
                                if (idAtt != null && compiler.getLanguageVersion() == 10) {
                                    // Violates XSD 1.0 rules
                                    compiler.error("Attribute group contains more than one ID attribute (" + idAtt + ", " +
                                            u.getDisplayName() + ')', this);
                                    ok = false;
                                }
                                idAtt = u.getDisplayName();
                            }
                            StructuredQName attName = u.getTargetComponentName();
                            if (names.contains(attName)) {
                                compiler.error("Attribute " + Err.wrap(attName.getDisplayName(), Err.ATTRIBUTE) +
                                        " appears more than once in attribute group", this);
                                ok = false;
                            }
                            names.add(attName);
                        }
                    }
                    // Positions are rebuilt from the validated membership, replacing any map built
                    // earlier by elaborate.
                    buildCounterMap();
                }

                // A redefining group must be a valid restriction of the group it redefines.
                if (redefinedAttributeGroup != null) {
                    ok &= isValidRestriction(redefinedAttributeGroup, compiler);
                }

                // Called for its side effect of filling the declaredAttributes cache before the
                // group is marked validated.
                getDeclaredAttributes();
                setValidationStatus(ValidationStatus.VALIDATED);
            }
            return ok;
        }

        /**
         * Find out if this attribute group definition is the same as another one - used when checking
         * for duplicate definitions. An attribute group declaration doesn't have a namespace that
         * allows other members of the same namespace in, so we must look by structured name.
         *
         * @param other the other declaration
         * @return true if the type definitions are the same as far as we are concerned
         */


        public bool isSameDeclaration(AttributeGroupDecl other) {
            // Equal names alone are not enough. The two declarations must also come from the same
            // location, unless they are the same object.
            return (this == other || (getAttributeGroupName().equals(other.getAttributeGroupName()) &&
                    hasSameLocation(other)));
        }

        /**
         * Set the name of the attribute group
         *
         * @param name the name of the attribute group
         */
        public void setAttributeGroupName(StructuredQName name) {
            attributeGroupName = name;
        }

        /**
         * Serialize this attribute group as XML, back to the schema export format
         *
         * @param serializer
         */

        public void serialize(SchemaModelSerializer serializer) {
            string IDstring = serializer.getId(this, true);
            serializer.startElement("attributeGroup");
            serializer.emitAttribute("id", IDstring);
            serializer.emitAttribute("name", getName());
            // The targetNamespace attribute is left out when the namespace is null or empty.
            if (getTargetNamespace() != null && !"".Equals(getTargetNamespace())) {
                serializer.emitAttribute("targetNamespace", getTargetNamespace());
            }
            serializeContents(serializer);
            serializer.endElement();
        }

        /**
         * Do extra loading-time setup on this attribute group
         *
         * @param compiler
         */

        public override void elaborate(SchemaCompiler compiler) {
            buildCounterMap();
        }

        /**
         * Callable that exposes the properties of an attribute group as a function
         */

        private sealed class ComponentCallable : java.lang.Object, Callable {

            private readonly AttributeGroupDecl group;

            internal ComponentCallable(AttributeGroupDecl group) {
                this.group = group;
            }

            public Sequence call(XPathContext context, Sequence[] args) {
                // The first item of the single argument selects the property. Unknown property
                // names give an empty sequence rather than an error.
                string function = args[0].head().getStringValue();
                switch (function) {
                    case "class":
                        return new StringValue("Attribute Group Definition");
                    case "implementation":
                        return new ObjectValue(group);
                    case "name":
                        return new StringValue(group.getName(), BuiltInAtomicType.STRING);
                    case "target namespace":
                        return new AnyURIValue(group.getTargetNamespace());
                    // This includes uses gathered from referenced groups.
                    case "attribute uses": {
                        java.util.ArrayList result = new java.util.ArrayList();
                        for (java.util.Iterator it = group.getAttributeUses().iterator(); it.hasNext(); ) {
                            AttributeUse use = (AttributeUse)it.next();
                            result.add(use.getComponentAsFunction());
                        }
                        return SequenceExtent.makeSequenceExtent(result);
                    }
                    // Only the local wildcard is returned here, not the one combined with
                    // referenced groups.
                    case "attribute wildcard":
                        if (group.getLocalAttributeWildcard() != null) {
                            return group.getLocalAttributeWildcard().getComponentAsFunction();
                        } else {
                            return EmptySequence.getInstance();
                        }
                    default:
                        return EmptySequence.getInstance();
                }
            }
        }


    }


}
