/*
 * Builds a schema-component complex type from one complexType element of a schema document and
 * checks it against the XSD rules. The work happens in three calls that must run in order.
 * prepareAttributes creates the UserComplexType and reads the element's attributes. validate
 * checks the child elements against a small state table and sets the content variety. postValidate
 * settles the base type, renames the original type when this is a redefinition, and then gathers
 * attributes, particles, assertions and open content from the children.
 */
using System;

namespace com.weldelia.schema.sdoc
{
    using net.sf.saxon.expr;
    using net.sf.saxon.om;
    using net.sf.saxon.tree.iter;
    using net.sf.saxon.type;
    using net.sf.saxon.value;

    /// <summary>
    /// Schema-document element handler for complexType; the UserComplexType it builds is held in
    /// complexType and is shared by all three phases.
    /// </summary>
    public class XSDComplexType : SchemaElement
    {
        /// <summary>
        /// Variety codes handed to setVariety in validate; the mixed and element-only values are
        /// picked from the mixed attributes, and the simple value is used when simpleContent is
        /// present.
        /// </summary>
        private const int VARIETY_SIMPLE = 1;
        private const int VARIETY_ELEMENT_ONLY = 2;
        private const int VARIETY_MIXED = 3;

        /// <summary>
        /// Compared with compiler.getLanguageVersion() to allow or reject 1.1-only children and to
        /// turn on the stricter 1.1 mixed checks.
        /// </summary>
        private const int XSD10 = 10;
        private const int XSD11 = 11;

        /// <summary>
        /// Stays null when the mixed attribute is absent and is set only when one is given, so
        /// validate can tell "not specified" from an explicit false.
        /// </summary>
        internal java.lang.Boolean mixed; // possibly null

        /// <summary>
        /// Starts true, so the schema's default attribute group applies unless
        /// defaultAttributesApply is set to false or 0.
        /// </summary>
        internal bool defaultAttributesApply = true;

        /// <summary>
        /// Set in prepareAttributes when the parent is a redefine element; it skips the
        /// duplicate-name check and selects the renaming path in postValidate.
        /// </summary>
        private bool isRedefinition;

        /// <summary>
        /// Null until prepareAttributes runs; every later method dereferences it, so that call must
        /// come first.
        /// </summary>
        private UserComplexType complexType = null;

        public static void Warmup()
        {
        }

        /// <summary>
        /// Returns null if prepareAttributes has not yet run.
        /// </summary>
        public virtual UserComplexType getComplexType()
        {
            return complexType;
        }

        public XSDComplexType() : base()
        {
            complexType = null;
        }

