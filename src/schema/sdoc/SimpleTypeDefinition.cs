/*
 * Holds a simple type definition read from a schema and, during fixup, turns it into a concrete
 * list, union or atomic simple type object that later validation and value conversion are handed
 * to. fixup guards against re-entry with a status value and resolves the base, list item and union
 * member references, fixing up the components they point to. It then calls makeSimpleTypeObject,
 * which checks derivation rules and facets and copies this definition's properties onto a new
 * UserListType, UserUnionType or UserAtomicType. Until that object exists, getTypedValue,
 * validateContent, serialize and serializeVariety throw UnsupportedOperationException. So
 * setItemTypeReference, addMemberType and setIsSimpleContent must be called before fixup for their
 * values to take effect.
 */
namespace com.weldelia.schema.sdoc
{
	using System;
	using System.Runtime.Serialization;
	using ikvm.@internal;
	using IKVM.Attributes;

	[Serializable]
	public class SimpleTypeDefinition : UserSimpleType, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, UserSchemaComponent
	{
		/// <summary>
		/// Read only by fixup: a complex base type is accepted only when this is true and that base
		/// also has simple content; otherwise an error is reported.
		/// </summary>
		private bool isSimpleContent;

		/// <summary>
		/// A non-null value makes isListType true. fixup resolves it, and the list branch of
		/// makeSimpleTypeObject reads its target as the item type.
		/// </summary>
		private TypeReference itemTypeReference;

		/// <summary>
		/// Stays null until addMemberType is first called. Any non-null list, even an empty one,
		/// makes isUnionType true.
		/// </summary>
		private java.util.List members;

		/// <summary>
		/// The concrete type built by makeSimpleTypeObject. While it is null, the delegating
		/// methods below either throw or report failure.
		/// </summary>
		private UserSimpleType simpleType;

		/// <summary>
		/// Runs the base type's class-state setup once, before this class is first used.
		/// </summary>
		[HideFromJava]
		static SimpleTypeDefinition()
		{
			UserSimpleType.InitializeClassState();
		}

		public static void InitializeTypeData()
		{
		}

