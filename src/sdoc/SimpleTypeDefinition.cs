/*
 * Compiles a schema simple type definition into a concrete user list, union or atomic type that
 * then stands in for it. Setters and addMemberType record the base, item and member references and
 * the simple-content flag; fixup then resolves each reference, fixes up user-defined referenced
 * types, and rejects combinations the schema rules forbid. After a cycle check,
 * makeSimpleTypeObject checks the local facets for the chosen variety and copies this definition's
 * properties into a new type object held in simpleType. Run-time methods delegate to that object
 * once it exists, and otherwise throw or report failure, so fixup must run before any validation
 * use.
 */
using System;
namespace com.weldelia.sdoc
{
	
	[System.Serializable]
	[IKVM.Attributes.Implements(new string[] { "com.weldelia.schema.UserSchemaComponent" })]
	public class SimpleTypeDefinition : com.weldelia.schema.UserSimpleType, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, com.weldelia.schema.UserSchemaComponent
	{
		// Fixup status values stored through the inherited setFixupStatus; fixup treats any value
		// other than STATUS_UNFIXED as already started or finished, and STATUS_INVALID is also
		// used as a validation status.
		private const int STATUS_UNFIXED = 0;
		private const int STATUS_FIXING_UP = 2;
		private const int STATUS_VALID = 3;
		private const int STATUS_INVALID = 4;
		
		// Derivation codes compared with getDerivationMethod() and passed to allowsDerivation;
		// they are distinct values, so a list derivation (8) never matches the union (4) or
		// restriction (1) branch.
		private const int DERIVE_RESTRICTION = 1;
		private const int DERIVE_UNION = 4;
		private const int DERIVE_LIST = 8;
		
		// Fingerprints compared with the resolved base type in makeSimpleTypeObject; the first
		// also builds the default base reference in fixup.
		private const int ANY_SIMPLE_TYPE_FINGERPRINT = 573;
		private const int ANY_ATOMIC_TYPE_FINGERPRINT = 632;
		
		// Compared with the URI of this type's own name, so only types named in this namespace may
		// directly restrict the two types above.
		private const string XML_SCHEMA_NAMESPACE = "http://www.w3.org/2001/XMLSchema";
		
		// When true, a complex base must itself have simple content, and a simple base may not be
		// used with restriction; when false, any complex base is rejected.
		private bool isSimpleContent = false;
		
		// A non-null value makes isListType return true; fixup resolves it, and
		// makeSimpleTypeObject casts its target to the item type, so a list derivation needs it
		// set before fixup.
		private com.weldelia.schema.TypeReference itemTypeReference = null;
		// For a list type, we need a reference to the item type
		
		private java.util.List members = null;
		// For a union type, we need references to all the member types
		
		private com.weldelia.schema.UserSimpleType simpleType = null;
		// This is the SimpleType object that we built when the Schema was fixed up
		// If this field is set, then the SimpleTypeDefinition is just a dummy wrapper.
		
