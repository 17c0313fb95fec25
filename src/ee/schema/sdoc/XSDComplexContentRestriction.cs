/*
 * Handles an xs:restriction inside xs:complexContent by filling in the complex type that contains
 * it. prepareAttributes marks that type as derived by restriction and sets its base type reference
 * from the base attribute. It must run first, because it finds the type that later steps write to.
 * validate checks the order of the children against a state table, and postValidate copies each
 * child's compiled component onto the type: attribute uses, group references, a model group
 * particle, assertions and wildcards.
 */
using System;
using IKVM.Runtime;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using SourceLocator = javax.xml.transform.SourceLocator;


namespace com.weldelia.ee.schema.sdoc
{


    /// <summary>
    /// This class represents a xs:restriction element within a schema document, appearing as a child of
    /// xs:complexContent
    /// </summary>

    public class XSDComplexContentRestriction : SchemaElement
    {

        
        /// <summary>
        /// Null if the containing type could not be found, in which case postValidate does nothing.
        /// </summary>
        private UserComplexType complexType;
        // the complex type being defined. Not a final field, because not set at the time of construction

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
        private static readonly int[] state5terms;
        private static readonly int[] state5targets;
        private static readonly int[] state6terms;
        private static readonly int[] state6targets;
        /// <summary>
        /// Indexed by state number: each row pairs the child element names in stateTerms with the
        /// next state in stateTargets at the same index.
        /// </summary>
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

     
        public XSDComplexContentRestriction()
        {
        }

      
        public override void prepareAttributes()
        {

            try
            {
                complexType = getContainingComplexType();
            }
            catch (SchemaException err)
            {
                // The error is given this element as its location, and the method returns before
                // reading any attributes, leaving complexType null.
                err.setLocator(this);
                error(err);
                return;
            }

            // These are set before base is examined, so the type is marked as a restriction even
            // if the base name later fails to resolve.
            complexType.setDerivationMethodName("restriction");
            complexType.setRestriction(true);


            AttributeCollection atts = getAttributeList();
            string[] permitted = { "base", "id" };
            allowAttributes(atts, permitted);

            processId();

            String baseTypeName = atts.getValue("", "base");
            // Without a base attribute, no base type reference is set here.
            if (baseTypeName != null)
            {
                int baseTypeFingerprint;
                try
                {
                    baseTypeFingerprint = getFingerprint(baseTypeName, 0);
                }
                catch (SchemaException err)
                {
                    error(err.Message);
                    return;
                }
                // These two duration types only draw a warning and are still used as the base.
                if (baseTypeFingerprint == StandardNames.XS_DAY_TIME_DURATION ||
                    baseTypeFingerprint == StandardNames.XS_YEAR_MONTH_DURATION)
                {
                    warning("Type " + baseTypeName + " is recognized by Saxon but is not interoperable");
                }
                else if (baseTypeFingerprint == StandardNames.XS_ANY_ATOMIC_TYPE ||
                    baseTypeFingerprint == StandardNames.XS_UNTYPED)
                {
                    error("Type " + baseTypeName + " cannot be used as a base type");
                }
                // Reached for every resolved name, including the two types rejected just above,
                // because that branch does not return.
                TypeReference baseRef = new TypeReference(baseTypeFingerprint, (com.weldelia.config.EnterpriseConfiguration)getConfiguration(), this);
                complexType.setBaseTypeReference(baseRef);

            }
        }

     

        public override void validate(SchemaCompiler compiler)
        {
            checkContentModel(stateTerms, stateTargets, false);

        }


       
        protected internal override bool isFinalState(int state)
        {
            // Every state is final, including state 4, so an empty restriction, or one that ends
            // right after openContent, also passes.
            return true;
        }

        
        public virtual net.sf.saxon.type.ComplexType getComplexType()
        {
            return complexType;
        }


 

