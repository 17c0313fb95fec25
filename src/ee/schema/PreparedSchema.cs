using System;
using com.weldelia.config;
using com.weldelia.ee.schema.sdoc;
using com.weldelia.ee.trans;
using javax.xml.transform;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.ee.schema
{
    /// <summary>
    /// Holds the global components of one compiled schema in maps keyed by StructuredQName (and by
    /// fingerprint for elements and attributes). The components list records every user component
    /// so that validate can fix up and check each one. Notation lookups for NotationSet go through
    /// isDeclaredNotation.
    /// </summary>
    public class PreparedSchema : SchemaStructure, NotationSet
    {
        public const int NAMESPACE_UNKNOWN = 1;

        public const int NAMESPACE_UNDER_CONSTRUCTION = 2;

        public const int NAMESPACE_KNOWN = 3;

        public const int NAMESPACE_SEALED = 4;

        /** The configuration to which this schema belongs */
        private EnterpriseConfiguration config;

        /** The set of target namespaces, as a set of Strings
         */
        private java.util.Set targetNamespaces = new java.util.HashSet();

        /**
         * Map of global attribute declarations, indexed by name as a StructuredQName
         */
        private java.util.Map attributesByName;

        /**
         * Map of global attribute declarations, indexed by fingerprint
         */
        private IntHashMap attributesByFingerprint;

        /**
         * Map of all global attribute group declarations, indexed by name as a StructuredQName.
         */
        private java.util.Map attributeGroups;

        /**
         * Map of all global model group definitions, indexed by name as a StructuredQName.
         */
        private java.util.Map groups;

        /**
         * Map of all named types (simple and complex), indexed by name as a StructuredQName
         */
        private java.util.Map typesByName;

        /**
         * Map of all anonymous types, by construction-defined local name
         */
        private java.util.Map anonymousTypesByName;

        /**
        * Map of all global element declarations, indexed by name as a StructuredQName
        */
        private java.util.Map elementsByName;

        /**
        * Map of all global element declarations, indexed by fingerprint
        */
        private IntHashMap elementsByFingerprint;

        /**
        * Map of all identity constraints, indexed by name as a StructuredQName
        */
        private java.util.Map identityConstraints;

        /**
        * Map of notations, indexed by name as a StructuredQName
        */
        private java.util.Map notations;

        /**
        * The namepool used by this schema.
        */
        private NamePool namePool;

        /**
         * Set of all components (transient)
         */
        [NonSerialized]
        private java.util.List components;

        /**
         * The local license identifier
         */
        private int localLicenseId = -1;

        /**
         * Index mapping built-in type names to set of user-defined subtypes
         */
        private IntHashMap extensionsOfBuiltInTypes;


        /**
         * Index of global user-defined parameters
         */
        private java.util.HashMap parms;

        /// <summary>
        /// Notations, identity constraints, extensionsOfBuiltInTypes and components stay null until
        /// their first add, so every reader of them checks for null.
        /// </summary>
        public PreparedSchema(EnterpriseConfiguration config)
        {
            attributesByName = null;
            attributesByFingerprint = null;
            attributeGroups = null;
            groups = null;
            typesByName = null;
            anonymousTypesByName = null;
            elementsByName = null;
            elementsByFingerprint = null;
            localLicenseId = -1;


            namePool = config.getNamePool();
            this.config = config;
            // The capacities are sizing hints only.
            attributesByName = new java.util.HashMap(10);
            attributesByFingerprint = new IntHashMap(10);
            attributeGroups = new java.util.HashMap(20);
            groups = new java.util.HashMap(20);
            typesByName = new java.util.HashMap(100);
            elementsByName = new java.util.HashMap(100);
            elementsByFingerprint = new IntHashMap(100);
            anonymousTypesByName = new java.util.HashMap(100);
            parms = new java.util.HashMap(10);
        }

        /// <summary>
        /// Get the local license identifier
        /// </summary>
        /// <returns>the local license identifier</returns>

        public virtual int getLocalLicenseId()
        {
            return localLicenseId;
        }

        /// <summary>
        /// Get the target namespaces contributed by the schema document(s)
        /// </summary>
        /// <returns>the set of namespace names</returns>

        public virtual java.util.Set getTargetNamespaces()
        {
            return targetNamespaces;
        }

        /// <summary>
        /// Copy the contents of this PreparedSchema object to a different PreparedSchema object
        /// </summary>
        /// <param name="destination">the PreparedSchema to which the contents of
        /// this PreparedSchema are to be copied</param>
        /// <param name="compiler">needed for error reporting if there is a conflict</param>

        public virtual void copyTo(PreparedSchema destination, SchemaCompiler compiler)
        {
            java.util.List actions = new java.util.ArrayList();
            // All conflicts are checked before anything is copied. checkConsistency throws
            // SchemaException on any duplicate, so in that case destination is left unchanged.
            checkConsistency(destination, compiler, actions);
            copyWithoutChecking(destination);
            // Actions run only after every component is in destination. An XPathException from an
            // action is rethrown as SchemaException, which skips the remaining actions and leaves
            // the copy already made in place.
            for (java.util.Iterator iter = actions.iterator(); iter.hasNext();)
            {
                net.sf.saxon.om.Action action = (net.sf.saxon.om.Action)iter.next();
                try
                {
                    action.doAction();
                }
                catch (XPathException e)
                {
                    throw new SchemaException(e);
                }
            }
        }

        /// <summary>
        /// Set the local license Identifier
        /// </summary>
        /// <param name="id">the local license Identifier</param>

        public virtual void setLocalLicenseId(int id)
        {
            localLicenseId = id;
        }

        /// <summary>
        /// Get all the global user-defined run-time params
        /// </summary>
        /// <returns>a collection of the parameters</returns>

        public virtual java.util.Collection getGlobalParams()
        {
            // This is a view of the parameter map, not a copy.
            return parms.values();
        }


        /// <summary>
        /// Get the set of user-defined types derived directly or indirectly from a built-in type
        /// </summary>
        /// <param name="fp">the fingerprint of the built-in type</param>
        /// <returns>the set of ComplexType objects representing user-defined types that are (transitively)
        /// derived from the specified built-in type</returns>

        public virtual java.util.Set getExtensionsOfBuiltInType(int fp)
        {
            if (extensionsOfBuiltInTypes == null)
            {
                return java.util.Collections.emptySet();
            }
            // A set that is found is returned as it is, so changing it changes the index. The
            // empty set returned for a missing entry is immutable.
            java.util.Set set = (java.util.Set)extensionsOfBuiltInTypes.get(fp);
            if (set == null)
            {
                return java.util.Collections.emptySet();
            }
            else
            {
                return set;
            }
        }

        /// <summary>
        /// Get a global attribute group declaration by name
        /// </summary>
        /// <param name="name">the name of the attribute group</param>
        /// <returns>the attribute group, or null if there is none</returns>

        public virtual AttributeGroupDecl getAttributeGroup(StructuredQName name)
        {
            return (AttributeGroupDecl)attributeGroups.get(name);
        }

        /// <summary>
        /// Get a model group definition by name
        /// </summary>
        /// <param name="name">the name of the model group</param>
        /// <returns>the model group definition, or null if there is none</returns>

        public virtual ModelGroupDefinition getGroup(StructuredQName name)
        {
            return (ModelGroupDefinition)groups.get(name);
        }

        /// <summary>
        /// Get a notation by name
        /// </summary>
        /// <param name="notationName">the name of the notation</param>
        /// <returns>the notation, or null if there is none</returns>

        public virtual Notation getNotation(StructuredQName notationName)
        {
            if (notations == null)
            {
                return null;
            }
            return (Notation)notations.get(notationName);
        }

        /// <summary>
        /// Get an identity constraint by name
        /// </summary>
        /// <param name="name">the name of the identity constraint</param>
        /// <returns>the identity constraint, or null if there is none</returns>

        public virtual IdentityConstraint getIdentityConstraint(StructuredQName name)
        {
            if (identityConstraints == null)
            {
                return null;
            }
            return (IdentityConstraint)identityConstraints.get(name);
        }

        /// <summary>
        /// Get a global element declaration by fingerprint
        /// </summary>
        /// <param name="fingerprint">the fingerprint of the element name</param>
        /// <returns>the element declaration, or null if there is none</returns>

        public virtual ElementDecl getElementDecl(int fingerprint)
        {
            // Unlike the StructuredQName overload, this never loads a built-in namespace schema.
            return (ElementDecl)elementsByFingerprint.get(fingerprint);
        }

        /// <summary>
        /// Get a global element declaration by name, loading the schema for a built-in
        /// namespace if necessary
        /// </summary>
        /// <param name="name">the element name</param>
        /// <returns>the element declaration, or null if there is none</returns>

        public virtual ElementDecl getElementDecl(StructuredQName name)
        {
            ElementDecl decl = (ElementDecl)elementsByName.get(name);
            // Only a miss in the XML, FN or schema-instance namespace triggers loading. The second
            // lookup finds the declaration only if loading added it to this schema's map.
            if (decl == null && isBuiltInNamespace(name.getURI()))
            {
                config.addSchemaForBuiltInNamespace(name.getURI());
                decl = (ElementDecl)elementsByName.get(name);
            }
            return decl;
        }

        /// <summary>
        /// Get a global attribute declaration by fingerprint
        /// </summary>
        /// <param name="fingerprint">the fingerprint of the attribute name</param>
        /// <returns>the attribute declaration, or null if there is none</returns>

        public virtual AttributeDecl getAttributeDecl(int fingerprint)
        {
            return (AttributeDecl)attributesByFingerprint.get(fingerprint);
        }

        /// <summary>
        /// Get a global attribute declaration by name, loading the schema for a built-in
        /// namespace if necessary
        /// </summary>
        /// <param name="name">the attribute name</param>
        /// <returns>the attribute declaration, or null if there is none</returns>

        public virtual AttributeDecl getAttributeDecl(StructuredQName name)
        {
            AttributeDecl decl = (AttributeDecl)attributesByName.get(name);
            // Same loading rule as getElementDecl.
            if (decl == null && isBuiltInNamespace(name.getURI()))
            {
                config.addSchemaForBuiltInNamespace(name.getURI());
                decl = (AttributeDecl)attributesByName.get(name);
            }
            return decl;
        }

        /// <summary>
        /// Get a type by name, including anonymous types
        /// </summary>
        /// <param name="name">the name of the type</param>
        /// <returns>the type, or null if there is none</returns>

        public virtual SchemaType getType(StructuredQName name)
        {
            // Named and built-in types are tried before anonymous ones.
            SchemaType type = getSchemaType(name);
            if (type == null)
            {
                type = (SchemaType)anonymousTypesByName.get(name);
            }
            return type;
        }

        /// <summary>
        /// Iterate over the named types
        /// </summary>

        public virtual java.util.Iterator iterateTypes()
        {
            return typesByName.values().iterator();
        }

        /// <summary>
        /// Iterate over the global attribute declarations
        /// </summary>

        public virtual java.util.Iterator iterateAttributeDeclarations()
        {
            return attributesByName.values().iterator();
        }

        /// <summary>
        /// Iterate over the global element declarations
        /// </summary>

        public virtual java.util.Iterator iterateElementDeclarations()
        {
            return elementsByName.values().iterator();
        }

        /// <summary>
        /// Iterate over the attribute group declarations
        /// </summary>

        public virtual java.util.Iterator iterateAttributeGroups()
        {
            return attributeGroups.values().iterator();
        }

        /// <summary>
        /// Iterate over the model group definitions
        /// </summary>

        public virtual java.util.Iterator iterateModelGroups()
        {
            return groups.values().iterator();
        }

        /// <summary>
        /// Iterate over the notations
        /// </summary>

        public virtual java.util.Iterator iterateNotations()
        {
            if (notations == null)
            {
                // Notations are created lazily, so a schema without any gives an empty iterator.
                return java.util.Collections.emptyIterator();
            }
            return notations.values().iterator();
        }

        /// <summary>
        /// Iterate over the identity constraints
        /// </summary>

        public virtual java.util.Iterator iterateIdentityConstraints()
        {
            if (identityConstraints == null)
            {
                // Identity constraints are also created lazily.
                return java.util.Collections.emptyIterator();
            }
            return identityConstraints.values().iterator();
        }

        /// <summary>
        /// Resolve a component reference. If it cannot be resolved, an error or warning is
        /// reported and null is returned.
        /// </summary>
        /// <param name="ref">the name whose declaration is required</param>
        /// <param name="compiler">what compiler will be compiling the referring component?</param>
        /// <param name="fatal">whether reference is to be considered fatal to fixup</param>
        /// <returns>the named component, or null if it has not been declared</returns>
        public static SchemaComponent validateReference(ComponentReference @ref, SchemaCompiler compiler, bool fatal)
        {
            // A dangling reference returns null without any report.
            if (@ref.isDangling())
            {
                return null;
            }
            // Resolution is attempted here, so an unresolved reference may become resolved by this
            // call.
            @ref.tryToResolve(compiler);
            if (@ref.isResolved())
            {
                return @ref.getTarget();
            }
            string spaceName = SymbolSpace.getSymbolSpaceName(@ref.getSymbolSpace());
            string wasInWrongNamespace = "has not been declared";
            // Only the wording changes for a name in the XML Schema namespace.
            if (@ref.getTargetComponentName().hasURI(NamespaceConstant.SCHEMA))
            {
                wasInWrongNamespace = "is not defined in the XML Schema namespace";
            }
            var msg = "The " + spaceName + ' ' + Err.wrap(java.lang.CharSequence.Cast(@ref.getTargetComponentName().getDisplayName())) + " is referenced, but " + wasInWrongNamespace;
            // The compiler decides whether this missing component is reported at all. fatal only
            // chooses between error and warning, and null is returned either way.
            if (compiler.reportMissingComponent(spaceName, @ref.getTargetComponentName()))
            {
                if (fatal)
                {
                    compiler.error(msg, @ref);
                }
                else
                {
                    compiler.warning(msg, @ref);
                }
            }
            return null;
        }

        private bool isBuiltInNamespace(string uri)
        {
            return string.Equals(uri, NamespaceConstant.XML) || string.Equals(uri, NamespaceConstant.FN) || string.Equals(uri, NamespaceConstant.SCHEMA_INSTANCE);
        }

        /// <summary>
        /// Add a schema component (of any kind) to the components index
        /// </summary>
        /// <param name="component">the component to be indexed</param>

        public virtual void addComponent(UserSchemaComponent component)
        {
            // There is no duplicate check here, so callers add only objects not already present.
            if (components == null)
            {
                components = new java.util.ArrayList(20);
            }
            components.add(component);
        }

        /// <summary>
        /// Get a named type.
        /// </summary>
        /// <param name="name">the name of the type required</param>
        /// <returns>the type with that name, or null if there is none</returns>

        public virtual SchemaType getSchemaType(StructuredQName name)
        {
            // Built-in types in the XML Schema namespace take precedence over a user type of the
            // same name. Local names the built-in table does not know fall through to typesByName.
            if (name.hasURI(NamespaceConstant.SCHEMA))
            {
                SchemaType builtin = BuiltInType.getSchemaTypeByLocalName(name.getLocalPart());
                if (builtin != null)
                {
                    return builtin;
                }
            }
            return (SchemaType)typesByName.get(name);
        }

        /// <summary>
        /// Check that no component of this schema conflicts with a component of the same name
        /// in the destination schema
        /// </summary>
        /// <param name="destination">the schema the components are to be copied to</param>
        /// <param name="compiler">used for reporting errors</param>
        /// <param name="actions">list of actions to be performed after copying</param>
        /// <exception cref="SchemaException">if duplicated components are found</exception>

        private void checkConsistency(PreparedSchema destination, SchemaCompiler compiler, java.util.List actions)
        {
            // Every duplicate is reported to the compiler before the single SchemaException at the
            // end, so one call lists all conflicts.
            bool duplicates = false;
            for (java.util.Iterator iter = typesByName.keySet().iterator(); iter.hasNext();)
            {
                StructuredQName name = (StructuredQName)iter.next();
                SchemaType type = (SchemaType)typesByName.get(name);
                SchemaType existing = destination.getSchemaType(name);
                // Types of the same name at different redefinition levels are not a conflict,
                // because addType keeps the higher one. The lookup goes through getSchemaType, so
                // a user type named like a built-in xs: type is compared with the built-in.
                if (existing != null && type.getRedefinitionLevel() == existing.getRedefinitionLevel() && !type.isSameType(existing))
                {
                    string location = "";
                    if (existing is SourceLocator)
                    {
                        location = existingLocation((SourceLocator)existing);
                    }
                    compiler.error("Duplicate type " + Err.wrap(java.lang.CharSequence.Cast(type.getDisplayName())) + location, type as Location);
                    duplicates = true;
                }
            }
            for (java.util.Iterator iter = anonymousTypesByName.values().iterator(); iter.hasNext();)
            {
                UserDefinedType type = (UserDefinedType)iter.next();
                SchemaType existing = destination.getSchemaType(type.getStructuredQName());
                // Anonymous types are compared without regard to redefinition level, looked up
                // through destination.getSchemaType.
                if (existing != null && !type.isSameType(existing))
                {
                    string location = "";
                    if (existing is SourceLocator)
                    {
                        location = existingLocation((SourceLocator)existing);
                    }
                    compiler.error("Duplicate type " + Err.wrap(java.lang.CharSequence.Cast(type.getName())) + location, type);
                    duplicates = true;
                }
            }
            for (java.util.Iterator iter = elementsByName.values().iterator(); iter.hasNext();)
            {
                ElementDecl decl = (ElementDecl)iter.next();
                ElementDecl existing = destination.getElementDecl(decl.getComponentName());
                // Element declarations ignore redefinition level. Only a different declaration
                // under the same name counts as a duplicate.
                if (existing != null && !existing.isSameDeclaration(decl))
                {
                    string location = existingLocation(existing);
                    compiler.error("Duplicate element declaration " + Err.wrap(java.lang.CharSequence.Cast(decl.getDisplayName()), Err.ELEMENT) + location, decl);
                    duplicates = true;
                }
            }
            for (java.util.Iterator iter = attributesByName.values().iterator(); iter.hasNext();)
            {
                AttributeDecl decl = (AttributeDecl)iter.next();
                AttributeDecl existing = destination.getAttributeDecl(decl.getComponentName());
                // Attribute declarations also ignore redefinition level.
                if (existing != null && !existing.isSameDeclaration(decl))
                {
                    string location = existingLocation(existing);
                    compiler.error("Duplicate attribute declaration " + Err.wrap(java.lang.CharSequence.Cast(decl.getDisplayName())) + location, decl);
                    duplicates = true;
                }
            }
            for (java.util.Iterator iter = groups.values().iterator(); iter.hasNext();)
            {
                ModelGroupDefinition group = (ModelGroupDefinition)iter.next();
                ModelGroupDefinition existing = destination.getGroup(group.getModelGroupName());
                // Model groups conflict only at the same redefinition level, matching addGroup,
                // which lets the higher or later one replace.
                if (existing != null && existing.getRedefinitionLevel() == group.getRedefinitionLevel() && !existing.isSameGroup(group))
                {
                    string location = existingLocation(existing);
                    compiler.error("Duplicate group declaration " + Err.wrap(java.lang.CharSequence.Cast(group.getName())) + location, group);
                    duplicates = true;
                }
            }
            for (java.util.Iterator iter = attributeGroups.values().iterator(); iter.hasNext();)
            {
                AttributeGroupDecl group = (AttributeGroupDecl)iter.next();
                AttributeGroupDecl existing = destination.getAttributeGroup(group.getAttributeGroupName());
                if (existing != null && existing.getRedefinitionLevel() == group.getRedefinitionLevel() && !existing.isSameDeclaration(group))
                {
                    string location = existingLocation(existing);
                    compiler.error("Duplicate attribute group declaration " + Err.wrap(java.lang.CharSequence.Cast(group.getDisplayName())) + location, group);
                    duplicates = true;
                }
            }
            if (notations != null)
            {
                for (java.util.Iterator iter = notations.values().iterator(); iter.hasNext();)
                {
                    Notation notation = (Notation)iter.next();
                    Notation existing = destination.getNotation(notation.getNotationName());
                    // A notation that is already the same object in destination is skipped before
                    // the content comparison.
                    if (existing != null && existing != notation && !notation.isSameDeclaration(existing))
                    {
                        string location = existingLocation(existing);
                        compiler.error("Duplicate notation declaration " + Err.wrap(java.lang.CharSequence.Cast(notation.getName())) + location, notation);
                        duplicates = true;
                    }
                }
            }
            if (identityConstraints != null)
            {
                for (java.util.Iterator iter = identityConstraints.values().iterator(); iter.hasNext();)
                {
                    IdentityConstraint constraint = (IdentityConstraint)iter.next();
                    IdentityConstraint existing = destination.getIdentityConstraint(constraint.getConstraintName());
                    if (existing != null && !existing.isSameDeclaration(constraint))
                    {
                        string location = existingLocation(existing);
                        compiler.error("Duplicate identity constraint name " + Err.wrap(java.lang.CharSequence.Cast(constraint.getName())) + location, constraint);
                        duplicates = true;
                    }
                }
            }
            for (java.util.Iterator iter = parms.values().iterator(); iter.hasNext();)
            {
                GlobalParam param = (GlobalParam)iter.next();
                // Any parameter of the same name in destination is reported, even the same
                // GlobalParam object.
                if (destination.getGlobalParam(param.getVariableQName()) != null)
                {
                    compiler.error("Duplicate saxon:param declaration " + param.getVariableQName().getEQName(), param);
                    duplicates = true;
                }
            }
            if (duplicates)
            {
                throw new SchemaException("Duplicated components found in schema");
            }
        }

        /// <summary>
        /// Copy all components of this schema to another schema, without checking for conflicts
        /// </summary>
        /// <param name="destination">the schema to which the components are copied</param>

        private void copyWithoutChecking(PreparedSchema destination)
        {
            // Each add method applies its own replacement rule, so an incoming component may be
            // dropped rather than overwrite what destination holds.
            for (java.util.Iterator iter = typesByName.keySet().iterator(); iter.hasNext();)
            {
                StructuredQName name = (StructuredQName)iter.next();
                SchemaType type = (SchemaType)typesByName.get(name);
                destination.addType(type);
            }
            for (java.util.Iterator iter = anonymousTypesByName.values().iterator(); iter.hasNext();)
            {
                UserDefinedType type = (UserDefinedType)iter.next();
                destination.addAnonymousType(type);
            }
            for (java.util.Iterator iter = elementsByName.values().iterator(); iter.hasNext();)
            {
                destination.addElementDecl((ElementDecl)iter.next());
            }
            for (java.util.Iterator iter = attributesByName.values().iterator(); iter.hasNext();)
            {
                destination.addAttributeDecl((AttributeDecl)iter.next());
            }
            for (java.util.Iterator iter = groups.values().iterator(); iter.hasNext();)
            {
                destination.addGroup((ModelGroupDefinition)iter.next());
            }
            for (java.util.Iterator iter = attributeGroups.values().iterator(); iter.hasNext();)
            {
                destination.addAttributeGroup((AttributeGroupDecl)iter.next());
            }
            if (notations != null)
            {
                for (java.util.Iterator iter = notations.values().iterator(); iter.hasNext();)
                {
                    destination.addNotation((Notation)iter.next());
                }
            }
            if (identityConstraints != null)
            {
                for (java.util.Iterator iter = identityConstraints.values().iterator(); iter.hasNext();)
                {
                    destination.addIdentityConstraint((IdentityConstraint)iter.next());
                }
            }
            // The snapshot is taken after the add calls above, so components they already
            // registered in destination are not added a second time. Only the rest come across
            // here, such as anonymous types, which addAnonymousType does not register.
            java.util.HashSet existingComponents = new java.util.HashSet();
            if (destination.components != null)
            {
                existingComponents.addAll(destination.components);
            }
            if (components != null)
            {
                for (java.util.Iterator iter = components.iterator(); iter.hasNext();)
                {
                    UserSchemaComponent component = (UserSchemaComponent)iter.next();
                    if (!existingComponents.contains(component))
                    {
                        destination.addComponent(component);
                    }
                }
            }
            if (extensionsOfBuiltInTypes != null)
            {
                for (IntIterator keys = extensionsOfBuiltInTypes.keyIterator(); keys.hasNext();)
                {
                    int fp = keys.next();
                    // Extension sets are merged per fingerprint, and the destination set removes
                    // repeats.
                    java.util.Set extensions = getExtensionsOfBuiltInType(fp);
                    for (java.util.Iterator iter = extensions.iterator(); iter.hasNext();)
                    {
                        destination.registerExtensionOfBuiltInType(fp, (UserComplexType)iter.next());
                    }
                }
            }
            for (java.util.Iterator iter = parms.values().iterator(); iter.hasNext();)
            {
                GlobalParam param = (GlobalParam)iter.next();
                // checkConsistency has already rejected any parameter name present in destination.
                // A SchemaException here is therefore not expected and is raised unchecked as
                // IllegalStateException.
                try
                {
                    destination.addGlobalParam(param);
                }
                catch (SchemaException e)
                {
                    throw new java.lang.IllegalStateException(e);
                }
            }
        }

        /// <summary>
        /// Add a named type, unless a type of that name exists at the same or a higher redefinition level
        /// </summary>
        /// <param name="type">the type to be added</param>

        public virtual void addType(SchemaType type)
        {
            SchemaType existing = (SchemaType)typesByName.get(type.getStructuredQName());
            // A type is replaced only when the new one has a strictly higher redefinition level.
            // At equal levels the first type added stays.
            if (existing == null || existing.getRedefinitionLevel() < type.getRedefinitionLevel())
            {
                typesByName.put(type.getStructuredQName(), type);
                // Re-adding the same object, or adding a built-in type that is not a
                // UserSchemaComponent, registers nothing in components or targetNamespaces.
                if (existing != type && type is UserSchemaComponent)
                {
                    addComponent((UserSchemaComponent)type);
                    targetNamespaces.add(type.getTargetNamespace());
                }
            }
        }

        /// <summary>
        /// Add an anonymous type
        /// </summary>
        /// <param name="type">the type to be added</param>

        public virtual void addAnonymousType(SchemaType type)
        {
            anonymousTypesByName.put(type.getStructuredQName(), type);
        }

        /// <summary>
        /// Add a global element declaration, unless one of that name exists at the same or a higher
        /// redefinition level
        /// </summary>
        /// <param name="elementDecl">the element declaration to be added</param>

        public virtual void addElementDecl(ElementDecl elementDecl)
        {
            ElementDecl existing = (ElementDecl)elementsByName.get(elementDecl.getComponentName());
            // Uses the same strictly-higher rule as addType. Both maps are updated together so
            // that lookups by name and by fingerprint agree.
            if (existing == null || existing.getRedefinitionLevel() < elementDecl.getRedefinitionLevel())
            {
                elementsByName.put(elementDecl.getComponentName(), elementDecl);
                elementsByFingerprint.put(elementDecl.getFingerprint(), elementDecl);
                if (existing != elementDecl)
                {
                    addComponent(elementDecl);
                    targetNamespaces.add(elementDecl.getTargetNamespace());
                }
            }
        }

        /// <summary>
        /// Add a global attribute declaration
        /// </summary>
        /// <param name="attribute">the attribute declaration to be added</param>

        public virtual void addAttributeDecl(AttributeDecl attribute)
        {
            // There is no redefinition check, so the last declaration of a name wins. HashMap.put
            // returns the previous entry, and the cast to object forces a reference comparison.
            // Re-adding the same object therefore leaves the fingerprint map and components
            // untouched.
            if (attributesByName.put(attribute.getComponentName(), attribute) != (object)attribute)
            {
                attributesByFingerprint.put(attribute.getFingerprint(), attribute);
                addComponent(attribute);
                targetNamespaces.add(attribute.getTargetNamespace());
            }
        }

        /// <summary>
        /// Add a model group definition, unless one of that name exists at a higher redefinition level
        /// </summary>
        /// <param name="group">the model group definition to be added</param>

        public virtual void addGroup(ModelGroupDefinition group)
        {
            ModelGroupDefinition existing = (ModelGroupDefinition)groups.get(group.getModelGroupName());
            // Unlike addType, an equal redefinition level also replaces, so the last group added
            // at a level wins.
            if (existing == null || existing.getRedefinitionLevel() <= group.getRedefinitionLevel())
            {
                groups.put(group.getModelGroupName(), group);
                if (existing != group)
                {
                    addComponent(group);
                    targetNamespaces.add(group.getTargetNamespace());
                }
            }
        }

        /// <summary>
        /// Add an attribute group declaration, unless one of that name exists at a higher redefinition level
        /// </summary>
        /// <param name="attributeGroup">the attribute group to be added</param>

        public virtual void addAttributeGroup(AttributeGroupDecl attributeGroup)
        {
            AttributeGroupDecl existing = (AttributeGroupDecl)attributeGroups.get(attributeGroup.getAttributeGroupName());
            // An equal redefinition level replaces, as in addGroup.
            if (existing == null || existing.getRedefinitionLevel() <= attributeGroup.getRedefinitionLevel())
            {
                attributeGroups.put(attributeGroup.getAttributeGroupName(), attributeGroup);
                if (existing != attributeGroup)
                {
                    addComponent(attributeGroup);
                    targetNamespaces.add(attributeGroup.getTargetNamespace());
                }
            }
        }

        /// <summary>
        /// Add a notation
        /// </summary>
        /// <param name="notation">the notation to be added</param>

        public virtual void addNotation(Notation notation)
        {
            if (notations == null)
            {
                notations = new java.util.HashMap(20);
            }
            // The last notation of a name wins. Re-adding the same object registers nothing
            // further.
            if (notations.put(notation.getNotationName(), notation) != (object)notation)
            {
                addComponent(notation);
                targetNamespaces.add(notation.getTargetNamespace());
            }
        }

        /// <summary>
        /// Add an identity constraint
        /// </summary>
        /// <param name="constraint">the identity constraint to be added</param>

        public virtual void addIdentityConstraint(IdentityConstraint constraint)
        {
            if (identityConstraints == null)
            {
                identityConstraints = new java.util.HashMap(20);
            }
            // The last constraint of a name wins. Re-adding the same object registers nothing
            // further.
            if (identityConstraints.put(constraint.getConstraintName(), constraint) != (object)constraint)
            {
                addComponent(constraint);
                targetNamespaces.add(constraint.getTargetNamespace());
            }
        }

        /// <summary>
        /// Register a user-defined complex type as an extension of a built-in type
        /// </summary>
        /// <param name="fp">the fingerprint of the built-in type</param>
        /// <param name="extension">the user-defined type derived from it</param>

        public virtual void registerExtensionOfBuiltInType(int fp, UserComplexType extension)
        {
            if (extensionsOfBuiltInTypes == null)
            {
                extensionsOfBuiltInTypes = new IntHashMap(20);
            }
            java.util.Set set = (java.util.Set)extensionsOfBuiltInTypes.get(fp);
            if (set == null)
            {
                set = new java.util.HashSet(4);
                extensionsOfBuiltInTypes.put(fp, set);
            }
            // Registering the same type twice for one fingerprint leaves a single entry.
            set.add(extension);
        }

        /// <summary>
        /// Add a global user-defined parameter
        /// </summary>
        /// <param name="param">the parameter to be added</param>
        /// <exception cref="SchemaException">if a different parameter with the same name exists</exception>

        public virtual void addGlobalParam(GlobalParam param)
        {
            // put runs before the check, so on a duplicate the new parameter has already replaced
            // the old one when the exception is thrown. Re-adding the same object is accepted.
            GlobalParam existing = (GlobalParam)parms.put(param.getVariableQName(), param);
            if (existing != null && existing != param)
            {
                throw new SchemaException("Duplicate declaration of parameter " + param.getVariableQName().getEQName());
            }
        }

        private string existingLocation(SourceLocator locator)
        {
            if (locator.getLineNumber() < 1)
            {
                return " - previously defined in imported component";
            }
            return " - previously defined on line " + locator.getLineNumber() + " of " + locator.getSystemId();
        }

        /// <summary>
        /// Get a global user-defined parameter by name
        /// </summary>
        /// <param name="name">the name of the parameter</param>
        /// <returns>the parameter, or null if there is none</returns>

        public virtual GlobalParam getGlobalParam(StructuredQName name)
        {
            return (GlobalParam)parms.get(name);
        }

        /// <summary>
        /// Fix up the references of all components, reporting each failure to the error listener
        /// </summary>
        /// <param name="compiler">the schema compiler</param>
        /// <exception cref="SchemaException">if any reference could not be fixed up</exception>

        private void fixupComponentReferences(SchemaCompiler compiler)
        {
            // Fixup continues after a failure so that every component's error reaches the
            // listener. The counted failures become one SchemaException at the end.
            int errors = 0;
            // With no components list, nothing is fixed up and no exception is raised.
            if (components != null)
            {
                for (java.util.Iterator iter = components.iterator(); iter.hasNext();)
                {
                    UserSchemaComponent component = (UserSchemaComponent)iter.next();
                    try
                    {
                        component.fixup(compiler);
                    }
                    catch (SchemaException err)
                    {
                        errors++;
                        try
                        {
                            compiler.getErrorListener().fatalError(err);
                        }
                        catch (TransformerException)
                        {
                            throw err;
                        }
                    }
                }
                if (errors > 0)
                {
                    throw new SchemaException("Errors were found in the schema");
                }
            }
        }

        /// <summary>
        /// Combine a pair of Maps indexed by StructuredQName. The combined Map
        /// that is returned is independent of either supplied input Map, but indexes the same
        /// objects. An error is raised if the same name is defined in two different places.
        /// </summary>
        /// <param name="m1">a map of objects of some kind, indexed by StructuredQName</param>
        /// <param name="m2">a second map of objects of the same kind</param>
        /// <param name="kind">the kind of component, used in diagnostics</param>
        /// <returns>the combined map</returns>

        private static java.util.Map combine(java.util.Map m1, java.util.Map m2, string kind)
        {
            // With one map missing, the other is returned as it is. The result is independent of
            // the inputs only when both maps are present.
            if (m1 == null)
            {
                return m2;
            }
            if (m2 == null)
            {
                return m1;
            }

            // The sum of the sizes is an upper bound on the number of distinct names.
            var map = new java.util.HashMap(m1.size() + m2.size());
            for (java.util.Iterator iter = m1.keySet().iterator(); iter.hasNext();)
            {
                StructuredQName n = (StructuredQName)iter.next();
                object def1 = m1.get(n);
                object def2 = m2.get(n);
                // The same object under a name in both maps is not a conflict. Different objects
                // conflict only if their location strings differ. A definition that is not a
                // SchemaStructure falls back to its class name, so two such objects of the same
                // class are let through.
                if (def2 != null && def2 != def1)
                {
                    string where1 = ikvm.runtime.Util.getClassFromObject(def1).getName();
                    if (def1 is SchemaStructure)
                    {
                        where1 = "line " + ((SchemaStructure)def1).getLineNumber() + " of " +
                                 ((SchemaStructure)def1).getSystemId();
                    }
                    string where2 = ikvm.runtime.Util.getClassFromObject(def2).getName();
                    if (def2 is SchemaStructure)
                    {
                        where2 = "line " + ((SchemaStructure)def2).getLineNumber() + " of " +
                                 ((SchemaStructure)def2).getSystemId();
                    }
                    if (! string.Equals(where1, where2))
                    {
                        string msg = kind + " " + n.getDisplayName() +
                                     " is defined in more than one schema document (" + where1 + ", " + where2 + ")";
                        throw new SchemaException(msg);
                    }
                }
                map.put(n, def1);
            }
            for (java.util.Iterator iter = m2.keySet().iterator(); iter.hasNext();)
            {
                StructuredQName n = (StructuredQName)iter.next();
                // The m2 entries are written after the m1 entries, so for a tolerated duplicate
                // the m2 object is the one kept.
                map.put(n, m2.get(n));
            }
            return map;
        }

        /// <summary>
        /// Combine a pair of Maps each of which is indexed by an Integer fingerprint.
        /// </summary>
        /// <param name="m1">a map of objects of some kind, indexed by fingerprint</param>
        /// <param name="m2">a second map of objects of the same kind</param>
        /// <param name="np">The name pool</param>
        /// <param name="kind">the kind of component, used in diagnostics</param>
        /// <returns>the combined map</returns>

        private static IntHashMap combine(IntHashMap m1, IntHashMap m2, NamePool np, string kind)
        {
            if (m1 == null)
            {
                return m2;
            }
            if (m2 == null)
            {
                return m1;
            }

            var map = new IntHashMap(m1.size() + m2.size());
            for (IntIterator iter = m1.keyIterator(); iter.hasNext();)
            {
                int n = iter.next();
                object def1 = m1.get(n);
                object def2 = m2.get(n);
                // Same conflict rule as the StructuredQName version. The fingerprint is turned
                // back into a name through np only for the message.
                if (def2 != null && def2 != def1)
                {
                    string where1 = ikvm.runtime.Util.getClassFromObject(def1).getName();

                    if (def1 is SchemaStructure)
                    {
                        where1 = "line " + ((SchemaStructure)def1).getLineNumber() + " of " +
                                 ((SchemaStructure)def1).getSystemId();
                    }
                    string where2 = ikvm.runtime.Util.getClassFromObject(def2).getName();
                    if (def2 is SchemaStructure)
                    {
                        where2 = "line " + ((SchemaStructure)def2).getLineNumber() + " of " +
                                 ((SchemaStructure)def2).getSystemId();
                    }
                    if (! string.Equals(where1, where2))
                    {
                        string msg = kind + " " + np.getEQName(n) + " is defined in more than one schema document (" +
                                     where1 + ", " + where2 + ")";
                        throw new SchemaException(msg);
                    }
                }
                map.put(n, def1);
            }
            // As above, the m2 entries overwrite the m1 entries for shared fingerprints.
            for (IntIterator iter = m2.keyIterator(); iter.hasNext();)
            {
                int n = iter.next();
                map.put(n, m2.get(n));
            }
            return map;
        }

        /// <summary>
        /// Create an empty schema with no configuration.
        /// </summary>

        protected internal PreparedSchema()
        {
            // Every map and config stay null here. They must be assigned before any lookup or add,
            // and setConfiguration supplies config.
            attributesByName = null;
            attributesByFingerprint = null;
            attributeGroups = null;
            groups = null;
            typesByName = null;
            anonymousTypesByName = null;
            elementsByName = null;
            elementsByFingerprint = null;
            localLicenseId = -1;
        }

        /// <summary>
        /// Set the configuration to which this schema belongs
        /// </summary>
        /// <param name="config">The configuration (always an EnterpriseConfiguration)</param>
        public override void setConfiguration(EnterpriseConfiguration config)
        {
            this.config = config;
        }

        /// <summary>
        /// Get the configuration to which this schema belongs
        /// </summary>
        /// <returns>The configuration (always a Saxon EE Configuration)</returns>

        public override EnterpriseConfiguration getConfiguration()
        {
            return config;
        }

        /// <summary>
        /// Get a named simple type
        /// </summary>
        /// <param name="name">the name of the type required</param>
        /// <returns>the required type, or null if it is not found</returns>

        public virtual SimpleType getSimpleType(StructuredQName name)
        {
            SchemaType schemaType = getSchemaType(name);
            // A complex type of that name gives null, the same as a missing name.
            return schemaType as SimpleType;
        }

        /// <summary>
        /// Get the name pool
        /// </summary>

        public virtual NamePool getNamePool()
        {
            return namePool;
        }

        /// <summary>
        /// Validate this Schema.
        /// </summary>
        /// <param name="compiler">the schema compiler</param>
        /// <returns>true if the schema is valid</returns>
        /// <exception cref="SchemaException">if the schema is invalid</exception>
        public virtual bool validate(SchemaCompiler compiler)
        {
            bool valid = true;
            // References are fixed up first. Any failure throws here, before substitution groups
            // or component validation run.
            fixupComponentReferences(compiler);

            for (java.util.Iterator iter = elementsByName.values().iterator(); iter.hasNext();)
            {
                ElementDecl elementDecl = (ElementDecl)iter.next();
                elementDecl.fixupSubstitutionGroup(compiler);
            }

            if (components != null)
            {
                for (java.util.Iterator iter = components.iterator(); iter.hasNext();)
                {
                    UserSchemaComponent component = (UserSchemaComponent)iter.next();
                    // The compound &= always calls validate, so every component is checked and
                    // reports its own errors even after one fails. Simple-type registration below
                    // stops once any component has failed.
                    valid &= component.validate(compiler);
                    if (valid && component is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
                    {
                        UserSimpleType type = ((SimpleTypeDefinition)component).getSimpleType();
                        // Replaces the typesByName entry for that name with the UserSimpleType
                        // built from the definition.
                        typesByName.put(type.getStructuredQName(), type);
                    }
                }
            }

            if (valid)
            {
                // Identity constraints are type-checked only when every component validated.
                compiler.typeCheckIdentityConstraints();
            }

            // The component list is dropped whether or not validation passed. A later validate,
            // copyTo or merge then finds no components to process.
            components = null;

            if (valid)
            {
                // Only a valid schema is added to the configuration.
                config.addSchema(this);
            }
            return valid;

        }

        /// <summary>
        /// Merge two prepared schemas to give a third. The input schemas are not changed
        /// by the merge operation.
        /// </summary>
        /// <param name="ps1">The first prepared schema</param>
        /// <param name="ps2">The second prepared schema</param>
        /// <returns>The union of the two supplied schemas</returns>
        public static PreparedSchema merge(PreparedSchema ps1, PreparedSchema ps2)
        {
            // This is a reference comparison. Both fingerprint maps are combined and reported
            // using ps1's name pool only, so the two schemas must share one configuration object.
            if (ps1.config != ps2.config)
            {
                string msg = "The two schemas to be merged must use the same EnterpriseConfiguration";
                throw new SchemaException(msg);
            }

            NamePool np = ps1.config.getNamePool();
            // The maps this constructor allocates are replaced just below. The new schema keeps
            // its configuration and name pool.
            PreparedSchema ps3 = new PreparedSchema(ps1.config);
            // Where one input map is null, combine returns the other input's map itself rather
            // than a copy. In that case ps3 shares the map instance with ps1 or ps2, and a later
            // add to ps3 also changes that input. Maps that start null are notations and identity
            // constraints, or any map of a schema built with the protected constructor.
            ps3.attributesByName = combine(ps1.attributesByName, ps2.attributesByName, "Attribute declaration");
            ps3.attributesByFingerprint = combine(ps1.attributesByFingerprint, ps2.attributesByFingerprint, np,
                                                  "Attribute declaration");
            ps3.attributeGroups = combine(ps1.attributeGroups, ps2.attributeGroups, "Attribute group");
            ps3.groups = combine(ps1.groups, ps2.groups, "Model group");
            ps3.typesByName = combine(ps1.typesByName, ps2.typesByName, "Type");
            ps3.anonymousTypesByName = combine(ps1.anonymousTypesByName, ps2.anonymousTypesByName, "Anonymous type");
            ps3.elementsByName = combine(ps1.elementsByName, ps2.elementsByName, "Element declaration");
            ps3.elementsByFingerprint = combine(ps1.elementsByFingerprint, ps2.elementsByFingerprint, np,
                                                "Element declaration");
            ps3.notations = combine(ps1.notations, ps2.notations, "Notation");
            ps3.identityConstraints = combine(ps1.identityConstraints, ps2.identityConstraints, "Identity constraint");

            // The components list is transient and validate clears it, so either input may have
            // none. The result stays null only when both are null.
            if (ps1.components != null || ps2.components != null)
            {
                ps3.components = new java.util.ArrayList((ps1.components != null ? ps1.components.size() : 0) +
                                                         (ps2.components != null ? ps2.components.size() : 0));
                if (ps1.components != null)
                {
                    ps3.components.addAll(ps1.components);
                }
                if (ps2.components != null)
                {
                    ps3.components.addAll(ps2.components);
                }
            }
            ps3.targetNamespaces.addAll(ps1.targetNamespaces);
            ps3.targetNamespaces.addAll(ps2.targetNamespaces);
            ps3.parms.putAll(ps1.parms);
            ps3.parms.putAll(ps2.parms);
            foreach (PreparedSchema ps in new PreparedSchema[] { ps1, ps2 })
            {
                if (ps.extensionsOfBuiltInTypes != null)
                {
                    for (IntIterator keys = ps.extensionsOfBuiltInTypes.keyIterator(); keys.hasNext();)
                    {
                        int fp = keys.next();
                        for (java.util.Iterator iter = ps.getExtensionsOfBuiltInType(fp).iterator(); iter.hasNext();)
                        {
                            ps3.registerExtensionOfBuiltInType(fp, (UserComplexType)iter.next());
                        }
                    }
                }
            }
            return ps3;
        }

        public virtual bool isDeclaredNotation(string uri, string local)
        {
            // StructuredQName equality uses URI and local name, so the empty prefix still matches
            // a notation declared with a prefix.
            return notations != null &&
                   notations.get(new StructuredQName("", uri, local)) != null;
        }
    }
}
