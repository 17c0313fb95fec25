/*
 * Reads one element-declaration node of a schema document and builds the compiled objects that
 * stand for it: an ElementDecl for a named or top-level declaration, and an ElementParticle for
 * any local use. prepareAttributes runs first, checks the attributes, resolves names, and fills
 * both objects. validate then checks the child nodes against the static transition tables and
 * checks which attribute and child combinations may not appear together. postValidate runs last
 * and copies the inline types, identity constraints and type alternatives from the child nodes
 * into the ElementDecl. The element and elementParticle fields carry state from one phase to the
 * next.
 */
using com.weldelia.config;
using java.lang;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.schema.sdoc
{
    /// <summary>
    /// A schema-document node for an element declaration, top-level or local, named or by
    /// reference; SchemaElement drives its three phases in order.
    /// </summary>
    public class XSDElement : SchemaElement
    {
        /// <summary>
        /// Set by prepareAttributes as soon as a type attribute is present, before that name
        /// resolves. So validate still flags an inline simpleType or complexType as conflicting
        /// even when the type name failed to resolve.
        /// </summary>
        private bool foundTypeReference;
        /// <summary>
        /// True when a ref attribute is present at all, whether or not it resolves. validate uses
        /// it for the exclusion checks, and postValidate returns at once when it is set.
        /// </summary>
        private bool isReference;
        /// <summary>
        /// Name code from the name attribute, replaced by the ref name code when ref is also
        /// present; postValidate passes it to inline types as their containing declaration.
        /// </summary>
        private int elementNameCode;
        /// <summary>
        /// Stays null for a local declaration that has only ref, so every step that fills or reads
        /// the declaration first checks for null.
        /// </summary>
        private ElementDecl element;
        /// <summary>
        /// Stays null for a top-level declaration, since only local declarations or references take
        /// part in a content model.
        /// </summary>
        private ElementParticle elementParticle;
        /// <summary>
        /// The five stateNterms/stateNtargets pairs are parallel arrays: position i of a terms
        /// array is a child fingerprint, and position i of the targets array is the state that
        /// child leads to.
        /// </summary>
        private static readonly int[] state0terms;
        private static readonly int[] state0targets;
        private static readonly int[] state1terms;
        private static readonly int[] state1targets;
        private static readonly int[] state2terms;
        private static readonly int[] state2targets;
        private static readonly int[] state3terms;
        private static readonly int[] state3targets;
        private static readonly int[] state4terms;
        private static readonly int[] state4targets;
        /// <summary>
        /// Indexed by state number, 0 to 4, and given to checkContentModel together with
        /// stateTargets.
        /// </summary>
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

        public static void Placeholder()
        {
        }

        public XSDElement()
        {
            this.foundTypeReference = false;
            this.isReference = false;
            this.element = (ElementDecl)null;
            this.elementParticle = (ElementParticle)null;
        }

        public virtual int getElementNameCode()
        {
            return this.elementNameCode;
        }

        public virtual ElementParticle getElementParticle()
        {
            return this.elementParticle;
        }

        /// <summary>
        /// Works in a fixed order: allowed attributes, the form, the name, the ref, error
        /// placeholders, then declaration properties, then occurrence bounds. Later steps depend on
        /// element and elementParticle having been created by the earlier ones.
        /// </summary>
        public override void prepareAttributes()
        {
            SingleNamespaceSchema schema = this.getSchema();
            AttributeCollection attributes = ((SchemaElement)this).getAttributeList();
            // Computed first because the name branch reads it to decide whether to warn. It is
            // also true when ref is present together with name.
            this.isReference = (attributes.getValue("", "ref") != null);
            // Top-level declarations may not carry ref, form, minOccurs, maxOccurs or
            // targetNamespace, and they must have a name. Local declarations may not carry
            // abstract, final or substitutionGroup.
            if (this.isTopLevel())
            {
                this.allowAttributes(attributes, new string[]
				{
					"abstract",
					"block",
					"default",
					"final",
					"fixed",
					"id",
					"name",
					"nillable",
					"substitutionGroup",
					"type"
				});
                this.requireAttribute(attributes, "name");
            }
            else
            {
                this.allowAttributes(attributes, new string[]
				{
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
					"type"
				});
            }
            string form = attributes.getValue("", "form");
            if (form != null)
            {
                if (!java.lang.String.instancehelper_equals(form, "qualified") && !java.lang.String.instancehelper_equals(form, "unqualified"))
                {
                    this.invalidAttributeValue("form", form, "Must be 'qualified' or 'unqualified'");
                }
            }
            else if (this.isTopLevel())
            {
                form = "qualified";
            }
            else
            {
                form = this.getXSDSchema().getElementFormDefault();
                if (form == null)
                {
                    form = "unqualified";
                }
            }
            string targetNamespace = attributes.getValue("", "targetNamespace");
            if (targetNamespace != null)
            {
                // The error text ties language version 10 to a schema processor without XSD 1.1
                // enabled. The check reports the error and processing continues.
                if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
                {
                    this.error("The targetNamespace cannot be defined locally unless XSD 1.1 is enabled");
                }
                if (attributes.getValue("", "name") == null)
                {
                    this.error("If there is no @name then there must be no @targetNamespace");
                }
                // The check runs only when targetNamespace is present, so form alone is never
                // reported here.
                this.checkMutuallyExclusiveAttributes("targetNamespace", "form");
            }
            string value = attributes.getValue("", "name");
            if (value != null)
            {
                // The generated id is the node's path, so two declarations in one document get
                // different ids.
                this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), (javax.xml.transform.SourceLocator)this);
                this.element.setGeneratedId(Navigator.getPath(this));
                this.element.setNamespaceResolver(new InscopeNamespaceResolver(this));
                int nameCode;
                try
                {
                    // A local targetNamespace forces the qualified resolution mode even if form
                    // says unqualified. That pairing has already been reported as an error above.
                    if (targetNamespace != null || java.lang.String.instancehelper_equals("qualified", form))
                    {
                        nameCode = this.getNameCode(value, 1);
                    }
                    else
                    {
                        nameCode = this.getNameCode(value, 2);
                    }
                }
                catch (SchemaException ex)
                {
                    // After the error is reported, a fixed fallback code is kept so the
                    // declaration and particle still get a name code and later steps can run.
                    nameCode = 574;
                    this.error(ex.getMessage());
                }
                this.elementNameCode = nameCode;
                this.element.setNameCode(nameCode);
                // A local named declaration gets a particle that points at its own ElementDecl.
                // The particle is registered with the schema, but the ElementDecl itself is not
                // registered here.
                if (!this.isTopLevel())
                {
                    this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), (javax.xml.transform.SourceLocator)this);
                    this.elementParticle.setNameCode(nameCode);
                    this.elementParticle.setReference(this.element);
                    schema.addComponent(this.elementParticle);
                    // The warning check runs only for a bare local declaration: no type attribute,
                    // no child nodes and no ref. Such a declaration accepts any content.
                    if (attributes.getValue("", "type") == null && !this.hasChildNodes() && !this.isReference)
                    {
                        // The name code is masked to its low 20 bits before looking up a global
                        // declaration already known to the schema.
                        bool matchesGlobal = schema.getElementDecl(nameCode & 1048575) != null;
                        if (!matchesGlobal)
                        {
                            string localName = this.getNamePool().getLocalName(nameCode);
                            XSDSchema xsdschema = this.getXSDSchema();
                            // If the schema has no global declaration of that name yet, the schema
                            // document's own nodes that pass the name test are scanned. Any node
                            // whose name attribute equals the local name counts as a match. The
                            // whole iterator is consumed even after a match.
                            AxisIterator axisIterator = xsdschema.iterateAxis(3, new NameTest(1, 591, this.getNamePool()));
                            NodeInfo nodeInfo;
                            while ((nodeInfo = axisIterator.next()) != null)
                            {
                                if (java.lang.String.instancehelper_equals(localName, Navigator.getAttributeValue(nodeInfo, "", "name")))
                                {
                                    matchesGlobal = true;
                                }
                            }
                        }
                        if (matchesGlobal)
                        {
                            this.warning("Local element declaration matches the name of a global element, and allows any content. Did you mean to write ref='" + value + "' instead of name='" + value + "'? To suppress this warning, add type='xs:anyType'");
                        }
                    }
                }
            }
            else if (!this.isReference)
            {
                this.error("Either the @name or the @ref attribute must be supplied");
            }
            // Runs even when the name branch above has already run, so a declaration with both
            // name and ref ends up with the ref particle and the ref name code. The exclusion
            // check below then reports the conflict.
            value = attributes.getValue("", "ref");
            if (value != null)
            {
                int refNameCode;
                try
                {
                    refNameCode = this.getNameCode(value, 0);
                }
                catch (SchemaException ex)
                {
                    // An unresolvable ref gets a fresh name in no namespace, so the particle still
                    // has a name code.
                    refNameCode = this.getNamePool().allocate("", "", "error-object");
                    this.error(ex.getMessage());
                }
                this.elementNameCode = refNameCode;
                // This particle gets no reference to an ElementDecl, only the referenced name
                // code.
                this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), (javax.xml.transform.SourceLocator)this);
                this.elementParticle.setNameCode(refNameCode);
                schema.addComponent(this.elementParticle);
                // The checks below report, one by one, any of these attributes written alongside
                // ref.
                this.checkMutuallyExclusiveAttributes("ref", "name");
                this.checkMutuallyExclusiveAttributes("ref", "block");
                this.checkMutuallyExclusiveAttributes("ref", "default");
                this.checkMutuallyExclusiveAttributes("ref", "fixed");
                this.checkMutuallyExclusiveAttributes("ref", "form");
                this.checkMutuallyExclusiveAttributes("ref", "nillable");
                this.checkMutuallyExclusiveAttributes("ref", "type");
            }
            if (this.element == null && this.isTopLevel())
            {
                this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), (javax.xml.transform.SourceLocator)this);
                FastStringBuffer fastStringBuffer = new FastStringBuffer(64);
                base.generateId(fastStringBuffer);
                this.element.setGeneratedId(fastStringBuffer.toString());
                this.element.setNamespaceResolver(new InscopeNamespaceResolver(this));
                this.element.setNameCode(this.getNamePool().allocate("", "", "unnamed-error-element-at-line-" + base.getLineNumber()));
            }
            // A local declaration with neither name nor ref has already been reported. It gets a
            // placeholder declaration and particle with the same line-based name, and the particle
            // is not added to the schema.
            if (this.elementParticle == null && !this.isTopLevel())
            {
                this.element = new ElementDecl((EnterpriseConfiguration)this.getConfiguration(), this.isTopLevel(), (javax.xml.transform.SourceLocator)this);
                FastStringBuffer fastStringBuffer2 = new FastStringBuffer(64);
                base.generateId(fastStringBuffer2);
                this.element.setGeneratedId(fastStringBuffer2.toString());
                this.element.setNamespaceResolver(new InscopeNamespaceResolver(this));
                int nameCode = this.getNamePool().allocate("", "", "unnamed-error-element-at-line-" + base.getLineNumber());
                this.element.setNameCode(nameCode);
                this.elementParticle = new ElementParticle((EnterpriseConfiguration)this.getConfiguration(), (javax.xml.transform.SourceLocator)this);
                this.elementParticle.setNameCode(nameCode);
            }
            this.processId();
            // Skipped only for a local declaration with ref alone, since that case never creates
            // element.
            if (this.element != null)
            {
                value = attributes.getValue("", "abstract");
                if (value != null)
                {
                    bool isAbstract = this.parseBooleanAttribute("abstract", value);
                    this.element.setAbstract(isAbstract);
                }
                // A missing block or final takes the schema's blockDefault or finalDefault, so the
                // declaration always has a value for both.
                value = attributes.getValue("", "block");
                if (value == null)
                {
                    if (this.element != null)
                    {
                        this.element.setBlock(this.getXSDSchema().getBlockDefault());
                    }
                }
                else
                {
                    int block = this.parseFinalOrBlock("block", value, 19);
                    this.element.setBlock(block);
                }
                value = attributes.getValue("", "default");
                if (value != null)
                {
                    this.element.setDefaultValue(value);
                }
                value = attributes.getValue("", "final");
                if (value == null)
                {
                    if (this.element != null)
                    {
                        this.element.setFinalProhibitions(this.getXSDSchema().getFinalDefault());
                    }
                }
                else
                {
                    int finalProhibitions = this.parseFinalOrBlock("final", value, 3);
                    this.element.setFinalProhibitions(finalProhibitions);
                }
                value = attributes.getValue("", "fixed");
                if (value != null)
                {
                    // When both default and fixed are present, the exclusion error is reported and
                    // the fixed value is never stored, so only the default stays on the
                    // declaration.
                    if (attributes.getValue("", "default") != null)
                    {
                        this.mutuallyExclusiveAttributes("default", "fixed");
                    }
                    else
                    {
                        StringValue fixedValue = StringValue.makeStringValue(CharSequence.Cast(value));
                        this.element.setFixedValue(fixedValue);
                    }
                }
                value = attributes.getValue("", "substitutionGroup");
                if (value != null)
                {
                    // substitutionGroup may list several heads separated by whitespace. Each one
                    // is resolved on its own, and a bad one is reported without stopping the rest.
                    // For example, "a:x b:y" adds two heads if both resolve.
                    StringTokenizer stringTokenizer = new StringTokenizer(value, " \t\r\n");
                    while (stringTokenizer.hasMoreTokens())
                    {
                        string headName = stringTokenizer.nextToken();
                        try
                        {
                            int headNameCode = this.getNameCode(headName, 0);
                            this.element.addSubstitutionGroupHead(headNameCode);
                        }
                        catch (SchemaException ex)
                        {
                            this.error(ex.getMessage());
                        }
                    }
                }
                value = attributes.getValue("", "type");
                if (value != null)
                {
                    // The flag is set before the name is resolved and checked; a resolution
                    // failure is reported, but the flag stays set.
                    this.foundTypeReference = true;
                    try
                    {
                        int fingerprint = this.getFingerprint(value, 0);
                        this.checkPermittedType(fingerprint, value, "an element type");
                        TypeReference typeReference = new TypeReference(fingerprint, this.element.getConfiguration(), (javax.xml.transform.SourceLocator)this);
                        this.element.setTypeReference(typeReference);
                    }
                    catch (SchemaException ex)
                    {
                        this.error(ex.getMessage());
                    }
                }
                value = attributes.getValue("", "nillable");
                if (value != null)
                {
                    bool nillable = this.parseBooleanAttribute("nillable", value);
                    this.element.setNillable(nillable);
                }
            }
            if (this.elementParticle != null)
            {
                value = attributes.getValue("", "minOccurs");
                // minOccurs defaults to 1 for the comparison below, and the particle's own value
                // is set only when the attribute is present.
                int minOccurs = 1;
                if (value != null)
                {
                    minOccurs = this.processMinOccurs(value);
                    this.elementParticle.setMinOccurs(minOccurs);
                }
                value = attributes.getValue("", "maxOccurs");
                if (value != null)
                {
                    int max = this.processMaxOccurs(value);
                    // A negative result from processMaxOccurs skips the comparison. For example,
                    // minOccurs="2" maxOccurs="1" is reported, and maxOccurs is still stored.
                    if (max >= 0 && max < minOccurs)
                    {
                        this.error("maxOccurs is less than minOccurs");
                    }
                    this.elementParticle.setMaxOccurs(max);
                }
                else
                {
                    // When maxOccurs is absent, it is 1, so minOccurs="3" without maxOccurs is
                    // reported below.
                    if (minOccurs > 0)
                    {
                        this.elementParticle.setMaxOccurs(1);
                    }
                    else
                    {
                        this.elementParticle.setMaxOccurs(1);
                    }
                    // Reads the bounds back from the particle, so a stored maxOccurs of -1 skips
                    // the check and any other value is compared with the minOccurs already set.
                    int maxOccurs = this.elementParticle.getMaxOccurs();
                    if (maxOccurs != -1 && this.elementParticle.getMinOccurs() > maxOccurs)
                    {
                        this.error("maxOccurs must not be less than minOccurs");
                    }
                }
            }
        }

        public virtual ElementDecl getElementDeclaration()
        {
            return this.element;
        }

        /// <summary>
        /// Runs after prepareAttributes. Checks the local target namespace, the order of child
        /// nodes, and which child kinds may not appear with ref or type. It also links the
        /// declaration to the complex type that contains it.
        /// </summary>
        public override void validate(SchemaCompiler compiler)
        {
            // The local-targetNamespace check is called only when the value differs from the
            // schema's own target namespace.
            string attributeValue = base.getAttributeValue("", "targetNamespace");
            if (attributeValue != null && !java.lang.String.instancehelper_equals(attributeValue, this.getXSDSchema().getTargetNamespace()))
            {
                this.checkLocalTargetNamespace("element");
            }
            // Runs the transition tables over the children in document order. For example,
            // children 578, 588, 577, 599 go through states 0, 1, 2, 4 and 3; a 577 child placed
            // after 599 has no transition from state 3.
            base.checkContentModel(XSDElement.stateTerms, XSDElement.stateTargets, false);
            if (this.element != null)
            {
                // Stops at the first XSDComplexType on axis 0 and records its compiled type as the
                // containing complex type. Declarations without one keep no containing type.
                AxisIterator axisIterator = this.iterateAxis(0);
                NodeInfo ancestor;
                while ((ancestor = axisIterator.next()) != null)
                {
                    if (!(ancestor is XSDComplexType))
                    {
                        continue;
                    }
                    this.element.setContainingComplexType(((XSDComplexType)(object)ancestor).getComplexType());
                    break;
                }
            }
            // Holds the previous alternative child, so that each alternative, once another follows
            // it, is checked for a test.
            XSDAlternative lastAlternative = null;
            AxisIterator axisIterator2 = this.iterateAxis(3);
            NodeInfo nodeInfo;
            while ((nodeInfo = axisIterator2.next()) != null)
            {
                string localPart = nodeInfo.getLocalPart();
                int fingerprint = nodeInfo.getFingerprint();
                switch (fingerprint)
                {
                    case 577:
                        if (this.isReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute("alternative", "ref");
                        }
                        if (compiler.getLanguageVersion() == 10)
                        {
                            this.error("Conditional Type Assignment requires XML Schema 1.1 to be enabled");
                            // Returns after the first alternative child when language version is
                            // 10, so no later children are checked in this pass.
                            return;
                        }
                        // The error is reported on the earlier alternative, since only the last
                        // one may omit its test.
                        if (lastAlternative != null && lastAlternative.getTypeAlternative().getCondition() == null)
                        {
                            ((SchemaElement)lastAlternative).error("The test attribute is required on all alternatives except the last");
                        }
                        lastAlternative = (XSDAlternative)(object)nodeInfo;
                        break;
                    case 578:
                        break;
                    case 588:
                        if (this.isReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute("complexType", "ref");
                        }
                        if (this.foundTypeReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute("complexType", "type");
                        }
                        break;
                    case 599:
                    case 600:
                    case 625:
                        if (this.isReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute(localPart, "ref");
                        }
                        break;
                    case 621:
                        if (this.isReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute("simpleType", "ref");
                        }
                        if (this.foundTypeReference)
                        {
                            this.mutuallyExclusiveElementAndAttribute("simpleType", "type");
                        }
                        break;
                    // Any child fingerprint not listed above is reported as illegal, even if the
                    // tables would accept it.
                    default:
                        this.illegalElement(nodeInfo);
                        break;
                }
            }
        }

        /// <summary>
        /// Every state 0 to 4 accepts the end of the children, so any sequence the tables accept is
        /// complete, including no children at all.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return state == 0 || state == 1 || state == 2 || state == 3 || state == 4;
        }

        /// <summary>
        /// Runs last and moves the compiled results of the child nodes into the ElementDecl. It
        /// does nothing for declarations that have ref, so element is not read in that case.
        /// </summary>
        public override void postValidate(SchemaCompiler compiler)
        {
            if (this.isReference)
            {
                return;
            }
            // Ends up holding the last alternative child's TypeAlternative, or null when there is
            // none.
            TypeAlternative typeAlternative = null;
            AxisIterator axisIterator = this.iterateAxis(3);
            NodeInfo child;
            while ((child = axisIterator.next()) != null)
            {
                int fingerprint = child.getFingerprint();
                switch (fingerprint)
                {
                    case 577:
                        typeAlternative = ((XSDAlternative)(object)child).getTypeAlternative();
                        this.element.addTypeAlternative(typeAlternative);
                        break;
                    // The inline type's reference is created with its target already set, so it
                    // never needs to be looked up by name. The type is also told that this
                    // declaration contains it.
                    case 588:
                        {
                            UserComplexType complexType = ((XSDComplexType)(object)child).getComplexType();
                            TypeReference typeReference = new TypeReference(complexType.getFingerprint(), this.element.getConfiguration(), (javax.xml.transform.SourceLocator)(XSDComplexType)(object)child);
                            typeReference.setTarget(complexType);
                            this.element.setTypeReference(typeReference);
                            complexType.setContainingDeclaration(this.elementNameCode, true);
                            break;
                        }
                    case 599:
                    case 600:
                    case 625:
                        {
                            IdentityConstraintReference identityConstraintReference = ((XSDIdentityConstraint)(object)child).getIdentityConstraint();
                            this.element.addIdentityConstraint(identityConstraintReference);
                            break;
                        }
                    case 621:
                        {
                            SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)(object)child).getSimpleTypeDefinition();
                            TypeReference typeReference2 = new TypeReference(simpleTypeDefinition.getFingerprint(), this.element.getConfiguration(), (javax.xml.transform.SourceLocator)(XSDSimpleType)(object)child);
                            typeReference2.setTarget(simpleTypeDefinition);
                            this.element.setTypeReference(typeReference2);
                            simpleTypeDefinition.setContainingDeclaration(this.elementNameCode, true);
                            ((UserSimpleType)(object)simpleTypeDefinition).setContextComponent(this.element);
                            break;
                        }
                }
            }
            // When the last alternative has a test, an extra alternative with no condition is
            // added that uses the element's own declared type. Two alternatives, both with tests,
            // therefore become three on the declaration.
            if (typeAlternative != null && typeAlternative.getCondition() != null)
            {
                EnterpriseConfiguration configuration = (EnterpriseConfiguration)this.getConfiguration();
                typeAlternative = new TypeAlternative(configuration, (net.sf.saxon.sxpath.XPathExpression)null, (string)null);
                typeAlternative.setTypeReference(new TypeReference(this.element.getTypeFingerprint(), configuration, (javax.xml.transform.SourceLocator)this.element));
                typeAlternative.setLocator(this);
                this.element.addTypeAlternative(typeAlternative);
            }
        }

        /// <summary>
        /// Builds the content-model tables once per process. From state 0, 578 may come first; then
        /// at most one of 621 or 588; then any number of 577; then any number of 599, 600 or 625.
        /// </summary>
        static XSDElement()
        {
            SchemaElement.NoOperation();
            // From state 0, 621 and 588 both lead to state 2, which no longer accepts either, so
            // two inline types in a row have no transition.
            XSDElement.state0terms = new int[]
			{
				578,
				621,
				599,
				588,
				600,
				625,
				577
			};
            XSDElement.state0targets = new int[]
			{
				1,
				2,
				3,
				2,
				3,
				3,
				4
			};
            XSDElement.state1terms = new int[]
			{
				621,
				599,
				588,
				600,
				625,
				577
			};
            XSDElement.state1targets = new int[]
			{
				2,
				3,
				2,
				3,
				3,
				4
			};
            XSDElement.state2terms = new int[]
			{
				599,
				600,
				625,
				577
			};
            XSDElement.state2targets = new int[]
			{
				3,
				3,
				3,
				4
			};
            XSDElement.state3terms = new int[]
			{
				599,
				600,
				625
			};
            XSDElement.state3targets = new int[]
			{
				3,
				3,
				3
			};
            // State 4 repeats 577 on itself and leaves for state 3 on an identity-constraint
            // child. State 3 accepts only 599, 600 and 625, so no alternative can follow one of
            // them.
            XSDElement.state4terms = new int[]
			{
				599,
				600,
				625,
				577
			};
            XSDElement.state4targets = new int[]
			{
				3,
				3,
				3,
				4
			};
            // The outer position matches the state number, so stateTerms[s] and stateTargets[s]
            // must stay in the same order.
            XSDElement.stateTerms = new int[][]
			{
				XSDElement.state0terms,
				XSDElement.state1terms,
				XSDElement.state2terms,
				XSDElement.state3terms,
				XSDElement.state4terms
			};
            XSDElement.stateTargets = new int[][]
			{
				XSDElement.state0targets,
				XSDElement.state1targets,
				XSDElement.state2targets,
				XSDElement.state3targets,
				XSDElement.state4targets
			};
        }
    }
}
