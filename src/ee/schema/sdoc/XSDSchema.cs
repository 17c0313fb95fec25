/*
 * Compiles the root element of one schema document. prepareAttributes must run after setSchema and
 * setReferrer, because it uses both: it settles the target namespace (an included document with no
 * targetNamespace takes its includer's namespace) and stores the document-wide defaults and
 * extension names that the getters expose. validate checks version-restricted attributes and child
 * order against the static state table. validateChildren validates the children, and postValidate
 * then registers each top-level component in the shared SingleNamespaceSchema and merges in the
 * components of included, imported and redefined documents, reporting any clashes.
 */
using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
    public class XSDSchema : SchemaElement
    {
        /// <summary>
        /// The schema that postValidate fills with components; it is null until setSchema is
        /// called.
        /// </summary>
        private SingleNamespaceSchema schema;
        private SchemaCompiler compiler;
        private int errorCount;
        private Executable executable;
        /// <summary>
        /// Global parameters keyed by their StructuredQName, so a second parameter with the same
        /// name replaces the first in the map.
        /// </summary>
        private java.util.HashMap @params;
        /// <summary>
        /// The element that pulled this document in; when it is an include, redefine or override,
        /// it decides the target namespace and whether the document is chameleon.
        /// </summary>
        private SchemaElement referrer;
        private string attributeFormDefault;
        /// <summary>
        /// Bit value produced by parseFinalOrBlock from the blockDefault attribute; 0 when the
        /// attribute is absent.
        /// </summary>
        private int blockDefault;
        private string elementFormDefault;
        private int finalDefault;
        private string targetNamespace;
        /// <summary>
        /// True only when an including, redefining or overriding document supplied the target
        /// namespace because this document had none.
        /// </summary>
        private bool chameleon;
        /// <summary>
        /// Lazily built by isImportedNamespace; it stays null while implicit schema imports are
        /// enabled.
        /// </summary>
        private java.util.Set importedNamespaces;
        private Wildcard openContentWildcard;
        private string openContentMode;
        private bool openContentAppliesToEmpty;
        private string xpathDefaultNamespace;
        private StructuredQName defaultAttributeGroup;
        private AttributeGroupReference defaultAttributeGroupReference;
        /// <summary>
        /// Whitespace-separated tokens from the extensions attribute in the Saxon namespace;
        /// because it is a set, repeated tokens are kept once.
        /// </summary>
        private java.util.Set saxonExtensionEnabled;

        /// <summary>
        /// Each numbered state has a terms array of accepted child fingerprints and a parallel
        /// targets array giving the state reached on each one.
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
        private static readonly int[] state5terms;
        private static readonly int[] state5targets;
        /// <summary>
        /// Indexed by state number, so stateTerms[s][i] leads to stateTargets[s][i].
        /// </summary>
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

        public XSDSchema()
        {
            schema = null;
            errorCount = 0;
            @params = new java.util.HashMap();
            attributeFormDefault = null;
            blockDefault = 0;
            elementFormDefault = null;
            finalDefault = 0;
            chameleon = false;
            importedNamespaces = null;
            openContentAppliesToEmpty = false;
            // validate compares against this initial value to tell whether xpathDefaultNamespace
            // was supplied.
            xpathDefaultNamespace = NAMESPACE_LOCAL;
            defaultAttributeGroup = null;
            defaultAttributeGroupReference = null;
            saxonExtensionEnabled = new java.util.HashSet();
        }

        /// <summary>
        /// Reads the attribute on first call and caches the result, with an absent attribute cached
        /// as "". prepareAttributes overwrites the cache with the resolved namespace, including one
        /// inherited from the referrer.
        /// </summary>
        public virtual string getTargetNamespace()
        {
            if (targetNamespace == null)
            {
                string value = getAttributeValue("", "targetNamespace");
                targetNamespace = value != null ? value : "";
            }
            return targetNamespace;
        }

        protected internal override SingleNamespaceSchema getSchema()
        {
            return schema;
        }

        public virtual java.util.Collection getGlobalParams()
        {
            return @params.values();
        }

        public virtual int getErrorCount()
        {
            return errorCount;
        }

        public virtual void incrementErrorCount()
        {
            errorCount++;
        }

        public virtual bool isChameleon()
        {
            return chameleon;
        }

        /// <summary>
        /// With implicit imports enabled every URI counts as imported, and the answer is computed
        /// afresh on each call. Otherwise the target namespaces of the XSDImport children are
        /// gathered once, on the first call, and every later call only looks them up.
        /// </summary>
        public virtual bool isImportedNamespace(string uri)
        {
            if (importedNamespaces == null)
            {
                if (getConfiguration().getBooleanProperty(Feature.IMPLICIT_SCHEMA_IMPORTS))
                {
                    return true;
                }
                // Children added after this first scan are not seen, because the set is never
                // rebuilt.
                importedNamespaces = new java.util.HashSet(10);
                AxisIterator children = iterateAxis(AxisInfo.CHILD);
                NodeInfo child;
                while ((child = children.next()) != null)
                {
                    XSDImport importElement = child as XSDImport;
                    if (importElement != null)
                    {
                        string importedNamespace = importElement.getTargetNamespace();
                        importedNamespaces.add(importedNamespace);
                    }
                }
            }
            return importedNamespaces.contains(uri);
        }

        /// <summary>
        /// HashMap.put returns the entry it replaced. A duplicate name is reported through error,
        /// and the new parameter still takes the slot.
        /// </summary>
        public virtual void addGlobalParam(GlobalParam param)
        {
            GlobalParam previous = (GlobalParam)@params.put(param.getVariableQName(), param);
            if (previous != null)
            {
                error("Duplicate declaration of parameter " + param.getVariableQName().getEQName());
            }
        }

        public virtual string getXPathDefaultNamespace()
        {
            return xpathDefaultNamespace;
        }

        public virtual Executable getExecutable()
        {
            return executable;
        }

        public virtual void setSchema(SingleNamespaceSchema schema)
        {
            this.schema = schema;
        }

        public virtual void setSchemaCompiler(SchemaCompiler manager)
        {
            compiler = manager;
        }

        public virtual void setReferrer(SchemaElement referrer)
        {
            this.referrer = referrer;
        }

        public virtual java.util.Set getAllowedExtensions()
        {
            return saxonExtensionEnabled;
        }

        public virtual SchemaCompiler getSchemaCompiler()
        {
            return compiler;
        }

        public virtual string getAttributeFormDefault()
        {
            return attributeFormDefault;
        }

        public virtual int getBlockDefault()
        {
            return blockDefault;
        }

        public virtual int getFinalDefault()
        {
            return finalDefault;
        }

        /// <summary>
        /// Builds the reference on first use and caches it. If this runs before validate
        /// re-resolves defaultAttributeGroup, the cached reference keeps the name from
        /// prepareAttributes.
        /// </summary>
        public virtual AttributeGroupReference getDefaultAttributeGroupReference()
        {
            if (defaultAttributeGroupReference != null)
            {
                return defaultAttributeGroupReference;
            }
            if (defaultAttributeGroup == null)
            {
                return null;
            }
            defaultAttributeGroupReference = new AttributeGroupReference((EnterpriseConfiguration)getConfiguration(), defaultAttributeGroup);
            return defaultAttributeGroupReference;
        }

        public virtual Wildcard getDefaultOpenContentWildcard()
        {
            return openContentWildcard;
        }

        public virtual string getDefaultOpenContentMode()
        {
            return openContentMode;
        }

        public virtual bool defaultOpenContentAppliesToEmpty()
        {
            return openContentAppliesToEmpty;
        }

        public virtual void setDefaultOpenContent(Wildcard wildcard, string mode, bool appliesToEmpty)
        {
            openContentWildcard = wildcard;
            openContentMode = mode;
            openContentAppliesToEmpty = appliesToEmpty;
        }

        public virtual string getElementFormDefault()
        {
            return elementFormDefault;
        }

        public virtual void setAttributeFormDefault(string attributeFormDefault)
        {
            this.attributeFormDefault = attributeFormDefault;
        }

        public virtual void setElementFormDefault(string elementFormDefault)
        {
            this.elementFormDefault = elementFormDefault;
        }

        public virtual void setBlockDefault(int value)
        {
            blockDefault = value;
        }

        public virtual void setFinalDefault(int value)
        {
            finalDefault = value;
        }

        /// <summary>
        /// Reads and checks the root attributes. It also creates a fresh Executable, so
        /// getExecutable returns null before this runs. Errors are reported and processing mostly
        /// continues, except for a target-namespace mismatch with the includer, which returns at
        /// once and skips every later attribute.
        /// </summary>
        public override void prepareAttributes()
        {
            Configuration config = getConfiguration();
            executable = new Executable(config);
            AttributeCollection attributeList = getAttributeList();
            // Only these unprefixed attribute names pass allowAttributes; the Saxon-namespace
            // extensions attribute is read separately below.
            string[] atts = new string[] { "attributeFormDefault", "blockDefault", "defaultAttributes", "elementFormDefault", "finalDefault", "id", "targetNamespace", "version", "xpathDefaultNamespace" };
            allowAttributes(attributeList, atts);

            string targetNs = attributeList.getValue("", "targetNamespace");
            // An empty targetNamespace is reported and then treated as absent, so an included
            // document with targetNamespace="" still becomes chameleon.
            if (targetNs != null && targetNs.Length == 0)
            {
                error("The zero-length string is not a legal namespace URI");
                targetNs = null;
            }
            if (targetNs != null)
            {
                // For example, a document declaring "urn:b" that is included from one declaring
                // "urn:a" fails here; a document declaring "urn:a" in the same place passes.
                if (referrer is XSDInclude || referrer is XSDRedefine || referrer is XSDOverride)
                {
                    string includingNamespace = referrer.getXSDSchema().getTargetNamespace();
                    if (!string.Equals(includingNamespace, targetNs))
                    {
                        error("The target namespace of the included schema must be the same as the target namespace of the including schema");
                        return;
                    }
                }
                // A document with an explicit namespace records it on the schema and registers a
                // surrogate schema for it; the chameleon branch does neither.
                schema.setTargetNamespace(targetNs);
                ((EnterpriseConfiguration)config).addSurrogateSchema(targetNs);
                targetNamespace = targetNs;
            }
            else if (referrer is XSDInclude || referrer is XSDRedefine || referrer is XSDOverride)
            {
                // Chameleon case: a document with no targetNamespace included from a "urn:a"
                // document gets "urn:a" here, and chameleon becomes true.
                targetNamespace = referrer.getXSDSchema().getTargetNamespace();
                chameleon = true;
            }
            else
            {
                // A top-level document with no namespace uses "" and registers a surrogate schema
                // for it.
                targetNamespace = "";
                ((EnterpriseConfiguration)config).addSurrogateSchema("");
            }

            string extensions = attributeList.getValue("http://saxon.sf.net/", "extensions");
            if (extensions != null)
            {
                // Splits on space, tab, newline and carriage return, so "a  b\nc" gives the three
                // tokens a, b and c.
                java.util.StringTokenizer tokenizer = new java.util.StringTokenizer(extensions, " \t\n\r");
                while (tokenizer.hasMoreTokens())
                {
                    saxonExtensionEnabled.add(tokenizer.nextToken());
                }
            }

            processId();

            string value = attributeList.getValue("", "attributeFormDefault");
            if (value != null)
            {
                if (value == "qualified" || value == "unqualified")
                {
                    setAttributeFormDefault(value);
                }
                else
                {
                    invalidAttributeValue("attributeFormDefault", value, "Must be 'qualified' or 'unqualified'");
                }
            }

            value = attributeList.getValue("", "defaultAttributes");
            if (value != null)
            {
                try
                {
                    // First resolution of defaultAttributes; validate resolves the same raw value
                    // again with a different second argument and replaces this result.
                    defaultAttributeGroup = getComponentName(value, 3);
                }
                catch (SchemaException ex)
                {
                    error(ex.getMessage());
                }
            }

            value = attributeList.getValue("", "elementFormDefault");
            if (value != null)
            {
                if (value == "qualified" || value == "unqualified")
                {
                    setElementFormDefault(value);
                }
                else
                {
                    invalidAttributeValue("elementFormDefault", value, "Must be 'qualified' or 'unqualified'");
                }
            }

            value = attributeList.getValue("", "blockDefault");
            if (value != null)
            {
                // The third argument to parseFinalOrBlock differs between blockDefault and
                // finalDefault, and the int that comes back is stored as is.
                int block = parseFinalOrBlock("blockDefault", value, 19);
                setBlockDefault(block);
            }

            value = attributeList.getValue("", "finalDefault");
            if (value != null)
            {
                int fin = parseFinalOrBlock("finalDefault", value, 15);
                setFinalDefault(fin);
            }

            value = attributeList.getValue("", "xpathDefaultNamespace");
            if (value != null)
            {
                xpathDefaultNamespace = value;
            }
        }

        /// <summary>
        /// Under language version 10, a supplied xpathDefaultNamespace or defaultAttributes is an
        /// error. The child sequence is then checked against the state table, and
        /// defaultAttributeGroup is re-resolved.
        /// </summary>
        public override void validate(SchemaCompiler compiler)
        {
            if (compiler.getLanguageVersion() == 10)
            {
                if (xpathDefaultNamespace != NAMESPACE_LOCAL)
                {
                    error("The xpathDefaultNamespace attribute requires XSD 1.1 to be enabled");
                }
                if (defaultAttributeGroup != null)
                {
                    error("The defaultAttributes attribute requires XSD 1.1 to be enabled");
                }
            }
            // From state 0, a first child with fingerprint 589 moves to state 3. There 578 moves
            // to state 5 and the other seven terms to state 1. States 1, 3, 4 and 5 accept only
            // the eight-term set, so 613, 597, 589, 598 and 615 are rejected once any of those
            // states is reached.
            checkContentModel(stateTerms, stateTargets, false);
            if (defaultAttributeGroup != null)
            {
                string value = getAttributeValue("", "defaultAttributes");
                try
                {
                    // If this throws, the error is reported and defaultAttributeGroup keeps the
                    // name found in prepareAttributes.
                    defaultAttributeGroup = getComponentName(value, 0);
                }
                catch (SchemaException ex)
                {
                    error(ex.getMessage());
                }
            }
        }

        /// <summary>
        /// XSDDefaultOpenContent children are validated in a first pass and all other SchemaElement
        /// children in a second. Their validation therefore precedes the rest whatever their
        /// position in the document. Children that are not SchemaElement are skipped.
        /// </summary>
        protected internal override void validateChildren(SchemaCompiler compiler)
        {
            AxisIterator children = iterateAxis(AxisInfo.CHILD);
            NodeInfo child;
            while ((child = children.next()) != null)
            {
                if (child is XSDDefaultOpenContent)
                {
                    ((SchemaElement)child).validateSubtree(compiler);
                }
            }
            // A new iterator is needed because the first one is exhausted.
            children = iterateAxis(AxisInfo.CHILD);
            while ((child = children.next()) != null)
            {
                if (child is SchemaElement && !(child is XSDDefaultOpenContent))
                {
                    ((SchemaElement)child).validateSubtree(compiler);
                }
            }
        }

        /// <summary>
        /// Every state is accepting, so an empty schema element, or a child sequence that stops in
        /// any state, passes the content-model check.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return state == 0 || state == 1 || state == 2 || state == 3 || state == 4 || state == 5;
        }

        /// <summary>
        /// Registers each top-level child in document order, dispatching on its fingerprint.
        /// Fingerprints not listed, and the default-open-content element, add nothing.
        /// </summary>
        public override void postValidate(SchemaCompiler compiler)
        {
            AxisIterator children = iterateAxis(AxisInfo.CHILD);
            NodeImpl child;
            while ((child = (NodeImpl)children.next()) != null)
            {
                int fingerprint = child.getFingerprint();
                switch (fingerprint)
                {
                    case StandardNames.XS_ATTRIBUTE:
                    {
                        AttributeDecl attributeDecl = ((XSDAttribute)child).getAttributeDeclaration();
                        if (attributeDecl == null)
                        {
                            break;
                        }
                        // A duplicate is reported, and the new declaration is still passed to
                        // addAttributeDecl.
                        if (schema.getAttributeDecl(attributeDecl.getComponentName()) != null)
                        {
                            duplicate("attribute declaration", attributeDecl.getDisplayName());
                        }
                        schema.addAttributeDecl(attributeDecl);
                        break;
                    }
                    case StandardNames.XS_ATTRIBUTE_GROUP:
                    {
                        AttributeGroupDecl groupDecl = ((XSDAttributeGroup)child).getAttributeGroupDecl();
                        if (groupDecl == null)
                        {
                            break;
                        }
                        if (schema.getAttributeGroup(groupDecl.getAttributeGroupName()) != null)
                        {
                            duplicate("attribute group", groupDecl.getDisplayName());
                        }
                        else
                        {
                            schema.addAttributeGroup(groupDecl);
                        }
                        break;
                    }
                    case StandardNames.XS_COMPLEX_TYPE:
                    {
                        UserComplexType complexType = ((XSDComplexType)child).getComplexType();
                        int typeFingerprint = complexType.getFingerprint();
                        // A clash is reported only when the type's fingerprint is above 1023. At
                        // 1023 or below, addType is called even though a type with that name
                        // already exists.
                        if (schema.getSchemaType(complexType.getStructuredQName()) != null && typeFingerprint > 1023)
                        {
                            duplicate("complex type", complexType.getName());
                        }
                        else
                        {
                            schema.addType(complexType);
                        }
                        break;
                    }
                    // Already handled in the first pass of validateChildren; it adds no component.
                    case StandardNames.XS_DEFAULT_OPEN_CONTENT:
                        break;
                    case StandardNames.XS_SIMPLE_TYPE:
                    {
                        SimpleTypeDefinition simpleType;
                        try
                        {
                            simpleType = ((XSDSimpleType)child).getSimpleTypeDefinition();
                        }
                        catch (SchemaException ex)
                        {
                            error(ex.getMessage());
                            // Returns rather than breaks, so the children after this simple type
                            // are not registered.
                            return;
                        }
                        int typeFingerprint = simpleType.getFingerprint();
                        if (schema.getSchemaType(simpleType.getStructuredQName()) != null && typeFingerprint > 1023)
                        {
                            duplicate("simple type", simpleType.getDisplayName());
                        }
                        else
                        {
                            schema.addType(simpleType);
                        }
                        break;
                    }
                    case StandardNames.XS_ELEMENT:
                    {
                        ElementDecl elementDecl = ((XSDElement)child).getElementDeclaration();
                        string elementName = elementDecl.getName();
                        // As with attribute declarations, the clash is reported and addElementDecl
                        // still runs.
                        if (schema.getElementDecl(elementDecl.getComponentName()) != null)
                        {
                            duplicate("element declaration", elementName);
                        }
                        schema.addElementDecl(elementDecl);
                        break;
                    }
                    case StandardNames.XS_GROUP:
                    {
                        ModelGroupDefinition groupDefinition = ((XSDGroup)child).getGroupDeclaration();
                        string groupName = groupDefinition.getName();
                        // A group with no name adds nothing and reports nothing.
                        if (groupName == null)
                        {
                            break;
                        }
                        if (schema.getGroup(groupDefinition.getModelGroupName()) != null)
                        {
                            duplicate("group", groupName);
                        }
                        else
                        {
                            schema.addGroup(groupDefinition);
                        }
                        break;
                    }
                    case StandardNames.XS_NOTATION:
                    {
                        Notation notation = ((XSDNotation)child).getNotation();
                        if (schema.getNotation(notation.getNotationName()) != null)
                        {
                            duplicate("notation", notation.getNotationName().getDisplayName());
                        }
                        else
                        {
                            schema.addNotation(notation);
                        }
                        break;
                    }
                    case StandardNames.XS_INCLUDE:
                    {
                        PreparedSchema included = ((XSDInclude)child).getIncludedSchema();
                        if (included == null)
                        {
                            break;
                        }
                        // The compiler's error count covers every error already recorded, not only
                        // those from this include. Any earlier error, whatever its source, stops
                        // the copy and adds this message.
                        if (compiler.getErrorCount() > 0)
                        {
                            ((XSDInclude)child).error("Errors were found in the included schema document");
                        }
                        else
                        {
                            // The count is checked again after copying, so a clash that copyTo
                            // records is reported against the include element.
                            included.copyTo(schema, compiler);
                            if (compiler.getErrorCount() > 0)
                            {
                                ((XSDInclude)child).error("The included schema document resulted in conflicting components");
                            }
                        }
                        break;
                    }
                    // Unlike the include case, the copy happens even when errors were counted
                    // earlier, so the message below can also follow an error from before the copy.
                    case StandardNames.XS_IMPORT:
                    {
                        PreparedSchema imported = ((XSDImport)child).getImportedSchema();
                        if (imported != null)
                        {
                            imported.copyTo(schema, compiler);
                            if (compiler.getErrorCount() > 0)
                            {
                                ((XSDImport)child).error("The imported schema document resulted in conflicting components");
                            }
                        }
                        break;
                    }
                    // Redefined components are copied the same way as imports, and the same error
                    // check follows.
                    case StandardNames.XS_REDEFINE:
                    {
                        SingleNamespaceSchema redefined = ((XSDRedefine)child).getRedefinedSchema();
                        if (redefined != null)
                        {
                            redefined.copyTo(schema, compiler);
                            if (compiler.getErrorCount() > 0)
                            {
                                ((XSDRedefine)child).error("The redefined schema document resulted in conflicting components");
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no parameter with that name was added, assuming HashMap.get behaves as
        /// usual for a missing key.
        /// </summary>
        public virtual GlobalParam getGlobalParam(StructuredQName name)
        {
            return (GlobalParam)@params.get(name);
        }

        static XSDSchema()
        {
            // State 0 and state 2 share the same thirteen terms and targets. States 1 and 4 both
            // send 578 to state 4, and states 3 and 5 both send it to state 5.
            state0terms = new int[] { 613, 597, 589, 621, 578, 585, 588, 598, 611, 591, 584, 596, 615 };
            state0targets = new int[] { 2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2 };
            state1terms = new int[] { 591, 596, 621, 588, 611, 585, 584, 578 };
            state1targets = new int[] { 1, 1, 1, 1, 1, 1, 1, 4 };
            state2terms = new int[] { 613, 597, 589, 621, 578, 585, 588, 598, 611, 591, 584, 596, 615 };
            state2targets = new int[] { 2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2 };
            state3terms = new int[] { 591, 596, 621, 588, 611, 585, 584, 578 };
            state3targets = new int[] { 1, 1, 1, 1, 1, 1, 1, 5 };
            state4terms = new int[] { 591, 596, 621, 588, 611, 585, 584, 578 };
            state4targets = new int[] { 1, 1, 1, 1, 1, 1, 1, 4 };
            state5terms = new int[] { 591, 596, 621, 588, 611, 585, 584, 578 };
            state5targets = new int[] { 1, 1, 1, 1, 1, 1, 1, 5 };
            stateTerms = new int[][] { state0terms, state1terms, state2terms, state3terms, state4terms, state5terms };
            stateTargets = new int[][] { state0targets, state1targets, state2targets, state3targets, state4targets, state5targets };
        }
    }
}