		/// <summary>
		/// Returns null until makeSimpleTypeObject has succeeded. fixup reads it on referenced
		/// definitions to point references at their built objects.
		/// </summary>
		public virtual UserSimpleType getSimpleType()
		{
			return simpleType;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[] { 161, 194, 104, 175 })]
		public override bool validate(SchemaCompiler compiler)
		{
			return simpleType != null && simpleType.validate(compiler);
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[]
		{
			95, 104, 137, 162, 104, 109, 107, 231, 
			70, 103, 113, 109, 99, 103, 98, 107, 
			109, 99, 103, 130, 104, 108, 99, 135, 
			112, 107, 109, 107, 109, 100, 105, 105, 
			103, 162, 104, 133, 191, 40, 103, 162, 
			191, 40, 103, 226, 83, 107, 114, 99, 
			103, 98, 107, 109, 99, 103, 130, 104, 
			108, 99, 140, 106, 191, 40, 103, 226, 
			70, 107, 127, 8, 111, 100, 103, 98, 
			105, 111, 100, 103, 130, 110, 100, 137, 
			107, 159, 8, 103, 130, 197, 105, 100, 
			103, 130, 103, 103
		})]
		public override bool fixup(SchemaCompiler compiler)
		{
			// Status 2 is set before any reference is resolved, and resolving a reference can fix
			// up other components that refer back here. A re-entry that finds status 1 or 2
			// therefore fails and marks both statuses 4. Any other non-zero status returns true,
			// or false for 4, without repeating the work.
			int fixupStatus = getFixupStatus();
			if (fixupStatus == 0)
			{
				setFixupStatus(2);
			}
			else
			{
				if (fixupStatus != 1 && fixupStatus != 2)
				{
					return fixupStatus != 4;
				}
				setFixupStatus(4);
				setValidationStatus(4);
				return false;
			}
			// With no base reference given, a default one is created and stored, already targeted
			// at AnySimpleType's instance, so every later step has a base reference to read.
			TypeReference baseTypeReference = getBaseTypeReference();
			if (baseTypeReference == null)
			{
				baseTypeReference = new TypeReference(573, null, this);
				baseTypeReference.setTarget(net.sf.saxon.type.AnySimpleType.getInstance());
				setBaseTypeReference(baseTypeReference);
			}
			// An unresolved base is looked up. A user component is fixed up first, so that its
			// built object exists and the reference can be pointed at that object instead of at
			// the definition.
			if (baseTypeReference != null && !baseTypeReference.isResolved())
			{
				net.sf.saxon.type.SchemaType schemaType = (net.sf.saxon.type.SchemaType)PreparedSchema.validateReference(baseTypeReference, compiler);
				if (schemaType == null)
				{
					setFixupStatus(4);
					return false;
				}
				if (schemaType is UserSchemaComponent)
				{
					if (!((UserSchemaComponent)schemaType).fixup(compiler))
					{
						setFixupStatus(4);
						return false;
					}
					if (schemaType is SimpleTypeDefinition)
					{
						UserSimpleType simpleType = ((SimpleTypeDefinition)schemaType).getSimpleType();
						if (simpleType != null)
						{
							baseTypeReference.setTarget(simpleType);
						}
					}
					else if (schemaType.isComplexType())
					{
						// A complex base is allowed only for simple content. The base reference is
						// then swapped for that complex type's simple content type reference,
						// which must itself resolve.
						if (isSimpleContent)
						{
							if (((net.sf.saxon.type.ComplexType)schemaType).isSimpleContent())
							{
								if (schemaType is UserComplexType)
								{
									TypeReference simpleContentTypeReference = ((UserComplexType)schemaType).getSimpleContentTypeReference();
									if (simpleContentTypeReference != null)
									{
										PreparedSchema.validateReference(simpleContentTypeReference, compiler);
										if (!simpleContentTypeReference.isResolved())
										{
											setFixupStatus(4);
											return false;
										}
									}
									setBaseTypeReference(simpleContentTypeReference);
								}
							}
							else
							{
								SchemaCompiler schemaCompiler = compiler;
								java.lang.StringBuilder stringBuilder = new java.lang.StringBuilder().append("A complex type with simple content ");
								string str = net.sf.saxon.trans.Err.wrap(schemaType.getDescription());
								schemaCompiler.error(stringBuilder.append(str).append(" cannot have a type with complex content as its base type").toString(), this);
								setFixupStatus(4);
								return false;
							}
						}
						else
						{
							SchemaCompiler schemaCompiler2 = compiler;
							java.lang.StringBuilder stringBuilder2 = new java.lang.StringBuilder().append("A simple type cannot have a complex type ");
							string str2 = net.sf.saxon.trans.Err.wrap(schemaType.getDescription());
							schemaCompiler2.error(stringBuilder2.append(str2).append(" as its base type").toString(), this);
							setFixupStatus(4);
							return false;
						}
					}
				}
			}
			// The item type goes through the same resolve, fix-up and retarget steps as the base.
			// A complex item type is reported as an error.
			if (itemTypeReference != null)
			{
				net.sf.saxon.type.SchemaType schemaType2 = (net.sf.saxon.type.SchemaType)PreparedSchema.validateReference(itemTypeReference, compiler);
				if (schemaType2 == null)
				{
					setFixupStatus(4);
					return false;
				}
				if (schemaType2 is UserSchemaComponent)
				{
					if (!((UserSchemaComponent)schemaType2).fixup(compiler))
					{
						setFixupStatus(4);
						return false;
					}
					if (schemaType2 is SimpleTypeDefinition)
					{
						UserSimpleType simpleType2 = ((SimpleTypeDefinition)schemaType2).getSimpleType();
						if (simpleType2 != null)
						{
							itemTypeReference.setTarget(simpleType2);
						}
					}
					else if (schemaType2.isComplexType())
					{
						SchemaCompiler schemaCompiler3 = compiler;
						java.lang.StringBuilder stringBuilder3 = new java.lang.StringBuilder().append("A list type cannot have a complex type ");
						string str3 = net.sf.saxon.trans.Err.wrap(schemaType2.getDescription());
						schemaCompiler3.error(stringBuilder3.append(str3).append(" as its item type").toString(), this);
						setFixupStatus(4);
						return false;
					}
				}
			}
			// Each member is resolved in order, and the first failure stops the loop. Only
			// SimpleTypeDefinition members are fixed up and retargeted here; other resolved simple
			// types are kept as they are.
			if (members != null)
			{
				java.util.Iterator iterator = members.iterator();
				while (iterator.hasNext())
				{
					TypeReference typeReference = (TypeReference)iterator.next();
					net.sf.saxon.type.SchemaType schemaType3 = (net.sf.saxon.type.SchemaType)PreparedSchema.validateReference(typeReference, compiler);
					if (schemaType3 == null)
					{
						setFixupStatus(4);
						return false;
					}
					if (schemaType3 is SimpleTypeDefinition)
					{
						if (!((SimpleTypeDefinition)schemaType3).fixup(compiler))
						{
							setFixupStatus(4);
							return false;
						}
						UserSimpleType simpleType3 = ((SimpleTypeDefinition)schemaType3).getSimpleType();
						if (simpleType3 != null)
						{
							typeReference.setTarget(simpleType3);
						}
					}
					else if (schemaType3.isComplexType())
					{
						compiler.error("A member of a union type cannot be a complex type " + schemaType3.getDescription(), this);
						setFixupStatus(4);
						return false;
					}
				}
			}
			// The concrete object is built only after every reference has resolved. A failure
			// there marks both the fixup and validation statuses 4.
			if (makeSimpleTypeObject(compiler))
			{
				setFixupStatus(3);
				return true;
			}
			setFixupStatus(4);
			setValidationStatus(4);
			return false;
		}

		[LineNumberTable(86)]
		public override bool isListType()
		{
			// A type is a list if it has its own item type, or if its derivation method is 1 and
			// its resolved base is a list. For example, a method-1 type whose base is a list type
			// with no item reference of its own still reports true.
			return itemTypeReference != null || (getDerivationMethod() == 1 && getBaseTypeReference() != null && ((net.sf.saxon.type.SimpleType)getBaseType()).isListType());
		}

		[LineNumberTable(100)]
		public override bool isUnionType()
		{
			// Mirrors isListType: a type is a union if it has its own member list, or if it has
			// derivation method 1 and a union base.
			return members != null || (getDerivationMethod() == 1 && getBaseTypeReference() != null && ((net.sf.saxon.type.SimpleType)getBaseType()).isUnionType());
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[]
		{
			160, 177, 108, 104, 99, 103, 162, 113,
			105, 159, 17, 103, 130, 104, 159, 17,
			103, 130, 112, 159, 17, 103, 130, 113,
			108, 108, 108, 108, 108, 102, 108, 108,
			108, 114, 108, 108, 108, 135, 113, 104,
			139, 109, 159, 17, 103, 130, 127, 5,
			110, 106, 191, 39, 103, 162, 101, 104,
			99, 130, 114, 109, 109, 109, 109, 109,
			103, 109, 109, 109, 115, 109, 109, 109,
			136, 197, 104, 111, 159, 17, 103, 130,
			113, 115, 117, 127, 4, 103, 130, 115,
			179, 223, 38, 108, 103, 130, 223, 38,
			108, 103, 130, 140, 255, 17, 73, 226,
			56, 98, 110, 103, 98, 98, 110, 103,
			130, 122, 105, 100, 103, 130, 113, 108,
			105, 148, 223, 4, 108, 108, 108, 102,
			108, 108, 108, 114, 108, 108, 108, 103,
			127, 0, 105, 100, 103, 130, 114, 109,
			105, 117, 105, 147, 109, 109, 109, 103,
			109, 109, 109, 115, 109, 109, 109, 168,
			107, 114, 109, 109, 109, 109, 103, 109,
			109, 109, 115, 109, 109, 109, 200, 108,
			108, 113, 110, 103, 130, 167, 136, 150
		})]
		private bool makeSimpleTypeObject(SchemaCompiler compiler)
		{
			// Picks a branch by derivation method: 8 builds a UserListType, 4 builds a
			// UserUnionType, and any other value restricts the base type. Every branch copies
			// name, facets, final prohibitions, location and containing declaration onto the new
			// object.
			if (getDerivationMethod() == 8)
			{
				if (!checkFacetsForListType(compiler))
				{
					setFixupStatus(4);
					return false;
				}
				net.sf.saxon.type.SimpleType itemType = (net.sf.saxon.type.SimpleType)itemTypeReference.getTarget();
				// The item type must allow list derivation, must not itself be a list, and must be
				// neither the any-atomic nor the any-simple type.
				if (!((net.sf.saxon.type.SchemaType)itemType).allowsDerivation(8))
				{
					compiler.error("The item type of the list type " + getDescription() + " disallows derivation by list", this);
					setFixupStatus(4);
					return false;
				}
				if (itemType is net.sf.saxon.type.ListType)
				{
					compiler.error("The item type of the list type " + getDescription() + " is itself a list type", this);
					setFixupStatus(4);
					return false;
				}
				if (itemType == net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC || itemType == net.sf.saxon.type.AnySimpleType.getInstance())
				{
					compiler.error("The item type of the list type " + getDescription() + " must not be xs:anySimpleType or xs:anyAtomicType", this);
					setFixupStatus(4);
					return false;
				}
				// The class is initialised before construction. convertFacetValues follows
				// setFacetList, so it works on this type's local facets.
				UserListType.EnsureInitialized();
				UserListType userListType = new UserListType(getConfiguration());
				userListType.setBaseTypeReference(getBaseTypeReference());
				userListType.setItemTypeReference(itemTypeReference);
				userListType.setDerivationMethod(getDerivationMethod());
				userListType.setNameCode(getNameCode());
				userListType.setFacetList(getLocalFacetList());
				userListType.convertFacetValues();
				userListType.setFinalProhibitions(finalProhibitions);
				userListType.setSystemId(getSystemId());
				userListType.setLineNumber(getLineNumber());
				userListType.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
				userListType.setExtendedTypes(extendedTypes);
				userListType.setRedefinitionLevel(getRedefinitionLevel());
				userListType.setSchemaDocumentURI(getSchemaDocumentURI());
				simpleType = userListType;
			}
			else if (getDerivationMethod() == 4)
			{
				// A missing member list becomes an empty one, so the check below reports "no
				// members" instead of failing on null.
				if (members == null)
				{
					members = java.util.Collections.emptyList();
				}
				if (members.isEmpty())
				{
					compiler.error("The union type " + getDescription() + " has no members", this);
					setFixupStatus(4);
					return false;
				}
				java.util.Iterator iterator = members.iterator();
				while (iterator.hasNext())
				{
					TypeReference typeReference = (TypeReference)iterator.next();
					// Every member's target is cast to SimpleType and must allow derivation by
					// union. The first member that refuses stops the build.
					net.sf.saxon.type.SimpleType simpleType2 = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
					if (!((net.sf.saxon.type.SchemaType)simpleType2).allowsDerivation(4))
					{
						compiler.error("The member type " + ((net.sf.saxon.type.SchemaType)simpleType2).getDescription() + " of the type " + getDescription() + " disallows derivation by union", this);
						setFixupStatus(4);
						return false;
					}
				}
				if (!checkFacetsForUnionType(compiler))
				{
					return false;
				}
				UserUnionType.RunStaticInitializer();
				UserUnionType userUnionType = new UserUnionType(getConfiguration());
				userUnionType.setBaseTypeReference(getBaseTypeReference());
				userUnionType.setMemberTypeReferences(members);
				userUnionType.setDerivationMethod(getDerivationMethod());
				userUnionType.setNameCode(getNameCode());
				userUnionType.setFacetList(getLocalFacetList());
				userUnionType.convertFacetValues();
				userUnionType.setFinalProhibitions(finalProhibitions);
				userUnionType.setSystemId(getSystemId());
				userUnionType.setLineNumber(getLineNumber());
				userUnionType.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
				userUnionType.setExtendedTypes(extendedTypes);
				userUnionType.setRedefinitionLevel(getRedefinitionLevel());
				userUnionType.setSchemaDocumentURI(getSchemaDocumentURI());
				simpleType = userUnionType;
			}
			else
			{
				// Restriction branch: the base must allow derivation by restriction before
				// anything is built from it.
				object obj = getBaseType();
				if (!((net.sf.saxon.type.SchemaType)obj).allowsDerivation(1))
				{
					compiler.error("The base type of the type " + getDescription() + " disallows derivation by restriction", this);
					setFixupStatus(4);
					return false;
				}
				// When the base is another definition, its built object is used. If none exists
				// yet and the base has not failed, it is built now, so the facet checks below
				// compare against a concrete type.
				if (obj is SimpleTypeDefinition)
				{
					if (((SimpleTypeDefinition)obj).simpleType != null)
					{
						obj = ((SimpleTypeDefinition)obj).simpleType;
					}
					else
					{
						if (((net.sf.saxon.type.SchemaType)obj).getValidationStatus() == 4 || ((SimpleTypeDefinition)obj).getFixupStatus() == 4)
						{
							setFixupStatus(4);
							return false;
						}
						((SimpleTypeDefinition)obj).makeSimpleTypeObject(compiler);
						obj = ((SimpleTypeDefinition)obj).simpleType;
					}
				}
				if (obj != null)
				{
					net.sf.saxon.type.SchemaType schemaType = (net.sf.saxon.type.SchemaType)obj;
					// A base with fingerprint 573 or 632 is refused, with the messages shown,
					// unless this type's own name is in the XML Schema namespace.
					if (schemaType.getFingerprint() == 573 && !"http://www.w3.org/2001/XMLSchema".Equals(compiler.getNamePool().getURI(getFingerprint())))
					{
						compiler.error("A simple type cannot be derived by restricting xs:anySimpleType", this);
						setFixupStatus(4);
						return false;
					}
				}
				if (obj != null)
				{
					net.sf.saxon.type.SchemaType schemaType2 = (net.sf.saxon.type.SchemaType)obj;
					if (schemaType2.getFingerprint() == 632 && !"http://www.w3.org/2001/XMLSchema".Equals(compiler.getNamePool().getURI(getFingerprint())))
					{
						compiler.error("A simple type cannot be derived by restricting xs:anyAtomicType", this);
						setFixupStatus(4);
						return false;
					}
				}
				// Each local facet checks itself against the base. A SchemaException or
				// ValidationException is turned into a compiler error and status 4.
				if (obj is net.sf.saxon.type.SimpleType)
				{
					try
					{
						checkFacetsForRestrictedType((net.sf.saxon.type.SimpleType)obj, compiler);
					}
					catch (net.sf.saxon.type.SchemaException ex)
					{
						compiler.error(java.lang.Throwable.instancehelper_getMessage(ex), this);
						setFixupStatus(4);
						return false;
					}
					catch (net.sf.saxon.type.ValidationException ex2)
					{
						compiler.error(java.lang.Throwable.instancehelper_getMessage(ex2), this);
						setFixupStatus(4);
						return false;
					}
					// Restricting a list keeps the list variety. The item reference is shared with
					// a UserListType base, or is made from the item type's fingerprint for any
					// other list base.
					if (obj is net.sf.saxon.type.ListType || ((net.sf.saxon.type.SimpleType)obj).isListType())
					{
						if (!checkFacetsForListType(compiler))
						{
							setFixupStatus(4);
							return false;
						}
						UserListType.EnsureInitialized();
						UserListType userListType2 = new UserListType(getConfiguration());
						userListType2.setBaseTypeReference(getBaseTypeReference());
						if (obj is UserListType)
						{
							userListType2.setItemTypeReference(((UserListType)obj).getItemTypeReference());
						}
						else
						{
							userListType2.setItemTypeReference(new TypeReference(((net.sf.saxon.type.SchemaType)((net.sf.saxon.type.ListType)obj).getItemType()).getFingerprint(), compiler.getConfiguration(), this));
						}
						userListType2.setDerivationMethod(getDerivationMethod());
						userListType2.setNameCode(getNameCode());
						userListType2.setFacetList(getLocalFacetList());
						userListType2.convertFacetValues();
						userListType2.setFinalProhibitions(finalProhibitions);
						userListType2.setSystemId(getSystemId());
						userListType2.setLineNumber(getLineNumber());
						userListType2.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
						userListType2.setExtendedTypes(extendedTypes);
						userListType2.setRedefinitionLevel(getRedefinitionLevel());
						userListType2.setSchemaDocumentURI(getSchemaDocumentURI());
						simpleType = userListType2;
					}
					else if (obj is UserUnionType || ((net.sf.saxon.type.SimpleType)obj).isUnionType())
					{
						if (!checkFacetsForUnionType(compiler))
						{
							setFixupStatus(4);
							return false;
						}
						UserUnionType.RunStaticInitializer();
						UserUnionType userUnionType2 = new UserUnionType(getConfiguration());
						userUnionType2.setBaseTypeReference(getBaseTypeReference());
						if (obj is UserUnionType)
						{
							userUnionType2.setMemberTypeReferences(((UserUnionType)obj).getMemberTypeReferences());
						}
						else if (obj is SimpleTypeDefinition)
						{
							userUnionType2.setMemberTypeReferences(((SimpleTypeDefinition)obj).members);
						}
						userUnionType2.setDerivationMethod(getDerivationMethod());
						userUnionType2.setNameCode(getNameCode());
						userUnionType2.setFacetList(getLocalFacetList());
						userUnionType2.convertFacetValues();
						userUnionType2.setFinalProhibitions(finalProhibitions);
						userUnionType2.setSystemId(getSystemId());
						userUnionType2.setLineNumber(getLineNumber());
						userUnionType2.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
						userUnionType2.setExtendedTypes(extendedTypes);
						userUnionType2.setRedefinitionLevel(getRedefinitionLevel());
						userUnionType2.setSchemaDocumentURI(getSchemaDocumentURI());
						simpleType = userUnionType2;
					}
				}
				// Reached with simpleType still null when the base is neither a list nor a union,
				// so an atomic restriction is built.
				if (simpleType == null)
				{
					UserAtomicType.InitializeClass();
					UserAtomicType userAtomicType = new UserAtomicType(getConfiguration());
					userAtomicType.setBaseTypeReference(getBaseTypeReference());
					userAtomicType.setDerivationMethod(getDerivationMethod());
					userAtomicType.setNameCode(getNameCode());
					userAtomicType.setFacetList(getLocalFacetList());
					userAtomicType.convertFacetValues();
					userAtomicType.setFinalProhibitions(finalProhibitions);
					userAtomicType.setSystemId(getSystemId());
					userAtomicType.setLineNumber(getLineNumber());
					userAtomicType.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
					userAtomicType.setExtendedTypes(extendedTypes);
					userAtomicType.setRedefinitionLevel(getRedefinitionLevel());
					userAtomicType.setSchemaDocumentURI(getSchemaDocumentURI());
					simpleType = userAtomicType;
				}
			}
			// After any branch, enumeration facets are merged, the extended facet list is computed
			// and the context component is passed on. The built object can still fail at this
			// point through its own validation status.
			simpleType.mergeEnumerationFacets(compiler);
			simpleType.getExtendedFacetList();
			simpleType.setContextComponent(getContextComponent());
			if (simpleType.getValidationStatus() == 4)
			{
				setFixupStatus(4);
				return false;
			}
			setFixupStatus(3);
			// A type with no name is registered as anonymous with the configuration's super
			// schema.
			if (getName() == null)
			{
				getConfiguration().getSuperSchema().addAnonymousType(simpleType);
			}
			return true;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[]
		{
			161, 145, 103, 110, 109, 103, 255, 47,
			70, 191, 23, 226, 52, 233, 79
		})]
		private bool checkFacetsForListType(SchemaCompiler compiler)
		{
			// Bounds and digit facets are matched by exact class, so a subclass of one of them
			// passes. The first match reports its class in the message and returns false.
			java.util.List localFacetList = getLocalFacetList();
			for (int i = 0; i < localFacetList.size(); i++)
			{
				Facet facet = (Facet)localFacetList.get(i);
				java.lang.Class @class = java.lang.Object.instancehelper_getClass((object)facet);
				if (java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<MaxExclusiveFacet>.Value) || java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<MaxInclusiveFacet>.Value) || java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<MinExclusiveFacet>.Value) || java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<MinInclusiveFacet>.Value) || java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<TotalDigitsFacet>.Value) || java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<FractionDigitsFacet>.Value))
				{
					compiler.error("The " + @class + " facet is not allowed on the list type " + getDescription(), this);
					return false;
				}
			}
			return true;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[LineNumberTable(new byte[]
		{
			161, 166, 103, 126, 103, 191, 10, 159, 28, 130, 101
		})]
		private bool checkFacetsForUnionType(SchemaCompiler compiler)
		{
			// Union types accept only pattern, enumeration and assertion facets, again by exact
			// class. The first other facet is reported by name.
			java.util.List localFacetList = getLocalFacetList();
			java.util.Iterator iterator = localFacetList.iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				java.lang.Class @class = java.lang.Object.instancehelper_getClass((object)facet);
				if (!java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<PatternFacet>.Value) && !java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<EnumerationFacet>.Value) && !java.lang.Object.instancehelper_equals((object)@class, (object)ClassLiteral<AssertionFacet>.Value))
				{
					compiler.error("The " + facet.getName() + " facet is not allowed on the union type " + getDescription(), this);
					return false;
				}
			}
			return true;
		}

		[LineNumberTable(new byte[] { 161, 182, 103, 123, 105, 98 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
		private void checkFacetsForRestrictedType(net.sf.saxon.type.SimpleType type, SchemaCompiler compiler)
		{
			// No result is returned. Any facet that does not fit the base throws, and the caller
			// turns that into a compiler error.
			java.util.List localFacetList = getLocalFacetList();
			java.util.Iterator iterator = localFacetList.iterator();
			while (iterator.hasNext())
			{
				Facet facet = (Facet)iterator.next();
				facet.checkFacetRestriction(this, type, compiler);
			}
		}

		[LineNumberTable(647)]
		private string getUnresolvedMessage()
		{
			// Builds the message for calls that need the built object: this definition, its
			// description, fingerprint and Clark name.
			return "SimpleTypeDefinition " + this + " should have been resolved by now (" + getDescription() + ") #" + getFingerprint() + ": " + getNamePool().getClarkName(getFingerprint());
		}

		[LineNumberTable(new byte[] { 6, 232, 42, 231, 70, 231, 71, 135, 231, 72, 103 })]
		public SimpleTypeDefinition(com.weldelia.config.EnterpriseConfiguration config)
		{
			isSimpleContent = false;
			itemTypeReference = null;
			members = null;
			simpleType = null;
			setConfiguration(config);
		}

		public virtual void setItemTypeReference(TypeReference itemType)
		{
			itemTypeReference = itemType;
		}

		[LineNumberTable(75)]
		public override bool isAtomicType()
		{
			return !isListType() && !isUnionType();
		}

		public virtual void setIsSimpleContent(bool simpleContent)
		{
			int num = (simpleContent ? 1 : 0);
			isSimpleContent = num != 0;
		}

		[LineNumberTable(new byte[] { 71, 104, 140, 109 })]
		public virtual void addMemberType(TypeReference memberType)
		{
			// The list is created on the first call with capacity 5. Adding the same reference
			// twice stores it twice.
			if (members == null)
			{
				members = new java.util.ArrayList(5);
			}
			members.add(memberType);
		}

		[Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		[LineNumberTable(new byte[]
		{
			158, 252, 107, 104, 159, 8
		})]
		public override net.sf.saxon.om.AtomicSequence getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules)
		{
			// Delegates to the built object. Before a successful fixup it throws instead.
			if (simpleType != null)
			{
				return simpleType.getTypedValue(value, resolver, rules);
			}
			throw new java.lang.UnsupportedOperationException(getUnresolvedMessage());
		}

		public override bool isBuiltInType()
		{
			return false;
		}

		public override bool isNamespaceSensitive()
		{
			// Throws on every call, whether or not the built object exists.
			throw new java.lang.UnsupportedOperationException(getUnresolvedMessage());
		}

		[LineNumberTable(new byte[]
		{
			158, 242, 107, 104, 127, 8, 105, 141
		})]
		public override net.sf.saxon.type.ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			// Delegates when built. A definition whose validation status is 4 returns a failure
			// value instead of throwing, and any other unbuilt state throws.
			if (simpleType != null)
			{
				return simpleType.validateContent(value, nsResolver, rules);
			}
			if (getValidationStatus() == 4)
			{
				return new net.sf.saxon.type.ValidationFailure("Cannot validate value, because simple type definition is invalid");
			}
			throw new java.lang.UnsupportedOperationException(getUnresolvedMessage());
		}

		public override void serialize(SchemaModelSerializer serializer)
		{
			// Throws on every call. The same holds for serializeVariety below.
			throw new java.lang.UnsupportedOperationException(getUnresolvedMessage());
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void serializeVariety(SchemaModelSerializer serializer)
		{
			throw new java.lang.UnsupportedOperationException(getUnresolvedMessage());
		}

		/// <summary>
		/// Only the base constructor reads the serialized data. This class's four fields keep their
		/// default values.
		/// </summary>
		[HideFromJava]
		protected SimpleTypeDefinition(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