        public override void postValidate(SchemaCompiler compiler)
        {
            if (complexType == null)
            {
                // error earlier in prepareAttributes
                return;
            }
            // Children are matched by fingerprint, and annotation matches no branch. Attribute
            // uses, group references and assertions are added in document order; the particle and
            // the wildcards are set.
            AxisIterator kids = iterateAxis(AxisInfo.CHILD);
            while (true)
            {
                NodeImpl curr = (NodeImpl)kids.next();
                if (curr == null)
                {
                    break;
                }
                int fp = curr.getFingerprint();
                if (fp == StandardNames.XSD_ANY_ATTRIBUTE)
                {
                    com.weldelia.ee.schema.AttributeWildcard wc = ((XSDAnyAttribute)curr).getWildcard();
                    complexType.setAnyAttribute(wc);
                }
                else if (fp == StandardNames.XSD_ATTRIBUTE)
                {
                    AttributeUse au = ((XSDAttribute)curr).getAttributeUse();
                    // Prohibited uses are passed on here too, unlike in XSDAttributeGroup, and
                    // there is no null check.
                    complexType.addAttributeUse(au);
                }
                else if (fp == StandardNames.XSD_ATTRIBUTE_GROUP)
                {
                    AttributeGroupReference decl = ((XSDAttributeGroup)curr).getAttributeGroupReference();
                    complexType.addAttributeGroupReference(decl);
                }
                else if (fp == StandardNames.XSD_CHOICE ||
                    fp == StandardNames.XSD_SEQUENCE ||
                    fp == StandardNames.XSD_ALL)
                {
                    // choice, sequence and all share one branch; the content model allows only one
                    // of them or a group, so setParticle is called at most once.
                    ModelGroupParticle particle = ((XSDCompositor)curr).getModelGroupParticle();
                    complexType.setParticle(particle);
                }
                else if (fp == StandardNames.XSD_GROUP)
                {
                    ModelGroupParticle decl = ((XSDGroup)curr).getGroupReference();
                    // A group reference is itself a ModelGroupParticle, so it fills the same
                    // particle slot.
                    complexType.setParticle(decl);
                }
                else if (fp == StandardNames.XSD_ASSERT)
                {
                    com.weldelia.ee.schema.Assertion assertion = ((XSDAssert)curr).getAssertion();
                    complexType.addAssertion(assertion);
                }
                else if (fp == StandardNames.XSD_OPEN_CONTENT)
                {
                    XSDOpenContent content = ((XSDOpenContent)curr);
                    ElementWildcard decl = content.getElementWildcard();
                    // An openContent child with no element wildcard passes a null wildcard
                    // together with its mode.
                    Wildcard wc = (decl == null ? null : decl.getWildcard());
                    String mode = content.getMode();
                    complexType.setOpenContentWildcard(wc, mode, true);
                }
            }

        }



        static XSDComplexContentRestriction()
        {
            // From the start, annotation leads to 5 (the same choices minus annotation),
            // openContent to 4, which allows only a model group next, a model group to 2,
            // attribute and attributeGroup to 1, anyAttribute to 3 and assert to 6. States 1 and 2
            // loop on attributes, 3 allows only assert, and 6 loops on assert. Example:
            // annotation, sequence, attribute, anyAttribute, assert runs 0, 5, 2, 1, 3, 6.
            state0terms = new int[] { StandardNames.XSD_CHOICE, StandardNames.XSD_SEQUENCE, StandardNames.XSD_ASSERT, StandardNames.XSD_OPEN_CONTENT,
                StandardNames.XSD_ANNOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ALL,
                StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_GROUP };
            state0targets = new int[] { 2, 2, 6, 4, 5, 1, 3, 2, 1, 2 };
            state1terms = new int[] { StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ASSERT };
            state1targets = new int[] { 1, 1, 3, 6 };
            state2terms = new int[] { StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ASSERT };
            state2targets = new int[] { 1, 1, 3, 6 };
            state3terms = new int[] { StandardNames.XSD_ASSERT };
            state3targets = new int[] { 6 };
            state4terms = new int[] { StandardNames.XSD_GROUP, StandardNames.XSD_CHOICE, StandardNames.XSD_ALL, StandardNames.XSD_SEQUENCE };
            state4targets = new int[] { 2, 2, 2, 2 };
            state5terms = new int[] { StandardNames.XSD_CHOICE, StandardNames.XSD_SEQUENCE, StandardNames.XSD_ASSERT, StandardNames.XSD_OPEN_CONTENT,
                StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ALL,
                StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_GROUP };
            state5targets = new int[] { 2, 2, 6, 4, 1, 3, 2, 1, 2 };
            state6terms = new int[] { StandardNames.XSD_ASSERT };
            state6targets = new int[] { 6 };
            stateTerms = new int[][] { state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms };
            stateTargets = new int[][] { state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets };
        }
    }

}