        // Assemble attributes and content model in complex type
        /// <exception cref="net.sf.saxon.type.SchemaException">
        /// </exception>
        private void  assembleParticles()
        {
            // Open content wildcard and mode gathered from the children; if both stay null, the
            // schema-wide default may apply at the end.
            Wildcard openContentWildcard = null;
            string openContentMode = null;
            SchemaDocument parentSchema;
            XSDSchema doc;
            // Inside an override, the default attribute group and default open content come from
            // the overridden document's schema rather than from this element's own.
            if (getParent() is XSDOverride)
            {
                parentSchema = ((XSDOverride)getParent()).getOriginalSchemaDocument();
                doc = parentSchema.getXSDSchema();
            }
            else
            {
                doc = getXSDSchema();
            }

            // Process the default attribute group
            AttributeGroupReference agr = doc.getDefaultAttributeGroupReference();
            // Adds the default attribute group before the children are read, so it comes ahead of
            // any locally declared attributes.
            if (agr != null && defaultAttributesApply)
            {
                complexType.addAttributeGroupReference(agr);
            }

            AxisIterator children = iterateAxis(net.sf.saxon.om.Axis.CHILD);
            NodeInfo node;
            // Children are visited in document order, so for open content a later child overwrites
            // what an earlier one set.
            while ((object)(node = children.next()) != null)
            {
                switch (node.getFingerprint())
                {

                    case StandardNames.XSD_ANY_ATTRIBUTE:
                        AttributeWildcard aw = ((XSDAnyAttribute)node).getWildcard();
                        complexType.setAnyAttribute(aw);
                        break;
                    case StandardNames.XSD_ATTRIBUTE:
                        AttributeUse use = ((XSDAttribute)node).getAttributeUse();
                        complexType.addAttributeUse(use);
                        break;
                    case StandardNames.XSD_ATTRIBUTE_GROUP:
                        AttributeGroupReference groupRef = ((XSDAttributeGroup)node).getAttributeGroupReference();
                        complexType.addAttributeGroupReference(groupRef);
                        break;
                    case StandardNames.XSD_ELEMENT:
                        ElementParticle part2 = ((XSDElement)node).getElementParticle();
                        complexType.setParticle(part2);
                        break;
                    case StandardNames.XSD_GROUP:
                        ModelGroupParticle part3 = ((XSDGroup)node).getGroupReference();
                        complexType.setParticle(part3);
                        break;
                    case StandardNames.XSD_SIMPLE_CONTENT:
                        // nothing to do
                        break;
                    // Takes the open content already on the type, so the check at the end
                    // re-applies it with the appliesToEmpty flag set to true.
                    case StandardNames.XSD_COMPLEX_CONTENT:
                        openContentWildcard = complexType.getOpenContentWildcard();
                        openContentMode = complexType.getOpenContentModeString();
                        break;
                    case StandardNames.XSD_SEQUENCE:
                    case StandardNames.XSD_CHOICE:
                    case StandardNames.XSD_ALL:
                        complexType.setParticle(((XSDCompositor)node).getModelGroupParticle());
                        break;
                    case StandardNames.XSD_ASSERT:
                        complexType.addAssertion(((XSDAssert)node).getAssertion());
                        break;
                    case StandardNames.XSD_ANNOTATION:
                        break;
                    // An openContent child with no element wildcard yields a null wildcard but
                    // still records its mode; with mode="none" this also blocks the schema default
                    // below.
                    case StandardNames.XSD_OPEN_CONTENT:
                        ElementWildcard wc = ((XSDOpenContent)node).getElementWildcard();
                        openContentWildcard = wc == null ? null : wc.getWildcard();
                        openContentMode = ((XSDOpenContent)node).getMode();
                        break;
                }
            }
            // An explicit wildcard always wins, with appliesToEmpty true. Otherwise the schema
            // default is used unless the mode is "none", and it takes the schema's own mode and
            // appliesToEmpty setting.
            if (openContentWildcard != null)
            {
                complexType.setOpenContentWildcard(openContentWildcard, openContentMode, true);
            }
            else
            {
                if (doc.getDefaultOpenContentWildcard() != null
                    && !"none".Equals(openContentMode))
                {
                    complexType.setOpenContentWildcard(doc.getDefaultOpenContentWildcard(),
                                                       doc.getDefaultOpenContentMode(),
                                                       doc.defaultOpenContentAppliesToEmpty());
                }
            }
        }

