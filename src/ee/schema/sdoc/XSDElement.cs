/*
 * Turns one xs:element node of a schema document into the compiled objects that represent it: an
 * ElementDecl when the node declares an element, and an ElementParticle when the node is local or
 * is a reference. The compiler drives it in three phases. prepareAttributes reads and checks the
 * attributes and creates those objects. validate checks the child elements and records the
 * enclosing complex type or group. postValidate attaches inline types, type alternatives and
 * identity constraints from the children to the declaration. The later phases read isReference,
 * foundTypeReference, element and elementName, which only prepareAttributes sets, so it must run
 * first.
 */
namespace com.weldelia.ee.schema.sdoc
{
    using com.weldelia.config;
    using com.weldelia.ee.schema;
    using om = net.sf.saxon.om;
    using t = net.sf.saxon.tree;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.pattern;
    
    
    public class XSDElement : com.weldelia.ee.schema.sdoc.SchemaElement
    {
        
        private bool foundTypeReference;
        
        private bool isReference;
        
        private om.StructuredQName elementName;
        
        private com.weldelia.ee.schema.ElementDecl element;
        
        private com.weldelia.ee.schema.ElementParticle elementParticle;
        
        /// <summary>
        /// Each array pair gives one state of the child-sequence automaton: the term at index j of
        /// stateNterms leads to the state at index j of stateNtargets, so each pair must keep equal
        /// lengths.
        /// </summary>
        private static int[] state0terms;
        
        private static int[] state0targets;
        
        private static int[] state1terms;
        
        private static int[] state1targets;
        
        private static int[] state2terms;
        
        private static int[] state2targets;
        
        private static int[] state3terms;
        
        private static int[] state3targets;
        
        private static int[] state4terms;
        
        private static int[] state4targets;
        
        /// <summary>
        /// Index i holds the term list of state i, and stateTargets holds the matching target lists
        /// at the same index; both are passed to checkContentModel by validate.
        /// </summary>
        private static int[][] stateTerms;
        
        private static int[][] stateTargets;
        
        public XSDElement() : 
                base()
        {
        }
        
        public virtual com.weldelia.ee.schema.ElementDecl getElementDeclaration()
        {
            return this.element;
        }
        
        public virtual com.weldelia.ee.schema.ElementParticle getElementParticle()
        {
            return this.elementParticle;
        }