		public virtual com.weldelia.schema.UserSimpleType getSimpleType()
		{
			// Null until makeSimpleTypeObject assigns it; fixup of a dependent definition reads it
			// to retarget its own references to the built object.
			return simpleType;
		}
		
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override bool validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// Returns false before fixup has built the object, without reporting anything, and
			// otherwise gives the built object's own validation result.
			return (simpleType != null && simpleType.validate(compiler));
		}
		
		
		// Steps run in a fixed order: base, item type, members, cycle check, then object creation.
		// The first failure marks this definition invalid, returns false and skips every later
		// step.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override bool fixup(com.weldelia.schema.SchemaCompiler compiler)
		{
			// Only an unfixed definition does the work below. A call that arrives while this type
			// is being fixed up (for example through a base, item or member type that refers back
			// to it) returns at once instead of recursing. Any later call returns false if the
			// earlier fixup failed, and true otherwise, without redoing the work.
			if (getFixupStatus() == STATUS_UNFIXED)
			{
				setFixupStatus(STATUS_FIXING_UP);
			}
			else
			{
				return getFixupStatus() != STATUS_INVALID;
			}
			// With no base given, the base defaults to a reference already targeted at
			// xs:anySimpleType, so the code below can assume a base reference exists; this
			// definition is passed as the source locator for error reporting.
			if (getBaseTypeReference() == null)
			{
                com.weldelia.schema.TypeReference tref = new com.weldelia.schema.TypeReference(ANY_SIMPLE_TYPE_FINGERPRINT, (com.weldelia.config.EnterpriseConfiguration) null, (javax.xml.transform.SourceLocator) this);
                tref.setTarget(net.sf.saxon.type.AnySimpleType.getInstance());
				setBaseTypeReference(tref);
			}
			// First validate and fix up the base type and the item type
			com.weldelia.schema.TypeReference baseRef = getBaseTypeReference();
			// An already resolved base reference is not revisited, so neither its fixup nor the
			// complex-base checks below run for it.
			if (baseRef != null && !baseRef.isResolved())
			{
				// A null result marks this definition invalid without any further error report
				// here.
				net.sf.saxon.type.SchemaType baseType = com.weldelia.schema.PreparedSchema.validateReference(baseRef, compiler);
				if (baseType == null)
				{
					// we've failed to validate the base type; this simple type definition is invalid
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				// Only user-defined components are fixed up; a built-in base passes through with
				// no checks in this block.
				if (baseType is com.weldelia.schema.UserSchemaComponent)
				{
					bool ok = ((com.weldelia.schema.UserSchemaComponent) baseType).fixup(compiler);
					if (!ok)
					{
						setFixupStatus(STATUS_INVALID);
						return false;
					}
					
					if (baseType is SimpleTypeDefinition)
					{
						// Retargets the reference from the definition wrapper to the built object,
						// so later readers of the reference see a compiled type rather than a
						// SimpleTypeDefinition.
						com.weldelia.schema.UserSimpleType ust = ((SimpleTypeDefinition) baseType).getSimpleType();
						if (ust != null)
						{
							baseRef.setTarget(ust);
						}
					}
					else if (baseType .isComplexType())
					{
						if (isSimpleContent) {
							// if the content of this type is defined by a restriction
							// or extension of another complexType by simpleContent,
							// the {base type definition} must be complex, otherwise
							// it must be simple
							net.sf.saxon.type.ComplexType cbase = (net.sf.saxon.type.ComplexType) baseType;
							// For a user complex base with simple content, the base reference is
							// replaced by that type's simple content type reference, which must
							// resolve; when that reference is null, the base reference becomes
							// null. A built-in complex base with simple content leaves the
							// reference unchanged.
							if (cbase.isSimpleContent()) {
								if (baseType is com.weldelia.schema.UserComplexType) {
									com.weldelia.schema.TypeReference stbase = ((com.weldelia.schema.UserComplexType)baseType).getSimpleContentTypeReference();
									if (stbase != null) {
										com.weldelia.schema.PreparedSchema.validateReference(stbase, compiler);
										if (!stbase.isResolved()) {
											setFixupStatus(STATUS_INVALID);
											return false;
										}
									}
									setBaseTypeReference(stbase);
								}
							} else {
								compiler.error("A complex type with simple content " + net.sf.saxon.trans.Err.wrap(baseType.getDescription()) +
								" cannot have a type with complex content as its base type", this);
								setFixupStatus(STATUS_INVALID);
								return false;
							}
						} else {
							compiler.error("A simple type cannot have a complex type " + net.sf.saxon.trans.Err.wrap(baseType.getDescription()) +
							" as its base type", this);
							setFixupStatus(STATUS_INVALID);
							return false;
						}
					}
					else if (this.isSimpleContent && getDerivationMethod() == DERIVE_RESTRICTION)
					{
						compiler.error("A complex type with simple content " + net.sf.saxon.trans.Err.wrap(baseType.getDescription()) +
							" cannot be derived by restriction from a simple type", this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
				}
			}
			// Same pattern as the base: resolve, fix up user components, retarget to the built
			// object, reject complex types; unlike the base, this reference is processed even if
			// already resolved.
			if (itemTypeReference != null)
			{
				net.sf.saxon.type.SchemaType itemType = com.weldelia.schema.PreparedSchema.validateReference(itemTypeReference, compiler);
				if (itemType == null)
				{
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				if (itemType is com.weldelia.schema.UserSchemaComponent)
				{
					bool ok = ((com.weldelia.schema.UserSchemaComponent) itemType).fixup(compiler);
					if (!ok)
					{
						setFixupStatus(STATUS_INVALID);
						return false;
					}
					if (itemType is SimpleTypeDefinition)
					{
						com.weldelia.schema.UserSimpleType ust = ((SimpleTypeDefinition) itemType).getSimpleType();
						if (ust != null)
						{
							itemTypeReference.setTarget(ust);
						}
					}
					else if (itemType .isComplexType())
					{
						compiler.error("A list type cannot have a complex type " + net.sf.saxon.trans.Err.wrap(itemType.getDescription()) +
							" as its item type", this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
				}
			}
			if (members != null)
			{
				
				// Members are resolved in list order and the first failure stops the loop; only
				// SimpleTypeDefinition members are fixed up and retargeted here, while other
				// simple members are accepted as resolved.
				for (int i = 0; i < members.size(); i++)
				{
					com.weldelia.schema.TypeReference memRef = (com.weldelia.schema.TypeReference) members.get(i);
					net.sf.saxon.type.SchemaType member = com.weldelia.schema.PreparedSchema.validateReference(memRef, compiler);
					if (member == null)
					{
						setFixupStatus(STATUS_INVALID);
						return false;
					}
					if (member is SimpleTypeDefinition)
					{
						bool ok = ((SimpleTypeDefinition) member).fixup(compiler);
						if (!ok)
						{
							setFixupStatus(STATUS_INVALID);
							
							return false;
						}
						com.weldelia.schema.UserSimpleType ust = ((SimpleTypeDefinition) member).getSimpleType();
						if (ust != null)
						{
							memRef.setTarget(ust);
						}
					}
					else if (member .isComplexType())
					{
						compiler.error("A member of a union type cannot be a complex type " + member.getDescription(), this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
				}
			}
			// now detect any cycles in the chain of refererences
			lookForCycles(new java.util.Stack(), compiler);
			// we delay validation of the facets till after the cycle check, because
			// this visits the base type and itemtype, which is why we want to
			// make sure they are not circular.
			// Now make a SimpleTypeObject to represent this user-defined type
			bool ok2 = makeSimpleTypeObject(compiler);
			
			
			// A failure here also sets the validation status to invalid, which makes
			// validateContent return a ValidationFailure instead of throwing.
			if (ok2)
			{
				setFixupStatus(STATUS_VALID);
				return true;
			}
			else
			{
				setFixupStatus(STATUS_INVALID);
				setValidationStatus(STATUS_INVALID);
				return false;
			}
		}
		
		
		// Chooses the variety from the derivation method: list (8), union (4), or otherwise
		// restriction, where the resolved base decides between list, union and atomic. Each branch
		// copies name, facets, final prohibitions, location, containing declaration, extended
		// types and redefinition level into the new object, and the shared tail then checks its
		// validation status.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private bool makeSimpleTypeObject(com.weldelia.schema.SchemaCompiler compiler)
		{
			
			
			if (getDerivationMethod() == DERIVE_LIST)
			{
				bool ok;
				ok = checkFacetsForListType(compiler);
				if (!ok)
				{
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				// The cast relies on fixup having resolved this reference and rejected complex
				// item types.
				net.sf.saxon.type.SimpleType itemType = (net.sf.saxon.type.SimpleType) itemTypeReference.getTarget(); 
				// Checks the item type's final prohibitions with the list code 8.
				if (!itemType .allowsDerivation(DERIVE_LIST))
				{
					compiler.error("The item type of the list type " + getDescription() + " disallows derivation by list", this);
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				
				// An item type that is itself a list type is rejected.
				if (itemType is net.sf.saxon.type.ListType)
				{
					compiler.error("The item type of the list type " + getDescription() + " is itself a list type", this);
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				com.weldelia.schema.UserListType st = new com.weldelia.schema.UserListType(getConfiguration());
				st.setBaseTypeReference(getBaseTypeReference());
				st.setItemTypeReference(itemTypeReference);
				st.setDerivationMethod(getDerivationMethod());
				st.setNameCode(getNameCode());
				st.setFacetList(getLocalFacetList());
				// convertFacetValues runs after setFacetList, so the local facets are in place
				// when it is called.
				st.convertFacetValues();
				st.setFinalProhibitions(finalProhibitions);
				st.setSystemId(getSystemId());
				st.setLineNumber(getLineNumber());
				st.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
				st.setExtendedTypes(extendedTypes);
				st.setRedefinitionLevel(getRedefinitionLevel());
				simpleType = st;
			}
			else if (getDerivationMethod() == DERIVE_UNION)
			{
				// must have at least one member type
				if (members == null || members.isEmpty())
				{
					compiler.error("The union type " + getDescription() + " has no members", this);
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				for (int i = 0; i < members.size(); i++)
				{
					// Targets are those resolved in fixup; a member with a null target is skipped
					// here rather than rejected.
					net.sf.saxon.type.SimpleType mType = (net.sf.saxon.type.SimpleType) ((com.weldelia.schema.TypeReference) members.get(i)).getTarget();
					if (mType != null && !mType.allowsDerivation(DERIVE_UNION))
					{
						compiler.error("The member type " + mType.getDescription() + " of the type " + getDescription() + " disallows derivation by union", this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
				}
				bool ok;
				ok = checkFacetsForUnionType(compiler);
				if (!ok)
				{
					// This branch returns without setting the status itself; fixup then sets both
					// fixup and validation status to invalid.
					return false;
				}
				com.weldelia.schema.UserUnionType st = new com.weldelia.schema.UserUnionType(getConfiguration());
				st.setBaseTypeReference(getBaseTypeReference());
				st.setMemberTypeReferences(members);
				st.setDerivationMethod(getDerivationMethod());
				st.setNameCode(getNameCode());
				st.setFacetList(getLocalFacetList());
				st.convertFacetValues();
				st.setFinalProhibitions(finalProhibitions);
				st.setSystemId(getSystemId());
				st.setLineNumber(getLineNumber());
				st.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
				st.setExtendedTypes(extendedTypes);
				st.setRedefinitionLevel(getRedefinitionLevel());
				simpleType = st;
			}
			else
			{
				// getDerivationMethod()==RESTRICTION
				net.sf.saxon.type.SchemaType baseType = getBaseType();
				// getBaseType reads the base reference; a base that prohibits derivation by
				// restriction (1) is rejected, and a null base skips this check.
				if (baseType != null && !baseType.allowsDerivation(DERIVE_RESTRICTION))
				{
					compiler.error("The base type of the type " + getDescription() + " disallows derivation by restriction", this);
					setFixupStatus(STATUS_INVALID);
					return false;
				}
				if (baseType is SimpleTypeDefinition)
				{
					SimpleTypeDefinition val = (SimpleTypeDefinition) baseType;
					if (val.simpleType != null)
					{
						// When the base is another definition, its built object is used, so the
						// list and union tests below see a compiled type.
						baseType = (net.sf.saxon.type.SchemaType) val.simpleType;
					}
				}
				if (baseType != null)
				{
					// Restricting xs:anySimpleType directly is allowed only when this type's own
					// name is in the XML Schema namespace; a user type in any other namespace is
					// rejected.
					if (((net.sf.saxon.type.SchemaType) baseType).getFingerprint() == ANY_SIMPLE_TYPE_FINGERPRINT)
					{
						if (!compiler.getNamePool().getURI(this.getFingerprint()).Equals(XML_SCHEMA_NAMESPACE))
						{
							compiler.error("A simple type cannot be derived by restricting xs:anySimpleType", this);
							setFixupStatus(STATUS_INVALID);
							return false;
						}
					}
				}
				// It's not allowed to derive directly by restriction from anyAtomicType either.
				if (baseType != null)
				{
					if (((net.sf.saxon.type.SchemaType) baseType).getFingerprint() == ANY_ATOMIC_TYPE_FINGERPRINT)
					{
						if (!compiler.getNamePool().getURI(this.getFingerprint()).Equals(XML_SCHEMA_NAMESPACE))
						{
							compiler.error("A simple type cannot be derived by restricting xs:anyAtomicType", this);
							setFixupStatus(STATUS_INVALID);
							return false;
						}
					}
				}
				// Facet checks against the base report problems by throwing; both exception kinds
				// become a compiler error and a false result.
				if (baseType is net.sf.saxon.type.SimpleType)
				{
					try
					{
						checkFacetsForRestrictedType((net.sf.saxon.type.SimpleType) baseType);
					}
					catch (net.sf.saxon.type.SchemaException err)
					{
						compiler.error(err.Message, this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
					catch (net.sf.saxon.type.ValidationException err)
					{
						compiler.error(err.Message, this);
						setFixupStatus(STATUS_INVALID);
						return false;
					}
					bool ok;
					// A restricted list keeps the base's item type: a UserListType base shares its
					// item reference, while any other list base gets a new reference built from
					// its item type's fingerprint.
					if (baseType is net.sf.saxon.type.ListType || ((net.sf.saxon.type.SimpleType) baseType).isListType())
					{
						ok = checkFacetsForListType(compiler);
						if (!ok)
						{
							setFixupStatus(STATUS_INVALID);
							return false;
						}
						com.weldelia.schema.UserListType st = new com.weldelia.schema.UserListType(getConfiguration());
						st.setBaseTypeReference(getBaseTypeReference());
						if (baseType is com.weldelia.schema.UserListType)
						{
							st.setItemTypeReference(((com.weldelia.schema.UserListType) baseType).getItemTypeReference());
						}
						else
						{
							st.setItemTypeReference(new com.weldelia.schema.TypeReference(((net.sf.saxon.type.SchemaType) ((net.sf.saxon.type.ListType) baseType).getItemType()).getFingerprint(), compiler.getConfiguration(), (javax.xml.transform.SourceLocator) this));
                        }
						st.setDerivationMethod(getDerivationMethod());
						st.setNameCode(getNameCode());
						st.setFacetList(getLocalFacetList());
						st.convertFacetValues();
						st.setFinalProhibitions(finalProhibitions);
						st.setSystemId(getSystemId());
						st.setLineNumber(getLineNumber());
						st.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
						st.setExtendedTypes(extendedTypes);
						st.setRedefinitionLevel(getRedefinitionLevel());
						simpleType = st;
					}
					else if (baseType is com.weldelia.schema.UserUnionType || ((net.sf.saxon.type.SimpleType) baseType).isUnionType())
					{
						ok = checkFacetsForUnionType(compiler);
						if (!ok)
						{
							setFixupStatus(STATUS_INVALID);
							return false;
						}
						com.weldelia.schema.UserUnionType st = new com.weldelia.schema.UserUnionType(getConfiguration());
						st.setBaseTypeReference(getBaseTypeReference());
						if (baseType is com.weldelia.schema.UserUnionType)
						{
							st.setMemberTypeReferences(((com.weldelia.schema.UserUnionType) baseType).getMemberTypeReferences());
						}
						else if (baseType is SimpleTypeDefinition)
						{
							st.setMemberTypeReferences(((SimpleTypeDefinition) baseType).members);
						}
						st.setDerivationMethod(getDerivationMethod());
						st.setNameCode(getNameCode());
						st.setFacetList(getLocalFacetList());
						st.convertFacetValues();
						st.setFinalProhibitions(finalProhibitions);
						st.setSystemId(getSystemId());
						st.setLineNumber(getLineNumber());
						st.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
						st.setExtendedTypes(extendedTypes);
						st.setRedefinitionLevel(getRedefinitionLevel());
						simpleType = st;
					}
				}
				// Reached for any restriction whose base is not a list or union, including a null
				// or non-simple base, so the result is then an atomic type.
				if (simpleType == null)
				{
					// the base type is a primitive type (or possibly xs:anyAtomicType)
					com.weldelia.schema.UserAtomicType.aao();
					com.weldelia.schema.UserAtomicType st = new com.weldelia.schema.UserAtomicType(getConfiguration());
					st.setBaseTypeReference(getBaseTypeReference());
					st.setDerivationMethod(getDerivationMethod());
					st.setNameCode(getNameCode());
					st.setFacetList(getLocalFacetList());
					st.convertFacetValues();
					st.setFinalProhibitions(finalProhibitions);
					st.setSystemId(getSystemId());
					st.setLineNumber(getLineNumber());
					st.setContainingDeclaration(getContainingDeclarationName(), containingDeclarationIsElement());
					st.setExtendedTypes(extendedTypes);
					st.setRedefinitionLevel(getRedefinitionLevel());
					simpleType = st;
				}
			}
			// Runs for every variety: enumeration facets are merged and the extended facet list is
			// requested before the built object's validation status is read, so problems found
			// there make this definition invalid.
			simpleType.mergeEnumerationFacets(compiler);
			simpleType.getExtendedFacetList();
			if (((com.weldelia.schema.UserSchemaComponent) simpleType).getValidationStatus() == STATUS_INVALID)
			{
				setFixupStatus(STATUS_INVALID);
				return false;
			}
			else
			{
				setFixupStatus(STATUS_VALID);
				
				if (getName() == null)
				{
					// the type is anonymous; register this type so ensure that it gets
					// fixed up (which might not otherwise happen).
					getConfiguration().getSuperSchema().addAnonymousType(simpleType);
				}
				return true;
				
			}
		}
		
		// Compares each facet's exact runtime class, so only instances of these six classes
		// themselves are refused; the first match reports an error and stops the scan, and an
		// empty facet list passes.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private bool checkFacetsForListType(com.weldelia.schema.SchemaCompiler compiler)
		{
			java.util.List localFacets = getLocalFacetList();
			for (int f = 0; f < localFacets.size(); f++)
			{
				com.weldelia.schema.Facet facet = (com.weldelia.schema.Facet) localFacets.get(f);
                java.lang.Class facetClass = java.lang.Object.instancehelper_getClass(facet);
                if (facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.MaxExclusiveFacet>.Value) ||
					facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.MaxInclusiveFacet>.Value) ||
					facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.MinExclusiveFacet>.Value) ||
					facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.MinInclusiveFacet>.Value) ||
					facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.TotalDigitsFacet>.Value) ||
					facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.FractionDigitsFacet>.Value))
				{
					
					// The message embeds the class object, whereas the union check uses the
					// facet's name.
					compiler.error("The " + facetClass + " facet is not allowed on the list type " + getDescription(), this);
					return false;
				}
			}
			return true;
		}
		
		// Allow-list: only pattern, enumeration and assertion facets may appear, matched by exact
		// class, and any other facet fails at its first occurrence.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private bool checkFacetsForUnionType(com.weldelia.schema.SchemaCompiler compiler)
		{
			java.util.List localFacets = getLocalFacetList();
			for (int f = 0; f < localFacets.size(); f++)
			{
				com.weldelia.schema.Facet facet = (com.weldelia.schema.Facet) localFacets.get(f);
				java.lang.Class facetClass = java.lang.Object.instancehelper_getClass(facet);
				if (!facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.PatternFacet>.Value) &&
					!facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.EnumerationFacet>.Value) &&
					!facetClass.Equals(ikvm.@internal.ClassLiteral<com.weldelia.schema.AssertionFacet>.Value))
				{
					
					compiler.error("The " + facet.getName() + " facet is not allowed on the union type " + getDescription(), this);
					return false;
				}
			}
            return true;
		}
		
		// Each facet checks itself against the base and signals a problem by throwing; nothing is
		// returned, so makeSimpleTypeObject catches both exception kinds.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
		private void checkFacetsForRestrictedType(net.sf.saxon.type.SimpleType baseType)
		{
			java.util.List localFacets = getLocalFacetList();
			for (int f = 0; f < localFacets.size(); f++)
			{
				com.weldelia.schema.Facet cts = (com.weldelia.schema.Facet) localFacets.get(f);
				cts.checkFacetRestriction(this, baseType);
			}
		}

		// The stored configuration is later passed to each built type object and used to register
		// anonymous types.
		public SimpleTypeDefinition(com.weldelia.config.EnterpriseConfiguration config) : base()
		{
			setConfiguration(config);
		}
		
		public virtual void  setItemTypeReference(com.weldelia.schema.TypeReference itemType)
		{
			itemTypeReference = itemType;
		}
		
		// Variety is inferred from which reference field is set, not from the derivation method.
		public override bool isListType()
		{
			return itemTypeReference != null;
		}

        // A single addMemberType call is enough to make this return true.
        public override bool isUnionType()
        {
            return members != null;
        }

		
		public virtual void  setIsSimpleContent(bool b)
		{
			isSimpleContent = b;
		}


		
		// The list is created on first use, so a definition with no members keeps null; duplicate
		// references are kept.
		public virtual void  addMemberType(com.weldelia.schema.TypeReference memberType)
		{
			if (members == null)
			{
				members = new java.util.ArrayList(5);
			}
			members.add(memberType);
		}
		
		// Always throws, even after fixup has built the type object.
		public override net.sf.saxon.type.AtomicType getCommonAtomicType()
		{
			throw new java.lang.UnsupportedOperationException("Type is not compiled");
		}
		
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public override net.sf.saxon.om.SequenceIterator getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.om.NameChecker nameChecker)
		{
			// Delegates to the built object once fixup has produced it.
			if (simpleType != null)
			{
				return simpleType.getTypedValue(value, resolver, nameChecker);
			}
			else
			{
				throw new java.lang.UnsupportedOperationException("Can't use a SimpleTypeDefinition at run-time");
			}
		}
		
		public override bool isBuiltInType()
		{
			return false;
		}
		
		// Always throws, whether or not the type object has been built.
		public override bool isNamespaceSensitive()
		{
			throw new java.lang.UnsupportedOperationException("Can't use a SimpleTypeDefinition at run-time (" + getDescription() + ")");
		}
		
		public override net.sf.saxon.type.ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.om.NameChecker nameChecker)
		{
			// Three outcomes: delegate to the built object, return a ValidationFailure when known
			// invalid, or throw when neither applies, for example before fixup.
			if (simpleType != null)
				return simpleType.validateContent(value, nsResolver, nameChecker);
			else if (getValidationStatus() == STATUS_INVALID)
				return new net.sf.saxon.type.ValidationFailure("Cannot validate value, because simple type definition is invalid");
			else
				throw new java.lang.UnsupportedOperationException("Can't use a SimpleTypeDefinition at run-time");
		}
		
		// Always throws for this class.
		public override void  serialize(com.weldelia.schema.SchemaModelSerializer serializer)
		{
			throw new java.lang.UnsupportedOperationException("SimpleTypeDefinition should have been resolved by now");
		}
		
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void  serializeVariety(com.weldelia.schema.SchemaModelSerializer serializer)
		{
			// Always throws, like serialize.
			throw new java.lang.UnsupportedOperationException("SimpleTypeDefinition should have been resolved by now");
		}
		
		
		

        // Lets a definition be passed where java.io.Serializable is expected.
        public static implicit operator java.io.Serializable(SimpleTypeDefinition instance)
        {
            return java.io.Serializable.Cast(instance);
        }
		
		// Constructor for .NET serialization; its body is empty, so restoring state is left to the
		// base constructor.
		[IKVM.Attributes.HideFromJava]
		protected SimpleTypeDefinition(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