        /// <exception cref="net.sf.saxon.type.SchemaException">
        /// </exception>
        public override void prepareAttributes()
        {
            SingleNamespaceSchema schema = getSchema();
            // Creates the type here, so every later phase depends on this method having run first.
            complexType = new UserComplexType(schema.getConfiguration(), this);
            complexType.setSchemaDocumentURI(getParent().getSystemId());

            isRedefinition = getParent() is XSDRedefine;

            AttributeCollection atts = getAttributeList();
            // A top-level definition must have a name and may carry abstract, block and final. A
            // local one may carry only defaultAttributesApply, id and mixed.
            if (isTopLevel())
            {
                string[] permitted = {"abstract", "block", "defaultAttributesApply", "final", "id", "mixed", "name"};
                allowAttributes(atts, permitted);
                requireAttribute(atts, "name");
            }
            else
            {
                string[] permitted = {"defaultAttributesApply", "id", "mixed"};
                allowAttributes(atts, permitted);
            }

            // The debug attribute in the Saxon namespace turns on debugging only for the trimmed
            // values "true" or "1"; any other value is ignored without an error.
            string debugAtt = atts.getValue("http://saxon.sf.net/", "debug");
            string value;
            if (debugAtt != null)
            {
                value = debugAtt;

                debugAtt = Whitespace.trim(value);
                if ("true".Equals(debugAtt) || "1".Equals(debugAtt))
                    complexType.setSaxonDebug(true);
            }
            processId();

            int nameCode = - 1;
            value = atts.getValue("", "name");

            string name = Whitespace.trim(value);
            // A name means a named type; its absence means an anonymous type with an allocated
            // code that is registered with the schema.
            if (name != null)
            {
                try
                {
                    nameCode = getNameCode(name, 1);
                }
                catch (SchemaException s)
                {
                    // On a bad name, a fixed code and a generated placeholder name keep processing
                    // going after the error is reported.
                    nameCode = 574;
                    name = "invalid-complex-type-definition-" + GetHashCode();
                    error(s.getMessage());
                }
                complexType.setNameCode(nameCode);
                int fp = nameCode & NamePool.FP_MASK;
                // The duplicate check is skipped for a redefinition because that type is meant to
                // reuse an existing name; it also applies only to fingerprints above 1023.
                if (!isRedefinition && schema.getSchemaType(fp) != null && fp > 1023)
                {
                    duplicate("type", name);
                }
            }
            else
            {
                nameCode = allocateAnonymousTypeCode();
                complexType.setNameCode(nameCode);
                schema.addAnonymousType(complexType);
            }

            value = atts.getValue("", "mixed");

            string mixedAtt = Whitespace.trim(value);
            // Values are parsed through parseBooleanAttribute. For example, mixed="true" stores
            // Boolean true, which validate then reads to choose the mixed variety.
            if (mixedAtt != null)
            {
                mixed = java.lang.Boolean.valueOf(parseBooleanAttribute("mixed", mixedAtt));
            }

            value = atts.getValue("", "abstract");
            if (value != null)
                complexType.setAbstract(parseBooleanAttribute("abstract", value));

            string blockAtt = atts.getValue("", "block");
            int blockSet;
            // When block or final is absent, the schema document's blockDefault or finalDefault is
            // used instead.
            if (blockAtt == null)
            {
                complexType.setBlock(getXSDSchema().getBlockDefault());
            }
            else
            {
                blockSet = parseFinalOrBlock("block", blockAtt, 3);
                complexType.setBlock(blockSet);
            }

            string finalAtt = atts.getValue("", "final");
            int finalSet;
            if (finalAtt == null)
            {
                complexType.setFinalProhibitions(getXSDSchema().getFinalDefault());
            }
            else
            {
                finalSet = parseFinalOrBlock("final", finalAtt, 3);
                complexType.setFinalProhibitions(finalSet);
            }

            value = atts.getValue("", "defaultAttributesApply");
            string defaultAtt = Whitespace.trim(value);
            if (defaultAtt != null)
            {
                // After trimming, only true/1 and false/0 are accepted; for example " 0 " gives
                // false, and "yes" is reported through invalidAttributeValue.
                if (defaultAtt.Equals("true") || defaultAtt.Equals("1"))
                    defaultAttributesApply = true;
                else if (defaultAtt.Equals("false") || defaultAtt.Equals("0"))
                    defaultAttributesApply = false;
                else
                {
                    invalidAttributeValue("defaultAttributesApply", defaultAtt, "Must be true or false");
                }
            }
        }

