/*
 * Turns an xs:attributeGroup element of a schema document into a compiled component. A named
 * top-level element becomes an AttributeGroupDecl, and an element in any other position becomes an
 * AttributeGroupReference to its ref name. prepareAttributes must run first, because it decides
 * which of the two objects exists. validate then checks the children against a small state table,
 * and postValidate gathers the attribute uses, wildcard and nested references into the
 * declaration. When the parent is an xs:redefine, postValidate also links the new declaration to
 * the one it replaces, renaming the old one and any self-reference so that both can sit in the
 * redefined schema.
 */
using System;
using IKVM.Runtime;
using javax.xml.transform;
using com.weldelia.config;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema.sdoc
{


    /// <summary>
    /// This class represents a top-level or local declaration of an xs:attributeGroup
    /// </summary>

    public class XSDAttributeGroup : SchemaElement
    {
        /// <summary>
        /// Set in prepareAttributes when the parent element is an xs:redefine, and it selects the
        /// redefinition branch of postValidate.
        /// </summary>
        private bool isRedefinition;

        /// <summary>
        /// Stays null for references and for a top-level element whose name is missing or cannot be
        /// resolved, so postValidate tests it before each use.
        /// </summary>
        private AttributeGroupDecl attributeGroupDecl;
        // the object representing a top-level definition of the group

        private AttributeGroupReference attributeGroupReference;
        // the object representing a reference to a named attribute group

        private bool isRef;
        // true if this is a reference to a top-level attribute group

        private static readonly int[] state0terms;
        private static readonly int[] state0targets;
        private static readonly int[] state1terms;
        private static readonly int[] state1targets;
        private static readonly int[] state2terms;
        private static readonly int[] state2targets;
        private static readonly int[] state3terms;
        private static readonly int[] state3targets;
        /// <summary>
        /// stateTerms[i] lists the child element names allowed in state i, and stateTargets[i]
        /// gives, at the matching index, the state each of them leads to; the static constructor
        /// fills both.
        /// </summary>
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

        public XSDAttributeGroup() {
            attributeGroupDecl = null;
            attributeGroupReference = null;
            isRef = false;
        }

      
        /// <summary>
        /// Get the AttributeGroupReference represented by this schema component
        /// </summary>
        /// <returns>the AttributeGroupReference</returns>
        public virtual AttributeGroupReference getAttributeGroupReference() {
            // Null unless prepareAttributes resolved a ref attribute; the postValidate of an
            // enclosing group or complex-content restriction reads this from its child elements.
            return attributeGroupReference;
        }

        /// <summary>
        /// Patch up self-references in a redefined attribute group
        /// </summary>
        /// <param name="refs">a list of AttributeGroupReference objects representing references from
        /// inside this attribute group to names in the redefined schema</param>
        /// <param name="name">the name of the attribute group</param>
        /// <param name="prev">previous AttributeGroupDecl with the same name, if any</param>
        /// <param name="compiler">the schema compiler</param>
        /// <returns>an AttributeGroupDecl that the self-references can refer to</returns>
        /// <throws>SchemaException if the redefinition illegally contains more than one self-reference</throws>

        private AttributeGroupDecl patchUpSelfReferences(java.util.List refs, StructuredQName name, AttributeGroupDecl prev, SchemaCompiler compiler)
        {
            getSchema();
            // Both casts assume the parent is an XSDRedefine; the method is called only from the
            // redefinition branch of postValidate and from itself.
            SingleNamespaceSchema redefinedSchema = ((XSDRedefine)getParent()).getRedefinedSchema();
            SingleNamespaceSchema externalSchema = ((XSDRedefine)getParent()).getExternalSchema();

            // prevdecl also serves as a flag: once one self-reference has been handled it is
            // non-null, so a second match in the same list is reported.
            AttributeGroupDecl prevdecl = prev;
            java.util.Iterator iterator = refs.iterator();
            while (iterator.hasNext()) {
                AttributeGroupReference agr = (AttributeGroupReference)iterator.next();
                // Only references that name this very group count as self-references; all others
                // are left as they are.
                if (agr.getTargetComponentName().equals(name)) {

                    if (prevdecl != null) {
                        error("Redefined attribute group " + Err.wrap(name.getDisplayName()) +
                            " contains more than one reference to itself");
                    }
                    String uri = getXSDSchema().getTargetNamespace();
                    String localPart = agr.getTargetComponentName().getLocalPart();
                    // The reference's hash code makes the new name differ per reference: with
                    // local part g and a hash code of 12345 the result is g_12345, in the schema's
                    // target namespace.
                    String fakeLocalName = localPart + '_' + agr.GetHashCode();
                    StructuredQName fakeName = new StructuredQName("", uri, fakeLocalName);
                    // The self-reference must mean the group as it stood before redefinition, so
                    // the old declaration is taken from the external schema.
                    prevdecl = externalSchema.getAttributeGroup(name);
                    if (prevdecl == null) {

                        error("Attribute group " + Err.wrap(name.getDisplayName()) +
                            " is not defined in the schema being redefined");
                        return null;
                    }
                    checkImmediateRedefinition(prevdecl, compiler);
                    // The reference and the old declaration get the same made-up name, so they
                    // stay linked, and the redefined schema can hold the new declaration under the
                    // real name and the old one under the made-up name.
                    agr.setTargetComponentName(fakeName);
                    prevdecl.setAttributeGroupName(fakeName);
                    redefinedSchema.addAttributeGroup(prevdecl);
                    // The old declaration's own references to the same name are checked as well,
                    // with the old declaration passed as prev, so any match there is reported as
                    // an extra self-reference.
                    prevdecl = patchUpSelfReferences(
                        prevdecl.getLocalAttributeGroupReferences(), name, prevdecl, compiler);
                }
            }
            // Returns the declaration that a self-reference now points to, prev if no reference
            // matched, or null when the lookup failed.
            return prevdecl;
        }

   
        private void checkImmediateRedefinition(AttributeGroupDecl prevdecl, SchemaCompiler compiler)
        {
            // A mismatch, including one URI being null and the other not, only produces a warning,
            // and compilation goes on.
            if (!string.Equals(((XSDRedefine)this.getParent()).getExternalSchemaDocumentURI(), prevdecl.getSchemaDocumentURI()))
            {
                compiler.warning("The redefined attribute group was found, but not in the schema document " +
                    "referenced by the schemaLocation attribute of the containing <xs:redefine> element. " +
                    "This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
            }
        }


       

        public override void prepareAttributes()
        {
            // Recorded before any attribute checks, so it is set even when this method returns
            // early.
            isRedefinition = (this.getParent() is XSDRedefine);

            AttributeCollection atts = getAttributeList();

            // A top-level element declares a group and needs a name; any other position is a
            // reference and needs ref.
            if (isTopLevel())
            {
                string[] permitted = { "id", "name" };
                allowAttributes(atts, permitted);
                requireAttribute(atts, "name");
                string name = atts.getValue("", "name");
                StructuredQName nameCode;
                // requireAttribute reports the missing name; returning here leaves
                // attributeGroupDecl null, which later steps test for.
                if (name == null)
                {
                    return;
                }
                try
                {
                    nameCode = getComponentName(name, 1);
                }
                catch (SchemaException err)
                {
                    error(err.Message);
                    return;
                }

                attributeGroupDecl = new AttributeGroupDecl((EnterpriseConfiguration)getConfiguration());
                attributeGroupDecl.setLocator(this);
                attributeGroupDecl.setAttributeGroupName(nameCode);
                // The parent's system ID is kept so that checkImmediateRedefinition can compare it
                // with the document an xs:redefine loaded.
                attributeGroupDecl.setSchemaDocumentURI(getParent().getSystemId());

            }
            else
            {
                string[] permitted = { "id", "ref" };
                allowAttributes(atts, permitted);

                requireAttribute(atts, "ref");

                string name = atts.getValue("", "ref");
                StructuredQName refNameCode;
                if (name == null)
                {
                    return;
                }
                try
                {
                    refNameCode = getComponentName(name, 0);
                }
                catch (SchemaException err)
                {
                    error(err.Message);
                    return;
                }

                // isRef is set only once the name has resolved, so a failed ref leaves both
                // objects null, and validate then treats the element as a declaration.
                isRef = true;
                attributeGroupReference = new AttributeGroupReference((EnterpriseConfiguration)getConfiguration(), refNameCode);
                attributeGroupReference.setLocator(this);

            }
            // Reached only when neither branch above returned early.
            processId();

        }

       
        public virtual bool isReference() {
            return isRef;
        }

    
        /// <summary>
        /// Get the AttributeGroupDecl represented by this schema component
        /// </summary>
        /// <returns>the AttributeGroupDecl</returns>
        public virtual AttributeGroupDecl getAttributeGroupDecl() {
            return attributeGroupDecl;
        }


      
        /// <summary>
        /// Check that the children of this element are permitted: a reference may only
        /// contain an annotation, a declaration must match the content model.
        /// </summary>
        public override void validate(SchemaCompiler compiler)
        {
            if (isRef)
            {
                checkOnlyChildIsAnnotation();
                return;
            }
            // Example against the tables: annotation, attribute, attributeGroup, anyAttribute runs
            // through states 0, 3, 2, 2, 1. A second annotation, or anything after anyAttribute,
            // has no entry in the table.
            checkContentModel(stateTerms, stateTargets, false);
        }



       
        protected internal override bool isFinalState(int state)
        {
            // Every state is final, so an element with no children, or one that stops at any point
            // in the sequence, is accepted.
            return true;
        }


      

        /// <summary>
        /// Runs after validate, so the children arrive in an order the content model allowed; they
        /// are matched by local name and add something only when this element is a declaration.
        /// </summary>
        public override void postValidate(SchemaCompiler compiler)
        {

            AxisIterator kids = this.iterateAxis(AxisInfo.CHILD);
            while (true)
            {
                NodeImpl curr = (NodeImpl)kids.next();
                if (curr == null)
                {
                    break;
                }
                String kidName = curr.getLocalPart();
                if (string.Equals("anyAttribute", kidName))
                {
                    com.weldelia.ee.schema.AttributeWildcard wildcard = ((XSDAnyAttribute)curr).getWildcard();
                    if (attributeGroupDecl != null)
                    {
                        attributeGroupDecl.setAnyAttribute(wildcard);
                    }
                }
                else if (string.Equals("attribute", kidName))
                {
                    AttributeUse attributeUse = ((XSDAttribute)curr).getAttributeUse();
                    if (attributeGroupDecl != null && attributeUse != null)
                    {
                        // The containing declaration is recorded even for a prohibited use, which
                        // is then dropped with a warning instead of being added.
                        attributeUse.setContainingAttributeGroupDecl(attributeGroupDecl);
                        if (attributeUse.isProhibited())
                        {
                            compiler.warning("Specifying use='prohibited' within an attribute group has no effect", this);
                        }
                        else
                        {
                            attributeGroupDecl.addAttributeUse(attributeUse);
                        }
                    }
                }
                else if (string.Equals("attributeGroup", kidName))
                {
                    AttributeGroupReference r = ((XSDAttributeGroup)curr).getAttributeGroupReference();
                    if (attributeGroupDecl != null)
                    {
                        // Nested groups are kept as references and are not expanded here.
                        attributeGroupDecl.addAttributeGroupReference(r);
                    }
                }
                else if (string.Equals("annotation", kidName))
                {
                }

            }

            // Are we redefining an existing attribute group?
            if (this.isRedefinition)
            {

                // use is the schema being redefined, as loaded from the external document; schema
                // is the result that receives the new and the renamed declarations.
                SingleNamespaceSchema use = ((XSDRedefine)getParent()).getExternalSchema();
                SingleNamespaceSchema schema = ((XSDRedefine)getParent()).getRedefinedSchema();

                if (use == null || schema == null)
                {
                    // already reported as an error
                    return;
                }

                com.weldelia.config.EnterpriseConfiguration config = getSchema().getConfiguration();
                // A sealed namespace has already been relied on elsewhere, so its components may
                // no longer change.
                if (config.isSealedNamespace(schema.getTargetNamespace()))
                {
                    error("It is not possible to redefine schema components in namespace " + schema.getTargetNamespace() +
                        " because components in this namespace have already been used " +
                        " for validating instance documents, or for compiling queries or stylesheets");
                    return;
                }

                if (isRef)
                {
                    // Reporting this does not stop the method; the null check below ends it,
                    // because a reference has no declaration.
                    error("An attribute group redefinition must not be a reference");
                }
                if (attributeGroupDecl == null)
                {
                    // already reported as an error
                    return;
                }

                // With null as prev, the first self-reference found is accepted and only a second
                // one is reported.
                AttributeGroupDecl prevdecl =
                    patchUpSelfReferences(attributeGroupDecl.getLocalAttributeGroupReferences(), attributeGroupDecl.getAttributeGroupName(),
                    null, compiler);
                if (prevdecl != null)
                {
                    // A non-null result means a self-reference was found and the renamed old
                    // declaration is already in the redefined schema, so only the level and the
                    // source document remain to be handled.
                    attributeGroupDecl.setRedefinitionLevel(prevdecl.getRedefinitionLevel() + 1);
                    checkImmediateRedefinition(prevdecl, compiler);

                }
                else
                {
                    StructuredQName name = attributeGroupDecl.getAttributeGroupName();
                    // With no self-reference, the old declaration is looked up by name and
                    // attached as the one being redefined.
                    prevdecl = use.getAttributeGroup(name);
                    if (prevdecl == null)
                    {
                        error("Attribute group " + Err.wrap(attributeGroupDecl.getDisplayName()) +
                            " is not defined in the schema being redefined");
                        return;
                    }
                    attributeGroupDecl.setRedefinedAttributeGroupDecl(prevdecl);
                    // The level counts redefinitions: replacing a level-0 declaration gives level
                    // 1, and redefining that one again gives level 2.
                    attributeGroupDecl.setRedefinitionLevel(prevdecl.getRedefinitionLevel() + 1);
                }
                // Added under the original name, next to any renamed old declaration that
                // patchUpSelfReferences added.
                schema.addAttributeGroup(attributeGroupDecl);

            }
        }

        static XSDAttributeGroup()
        {
            // State 0 is the start, and annotation (to state 3) is allowed only there. attribute
            // and attributeGroup loop through state 2. anyAttribute leads to state 1, which has no
            // exits, so it must come last.
            state0terms = new int[] { StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ANNOTATION };
            state0targets = new int[] { 1, 2, 2, 3 };
            state1terms = new int[0];
            state1targets = new int[0];
            state2terms = new int[] { StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE_GROUP };
            state2targets = new int[] { 1, 2, 2 };
            state3terms = new int[] { StandardNames.XSD_ANY_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ATTRIBUTE_GROUP };
            state3targets = new int[] { 1, 2, 2 };
            stateTerms = new int[][] { state0terms, state1terms, state2terms, state3terms };
            stateTargets = new int[][] { state0targets, state1targets, state2targets, state3targets };
        }
    }
}
