/*
 * Models the outermost xsd:schema element of a schema document while it is compiled.
 * prepareAttributes settles the target namespace, taking it from the attribute, from an including
 * or redefining document (the chameleon case), or as "", and stores the form, block, final,
 * defaultAttributes and xpathDefaultNamespace settings that the getters expose. validate checks
 * that the element is outermost, rejects XSD 1.1 attributes under XSD 1.0, and checks child order
 * against the state tables at the end of the class. postValidate then registers each top-level
 * component in the SingleNamespaceSchema given to setSchema and copies in included, imported and
 * redefined schemas. setSchema must run before prepareAttributes meets a targetNamespace
 * attribute, because that path writes to the schema.
 */
namespace com.weldelia.sdoc
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using AttributeDecl = com.weldelia.schema.AttributeDecl;
	using AttributeGroupDecl = com.weldelia.schema.AttributeGroupDecl;
	using AttributeGroupReference = com.weldelia.schema.AttributeGroupReference;
	using ElementDecl = com.weldelia.schema.ElementDecl;
	using ModelGroupDefinition = com.weldelia.schema.ModelGroupDefinition;
	using Notation = com.weldelia.schema.Notation;
	using PreparedSchema = com.weldelia.schema.PreparedSchema;
	using SchemaCompiler = com.weldelia.schema.SchemaCompiler;
	using SimpleTypeDefinition = com.weldelia.schema.SimpleTypeDefinition;
	using SingleNamespaceSchema = com.weldelia.schema.SingleNamespaceSchema;
	using UserComplexType = com.weldelia.schema.UserComplexType;
	using Wildcard = com.weldelia.schema.Wildcard;
	using Configuration = net.sf.saxon.Configuration;
	using Err = net.sf.saxon.trans.Err;
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using AxisIterator = net.sf.saxon.om.AxisIterator;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using ElementImpl = net.sf.saxon.tree.ElementImpl;
	using Type = net.sf.saxon.type.Type;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using HashSet = java.util.HashSet;
	using Set = java.util.Set;
	using System;

    /// <summary>
    /// An xsd:schema element in the schema document.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The basic role of the xsd:schema element itself is to parent all the others. This
    /// element is also responsible for extracting the target namespace from the document.
    /// </para>
    /// <para>
    /// The Schema element collates and checks all schema components after they have been
    /// individually validated.
    /// </para>
    /// <para>
    /// In addition the schema element can have the usual annotation, include, override,
    /// attribute, element, and simpleType information items.
    /// </para>
    /// </remarks>

	public class XSDSchema:SchemaElement
    {
        /// <summary>
        /// Receives every top-level component in postValidate and the target namespace in
        /// prepareAttributes; it stays null until setSchema is called.
        /// </summary>
        private SingleNamespaceSchema schema;
        /// <summary>
        /// Grows only through incrementErrorCount; the error paths in this class report through
        /// error() and do not touch it.
        /// </summary>
        private int errorCount = 0;
		/// <summary>
		/// Stays null unless the attribute holds "qualified" or "unqualified", so null means no
		/// usable attribute was given.
		/// </summary>
		private new string attributeFormDefault = null;
		/// <summary>
		/// Zero until a blockDefault attribute is parsed, and zero again after an include mismatch
		/// stops attribute processing early.
		/// </summary>
		private int blockDefault = 0;
		private new string elementFormDefault = null;
		private int finalDefault = 0;
		/// <summary>
		/// Set only when an included or redefined document has no targetNamespace of its own and
		/// takes on the includer's.
		/// </summary>
		private bool chameleon = false;
		/// <summary>
		/// Built on the first isImportedNamespace call and cached, so imports added to the tree
		/// after that call are not seen.
		/// </summary>
		private Set importedNamespaces = null;
        private Wildcard openContentWildcard = null;
        private string openContentMode = null;
        private bool openContentAppliesToEmpty = false;
        /// <summary>
        /// Stays at NAMESPACE_LOCAL unless the attribute is present; validate treats any other
        /// value as use of the attribute.
        /// </summary>
        private string xpathDefaultNamespace = NAMESPACE_LOCAL;
        /// <summary>
        /// -1 means no resolved defaultAttributes name; a failed lookup also leaves -1, and both
        /// validate and getDefaultAttributeGroupReference test for it.
        /// </summary>
        private int defaultAttributeGroup = -1;
        /// <summary>
        /// Cache for getDefaultAttributeGroupReference, created on first need from
        /// defaultAttributeGroup.
        /// </summary>
        private AttributeGroupReference defaultAttributeGroupReference = null;
        private com.weldelia.schema.SchemaCompiler compiler;
        /// <summary>
        /// The element that pulled this document in; prepareAttributes tests its type to choose
        /// between matching, adopting or defaulting the target namespace.
        /// </summary>
        private SchemaElement referrer;
        /// <summary>
        /// Null until prepareAttributes or getTargetNamespace assigns it.
        /// </summary>
        private string targetNamespace;


        /// <summary>
        /// Get the target namespace
        /// </summary>
        /// <returns>the target namespace, as a string (may be "")</returns>

        public virtual string getTargetNamespace()
        {
            // A call before prepareAttributes stores "" here, and later calls return that value
            // until prepareAttributes assigns a namespace.
            if (targetNamespace == null)
            {
                targetNamespace = "";
            }
            return targetNamespace;
        }

        /// <summary>
        /// Get the schema from the containing document
        /// </summary>
        /// <returns>the schema</returns>
        protected internal override SingleNamespaceSchema getSchema()
        {
            return schema;
        }


        /// <summary>
        /// Get the number of errors found while checking the schema
        /// </summary>
        /// <returns>the number of errors found during validation</returns>
        public virtual int getErrorCount()
        {
            return errorCount;
        }

        /// <summary>
        /// Count an error
        /// </summary>
        public virtual void incrementErrorCount()
        {
            errorCount += 1;
        }

        public virtual bool isChameleon()
        {
            return chameleon;
        }

        /// <summary>
        /// Test whether a namespace URI is imported into this schema document, either directly
        /// or using include/redefine
        /// </summary>
        /// <param name="uri">The namespace URI in question. This may be "" to denote a no-namespace schema
        /// (not referenced directly in the source, but useful when this method is used by a chameleon
        /// to determine the namespaces available to it</param>
        /// <returns>true if the namespace is imported</returns>

        public virtual bool isImportedNamespace(string uri)
        {
            if (importedNamespaces == null)
            {
                importedNamespaces = new HashSet(10);
                // The loop has no condition; it ends when next() returns null after the last
                // child.
                for (AxisIterator kids = iterateAxis(net.sf.saxon.om.Axis.CHILD); ; )
                {
                    NodeInfo prev = (NodeInfo)kids.next();
                    if (prev == null)
                    {
                        break;
                    }
                    // Only XSDImport children add to the set, and each contributes the namespace
                    // it reports.
                    if (prev is XSDImport)
                    {
                        string obj = ((XSDImport)prev).getTargetNamespace();
                        importedNamespaces.add(obj);
                    }
                }
            }
            // Example: with a single import of namespace "a", a call with "a" returns true and any
            // other uri returns false.
            return importedNamespaces.contains(uri);
        }

		public virtual string getXPathDefaultNamespace()
		{
			return xpathDefaultNamespace;
		}

		/// <summary>
		/// Repeats the field initializers; compiler, referrer, targetNamespace and the open-content
		/// wildcard and mode keep their default null.
		/// </summary>
		public XSDSchema()
		{
			schema = null;
			errorCount = 0;
			attributeFormDefault = null;
			blockDefault = 0;
			elementFormDefault = null;
			finalDefault = 0;
			chameleon = false;
			importedNamespaces = null;
			openContentAppliesToEmpty = false;
			xpathDefaultNamespace = NAMESPACE_LOCAL;
			defaultAttributeGroup = -1;
			defaultAttributeGroupReference = null;
		}

		/// <summary>
		/// Set the schema component associated with this element.
		/// </summary>
		/// <param name="schema">the schema in which the declarations are to be assembled</param>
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

		public virtual string getAttributeFormDefault()
		{
			return attributeFormDefault;
		}

		public virtual SchemaCompiler getSchemaCompiler()
		{
			return compiler;
		}

		public virtual int getBlockDefault()
		{
			return blockDefault;
		}

		public virtual int getFinalDefault()
		{
			return finalDefault;
		}

		public virtual AttributeGroupReference getDefaultAttributeGroupReference()
		{
			// Once created, the same reference is returned on every later call.
			if (defaultAttributeGroupReference != null)
			{
				return defaultAttributeGroupReference;
			}

			// With no resolved defaultAttributes name there is nothing to refer to, so callers get
			// null.
			if (defaultAttributeGroup == -1)
			{
				return null;
			}

			// The stored code goes into the reference, and the configuration must be an
			// EnterpriseConfiguration or the cast throws.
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

		/// <summary>
		/// Sets the wildcard, mode and empty-content flag together, so the three getters always
		/// report the same call.
		/// </summary>
		public virtual void setDefaultOpenContent(Wildcard wildcard, string mode, bool appliesToEmpty)
		{
			bool applies = appliesToEmpty ? true : false;
			openContentWildcard = wildcard;
			openContentMode = mode;
			openContentAppliesToEmpty = applies;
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
		/// Process the attributes of this element
		/// </summary>
		/// <exception cref="SchemaException"> if invalid attributes are present</exception>
		public override void prepareAttributes()
		{
			// The configuration comes from the document root; both namespace branches later cast
			// it to EnterpriseConfiguration.
			net.sf.saxon.Configuration sConfig = ((NodeInfo)((ElementImpl)this).getDocumentRoot()).getConfiguration();

			AttributeCollection atts = getAttributeList();
			// Only these unprefixed names are accepted; allowAttributes checks the collection
			// against them.
			string[] permitted = new string[]{"attributeFormDefault", "blockDefault", "defaultAttributes", "elementFormDefault", "finalDefault", "id", "targetNamespace", "version", "xpathDefaultNamespace"};
			allowAttributes(atts, permitted);

			// process targetNamespace attribute if present
			string attributeValue = atts.getValue("", "targetNamespace");

			// An empty targetNamespace is reported and then treated as absent, so it falls to the
			// chameleon or no-namespace branch below.
			if (attributeValue != null && attributeValue.Length == 0)
			{
				error("The zero-length string is not a legal namespace URI");
				attributeValue = null;
			}
			if (attributeValue != null)
			{
				string ns;

				// An included, redefined or overridden document that names a namespace must match the
				// including document exactly. On a mismatch the rest of the attributes are not
				// processed, so the defaults keep their initial values.
				if (referrer is XSDInclude || referrer is XSDRedefine || referrer is XSDOverride)
				{
					// The includer's namespace comes through getTargetNamespace, so an includer
					// with none yields "" and any non-empty value here is a mismatch.
					ns = referrer.getXSDSchema().getTargetNamespace();
					if (!ns.Equals(attributeValue))
					{
						error("The target namespace of the included schema must be the same as the target namespace of the including schema");
						return;
					}
				}

				// The namespace is recorded in three places: the schema, the configuration and
				// this element's own field.
				schema.setTargetNamespace(attributeValue);
				((EnterpriseConfiguration)sConfig).addSurrogateSchema(attributeValue);
				targetNamespace = attributeValue;
			}
			else if (referrer is XSDInclude || referrer is XSDRedefine)
			{
				// Example: an included document with no targetNamespace, pulled in by one whose
				// namespace is "urn:a", takes "urn:a" and is marked chameleon.
				targetNamespace = referrer.getXSDSchema().getTargetNamespace();
				chameleon = true;
			}
			else
			{
				// A top-level document, or one not reached by include or redefine, with no
				// targetNamespace gets the empty namespace.
				targetNamespace = "";
				((EnterpriseConfiguration)sConfig).addSurrogateSchema("");
			}

			// process the ID and version attributes
			processId();
			string attributeFormDef = atts.getValue("", "attributeFormDefault");
			if (attributeFormDef != null)
			{
				// The comparison is exact and case-sensitive, so "Qualified" is reported as
				// invalid and the default stays null.
				if (attributeFormDef.Equals("qualified") || attributeFormDef.Equals("unqualified"))
				{
					setAttributeFormDefault(attributeFormDef);
				}
				else
				{
					invalidAttributeValue("attributeFormDefault", attributeFormDef, "Must be 'qualified' or 'unqualified'");
				}
			}

			string defaultAttributes = atts.getValue("", "defaultAttributes");
			if (defaultAttributes != null)
			{
				try
				{
					// The result is masked to its low 20 bits; if the name cannot be resolved, the
					// error is reported and defaultAttributeGroup stays -1.
					defaultAttributeGroup = getNameCode(defaultAttributes, 3) & 0xfffff;
				}
				catch (SchemaException se)
				{
					error(se.Message);
				}
			}

			string elementFormDef = atts.getValue("", "elementFormDefault");
			if (elementFormDef != null)
			{
				if (elementFormDef.Equals("qualified") || elementFormDef.Equals("unqualified"))
				{
					setElementFormDefault(elementFormDef);
				}
				else
				{
					invalidAttributeValue("elementFormDefault", elementFormDef, "Must be 'qualified' or 'unqualified'");
				}
			}

			string block = atts.getValue("", "blockDefault");
			if (block != null)
			{
				// parseFinalOrBlock turns the token list into an int; the third argument differs
				// from the finalDefault call below.
				int blockDef = parseFinalOrBlock("blockDefault", block, 19);
				setBlockDefault(blockDef);
			}

			string finall = atts.getValue("", "finalDefault");
			if (finall != null)
			{
				int finalDef = parseFinalOrBlock("finalDefault", finall, 15);
				setFinalDefault(finalDef);
			}

			atts.getValue("", "version");

			string xpdn = atts.getValue("", "xpathDefaultNamespace");
			if (xpdn != null)
			{
				// The value is stored as written, with no check of its form here.
				xpathDefaultNamespace = xpdn;
			}
		}

		/// <summary>
		/// Additional validation: check that this is the outermost element, that XSD 1.1 attributes
		/// are only used when XSD 1.1 is enabled, and that the children appear in a permitted order
		/// </summary>
		/// <param name="compiler">The SchemaCompiler</param>
		public override void validate(SchemaCompiler compiler)
		{
			// When the element is not outermost, the return skips the version and content-model
			// checks.
			if (getParent().getNodeKind() != Type.DOCUMENT)
			{
				error(net.sf.saxon.trans.Err.wrap(getDisplayName(), net.sf.saxon.trans.Err.ELEMENT) + " must be the outermost element in a schema document");
				return;
			}
			// Under XSD 1.0 each use of an XSD 1.1 attribute is reported separately, and
			// processing still goes on to the child-order check.
			if (compiler.getLanguageVersion() == Configuration.XSD10)
			{
				if (!xpathDefaultNamespace.Equals(NAMESPACE_LOCAL))
				{
					error("The xpathDefaultNamespace attribute requires XSD 1.1 to be enabled");
				}
				if (defaultAttributeGroup != -1)
				{
					error("The defaultAttributes attribute requires XSD 1.1 to be enabled");
				}
			}
			// Checks the sequence of child elements against the transition tables defined at the
			// end of the class.
			checkContentModel(stateTerms, stateTargets);
			// The name is looked up again from the element's own attribute, and the result
			// replaces the value stored by prepareAttributes; if the lookup fails, the earlier
			// value stays.
			if (defaultAttributeGroup != -1)
			{
				string name = getAttributeValue("", "defaultAttributes");
				try
				{
					defaultAttributeGroup = getNameCode(name, 0) & 0xfffff;
				}
				catch (SchemaException e)
				{
					error(e.Message);
				}
			}
			
		}

		/// <summary>
		/// Additional referential checks as the specification requires: basically
		/// combining each module into one "uberschema".
		/// </summary>
		/// <param name="compiler">Tells us where to find included/imported modules</param>
        public override void postValidate(SchemaCompiler compiler)
        {
            // Children are handled in document order, so a duplicate is reported at the second
            // occurrence of the name.
            for (AxisIterator axis = this.iterateAxis(net.sf.saxon.om.Axis.CHILD); ; )
            {
                NodeInfo child = (NodeInfo)axis.next();
                if (child == null)
                {
                    break;
                }
                // The switch uses the child's fingerprint; children such as annotations match no
                // case and are skipped.
                switch (child.getFingerprint())
                {
                    case StandardNames.XSD_ATTRIBUTE:
                        {
                            AttributeDecl attDef = ((XSDAttribute)child).getAttributeDeclaration();
                            if (attDef != null)
                            {
                                if (schema.getAttributeDecl(attDef.getFingerprint()) != null)
                                {
                                    duplicate("attribute declaration", attDef.getDisplayName());
                                }
                                schema.addAttributeDecl(attDef);
                            }
                            break;
                        }

                    case StandardNames.XSD_ATTRIBUTE_GROUP:
                        {
                            AttributeGroupDecl atGroup = ((XSDAttributeGroup)child).getAttributeGroupDecl();
                            if (atGroup != null)
                            {
                                int fingerprint = atGroup.getFingerprint();
                                // A clash leaves the first group in place; the second one is only
                                // reported.
                                if (schema.getAttributeGroup(fingerprint) != null)
                                {
                                    duplicate("attribute group", atGroup.getDisplayName());
                                }
                                else
                                {
                                    schema.addAttributeGroup(atGroup);
                                }
                            }
                            break;
                        }

                    case StandardNames.XSD_COMPLEX_TYPE:
                        {
                            UserComplexType type = ((XSDComplexType)child).getComplexType();
                            int fingerprint = type.getFingerprint();
                            // A clash is reported only when the fingerprint is above 1023;
                            // otherwise the type is added even if the lookup found one.
                            if (schema.getSchemaType(fingerprint) != null && fingerprint > 1023)
                            {
                                duplicate("complex type", type.getName());
                            }
                            else
                            {
                                schema.addType(type);
                            }
                            break;
                        }

                    case StandardNames.XSD_SIMPLE_TYPE:
                        SimpleTypeDefinition type1;
                        {
                            // If the definition cannot be built, the error is reported and the
                            // return ends the whole walk, so later children are not registered.
                            try
                            {
                                type1 = ((XSDSimpleType)child).getSimpleTypeDefinition();
                            }
                            catch (SchemaException err)
                            {
                                error(err.Message);
                                return;
                            }
                            int fingerprint = type1.getFingerprint();
                            if (schema.getSchemaType(fingerprint) != null && fingerprint > 1023)
                            {
                                duplicate("simple type", getNamePool().getDisplayName(fingerprint));
                            }
                            else
                            {
                                schema.addType(type1);
                            }
                            break;
                        }

                    case StandardNames.XSD_ELEMENT:
                        {
                            ElementDecl decl = ((XSDElement)child).getElementDeclaration();
                            string name = decl.getName();
                            if (schema.getElementDecl(decl.getFingerprint()) != null)
                            {
                                duplicate("element declaration", name);
                            }
                            schema.addElementDecl(decl);
                            break;
                        }

                    case StandardNames.XSD_GROUP:
                        {
                            ModelGroupDefinition group = ((XSDGroup)child).getGroupDeclaration();
                            string nameAttribute = group.getName();
                            // An xsd:group without a name is not registered at all.
                            if (nameAttribute == null)
                            {
                                break;
                            }
                            if (schema.getGroup(group.getFingerprint()) != null)
                            {
                                duplicate("group", nameAttribute);
                            }
                            else
                            {
                                schema.addGroup(group);
                            }
                            break;
                        }

                    case StandardNames.XSD_NOTATION:
                        {
                            Notation obj = ((XSDNotation)child).getNotation();
                            if (schema.getNotation(obj.getFingerprint()) != null)
                            {
                                duplicate("notation", getNamePool().getDisplayName(obj.getFingerprint()));
                            }
                            else
                            {
                                schema.addNotation(obj);
                            }
                            break;
                        }

                    case StandardNames.XSD_INCLUDE:
                        {
                            PreparedSchema included = ((XSDInclude)child).getIncludedSchema();
                            if (included == null)
                            {
                                break;
                            }
                            // This reads the compiler's error count, so any error already recorded
                            // there blocks the copy, not only errors from the included document.
                            if (compiler.getErrorCount() > 0)
                            {
                                ((XSDInclude)child).error("Errors were found in the included schema document");
                            }
                            else
                            {
                                included.copyTo(schema, compiler);
                                // The count was zero before the copy in this branch, so any error
                                // now comes from copyTo.
                                if (compiler.getErrorCount() > 0)
                                {
                                    ((XSDInclude)child).error("The included schema document resulted in conflicting components");
                                }
                            }
                            break;
                        }

                    case StandardNames.XSD_IMPORT:
                        {
                            PreparedSchema imported = ((XSDImport)child).getImportedSchema();
                            if (imported != null)
                            {
                                // Unlike include, there is no error check before the copy; the
                                // count is read only afterwards.
                                imported.copyTo(schema, compiler);
                                if (compiler.getErrorCount() > 0)
                                {
                                    ((XSDImport)child).error("The imported schema document resulted in conflicting components");
                                }
                            }
                            break;
                        }

                    case StandardNames.XSD_REDEFINE:
                        {
                            SingleNamespaceSchema redefinedSchema = ((XSDRedefine)child).getRedefinedSchema();
                            if (redefinedSchema != null)
                            {
                                // The redefined schema is copied in the same way as an import.
                                redefinedSchema.copyTo(schema, compiler);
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
        /// Transition table for child order: in state s, a child whose code is stateTerms[s][i]
        /// moves to state stateTargets[s][i]. States 0 and 2 have identical rows, so include,
        /// import and redefine lead to 2, element and other declarations lead to 1, and 589 leads
        /// to 3.
        /// </summary>
        private static readonly int[] state0terms = new int[]{611, StandardNames.XSD_IMPORT, 589, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_ANNOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, 
            StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_INCLUDE, StandardNames.XSD_NOTATION, StandardNames.XSD_ELEMENT, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_GROUP, StandardNames.XSD_REDEFINE};
        private static readonly int[] state0targets = new int[]{2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2};
        /// <summary>
        /// States 1 and 4 accept only declarations and annotations. Example: import then element
        /// then include goes 0 to 2 to 1, and state 1 has no entry for include, so after the first
        /// declaration include, import and redefine are no longer listed.
        /// </summary>
        private static readonly int[] state1terms = new int[]{StandardNames.XSD_ELEMENT, StandardNames.XSD_GROUP, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_NOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ANNOTATION};
        private static readonly int[] state1targets = new int[]{1, 1, 1, 1, 1, 1, 1, 4};
        private static readonly int[] state2terms = new int[]{611, StandardNames.XSD_IMPORT, 589, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_ANNOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, 
            StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_INCLUDE, StandardNames.XSD_NOTATION, StandardNames.XSD_ELEMENT, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_GROUP, StandardNames.XSD_REDEFINE};
        private static readonly int[] state2targets = new int[]{2, 2, 3, 1, 2, 1, 1, 2, 1, 1, 1, 1, 2};
        /// <summary>
        /// States 3 and 5 mirror 1 and 4, but an annotation leads to 5 instead of 4, and every
        /// declaration goes back to 1.
        /// </summary>
        private static readonly int[] state3terms = new int[]{StandardNames.XSD_ELEMENT, StandardNames.XSD_GROUP, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_NOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ANNOTATION};
        private static readonly int[] state3targets = new int[]{1, 1, 1, 1, 1, 1, 1, 5};
        private static readonly int[] state4terms = new int[]{StandardNames.XSD_ELEMENT, StandardNames.XSD_GROUP, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_NOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ANNOTATION};
        private static readonly int[] state4targets = new int[]{1, 1, 1, 1, 1, 1, 1, 4};
        private static readonly int[] state5terms = new int[]{StandardNames.XSD_ELEMENT, StandardNames.XSD_GROUP, StandardNames.XSD_SIMPLE_TYPE, StandardNames.XSD_COMPLEX_TYPE, StandardNames.XSD_NOTATION, StandardNames.XSD_ATTRIBUTE_GROUP, StandardNames.XSD_ATTRIBUTE, StandardNames.XSD_ANNOTATION};
        private static readonly int[] state5targets = new int[]{1, 1, 1, 1, 1, 1, 1, 5};
        /// <summary>
        /// Row n of stateTerms pairs with row n of stateTargets; both arrays must keep the same
        /// order and length.
        /// </summary>
        private static readonly int[][] stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms};
        private static readonly int[][] stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets};

        protected internal override bool isFinalState(int state)
        {
            // Each of the six states in the tables counts as final, so the child sequence may end
            // in any of them.
            return (state == 0 || state == 1 || state == 2 || state == 3 || state == 4 || state == 5 ? 1 : 0) != 0;
        }
    }

}