        /// <exception cref="net.sf.saxon.type.SchemaException">
        /// </exception>
        public override void  validate(SchemaCompiler compiler)
        {
            // Checks the child element sequence against the state tables at the end of the class.
            checkContentModel(stateTerms, stateTargets, false);

            bool complexDerivation = false;
            bool mixedDerivation = false;

            // The variety starts from this element's own mixed attribute and is overwritten when a
            // simpleContent or complexContent child is found.
            int varietyDefault = mixed != null && mixed.booleanValue() ? VARIETY_MIXED : VARIETY_ELEMENT_ONLY;
            complexType.setVariety(varietyDefault);

            AxisIterator children = iterateAxis(net.sf.saxon.om.Axis.CHILD);
            NodeInfo node;
            while ((object)(node = children.next()) != null)
            {
                switch (node.getFingerprint())
                {
                    default:
                        break;
                    case StandardNames.XSD_SIMPLE_CONTENT:
                        complexDerivation = true;
                        complexType.setVariety(VARIETY_SIMPLE);
                        // Under XSD 1.1, mixed="true" together with simpleContent is an error;
                        // under 1.0 the variety just becomes simple.
                        if (varietyDefault == VARIETY_MIXED && compiler.getLanguageVersion() == XSD11)
                        {
                            error("The <complexType> must not specify mixed='true' when <simpleContent> is present");
                        }
                        break;
                    case StandardNames.XSD_COMPLEX_CONTENT:
                        mixedDerivation = true;
                        java.lang.Boolean mixed2 = ((XSDComplexContent)node).getMixedAttribute();
                        // Under 1.1, both mixed attributes must agree when both are present. If
                        // either one is absent, no check is made.
                        if (compiler.getLanguageVersion() == XSD11 && mixed != null && mixed2 != null && !mixed.equals(mixed2))
                        {
                            error("If mixed is specified on both <complexType> and <complexContent>, they must agree");
                        }
                        // Either source saying true gives mixed. For example, complexType
                        // mixed="true" with complexContent mixed="false" gives variety 3, and
                        // under 1.1 this case also raises the disagreement error above. If both
                        // are absent, the variety is 2.
                        int variety = (varietyDefault == VARIETY_MIXED || (mixed2 != null && mixed2.booleanValue()) ? VARIETY_MIXED : VARIETY_ELEMENT_ONLY);
                        complexType.setVariety(variety);
                        break;
                    case StandardNames.XSD_ASSERT:
                        if (compiler.getLanguageVersion() == XSD10)
                        {
                            error("Assertions require XSD 1.1 to be enabled");
                        }
                        break;
                    case StandardNames.XSD_OPEN_CONTENT:
                        if (compiler.getLanguageVersion() == XSD10)
                        {
                            error("Open content requires XSD 1.1 to be enabled");
                        }
                        break;
                }
            }

            // A redefinition must have a simpleContent or complexContent child, because it has to
            // derive from the type it replaces.
            if (isRedefinition && !complexDerivation && !mixedDerivation)
            {
                error("A redefined complex type must be derived by extension or restriction");
            }
        }

        /// <summary>
        /// Every state of the content-model table is accepted as an end state.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return true;
        }

