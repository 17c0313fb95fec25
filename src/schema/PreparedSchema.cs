namespace com.weldelia.schema {

	using GlobalParam = net.sf.saxon.expr.instruct.GlobalParam;
	using NamePool = net.sf.saxon.om.NamePool;
	using NotationSet = net.sf.saxon.om.NotationSet;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using IntHashMap = net.sf.saxon.z.IntHashMap;
	using IntIterator = net.sf.saxon.z.IntIterator;
	using BuiltInType = net.sf.saxon.type.BuiltInType;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using Err = net.sf.saxon.trans.Err;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using IKVM.Attributes;
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using javax.xml.transform;
	using Collections = java.util.Collections;
	using Collection = java.util.Collection;
	using ArrayList = java.util.ArrayList;
	using HashMap = java.util.HashMap;
	using HashSet = java.util.HashSet;
	using Iterator = java.util.Iterator;
	using List = java.util.List;
	using Set = java.util.Set;
	using IllegalStateException = java.lang.IllegalStateException;

	/// <summary>
	/// A PreparedSchema holds a complete schema obtained by compiling one or more
	/// XML Schema documents.
	/// </summary>
	[Serializable, ImplementsAttribute(new string[] { "net.sf.saxon.om.NotationSet" })]
	public class PreparedSchema : SchemaStructure, NotationSet
	{
		public const int NAMESPACE_UNKNOWN = 1;
		public const int NAMESPACE_UNDER_CONSTRUCTION = 2;
		public const int NAMESPACE_KNOWN = 3;
		public const int NAMESPACE_SEALED = 4;

		/// <summary>The EnterpriseConfiguration: one PreparedSchema can only belong to one configuration</summary>
		private EnterpriseConfiguration config;

		/// <summary>The set of namespace URIs defined in this build of the schema</summary>
		[SignatureAttribute("Ljava/util/Set<Ljava/lang/String;>;")]
		private Set targetNamespaces;

		/// <summary>AttributeDeclarations, indexed by fingerprint</summary>
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/AttributeDecl;>;")]
		private IntHashMap attributes;

		/// <summary>AttributeGroups, indexed by fingerprint</summary>
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/AttributeGroupDecl;>;")]
		private IntHashMap attributeGroups;

		/// <summary>ModelGroupDefinitions, indexed by fingerprint</summary>
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/ModelGroupDefinition;>;")]
		private IntHashMap groups;

		/// <summary>SchemaType definitions, indexed by fingerprint</summary>
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SchemaType;>;")]
		private IntHashMap types;

		/// <summary>Anonymous SchemaType definitions, indexed by fingerprint</summary>
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SchemaType;>;")]
		private IntHashMap anonymousTypes;

		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/ElementDecl;>;")]
		private IntHashMap elements;

		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/IdentityConstraint;>;")]
		private IntHashMap identityConstraints;

		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/Notation;>;")]
		private IntHashMap notations;

		/// <summary>Namepool containing all names used in this schema</summary>
		private NamePool namePool;

		/// <summary>List of all the schema components. This is only needed during schema processing, and
		/// is transient as from Saxon 9.2</summary>
		[NonSerialized, SignatureAttribute("Ljava/util/List<Lcom/weldelia/schema/UserSchemaComponent;>;")]
		private List components = null;

		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Ljava/util/Set<Lcom/weldelia/schema/UserComplexType;>;>;")]
		private IntHashMap extensionsOfBuiltInTypes = null;

		[SignatureAttribute("Ljava/util/HashMap<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/expr/instruct/GlobalParam;>;")]
		private HashMap @params = null;

		/// <summary>
		/// Get the identified schema parameter declaration
		/// </summary>
		/// <param name="name">the name of the required schema parameter</param>
		/// <returns>the declaration of the schema parameter with the given name; or null
		/// if there is no such schema parameter.</returns>
		[LineNumberTable(642)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual GlobalParam getGlobalParam(StructuredQName name)
		{
			return (GlobalParam)@params.get((object)name);
		}

		/// <summary>
		/// Iterate over the named type definitions.
		/// </summary>
		/// <returns>an iterator over all the named type definitions held in this schema.</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lnet/sf/saxon/type/SchemaType;>;")]
		[LineNumberTable(382)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateTypes()
		{
			return types.valueIterator();
		}

		/// <summary>
		/// Iterate over the global attribute declarations
		/// </summary>
		/// <returns>an iterator over all the attribute declarations present in the schema.</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/AttributeDecl;>;")]
		[LineNumberTable(231)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateAttributeDeclarations()
		{
			return attributes.valueIterator();
		}

		/// <summary>
		/// Get all explicitly defined element declarations
		/// </summary>
		/// <returns>an iterator over all the element declarations found in the schema text.
		/// (This includes global element declarations only).</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/ElementDecl;>;")]
		[LineNumberTable(506)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateElementDeclarations()
		{
			return elements.valueIterator();
		}

		/// <summary>
		/// Iterate over the attribute group definitions
		/// </summary>
		/// <returns>an iterator over all the attribute group definitions defined in the schema</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/AttributeGroupDecl;>;")]
		[LineNumberTable(271)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateAttributeGroups()
		{
			return attributeGroups.valueIterator();
		}

		/// <summary>
		/// Iterate over the model group definitions
		/// </summary>
		/// <returns>an iterator over all the model group definitions.</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/ModelGroupDefinition;>;")]
		[LineNumberTable(314)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateModelGroups()
		{
			return groups.valueIterator();
		}

		/// <summary>
		/// Iterate over the notations
		/// </summary>
		/// <returns>an iterator over the notations</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/Notation;>;")]
		[LineNumberTable(new byte[] {161, 177, 104, 141})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateNotations()
		{
			if (this.notations == null)
			{
				// Notations and identity constraints are created on first add, so a schema without
				// them returns an empty iterator instead of failing on null.
				return Collections.EMPTY_LIST.iterator();
			}
			return this.notations.valueIterator();
		}

		/// <summary>
		/// Iterate over the identity constraints
		/// </summary>
		/// <returns>an iterator over the identity constraints</returns>
		[SignatureAttribute("()Ljava/util/Iterator<Lcom/weldelia/schema/IdentityConstraint;>;")]
		[LineNumberTable(new byte[] {161, 222, 104, 102, 137})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterateIdentityConstraints()
		{
			if (this.identityConstraints == null)
			{
				List _list = Collections.EMPTY_LIST;
				return _list.iterator();
			}
			return this.identityConstraints.valueIterator();
		}

		/// <summary>
		/// Add a component to the list of all components in the schema
		/// </summary>
		/// <param name="obj">the declared component</param>
		[LineNumberTable(new byte[] {125, 104, 141, 109})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addComponent(UserSchemaComponent obj)
		{
			if (this.components == null)
			{
				this.components = new ArrayList(20);
			}
			this.components.add(obj);
		}

		/// <summary>
		/// Get a Schema component (specifically, a type) based on it fingerprint
		/// </summary>
		/// <returns>the SchemaType whose fingerprint is given, or null if not available</returns>
		[LineNumberTable(new byte[] {160, 233, 104, 103, 99, 194})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SchemaType getSchemaType(int fingerprint)
		{
			// Fingerprints below 1024 are checked against the built-in types first. If none
			// matches, the lookup falls through to the user-defined type table.
			if (fingerprint < 1024)
			{
				SchemaType s = BuiltInType.getSchemaType(fingerprint);
				if (s != null)
				{
					return s;
				}
			}
			return (SchemaType)this.types.get(fingerprint);
		}

		/// <summary>
		/// Validate that two schemas have no conflicting components. Types, groups and attribute
		/// groups only conflict when they are defined at the same redefinition level.
		/// </summary>
		/// <param name="p"> the schema to be merged with this one </param>
		/// <param name="c"> the schema compiler handling the merger </param>
		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		[LineNumberTable(new byte[] {162, 154, 98, 108, 139, 103, 146, 110, 191, 7, 103, 105, 143, 159, 53, 130, 133, 109, 108, 110, 111, 117, 103, 105, 143, 127, 39, 130, 133, 109, 108, 142, 111, 114, 106, 159, 44, 130, 133, 109, 108, 142, 111, 111, 106, 159, 39, 130, 133, 109, 108, 110, 111, 191, 3, 106, 127, 39, 130, 133, 109, 108, 110, 111, 191, 3, 106, 159, 39, 130, 133, 107, 109, 108, 110, 111, 106, 106, 127, 39, 130, 165, 107, 109, 108, 110, 111, 106, 106, 159, 39, 130, 165, 127, 10, 111, 127, 14, 130, 98, 99, 144})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkConsistency(PreparedSchema p, SchemaCompiler c)
		{
			bool faulty = false;
			string loc;
			IntIterator i = types.keyIterator();
			while (i.hasNext())
			{
				int fp = i.next();
				SchemaType st = (SchemaType)types.get(fp);
				SchemaType st2 = p.getSchemaType(st.getFingerprint());
				// Types with the same name at different redefinition levels are an intended
				// redefinition, not a conflict.
				if (st2 != null && ((SchemaComponent)st).getRedefinitionLevel() == ((SchemaComponent)st2).getRedefinitionLevel() && !st.isSameType(st2))
				{
					loc = "";
					if (st2 is SourceLocator)
					{
						loc = this.existingLocation((SourceLocator)(object)st2);
					}
					c.error("Duplicate type " + Err.wrap(st.getDisplayName()) + loc, !(st is SourceLocator) ? null : (SourceLocator)(object)st);
					faulty = true;
				}
			}
			Iterator _iter = this.anonymousTypes.valueIterator();

			UserDefinedType type;
			while (_iter.hasNext())
			{
				type = (UserDefinedType)_iter.next();
				SchemaType st2 = p.getSchemaType(type.getFingerprint());
				// Anonymous types are compared without looking at redefinition level, so any
				// differing type with the same fingerprint is a conflict.
				if (st2 != null && !type.isSameType(st2))
				{
					loc = "";
					if (st2 is SourceLocator)
					{
						loc = this.existingLocation((SourceLocator)(object)st2);
					}
					c.error("Duplicate type " + Err.wrap(type.getName()) + loc, type);
					faulty = true;
				}
			}
			_iter = elements.valueIterator();
			while (_iter.hasNext())
			{
				ElementDecl el = (ElementDecl)_iter.next();
				ElementDecl el2 = p.getElementDecl(el.getFingerprint());
				if (el2 != null && !el2.isSameDeclaration(el))
				{
					loc = existingLocation(el2);
					c.error("Duplicate element declaration " + Err.wrap(el.getDisplayName(), 1) + loc, el);
					faulty = true;
				}
			}
			_iter = attributes.valueIterator();
			while (_iter.hasNext())
			{
				AttributeDecl at = (AttributeDecl)_iter.next();
				AttributeDecl at2 = p.getAttributeDecl(at.getFingerprint());
				if (at2 != null && !at2.isSameDeclaration(at))
				{
					loc = existingLocation(at2);
					c.error("Duplicate attribute declaration " + Err.wrap(at.getDisplayName()) + loc, at);
					faulty = true;
				}
			}
			_iter = groups.valueIterator();
			while (_iter.hasNext())
			{
				ModelGroupDefinition gr = (ModelGroupDefinition)_iter.next();
				ModelGroupDefinition gr2 = p.getGroup(gr.getFingerprint());
				if (gr2 != null && gr2.getRedefinitionLevel() == gr.getRedefinitionLevel() && !gr2.isSameGroup(gr))
				{
					loc = existingLocation(gr2);
					c.error("Duplicate group declaration " + Err.wrap(gr.getName()) + loc, gr);
					faulty = true;
				}
			}
			_iter = attributeGroups.valueIterator();
			while (_iter.hasNext())
			{
				AttributeGroupDecl ag = (AttributeGroupDecl)_iter.next();
				AttributeGroupDecl ag2 = p.getAttributeGroup(ag.getFingerprint());
				if (ag2 != null && ag2.getRedefinitionLevel() == ag.getRedefinitionLevel() && !ag2.isSameDeclaration(ag))
				{
					loc = existingLocation(ag2);
					c.error("Duplicate attribute group declaration " + Err.wrap(ag.getDisplayName()) + loc, ag);
					faulty = true;
				}
			}
			if (notations != null)
			{
				_iter = notations.valueIterator();
				while (_iter.hasNext())
				{
					Notation no = (Notation)_iter.next();
					Notation no2 = p.getNotation(no.getFingerprint());
					// Notations and identity constraints conflict whenever the two objects differ,
					// even if their content is equal.
					if (no2 != null && no2 != no)
					{
						loc = existingLocation(no2);
						c.error("Duplicate notation declaration " + Err.wrap(no.getName()) + loc, no);
						faulty = true;
					}
				}
			}
			if (identityConstraints != null)
			{
				_iter = identityConstraints.valueIterator();
				while (_iter.hasNext())
				{
					IdentityConstraint ic = (IdentityConstraint)_iter.next();
					IdentityConstraint ic2 = p.getIdentityConstraint(ic.getFingerprint());
					if (ic2 != null && ic2 != ic)
					{
						loc = existingLocation(ic2);
						c.error("Duplicate identity constraint name " + Err.wrap(ic.getName()) + loc, ic);
						faulty = true;
					}
				}
			}
			_iter = @params.values().iterator();
			while (_iter.hasNext())
			{
				GlobalParam node = (GlobalParam)_iter.next();
				// Any param with the same name in both schemas is an error, even if the two
				// declarations are identical.
				if (p.getGlobalParam(node.getVariableQName()) != null)
				{
					c.error("Duplicate saxon:param declaration " + node.getVariableQName().getClarkName(), node);
					faulty = true;
				}
			}
			// All conflicts are reported through the compiler before this single exception is
			// thrown, so the user sees every duplicate at once.
			if (faulty)
			{
				throw new SchemaException("Duplicated components found in schema");
			}
		}

		/// <summary>
		/// Copy this PreparedSchema to another one, uncondiitionally overwriting any existing
		/// definitions in the target. This operation is therefore useful only before any schema
		/// validation has taken place; in addition, references to the target of this schema from
		/// other schema objects will become invalid.
		/// </summary>
		/// <param name="destination"> the PreparedSchema to which the contents of this PreparedSchema
		///     are to be copied. </param>
		[LineNumberTable(new byte[] {162, 51, 108, 136, 103, 114, 135, 130, 108, 104, 109, 104, 130, 108, 104, 109, 104, 130, 108, 104, 109, 104, 130, 108, 104, 109, 104, 130, 108, 104, 109, 104, 130, 104, 108, 104, 109, 104, 162, 104, 108, 104, 109, 104, 162, 103, 104, 127, 5, 106, 162, 104, 108, 104, 109, 107, 136, 162, 107, 109, 105, 105, 106, 127, 1, 106, 98, 162, 159, 10, 188, 2, 98, 141, 98})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void copyWithoutChecking(PreparedSchema destination)
		{
			// Goes through addType and the other add methods rather than copying the maps
			// directly, so the destination's redefinition-level rules and namespace tracking still
			// apply.
			IntIterator i = this.types.keyIterator();
			while (i.hasNext())
			{
				int fp = i.next();
				SchemaType st = (SchemaType)this.types.get(fp);
				destination.addType(st);
			}
			Iterator _iter = this.anonymousTypes.valueIterator();
			while (_iter.hasNext())
			{
				UserDefinedType ut = (UserDefinedType)_iter.next();
				destination.addAnonymousType(ut);
			}
			_iter = this.elements.valueIterator();
			while (_iter.hasNext())
			{
				ElementDecl ed = (ElementDecl)_iter.next();
				destination.addElementDecl(ed);
			}
			_iter = this.attributes.valueIterator();
			while (_iter.hasNext())
			{
				AttributeDecl at = (AttributeDecl)_iter.next();
				destination.addAttributeDecl(at);
			}
			_iter = this.groups.valueIterator();
			while (_iter.hasNext())
			{
				ModelGroupDefinition gd = (ModelGroupDefinition)_iter.next();
				destination.addGroup(gd);
			}
			_iter = this.attributeGroups.valueIterator();
			while (_iter.hasNext())
			{
				AttributeGroupDecl at = (AttributeGroupDecl)_iter.next();
				destination.addAttributeGroup(at);
			}
			if (this.notations != null)
			{
				_iter = this.notations.valueIterator();
				while (_iter.hasNext())
				{
					Notation not = (Notation)_iter.next();
					destination.addNotation(not);
				}
			}
			if (this.identityConstraints != null)
			{
				_iter = this.identityConstraints.valueIterator();
				while (_iter.hasNext())
				{
					IdentityConstraint ic = (IdentityConstraint)_iter.next();
					destination.addIdentityConstraint(ic);
				}
			}
			// Collects the destination's existing components so that a component shared by both
			// schemas is not added to the destination's list a second time.
			HashSet knownComponents = new HashSet();
			if (destination.components != null)
			{
				_iter = destination.components.iterator();
				while (_iter.hasNext())
				{
					UserSchemaComponent uc = (UserSchemaComponent)_iter.next();
					knownComponents.add(uc);
				}
			}
			if (this.components != null)
			{
				_iter = this.components.iterator();
				while (_iter.hasNext())
				{
					UserSchemaComponent uc = (UserSchemaComponent)_iter.next();
					if (!knownComponents.contains(uc))
					{
						destination.addComponent(uc);
					}
				}
			}
			if (this.extensionsOfBuiltInTypes != null)
			{
				IntIterator i2 = this.extensionsOfBuiltInTypes.keyIterator();
				while (i2.hasNext())
				{
					int fp = i2.next();
					Set @in = this.getExtensionsOfBuiltInType(fp);
					Iterator _iter2 = @in.iterator();
					while (_iter2.hasNext())
					{
						UserComplexType ext = (UserComplexType)_iter2.next();
						destination.registerExtensionOfBuiltInType(fp, ext);
					}
				}
			}
			_iter = this.@params.values().iterator();
			while (_iter.hasNext())
			{
				GlobalParam node = (GlobalParam)_iter.next();
				try
				{
					destination.addGlobalParam(node);
				}
				catch (SchemaException sx)
				{
					// Duplicate params were already reported by checkConsistency, which runs first
					// in copyTo. A SchemaException here is therefore treated as a broken internal
					// state, not a user error.
					throw new IllegalStateException(sx);
				}
			}
		}

		/// <summary>
		/// Add a Type definition to the
		/// PreparedSchema. Note that objects added must implement the
		/// SchemaType interface, but should in practice be user-defined
		/// SimpleTypes and ComplexTypes.
		/// </summary>
		/// <param name="type"> the SimpleType or ComplexType to be added </param>
		[LineNumberTable(new byte[] {161, 24, 103, 114, 113, 110, 108, 108, 178})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addType(SchemaType type)
		{
			int fp = type.getFingerprint();
			SchemaType te = (SchemaType)this.types.get(fp);
			// A definition replaces an existing one only at an equal or higher redefinition level.
			// A type from a lower level than the one already stored is silently ignored.
			if (te == null || ((SchemaComponent)te).getRedefinitionLevel() <= ((SchemaComponent)type).getRedefinitionLevel())
			{
				this.types.put(fp, type);
				// When the same object is added again it is not recorded a second time in the
				// component list or namespace set. The put above still overwrites it, which
				// changes nothing.
				if (te != type && type is UserSchemaComponent)
				{
					this.addComponent((UserSchemaComponent)(object)type);
					this.targetNamespaces.add(type.getTargetNamespace());
				}
			}
		}

		/// <summary>
		/// Add an anonymous SchemaType definitions to the PreparedSchema. Note that objects added
		/// must implement the SchemaType interface, but should in practice
		/// be user-defined SimpleTypes and ComplexTypes.
		/// </summary>
		/// <param name="type"> the SimpleType or ComplexType to be added </param>
		[LineNumberTable(new byte[] {161, 43, 115})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addAnonymousType(SchemaType type)
		{
			this.anonymousTypes.put(type.getFingerprint(), type);
		}

		/// <summary>
		/// Add an element declaration to the PreparedSchema
		/// </summary>
		/// <param name="elementDecl"> the element declaration to be added </param>
		[LineNumberTable(new byte[] {161, 106, 119, 113, 115, 132, 103, 178})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addElementDecl(ElementDecl elementDecl)
		{
			ElementDecl ed = (ElementDecl)this.elements.get(elementDecl.getFingerprint());
			if (ed == null || ed.getRedefinitionLevel() <= elementDecl.getRedefinitionLevel())
			{
				this.elements.put(elementDecl.getFingerprint(), elementDecl);
				if (ed != elementDecl)
				{
					this.addComponent(elementDecl);
					this.targetNamespaces.add(elementDecl.getTargetNamespace());
				}
			}
		}

		/// <summary>
		/// Add an AttributeDecl declaration to the PreparedSchema
		/// </summary>
		/// <param name="attribute"> the attribute declaration to be added </param>
		[LineNumberTable(new byte[] {160, 130, 181, 103, 146})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addAttributeDecl(AttributeDecl attribute)
		{
			// put returns the previous value. Attributes are overwritten whatever their
			// redefinition level, and the component is recorded only when the stored object
			// actually changed.
			if (this.attributes.put(attribute.getFingerprint(), attribute) != attribute)
			{
				this.addComponent(attribute);
				this.targetNamespaces.add(attribute.getTargetNamespace());
			}
		}

		/// <summary>
		/// Add an named model group definition (that is, a named xs:group) to the PreparedSchema
		/// </summary>
		/// <param name="group"> the model group definition (a ModelGroupDefinition) to be added </param>
		[LineNumberTable(new byte[] {160, 213, 119, 113, 115, 132, 103, 178})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addGroup(ModelGroupDefinition group)
		{
			ModelGroupDefinition gr = (ModelGroupDefinition)this.groups.get(group.getFingerprint());
			if (gr == null || gr.getRedefinitionLevel() <= group.getRedefinitionLevel())
			{
				this.groups.put(group.getFingerprint(), group);
				if (gr != group)
				{
					this.addComponent(group);
					this.targetNamespaces.add(group.getTargetNamespace());
				}
			}
		}

		/// <summary>
		/// Add an named attribute group definition (that is, a named xs:attributeGroup) to the PreparedSchema
		/// </summary>
		/// <param name="attributeGroup"> the attribute group definition (an AttributeGroupDecl) to be added </param>
		[LineNumberTable(new byte[] {160, 170, 119, 113, 115, 132, 103, 178})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addAttributeGroup(AttributeGroupDecl attributeGroup)
		{
			AttributeGroupDecl ad = (AttributeGroupDecl)this.attributeGroups.get(attributeGroup.getFingerprint());
			if (ad == null || ad.getRedefinitionLevel() <= attributeGroup.getRedefinitionLevel())
			{
				this.attributeGroups.put(attributeGroup.getFingerprint(), attributeGroup);
				if (ad != attributeGroup)
				{
					this.addComponent(attributeGroup);
					this.targetNamespaces.add(attributeGroup.getTargetNamespace());
				}
			}
		}

		/// <summary>
		/// Add a Notation
		/// </summary>
		/// <param name="notation"> the Notation to be added </param>
		[LineNumberTable(new byte[] {161, 145, 104, 141, 103, 112, 103, 146})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addNotation(Notation notation)
		{
			if (this.notations == null)
			{
				this.notations = new IntHashMap(20);
			}
			IntHashMap _map = this.notations;
			int fp = notation.getFingerprint();
			// Same rule as attributes: the last notation with a given fingerprint wins, and it is
			// recorded only when it differs from the previous entry.
			if (_map.put(fp, notation) != notation)
			{
				this.addComponent(notation);
				this.targetNamespaces.add(notation.getTargetNamespace());
			}
		}

		/// <summary>
		/// Add an identity constraint
		/// </summary>
		/// <param name="constraint"> the Identity constraint to be added </param>
		[LineNumberTable(new byte[] {161, 190, 104, 141, 117, 103, 146})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addIdentityConstraint(IdentityConstraint constraint)
		{
			if (this.identityConstraints == null)
			{
				this.identityConstraints = new IntHashMap(20);
			}
			// The last constraint with a given fingerprint wins, as for notations.
			if (identityConstraints.put(constraint.getFingerprint(), constraint) != constraint)
			{
				this.addComponent(constraint);
				this.targetNamespaces.add(constraint.getTargetNamespace());
			}
		}

		/// <summary>
		/// Get the user-defined types registered as extensions of a particular built-in type
		/// </summary>
		/// <param name="fp"> the fingerprint of the built-in type being tested </param>
		/// <returns>the set of user-defined complex types registered as extensions of the
		/// relevant type; an empty set if there are none</returns>
		[SignatureAttribute("(I)Ljava/util/Set<Lcom/weldelia/schema/UserComplexType;>;")]
		[LineNumberTable(new byte[] {161, 89, 104, 136, 114, 99, 136})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Set getExtensionsOfBuiltInType(int fp)
		{
			if (this.extensionsOfBuiltInTypes == null)
			{
				return Collections.emptySet();
			}
			Set s = (Set)this.extensionsOfBuiltInTypes.get(fp);
			if (s == null)
			{
				return Collections.emptySet();
			}
			return s;
		}

		/// <summary>
		/// Register an extension of a built-in simple type derived by extension or list or simpleType restriction.
		/// </summary>
		/// <param name="fp"> the fingerprint of the base built-in type of the extension type </param>
		/// <param name="extension"> the user-defined extension type </param>
		[LineNumberTable(new byte[] {161, 69, 104, 141, 114, 104, 103, 147, 125})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void registerExtensionOfBuiltInType(int fp, UserComplexType extension)
		{
			if (this.extensionsOfBuiltInTypes == null)
			{
				this.extensionsOfBuiltInTypes = new IntHashMap(20);
			}
			Set e = (Set)this.extensionsOfBuiltInTypes.get(fp);
			if (e == null)
			{
				e = new HashSet(4);
				this.extensionsOfBuiltInTypes.put(fp, (HashSet)e);
			}
			e.add(extension);
		}

		[LineNumberTable(new byte[] {162, 1, 120, 131, 159, 16})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addGlobalParam(GlobalParam param)
		{
			// The new param has already replaced the existing one before the exception is thrown.
			// A caller that catches the error is left with the later declaration stored.
			GlobalParam existing = (GlobalParam)this.@params.put(param.getVariableQName(), param);
			if (existing != null)
			{
				throw new SchemaException("Duplicate declaration of parameter " + param.getVariableQName().getClarkName());
			}
		}

		/// <summary>
		/// Return a description of the location of the previous version of the same component
		/// </summary>
		/// <param name="loc"> the location of the existing component </param>
		/// <returns>a suitable message </returns>
		[LineNumberTable(new byte[] {163, 26, 105, 134})]
		private string existingLocation(SourceLocator loc)
		{
			// Line numbers below 1 are reported as coming from an imported component rather than
			// from a source line.
			if (loc.getLineNumber() < 1)
			{
				return " - previously defined in imported component";
			}
			return " - previously defined on line " + loc.getLineNumber() + " of " + loc.getSystemId();
		}

		/// <summary>
		/// Get an element declaration by fingerprint. That is, get an element declaration
		/// identified by this name. This may well return null if the element name
		/// refers to a descendant node of a global element.
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the element name </param>
		[LineNumberTable(495)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ElementDecl getElementDecl(int fingerprint)
		{
			return (ElementDecl)this.elements.get(fingerprint);
		}

		/// <summary>
		/// Get an attribute declaration by fingerprint. That is, get an attribute declaration
		/// identified by this name. This may well return null if the attribute name
		/// identifies a locally-declared attribute.
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the attribute name, allocated from the PreparedSchema's NamePool </param>
		[LineNumberTable(220)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual AttributeDecl getAttributeDecl(int fingerprint)
		{
			return (AttributeDecl)this.attributes.get(fingerprint);
		}

		/// <summary>
		/// Get a model group definition with a given name
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the group name, as allocated in this PreparedSchema's NamePool </param>
		[LineNumberTable(303)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ModelGroupDefinition getGroup(int fingerprint)
		{
			return (ModelGroupDefinition)this.groups.get(fingerprint);
		}

		/// <summary>
		/// Get an attribute group definition with a given name
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the attribute group name, as allocated in this PreparedSchema's NamePool </param>
		[LineNumberTable(260)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual AttributeGroupDecl getAttributeGroup(int fingerprint)
		{
			return (AttributeGroupDecl)this.attributeGroups.get(fingerprint);
		}

		/// <summary>
		/// Get the definition of a notation, given its fingerprint
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the notation name, as allocated in this PreparedSchema's NamePool </param>
		/// <returns>the definition of the relevant Notation object</returns>
		[LineNumberTable(new byte[] {161, 163, 104, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Notation getNotation(int fingerprint)
		{
			if (this.notations == null)
			{
				return null;
			}
			return (Notation)this.notations.get(fingerprint);
		}

		/// <summary>
		/// Get an identity constraintr definition with a given name
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the identity constraint name, as allocated in this PreparedSchema's
		///     NamePool </param>
		/// <returns>the definition of the relevant IdentityConstraint object</returns>
		[LineNumberTable(new byte[] {161, 207, 104, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IdentityConstraint getIdentityConstraint(int fingerprint)
		{
			if (this.identityConstraints == null)
			{
				return null;
			}
			return (IdentityConstraint)this.identityConstraints.get(fingerprint);
		}

		/// <summary>
		/// Fix up all references between one schema component and another
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException"> if any errors are found in the schema </exception>
		[LineNumberTable(new byte[] {160, 77, 98, 107, 159, 4, 104, 251, 72, 226, 57, 98, 132, 184, 2, 97, 168, 101, 100, 176})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void fixupComponentReferences(SchemaCompiler compiler)
		{
			int errors = 0;
			if (this.components != null)
			{
				Iterator _iter = this.components.iterator();
				while (_iter.hasNext())
				{
					UserSchemaComponent node = (UserSchemaComponent)_iter.next();
					try
					{
						bool b = node.fixup(compiler);
						if (!b)
						{
							++errors;
						}
					}
					catch (SchemaException err)
					{
						++errors;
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
				// Every component's fixup is attempted before failing, so all errors are reported
				// in one pass. If the error listener itself throws, the original SchemaException
				// is rethrown straight away.
				if (errors > 0)
				{
					throw new SchemaException("Errors were found in the schema");
				}
			}
		}

		/// <summary>
		/// Create a PreparedSchema, including built-in schema components, using a specified EnterpriseConfiguration.
		/// </summary>
		/// <param name="config"> the configuration in which this PreparedSchema is to reside </param>
		[LineNumberTable(new byte[] {87, 232, 159, 165, 235, 70, 231, 70, 231, 70, 231, 70, 231, 71, 231, 69, 231, 120, 108, 135, 109, 109, 109, 109, 109, 109, 141})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PreparedSchema(EnterpriseConfiguration config)
		{
			this.targetNamespaces = new HashSet();
			this.attributes = null;
			this.attributeGroups = null;
			this.groups = null;
			this.types = null;
			this.anonymousTypes = null;
			this.elements = null;
			namePool = config.getNamePool();
			this.config = config;
			this.attributes = new IntHashMap(10);
			this.attributeGroups = new IntHashMap(20);
			this.groups = new IntHashMap(20);
			this.types = new IntHashMap(100);
			this.elements = new IntHashMap(100);
			this.anonymousTypes = new IntHashMap(100);
			this.@params = new HashMap(20);
		}

		/// <summary>
		/// Merge two IntHashMaps, checking for consistency
		/// </summary>
		/// <param name="map1"> the IntHashMap containing definitions from one schema </param>
		/// <param name="map2"> the IntHashMap containing definitions implied by another schema that is currently being merged </param>
		/// <returns> the result of merging the definitions in map1 with those in map2 </returns>
		[SignatureAttribute("<T:Ljava/lang/Object;>(Lnet/sf/saxon/z/IntHashMap<TT;>;Lnet/sf/saxon/z/IntHashMap<TT;>;Lnet/sf/saxon/om/NamePool;Ljava/lang/String;)Lnet/sf/saxon/z/IntHashMap<TT;>;")]
		[LineNumberTable(new byte[] {163, 180, 101, 101, 115, 103, 107, 103, 104, 105, 111, 109, 104, 159, 33, 110, 105, 159, 35, 107, 255, 62, 70, 105, 101, 104, 105, 105, 113, 98})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IntHashMap combine(IntHashMap map1, IntHashMap map2, NamePool namePool, String typeName)
		{
			// If one map is null, the other map itself is returned, not a copy, so the merged
			// schema shares that map with its source.
			if (map1 == null)
			{
				return map2;
			}
			if (map2 == null)
			{
				return map1;
			}
			IntHashMap result = new IntHashMap(map1.size() + map2.size());
			IntIterator i1 = map1.keyIterator();
			int fp;
			object s1;
			object s2;
			String loc1;
			String loc2;
			while (i1.hasNext())
			{
				fp = i1.next();
				s1 = map1.get(fp);
				s2 = map2.get(fp);
				// The same object found in both maps is not a conflict.
				if (s2 != null && s2 != s1)
				{
					loc1 = java.lang.Object.instancehelper_getClass(s1).getName();
					if (s1 is SchemaStructure)
					{
						loc1 = "line " + ((SchemaStructure)s1).getLineNumber() + " of " + ((SchemaStructure)s1).getSystemId();
					}
					loc2 = java.lang.Object.instancehelper_getClass(s2).getName();
					if (s2 is SchemaStructure)
					{
						loc2 = "line " + ((SchemaStructure)s2).getLineNumber() + " of " + ((SchemaStructure)s2).getSystemId();
					}
					// Two different objects only count as a conflict if their locations differ.
					// For example, two parses of the same document both report "line 5 of a.xsd"
					// and are accepted. Objects that are not SchemaStructures are compared by
					// class name only.
					if (!java.lang.String.instancehelper_equals(loc1, (object)loc2))
					{
						throw new SchemaException(typeName + " " + namePool.getDisplayName(fp) + " is defined in more than one schema document (" + loc1 + ", " + loc2 + ")");
					}
				}
				// When both maps hold the same key, map1's value is written first and then
				// overwritten by map2's in the loop below.
				result.put(fp, s1);
			}
			IntIterator i2 = map2.keyIterator();
			while (i2.hasNext())
			{
				fp = i2.next();
				result.put(fp, map2.get(fp));
			}
			return result;
		}

		/// <summary>
		/// Create an empty PreparedSchema. This method is called during deserialization of a PreparedSchema. </summary>
		[LineNumberTable(new byte[] {78, 232, 159, 174, 235, 70, 231, 70, 231, 70, 231, 70, 231, 71, 231, 69, 231, 111})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal PreparedSchema()
		{
			this.targetNamespaces = new HashSet();
			this.attributes = null;
			this.attributeGroups = null;
			this.groups = null;
			this.types = null;
			this.anonymousTypes = null;
			this.elements = null;
		}

		/// <summary>
		/// Supply the Saxon configuration object </summary>
		public override void setConfiguration(EnterpriseConfiguration config)
		{
			this.config = config;
		}

		/// <summary>
		/// Get the configuration to which this PreparedSchema belongs
		/// </summary>
		/// <returns> the EnterpriseConfiguration </returns>
		public override EnterpriseConfiguration getConfiguration()
		{
			return this.config;
		}

		/// <summary>
		/// Get the SimpleType with a given name.
		/// </summary>
		/// <param name="fingerprint">The fingerprint of the name, allocated using this
		/// PreparedSchema's NamePool</param>
		/// <returns>The SimpleType, or null if there is no simple type with that name</returns>
		[LineNumberTable(new byte[] {160, 252, 104, 104, 135})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SimpleType getSimpleType(int fingerprint)
		{
			SchemaType st = this.getSchemaType(fingerprint);
			if (st is SimpleType)
			{
				return (SimpleType)st;
			}
			return null;
		}

		/// <summary>
		/// Get the user-defined type with a given name.
		/// </summary>
		/// <param name="fingerprint"> The fingerprint of the name </param>
		/// <returns>a SchemaType, or null if not found</returns>
		[LineNumberTable(new byte[] {161, 54, 104, 99, 146})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SchemaType getType(int fingerprint)
		{
			SchemaType st = this.getSchemaType(fingerprint);
			if (st == null)
			{
				st = (SchemaType)this.anonymousTypes.get(fingerprint);
			}
			return st;
		}

		/// <summary>
		/// Get the set of targetNamespaces defined in the schema
		/// </summary>
		[SignatureAttribute("()Ljava/util/Set<Ljava/lang/String;>;")]
		public virtual Set getTargetNamespaces()
		{
			return this.targetNamespaces;
		}

		public virtual NamePool getNamePool()
		{
			return this.namePool;
		}

		/// <summary>
		/// Get the global parameters declared in this schema
		/// </summary>
		/// <returns> the collection of saxon:param declarations, as GlobalParam objects </returns>
		[SignatureAttribute("()Ljava/util/Collection<Lnet/sf/saxon/expr/instruct/GlobalParam;>;")]
		[LineNumberTable(651)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Collection getGlobalParams()
		{
			return this.@params.values();
		}

		/// <summary>
		/// Connect this PreparedSchema to a destination schema, validating the
		/// definitions in this schema against any duplicated definitions in the
		/// target, and adding all definitions to the target. The effect is to make
		/// the target namespace available to applications.
		/// </summary>
		/// <param name="destination"> the PreparedSchema to which the contents of this PreparedSchema
		///     are to be copied. </param>
		/// <param name="compiler"> the SchemaCompiler, used for error reporting </param>
		/// <exception cref="net.sf.saxon.type.SchemaException"> if the schema being imported into includes components defining the
		///     same name. </exception>
		[LineNumberTable(new byte[] {162, 40, 104, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void copyTo(PreparedSchema destination, SchemaCompiler compiler)
		{
			this.checkConsistency(destination, compiler);
			this.copyWithoutChecking(destination);
		}

		/// <summary>
		/// Validate this item and all its descendants </summary>
		[LineNumberTable(new byte[] {163, 48, 162, 167, 108, 104, 108, 103, 226, 69, 107, 108, 104, 140, 106, 107, 109, 105, 144, 226, 69, 99, 198, 167, 99, 140})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool validate(SchemaCompiler compiler)
		{
			// Running flag, not a count: starts at 1 and is ANDed with each component's validate
			// result, so it stays 1 only if every component validates. Validation still runs on
			// all components after a failure, so every error gets reported.
			int errors = 1;

			// First if any components contain errors that couldn't be detected until all the
			// subcomponents have been read, force a call of fixup() which will detect this failure
			this.fixupComponentReferences(compiler);
			// Substitution groups are fixed up only after every component's references are
			// resolved, because the head element's type has to be known.
			Iterator _iter = elements.valueIterator();
			while (_iter.hasNext())
			{
				ElementDecl ed = (ElementDecl)_iter.next();
				ed.fixupSubstitutionGroup(compiler);
			}
			if (this.components != null)
			{
				_iter = this.components.iterator();
				while (_iter.hasNext())
				{
					UserSchemaComponent node = (UserSchemaComponent)_iter.next();
					errors &= node.validate(compiler) ? 1 : 0;

					// Now add details of named simple types to the unit's type table
					if (errors != 0 && (node is com.weldelia.schema.sdoc.SimpleTypeDefinition))
					{
						UserSimpleType type = ((com.weldelia.schema.sdoc.SimpleTypeDefinition)node).getSimpleType();
						int fp = type.getFingerprint();
						this.types.put(fp, type);
					}
				}
			}
			// Identity constraints are type-checked only when every component has validated.
			if (errors != 0)
			{
				// Type-check the identity constraints against the schema
				compiler.typeCheckIdentityConstraints();
			}
			// The component list is only needed while the schema is being processed. It is dropped
			// here whether validation passed or failed, so calling validate a second time finds no
			// components to check.
			this.components = null;
			if (errors != 0)
			{
				// The schema is registered with the configuration only when every component
				// validated, so a failing schema never becomes visible to the configuration.
				config.addSchema(this);
			}
			return errors != 0;
		}

		/// <summary>
		/// Resolve a reference to a named schema component once the corresponding declaration
		/// has been parsed.
		/// </summary>
		/// <param name="ref"> the reference </param>
		/// <param name="compiler"> environment for diagnostics </param>
		/// <returns>the referenced definition. Null if the reference cannot be resolved.</returns>
		/// <exception cref="net.sf.saxon.type.SchemaException"> if the reference is not found </exception>
		[LineNumberTable(new byte[] {163, 105, 103, 104, 137, 108, 103, 102, 120, 134, 223, 63})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SchemaComponent validateReference(ComponentReference @ref, SchemaCompiler compiler)
		{
			@ref.tryToResolve(compiler);
			if (@ref.isResolved())
			{
				return @ref.getTarget();
			}
			string symbolSpaceName = SymbolSpace.getSymbolSpaceName(@ref.getSymbolSpace());
			NamePool namePool = compiler.getNamePool();
			string reason = "has not been declared";
			// A name in the XML Schema namespace gets a different message, because the user cannot
			// declare it.
			if (java.lang.String.instancehelper_equals("http://www.w3.org/2001/XMLSchema", (object)namePool.getURI(@ref.getFingerprint())))
			{
				reason = "is not defined in the XML Schema namespace";
			}
			compiler.error("The " + symbolSpaceName + ' ' + Err.wrap(namePool.getDisplayName(@ref.getFingerprint())) + " is referenced, but " + reason, @ref);
			return null;
		}

		/// <summary>
		/// Merge the definitions from one schema into another schema, returning the merged result
		/// </summary>
		/// <param name="ps1"> the first schema </param>
		/// <param name="ps2"> the second schema to be merged </param>
		/// <returns>the merged schema</returns>
		/// <exception cref="net.sf.saxon.type.SchemaException"> if one of the schemas contains a definition for a component present
		///     in the other schema </exception>
		[LineNumberTable(new byte[] {163, 136, 110, 240, 69, 108, 108, 125, 125, 125, 125, 125, 125, 125, 125, 115, 191, 25, 104, 146, 104, 178, 114, 114})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PreparedSchema merge(PreparedSchema ps1, PreparedSchema ps2)
		{
			// Fingerprints are only comparable within a single NamePool, so both schemas must
			// share one configuration.
			if (ps1.config != ps2.config)
			{
				throw new SchemaException("The two schemas to be merged must use the same EnterpriseConfiguration");
			}
			NamePool pool = ps1.config.getNamePool();
			PreparedSchema ps = new PreparedSchema(ps1.config);
			ps.attributes = combine(ps1.attributes, ps2.attributes, pool, "Attribute declaration");
			ps.attributeGroups = combine(ps1.attributeGroups, ps2.attributeGroups, pool, "Attribute group");
			ps.groups = combine(ps1.groups, ps2.groups, pool, "Model group");
			ps.types = combine(ps1.types, ps2.types, pool, "Type");
			ps.anonymousTypes = combine(ps1.anonymousTypes, ps2.anonymousTypes, pool, "Anonymous type");
			ps.elements = combine(ps1.elements, ps2.elements, pool, "Element declaration");
			ps.notations = combine(ps1.notations, ps2.notations, pool, "Notation");
			ps.identityConstraints = combine(ps1.identityConstraints, ps2.identityConstraints, pool, "Identity constraint");
			// Components are concatenated without removing duplicates. A component present in both
			// lists appears twice.
			if (ps1.components != null || ps2.components != null)
			{
				int s1 = ps1.components != null ? ps1.components.size() : 0;
				int s2 = ps2.components != null ? ps2.components.size() : 0;
				ps.components = new ArrayList(s1 + s2);
				if (ps1.components != null)
				{
					ps.components.addAll(ps1.components);
				}
				if (ps2.components != null)
				{
					ps.components.addAll(ps2.components);
				}
			}
			ps.targetNamespaces.addAll(ps1.targetNamespaces);
			ps.targetNamespaces.addAll(ps2.targetNamespaces);
			ps.@params.putAll(ps1.@params);
			ps.@params.putAll(ps2.@params);
			foreach (PreparedSchema src in new PreparedSchema[] { ps1, ps2 })
			{
				if (src.extensionsOfBuiltInTypes != null)
				{
					IntIterator ei = src.extensionsOfBuiltInTypes.keyIterator();
					while (ei.hasNext())
					{
						int efp = ei.next();
						Iterator _eiter = src.getExtensionsOfBuiltInType(efp).iterator();
						while (_eiter.hasNext())
						{
							ps.registerExtensionOfBuiltInType(efp, (UserComplexType)_eiter.next());
						}
					}
				}
			}
			return ps;
		}

		/// <summary>
		/// Ask whether a notation with a given name is declared in any schema
		/// </summary>
		/// <param name="uri"> the namespace URI of the name of the notation </param>
		/// <param name="local"> the local part of the name of the notation </param>
		/// <returns> true if there is a notation of this name </returns>
		[LineNumberTable(new byte[] {163, 215, 120})]
		public virtual bool isDeclaredNotation(String uri, String local)
		{
			// Allocating adds the name to the pool if it is not already there, so even a query for
			// an undeclared notation adds a name to the pool.
			int fp = this.config.getNamePool().allocate("", uri, local);
			return this.notations != null && notations.get(fp) != null;
		}

		[HideFromJavaAttribute]
		protected PreparedSchema(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