        /// <summary>
        /// Problems are reported through error, warning and invalidAttributeValue, and processing
        /// continues instead of throwing. As a result, even a faulty element leaves the objects in
        /// place that the later phases dereference.
        /// </summary>
        public override void prepareAttributes()
        {
            SingleNamespaceSchema singleNamespaceSchema = this.getSchema();
            net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
            // Computed first because the name branch, the warning heuristic and the final fallback
            // all test it before @ref itself is processed.
            this.isReference = atts.getValue(NamespaceConstant.NULL, "ref") != null;
            string[] attNames;
            // Top-level and local elements accept different attribute sets. Only a top-level
            // element takes abstract, final and substitutionGroup and must have a name; only a
            // local element takes form, ref, minOccurs, maxOccurs and targetNamespace.
            if (this.isTopLevel()) {
                attNames = new string[] {
                        "abstract",
                        "block",
                        "default",
                        "final",
                        "fixed",
                        "id",
                        "name",
                        "nillable",
                        "substitutionGroup",
                        "type"};
                this.allowAttributes(atts, attNames);
                this.requireAttribute(atts, "name");
            }
            else {
                attNames = new string[] {
                        "block",
                        "default",
                        "fixed",
                        "form",
                        "id",
                        "maxOccurs",
                        "minOccurs",
                        "name",
                        "nillable",
                        "ref",
                        "targetNamespace",
                        "type"};
                this.allowAttributes(atts, attNames);
            }
            // An explicit form must be one of two keywords. Without one, a top-level element is
            // always qualified, and a local element takes the schema's elementFormDefault, falling
            // back to unqualified. For example, a local element with no form inside a schema that
            // has no elementFormDefault gets "unqualified", which selects the mode-2 name
            // resolution below.
            string form = atts.getValue(NamespaceConstant.NULL, "form");
            if (form != null) {
                if (!java.lang.String.instancehelper_equals(form, "qualified")) {
                    if (!java.lang.String.instancehelper_equals(form, "unqualified")) {
                        this.invalidAttributeValue("form", form, "Must be \'qualified\' or \'unqualified\'");
                    }
                }
            }
            else {
                if (this.isTopLevel()) {
                    form = "qualified";
                }
                else {
                    form = this.getXSDSchema().getElementFormDefault();
                    if (form == null) {
                        form = "unqualified";
                    }
                }
            }
            // A local targetNamespace is rejected when the compiler's language version is 10,
            // needs @name to be present, and may not appear together with @form.
            string targetNamespace = atts.getValue(NamespaceConstant.NULL, "targetNamespace");
            if (targetNamespace != null) {
                if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10) {
                    this.error("The targetNamespace cannot be defined locally unless XSD 1.1 is enabled");
                }
                if (atts.getValue(NamespaceConstant.NULL, "name") == null) {
                    this.error("If there is no @name then there must be no @targetNamespace");
                }
                this.checkMutuallyExclusiveAttributes("targetNamespace", "form");
            }
            string att = atts.getValue(NamespaceConstant.NULL, "name");
            if (att != null) {
                // A named element always gets a fresh declaration whose generated id is the node's
                // path. It also gets a namespace context, which is kept for resolving names later.
                this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
                this.element.setGeneratedId(net.sf.saxon.tree.util.Navigator.getPath(this));
                this.element.setNamespaceResolver(this.makeNamespaceContext());
                net.sf.saxon.om.StructuredQName qName;
                try {
                    // A local targetNamespace or a qualified form resolves the name with mode 1;
                    // otherwise mode 2 is used.
                    if ((targetNamespace != null) || java.lang.String.instancehelper_equals("qualified", form)) {
                        qName = this.getComponentName(att, 1);
                    }
                    else {
                        qName = this.getComponentName(att, 2);
                    }

                }
                catch (net.sf.saxon.type.SchemaException sex){
                    // A name that fails to parse is replaced by the StandardNames.exq placeholder
                    // and reported, so the declaration still gets a non-null name.
                    qName = net.sf.saxon.om.StandardNames.exq;
                    this.error(java.lang.Throwable.instancehelper_getMessage(sex));
                }

                this.elementName = qName;
                this.element.setElementName(qName);
                // A named local element gets its own particle that points at the declaration it
                // owns, and the particle is registered with the schema.
                if (!this.isTopLevel()) {
                    this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), this);
                    this.elementParticle.setTargetComponentName(qName);
                    this.elementParticle.setReference(this.element);
                    singleNamespaceSchema.addComponent(this.elementParticle);
                    // The warning applies only to a local declaration with no @type, no children
                    // and no @ref. Such a declaration is first compared with compiled global
                    // declarations and then with the schema's children that pass the name test.
                    // Only the local part is compared against their @name, so a global with the
                    // same local name in any namespace triggers it.
                    if (atts.getValue(NamespaceConstant.NULL, "type") == null && !this.hasChildNodes() && !this.isReference) {
                        bool matchesGlobal = singleNamespaceSchema.getElementDecl(qName) != null;
                        if (!matchesGlobal) {
                            string localName = qName.getLocalPart();
                            com.weldelia.ee.schema.sdoc.XSDSchema schemaElement = this.getXSDSchema();
                            t.iter.AxisIterator iter = schemaElement.iterateAxis(AxisInfo.CHILD, new NameTest(net.sf.saxon.type.Type.ELEMENT, 591, this.getNamePool()));
                            net.sf.saxon.om.NodeInfo child;
                            while ((child = iter.next()) != null) {
                                net.sf.saxon.om.NodeInfo nodeInfo = child;
                                if (java.lang.String.instancehelper_equals(localName, nodeInfo.getAttributeValue(NamespaceConstant.NULL, "name"))) {
                                    matchesGlobal = true;
                                }
                            }
                        }
                        // Adding type="xs:anyType" sets @type, which fails the condition above and
                        // so silences the warning.
                        if (matchesGlobal) {
                            this.warning(new java.lang.StringBuilder().append("Local element declaration matches the name of a global element, and allows any content. Did you mean to write ref=\'").append(att).append("\' instead of name=\'").append(att).append("\'? To suppress this warning, add type=\'xs:anyType\'").toString());
                        }
                    }
                }
            } else if (!this.isReference) {
                // Neither @name nor @ref: an error is reported here, and the fallback further down
                // supplies placeholder objects.
                this.error("Either the @name or the @ref attribute must be supplied");
            }

            // If @name was also present, this particle replaces the one created above, although
            // both have been passed to addComponent. The checks below report the conflicting
            // attributes.
            att = atts.getValue(NamespaceConstant.NULL, "ref");
            if (att != null) {
                net.sf.saxon.om.StructuredQName refName;
                try {
                    // A reference name is resolved with mode 0, the same mode used for
                    // substitutionGroup heads and for @type.
                    refName = this.getComponentName(att, 0);
                }
                catch (net.sf.saxon.type.SchemaException sex){
                    refName = net.sf.saxon.om.StandardNames.exq;
                    this.error(java.lang.Throwable.instancehelper_getMessage(sex));
                }

                this.elementName = refName;
                this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), this);
                this.elementParticle.setTargetComponentName(refName);
                singleNamespaceSchema.addComponent(this.elementParticle);
                this.checkMutuallyExclusiveAttributes("ref", "name");
                this.checkMutuallyExclusiveAttributes("ref", "block");
                this.checkMutuallyExclusiveAttributes("ref", "default");
                this.checkMutuallyExclusiveAttributes("ref", "fixed");
                this.checkMutuallyExclusiveAttributes("ref", "form");
                this.checkMutuallyExclusiveAttributes("ref", "nillable");
                this.checkMutuallyExclusiveAttributes("ref", "type");
            }
            if (this.element == null) {
                if (this.isTopLevel()) {
                    this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
                    net.sf.saxon.tree.util.FastStringBuffer buff = new net.sf.saxon.tree.util.FastStringBuffer(64);
                    this.generateId(buff);
                    this.element.setGeneratedId(buff.ToString());
                    this.element.setNamespaceResolver(new InscopeNamespaceResolver(this));
                    this.element.setElementName(new om.StructuredQName(NamespaceConstant.NULL, NamespaceConstant.NULL, new java.lang.StringBuilder().append("unnamed-error-element-at-line-").append(this.getLineNumber()).toString()));
                }
            }
            // A local element with neither name nor ref gets both a placeholder declaration and a
            // placeholder particle. The particle is not added to the schema here.
            if (this.elementParticle == null) {
                if (!this.isTopLevel()) {
                    this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), this);
                    net.sf.saxon.tree.util.FastStringBuffer bbuff = new net.sf.saxon.tree.util.FastStringBuffer(64);
                    this.generateId(bbuff);
                    this.element.setGeneratedId(bbuff.ToString());
                    this.element.setNamespaceResolver(new InscopeNamespaceResolver(this));
                    net.sf.saxon.om.StructuredQName refName = new om.StructuredQName(NamespaceConstant.NULL, NamespaceConstant.NULL, new java.lang.StringBuilder().append("unnamed-error-element-at-line-").append(this.getLineNumber()).toString());
                    this.element.setElementName(refName);
                    this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), this);
                    this.elementParticle.setTargetComponentName(refName);
                }
            }
            this.processId();
            // Skipped only for a pure reference; the declaration attributes below belong to the
            // referenced global declaration.
            if (this.element != null) {
                att = atts.getValue(NamespaceConstant.NULL, "abstract");
                if (att != null) {
                    bool isAbstract = this.parseBooleanAttribute("abstract", att);
                    this.element.setAbstract(isAbstract);
                }
                // A missing block falls back to the schema's blockDefault; an explicit value is
                // parsed by parseFinalOrBlock.
                att = atts.getValue(NamespaceConstant.NULL, "block");
                if (att == null) {
                    if (this.element != null) {
                        this.element.setBlock(this.getXSDSchema().getBlockDefault());
                    }
                } else {
                    int block = this.parseFinalOrBlock("block", att, 19);
                    this.element.setBlock(block);
                }
                att = atts.getValue(NamespaceConstant.NULL, "default");
                if (att != null) {
                    this.element.setValueConstraint(new ValueConstraint(ValueConstraint.Variety.DEFAULT, att));
                }
                // A missing final falls back to the schema's finalDefault. final is accepted only
                // at top level, although this branch also runs for local declarations.
                att = atts.getValue(NamespaceConstant.NULL, "final");
                if (att == null) {
                    if (this.element != null) {
                        this.element.setFinalProhibitions(this.getXSDSchema().getFinalDefault());
                    }
                } else {
                    int finl = this.parseFinalOrBlock("final", att, 3);
                    this.element.setFinalProhibitions(finl);
                }
                // When both default and fixed are present, the conflict is reported and the
                // default value constraint set above is kept.
                att = atts.getValue(NamespaceConstant.NULL, "fixed");
                if (att != null) {
                    if (atts.getValue(NamespaceConstant.NULL, "default") != null) {
                        this.mutuallyExclusiveAttributes("default", "fixed");
                    } else {
                        this.element.setValueConstraint(new ValueConstraint(ValueConstraint.Variety.FIXED, att));
                    }
                }
                att = atts.getValue(NamespaceConstant.NULL, "substitutionGroup");
                if (att != null) {
                    // The value is split on whitespace and each token is resolved on its own. For
                    // "a:x b:y", a bad a:x is reported while b:y is still added as a head.
                    java.util.StringTokenizer eqn = new java.util.StringTokenizer(att, " \t\r\n");
                    while (eqn.hasMoreTokens()) {
                        string token = eqn.nextToken();
                        net.sf.saxon.om.StructuredQName sg;
                        try {
                            sg = this.getComponentName(token, 0);
                            this.element.addSubstitutionGroupHead(sg);
                        }
                        catch (net.sf.saxon.type.SchemaException sex){
                            this.error(java.lang.Throwable.instancehelper_getMessage(sex));
                        }
                    }
                }
                att = atts.getValue(NamespaceConstant.NULL, "type");
                if (att != null) {
                    // The flag is set before resolution so that validate still catches an inline
                    // type even if this name is invalid.
                    this.foundTypeReference = true;
                    com.weldelia.ee.schema.TypeReference typeRef;
                    try {
                        int bbfingerprint = this.getFingerprint(att, 0);
                        this.checkPermittedType(bbfingerprint, att, "an element type");
                        // Only a resolved and permitted type name reaches the declaration; on
                        // failure the error is reported and no type reference is set.
                        typeRef = new TypeReference(bbfingerprint, this.element.getConfiguration(), this);
                        this.element.setTypeReference(typeRef);
                    }
                    catch (net.sf.saxon.type.SchemaException sex){
                        this.error(java.lang.Throwable.instancehelper_getMessage(sex));
                    }
                }
                att = atts.getValue(NamespaceConstant.NULL, "nillable");
                if (att != null) {
                    bool ddb = this.parseBooleanAttribute("nillable", att);
                    this.element.setNillable(ddb);
                }
            }
            // min defaults to 1 for the comparison, but setMinOccurs is called only when minOccurs
            // is actually written.
            if (this.elementParticle != null) {
                att = atts.getValue(NamespaceConstant.NULL, "minOccurs");
                int min = 1;
                if (att != null) {
                    min = this.processMinOccurs(att);
                    this.elementParticle.setMinOccurs(min);
                }
                att = atts.getValue(NamespaceConstant.NULL, "maxOccurs");
                if (att != null) {
                    int max = this.processMaxOccurs(att);
                    // A negative result from processMaxOccurs skips the comparison. For example,
                    // minOccurs="3" maxOccurs="2" reports an error, but the particle still
                    // receives 2.
                    if (max >= 0 && max < min) {
                        this.error("maxOccurs is less than minOccurs");
                    }
                    this.elementParticle.setMaxOccurs(max);
                }
                else {
                    // Without maxOccurs, the particle's maximum becomes 1. The check then reads
                    // the particle's stored minimum, so minOccurs="2" alone gives 2 > 1 and
                    // reports an error.
                    if (min > 0) {
                        this.elementParticle.setMaxOccurs(1);
                    } else {
                        this.elementParticle.setMaxOccurs(1);
                    }
                    int max = this.elementParticle.getMaxOccurs();
                    if (max != -1 && this.elementParticle.getMinOccurs() > max) {
                        this.error("maxOccurs must not be less than minOccurs");
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs after prepareAttributes and relies on isReference and foundTypeReference from it.
        /// It checks a local targetNamespace, the order of the children, and what each kind of
        /// child conflicts with.
        /// </summary>
        public override void validate(SchemaCompiler compiler)
        {
            string targetNamespace = this.getAttributeValue(NamespaceConstant.NULL, "targetNamespace");
            // The local-namespace check runs only when the value differs from the schema's own
            // target namespace.
            if (targetNamespace != null && !java.lang.String.instancehelper_equals(targetNamespace, this.getXSDSchema().getTargetNamespace())) {
                this.checkLocalTargetNamespace("element");
            }
            // The child sequence is checked against the static state tables built in the static
            // constructor.
            this.checkContentModel(com.weldelia.ee.schema.sdoc.XSDElement.stateTerms, com.weldelia.ee.schema.sdoc.XSDElement.stateTargets, false);
            if (this.element != null) {
                // The ancestor axis yields the nearest ancestor first, and the loop stops at the
                // first complex type or group. So an element inside a group inside a complex type
                // records the group.
                t.iter.AxisIterator iter = this.iterateAxis(AxisInfo.ANCESTOR);
                net.sf.saxon.om.NodeInfo ancestor;
                while ((ancestor = iter.next()) != null) {
                    if (ancestor is com.weldelia.ee.schema.sdoc.XSDComplexType) {
                        this.element.setContainingComplexType(((com.weldelia.ee.schema.sdoc.XSDComplexType)ancestor).getComplexType());
                        break;
                        
                    }
                    if (ancestor is com.weldelia.ee.schema.sdoc.XSDGroup) {
                        this.element.setContainingModelGroup(((com.weldelia.ee.schema.sdoc.XSDGroup)ancestor).getGroupDeclaration());
                        break;
                        
                    }
                }
            }
            // Holds the previous alternative. When a new alternative arrives, the previous one is
            // reported if it has no condition, so only the last alternative may omit its test.
            // With three alternatives where the second has no test, the error is raised on the
            // second when the third is seen.
            com.weldelia.ee.schema.sdoc.XSDAlternative prevAlt = null;
            t.iter.AxisIterator iterator = this.iterateAxis(AxisInfo.CHILD);
            net.sf.saxon.tree.linked.NodeImpl node;
            while ((node = (net.sf.saxon.tree.linked.NodeImpl)iterator.next()) != null) {
                string name = node.getLocalPart();
                int fingerprint = node.getFingerprint();
                switch (fingerprint) {
                    case StandardNames.XS_ANNOTATION:
                    
                    {
                        break;
                        
                    }
                    
                    case StandardNames.XS_COMPLEX_TYPE:
                    
                    {
                        // Conflicts with ref and with type are checked separately, so both can be
                        // reported for the same child.
                        if (this.isReference) {
                            this.mutuallyExclusiveElementAndAttribute("complexType", "ref");
                        }
                        if (this.foundTypeReference) {
                            this.mutuallyExclusiveElementAndAttribute("complexType", "type");
                            break;
                            
                        }
                        break;
                        
                    }
                    
                    case StandardNames.XS_SIMPLE_TYPE:
                    
                    {
                        if (this.isReference) {
                            this.mutuallyExclusiveElementAndAttribute("simpleType", "ref");
                        }
                        if (this.foundTypeReference) {
                            this.mutuallyExclusiveElementAndAttribute("simpleType", "type");
                            break;
                            
                        }
                        break;
                        
                    }
                    
                    case StandardNames.XS_ALTERNATIVE:
                    
                    {
                        if (this.isReference) {
                            this.mutuallyExclusiveElementAndAttribute("alternative", "ref");
                        }
                        // Under language version 10 the method returns here, so children after the
                        // first alternative are not checked at all.
                        if (compiler.getLanguageVersion() == 10) {
                            this.error("Conditional Type Assignment requires XML Schema 1.1 to be enabled");
                            return;
                            
                        }
                        if (prevAlt != null && prevAlt.getTypeAlternative().getCondition() == null) {
                            prevAlt.error("The test attribute is required on all alternatives except the last");
                        }
                        prevAlt = (com.weldelia.ee.schema.sdoc.XSDAlternative)node;
                        break;
                        
                    }
                    
                    // Identity constraints are allowed on any declaration but conflict with ref.
                    case StandardNames.XS_KEY:
                    case StandardNames.XS_KEYREF:
                    case StandardNames.XS_UNIQUE:
                    
                    {
                        if (this.isReference) {
                            this.mutuallyExclusiveElementAndAttribute(name, "ref");
                        }
                        break;
                        
                    }
                    
                    default:
                    {
                        // Any other child, including a non-schema element, is reported as illegal.
                        this.illegalElement(node);
                        break;
                        
                    }
                    
                }
            }
        }
        
        /// <summary>
        /// Every one of the five states accepts, so the children may stop after any accepted term,
        /// including after none.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return state == 0 || state == 1 || state == 2 || state == 3 || state == 4;
        }
        
        /// <summary>
        /// Links the compiled child components into the declaration. It returns early for
        /// references, which is why it may dereference element, since every non-reference has one
        /// after prepareAttributes.
        /// </summary>
        public override void postValidate(SchemaCompiler compiler)
        {
            if (this.isReference) {
                return;
            }
            com.weldelia.ee.schema.TypeAlternative determinator = null;
            t.iter.AxisIterator iter = this.iterateAxis(AxisInfo.CHILD);
            net.sf.saxon.tree.linked.NodeImpl node;
            while ((node = (net.sf.saxon.tree.linked.NodeImpl)iter.next()) != null) {
                int fingerprint = node.getFingerprint();
                switch (fingerprint) {
                    case StandardNames.XS_COMPLEX_TYPE:
                    
                    {
                        // An inline complex type becomes the declaration's type. The reference is
                        // built from the type's own fingerprint, its target is set directly to the
                        // inline definition, and the type is told which element declaration
                        // contains it.
                        UserComplexType uct = ((com.weldelia.ee.schema.sdoc.XSDComplexType)node).getComplexType();
                        com.weldelia.ee.schema.TypeReference typeRef = new TypeReference(uct.getFingerprint(), this.element.getConfiguration(), node);
                        typeRef.setTarget(uct);
                        this.element.setTypeReference(typeRef);
                        uct.setContainingDeclaration(this.elementName, true);
                        break;
                        
                    }
                    
                    case StandardNames.XS_SIMPLE_TYPE:
                    
                    {
                        // An inline simple type is handled the same way and additionally receives
                        // the declaration as its context component.
                        SimpleTypeDefinition ust = ((com.weldelia.ee.schema.sdoc.XSDSimpleType)node).getSimpleTypeDefinition();
                        com.weldelia.ee.schema.TypeReference typeRef = new TypeReference(ust.getFingerprint(), this.element.getConfiguration(), node);
                        typeRef.setTarget(ust);
                        this.element.setTypeReference(typeRef);
                        ust.setContainingDeclaration(this.elementName, true);
                        ust.setContextComponent(this.element);
                        break;
                        
                    }
                    
                    case StandardNames.XS_ALTERNATIVE:
                    
                    {
                        // Alternatives are added in document order, and determinator ends up
                        // holding the last one.
                        determinator = ((com.weldelia.ee.schema.sdoc.XSDAlternative)node).getTypeAlternative();
                        this.element.addTypeAlternative(determinator);
                        break;
                        
                    }
                    
                    case StandardNames.XS_KEY:
                    case StandardNames.XS_KEYREF:
                    case StandardNames.XS_UNIQUE:
                    
                    {
                        // Each key, keyref or unique child contributes its compiled constraint
                        // reference to the declaration.
                        com.weldelia.ee.schema.IdentityConstraintReference icr = ((com.weldelia.ee.schema.sdoc.XSDIdentityConstraint)node).getIdentityConstraint();
                        this.element.addIdentityConstraint(icr);
                        break;
                        
                    }
                    
                }
            }
            // If the last alternative has a test, a default alternative with no test is appended.
            // It uses the declared type fingerprint, or 572 when that is -1. For example, two
            // alternatives that both have tests end up with three entries.
            if (determinator != null && determinator.getCondition() != null) {
                EnterpriseConfiguration config = (EnterpriseConfiguration)this.getConfiguration();
                determinator = new TypeAlternative(config, null, null);
                int fing = this.element.getTypeFingerprint();
                if (fing == -1) {
                    fing = 572;
                }
                determinator.setTypeReference(new TypeReference(fing, config, this.element));
                determinator.setLocator(this);
                this.element.addTypeAlternative(determinator);
            }
        }
        
        /// <summary>
        /// Builds the per-state term and target arrays. Reading the pairs: from state 0, the first
        /// term moves to state 1 and is absent from every later state; state 3 keeps three terms,
        /// all of which lead back to state 3; and term 577 leads to state 4 from every state except
        /// 3.
        /// </summary>
        static XSDElement()
        {
            com.weldelia.ee.schema.sdoc.XSDElement.state0terms = new int[] {
                    578,
                    621,
                    599,
                    588,
                    600,
                    625,
                    577};
            com.weldelia.ee.schema.sdoc.XSDElement.state0targets = new int[] {
                    1,
                    2,
                    3,
                    2,
                    3,
                    3,
                    4};
            com.weldelia.ee.schema.sdoc.XSDElement.state1terms = new int[] {
                    621,
                    599,
                    588,
                    600,
                    625,
                    577};
            com.weldelia.ee.schema.sdoc.XSDElement.state1targets = new int[] {
                    2,
                    3,
                    2,
                    3,
                    3,
                    4};
            com.weldelia.ee.schema.sdoc.XSDElement.state2terms = new int[] {
                    599,
                    600,
                    625,
                    577};
            com.weldelia.ee.schema.sdoc.XSDElement.state2targets = new int[] {
                    3,
                    3,
                    3,
                    4};
            com.weldelia.ee.schema.sdoc.XSDElement.state3terms = new int[] {
                    599,
                    600,
                    625};
            com.weldelia.ee.schema.sdoc.XSDElement.state3targets = new int[] {
                    3,
                    3,
                    3};
            com.weldelia.ee.schema.sdoc.XSDElement.state4terms = new int[] {
                    599,
                    600,
                    625,
                    577};
            com.weldelia.ee.schema.sdoc.XSDElement.state4targets = new int[] {
                    3,
                    3,
                    3,
                    4};
            com.weldelia.ee.schema.sdoc.XSDElement.stateTerms = new int[][] {
                    com.weldelia.ee.schema.sdoc.XSDElement.state0terms,
                    com.weldelia.ee.schema.sdoc.XSDElement.state1terms,
                    com.weldelia.ee.schema.sdoc.XSDElement.state2terms,
                    com.weldelia.ee.schema.sdoc.XSDElement.state3terms,
                    com.weldelia.ee.schema.sdoc.XSDElement.state4terms};
            com.weldelia.ee.schema.sdoc.XSDElement.stateTargets = new int[][] {
                    com.weldelia.ee.schema.sdoc.XSDElement.state0targets,
                    com.weldelia.ee.schema.sdoc.XSDElement.state1targets,
                    com.weldelia.ee.schema.sdoc.XSDElement.state2targets,
                    com.weldelia.ee.schema.sdoc.XSDElement.state3targets,
                    com.weldelia.ee.schema.sdoc.XSDElement.state4targets};
        }
    }
}