        /// <exception cref="net.sf.saxon.type.SchemaException">
        /// </exception>
        public override void  postValidate(SchemaCompiler compiler)
        {
            // For a redefinition, the original type is renamed and this type is made to refer to
            // it as its base, before the particles are assembled.
            if (isRedefinition)
            {
                // The original type is renamed so that the redefined type can take its place
                // and refer to it as its base type.
                SingleNamespaceSchema externalSchema = ((XSDRedefine)getParent()).getExternalSchema();
                SingleNamespaceSchema redefinedSchema = ((XSDRedefine)getParent()).getRedefinedSchema();

                // The base must carry this type's own name, since it is the type being redefined.
                if (complexType.getBaseTypeFingerprint() != complexType.getFingerprint())
                {
                    error("A redefined complex type must be based on the type with the same name");
                }

                // With no external schema there is nothing to rename, so the method returns here
                // and skips assembleParticles.
                if (externalSchema == null)
                {
                    return;
                }
                UserDefinedType originalType = (UserDefinedType)externalSchema.getSchemaType(complexType.getFingerprint());
                if (originalType == null)
                {
                    error("Cannot redefine complex type " + net.sf.saxon.trans.Err.wrap(complexType.getName()) + " because it is not present in the redefined schema");
                    return;
                }

                if (originalType is net.sf.saxon.type.SimpleType)
                {
                    error("Cannot redefine a simple type " + net.sf.saxon.trans.Err.wrap(complexType.getName()) + "as a complex type");
                }
                // The mismatch between the type's document and the schemaLocation is only reported
                // as a warning.
                if (!((XSDRedefine)getParent()).getExternalSchemaDocumentURI().Equals(originalType.getSchemaDocumentURI()))
                {
                    compiler.warning("The redefined complex type was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
                }

                // Each redefinition adds one to the original's level, so a chain of redefinitions
                // counts up from the first type.
                complexType.setRedefinitionLevel(originalType.getRedefinitionLevel() + 1);

                string targetNamespace = getXSDSchema().getTargetNamespace();
                NamePool pool = getNamePool();
                string localName = pool.getLocalName(complexType.getFingerprint());

                // The new local name adds an underscore and the type object's hash code, for
                // example "address" becoming "address_12345", in the target namespace and with the
                // original prefix.
                string newLocalName = localName + '_' + complexType.GetHashCode();
                string prefix = pool.getPrefix(complexType.getNameCode());
                int newNameCode = pool.allocate(prefix, targetNamespace, newLocalName) & NamePool.FP_MASK;

                originalType.setNameCode(newNameCode);

                // The base reference points at the renamed original. Both types are then added to
                // the redefined schema so that each one resolves under its own name.
                TypeReference baseRef = new TypeReference(newNameCode, complexType.getConfiguration(), this);
                complexType.setBaseTypeReference(baseRef);
                redefinedSchema.addType(originalType);
                redefinedSchema.addType(complexType);

                // A simple content type derived from the original type must now refer to the renamed type
                if (complexType.isSimpleContent())
                {
                    // A simple content type built on the original also gets re-pointed at the
                    // renamed type and is registered, but only when it is a SimpleTypeDefinition.
                    TypeReference sctr = complexType.getSimpleContentTypeReference();
                    SimpleType st = (SimpleType)sctr.getTarget();
                    if (st is SimpleTypeDefinition)
                    {
                        ((SimpleTypeDefinition)st).setBaseTypeReference(baseRef);
                        redefinedSchema.addType(st);
                    }
                }

            }
            else
            {
                // With no base given, the type derives from xs:anyType, and its target is set
                // directly.
                if (complexType.getBaseTypeReference() == null)
                {
                    TypeReference stref = new TypeReference(StandardNames.XS_ANY_TYPE, complexType.getConfiguration(), this);
                    stref.setTarget(AnyType.getInstance());
                    complexType.setBaseTypeReference(stref);
                }
                // A type whose base fingerprint equals its own is rejected; xs:anyType is the only
                // one exempted.
                if (complexType.getBaseTypeFingerprint() == complexType.getFingerprint() && complexType.getFingerprint() != StandardNames.XS_ANY_TYPE)
                {
                    error("A complex type must not be based on itself");
                }
            }

            // Runs last, so it sees the base type and the redefinition renaming already in place.
            assembleParticles();
        }

        /// <summary>
        /// Content-model tables for checkContentModel: for each state, entry k of its terms array
        /// pairs with entry k of its targets array, and every target lies in 1..7 of the eight
        /// states.
        /// </summary>
        private readonly static int[] state0terms = new int[]{586, 619, 582, 612, 578, 585, 580, 620, 576, 584, 596, 587};
        private readonly static int[] state0targets = new int[]{3, 3, 7, 5, 6, 1, 4, 2, 3, 1, 3, 2};
        private readonly static int[] state1terms = new int[]{584, 585, 580, 582};
        private readonly static int[] state1targets = new int[]{1, 1, 4, 7};
        private readonly static int[] state2terms = new int[0];
        private readonly static int[] state2targets = new int[0];
        private readonly static int[] state3terms = new int[]{584, 585, 580, 582};
        private readonly static int[] state3targets = new int[]{1, 1, 4, 7};
        private readonly static int[] state4terms = new int[]{582};
        private readonly static int[] state4targets = new int[]{7};
        private readonly static int[] state5terms = new int[]{584, 596, 586, 585, 576, 580, 619, 582};
        private readonly static int[] state5targets = new int[]{1, 3, 3, 1, 3, 4, 3, 7};
        private readonly static int[] state6terms = new int[]{586, 619, 582, 612, 585, 580, 620, 576, 584, 596, 587};
        private readonly static int[] state6targets = new int[]{3, 3, 7, 5, 1, 4, 2, 3, 1, 3, 2};
        private readonly static int[] state7terms = new int[]{582};
        private readonly static int[] state7targets = new int[]{7};

        /// <summary>
        /// Index s in both outer arrays holds the terms and targets of state s. State 2 has no
        /// terms, so no child element is accepted after reaching it.
        /// </summary>
        private readonly static int[][] stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms, state7terms};
        private readonly static int[][] stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets, state7targets};
    }
}
