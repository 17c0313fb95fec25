/*
 * Models a user-defined XML Schema union simple type on top of Saxon's type interfaces. The union
 * holds an ordered list of TypeReference members, and most queries (ID-ness, namespace
 * sensitivity, matching, casting, serialization) walk that list and read each member's resolved
 * target, so references must resolve before those calls. During schema compilation, validate marks
 * the type VALIDATING and runs lookForCycles with a stack of the unions being visited. After that,
 * elaborate recurses into the member types. When a value is checked, members are tried in declared
 * order, and the first one that accepts the value gives the typed result; if the base is also a
 * union, this type's facets are then checked against the base's typing.
 */
using System;
namespace com.weldelia.ee.schema
{
	[Serializable]
	[IKVM.Attributes.Implements(new string[] { "net.sf.saxon.type.PlainType", "net.sf.saxon.type.UnionType" })]
	public class UserUnionType : UserSimpleType, java.io.Serializable.__Interface, net.sf.saxon.type.ItemType, net.sf.saxon.type.PlainType, net.sf.saxon.type.SchemaComponent, net.sf.saxon.type.SchemaType, net.sf.saxon.type.SimpleType, net.sf.saxon.type.UnionType
	{
		// Appends without any duplicate check. The list is recreated only if it has been set to
		// null, for example through setMemberTypeReferences(null).
		public virtual void addMemberTypeReference(com.weldelia.ee.schema.TypeReference member)
		{
			if (this.memberTypeReferences == null)
			{
				this.memberTypeReferences = new java.util.ArrayList(5);
			}
			this.memberTypeReferences.add((object)member);
	
		}
	
		// Leaves the isPlainType cache unset and gives the type its own empty list. Because that
		// list is non-null, getMemberTypeReferences will not fall back to a base union's members
		// unless the list is later set to null.
		public UserUnionType(com.weldelia.config.EnterpriseConfiguration config)
		{
			this.memberTypeReferences = null;
			this.isPlainUnion = -1;
			this.setConfiguration(config);
			this.memberTypeReferences = new java.util.ArrayList(3);
	
		}
	
		// A null list is filled on the first call. A restriction of another UserUnionType takes
		// that base's list object itself, so both types then share one list. Any other type gets
		// an empty list.
		[IKVM.Attributes.Signature("()Ljava/util/List<Lcom/weldelia/ee/schema/TypeReference;>;")]
		public virtual java.util.List getMemberTypeReferences()
		{
			if (this.memberTypeReferences == null)
			{
				if (this.getBaseType() is UserUnionType)
				{
					this.memberTypeReferences = ((UserUnionType)(object)this.getBaseType()).getMemberTypeReferences();
				}
				else
				{
					this.memberTypeReferences = java.util.Collections.emptyList();
				}
			}
			return this.memberTypeReferences;
	
		}
	
		// Searches member targets depth first and returns true as soon as one is a list type, or
		// is a union whose members, checked the same way, include one. A union member is cast to
		// UserUnionType, so every union target must be of this class.
		public virtual bool containsListType()
		{
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
				if (simpleType.isListType())
				{
					return true;
				}
				else 
				{
					if (simpleType.isUnionType() && ((UserUnionType)simpleType).containsListType())
					{
						return true;
					}
					continue;
				}
			}
			return false;
	
		}
	
		// Computed once and kept in isPlainUnion, so later changes to the members are not seen. A
		// union derived from another union is never plain; the base is cast to SimpleType, so it
		// must be one. Otherwise every member must be a plain ItemType, and an empty member list
		// gives true. Example: with members xs:int and a target that is not an ItemType, the
		// second member fails the test, 0 is cached and false is returned.
		public virtual bool isPlainType()
		{
			if (this.isPlainUnion == -1)
			{
				if (((net.sf.saxon.type.SimpleType)this.getBaseType()).isUnionType())
				{
					this.isPlainUnion = 0;
					return false;
				}
				java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
					net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
					if (!(simpleType is net.sf.saxon.type.ItemType) || !((net.sf.saxon.type.ItemType)simpleType).isPlainType())
					{
						this.isPlainUnion = 0;
						return false;
					}
				}
				this.isPlainUnion = 1;
			}
			return this.isPlainUnion == 1;
	
		}
	
		// A plain union casts to itself. A union reaching a list type, directly or through nested
		// unions, yields a sequence of atomic values. Otherwise the base union decides, or, when
		// the base is not a union, the result is a single atomic value.
		public virtual net.sf.saxon.value.SequenceType getResultTypeOfCast()
		{
			if (this.isPlainType())
			{
				return net.sf.saxon.value.SequenceType.makeSequenceType(this, 24576);
			}
			if (this.containsListType())
			{
				return net.sf.saxon.value.SequenceType.ATOMIC_SEQUENCE;
			}
			if (this.getBaseType() is UserUnionType)
			{
				return ((UserUnionType)(object)this.getBaseType()).getResultTypeOfCast();
			}
			return net.sf.saxon.value.SequenceType.makeSequenceType(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, 24576);
	
		}

		// The references stack holds the unions currently being searched. Finding this type
		// already on it, by isSameType, means the definition reaches itself: an error is reported
		// to the compiler and a SchemaException is thrown. Otherwise this type is pushed and each
		// member reference is resolved if possible; unresolved members are skipped. Union members
		// are searched recursively, and so is every union in their base chain; for list members
		// the search continues with the item type. Because the pop at the end runs only on a
		// normal return, a throw leaves this type on the stack.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
		public override void lookForCycles(java.util.Stack references, com.weldelia.ee.schema.SchemaCompiler compiler)
		{
			java.util.Iterator iterator = references.iterator();

			while (iterator.hasNext())
			{
				object reference = iterator.next();
				if (((net.sf.saxon.type.SchemaType)reference).isSameType(this))
				{
					compiler.error("The definition of the union type " + this.getDescription() + " is circular", this);
					throw new net.sf.saxon.type.SchemaException("Circular definition found");
				}
			}
			references.push((object)this);
			iterator = this.getMemberTypeReferences().iterator();

			while (iterator.hasNext())
			{
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
				typeReference.tryToResolve(compiler);
				if (typeReference.isResolved())
				{
					net.sf.saxon.type.SchemaType target = (net.sf.saxon.type.SchemaType)typeReference.getTarget();
					// fixup runs before getSimpleType so that the search continues with the
					// compiled simple type, not the definition wrapper.
					if (target is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
					{
						((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)target).fixup(compiler);
						target = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)target).getSimpleType();
					}
					if (target is UserUnionType)
					{
						((UserUnionType)target).lookForCycles(references, compiler);
						// Walking up the base chain catches cycles that pass through a
						// restriction. Example: A has member B, and B restricts union C, whose
						// member is A. After B's own search returns and B is popped, C is searched
						// with A still on the stack, and its member A is found there.
						while (true)
						{
							net.sf.saxon.type.SchemaType baseType = target.getBaseType();
							if (!(baseType is UserUnionType))
							{
								break;
							}
							((UserUnionType)baseType).lookForCycles(references, compiler);
							target = baseType;
						}
					}
					else if (target is UserListType)
					{
						net.sf.saxon.type.SimpleType itemType = ((UserListType)target).getItemType();
						if (itemType is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
						{
							((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)itemType).fixup(compiler);
							itemType = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)itemType).getSimpleType();
						}
						// A list is never pushed on the stack, so a list whose item type is this
						// union is checked against this type directly.
						if (itemType.isSameType(this))
						{
							compiler.error("The definition of the union type " + this.getDescription() + " is circular", this);
							throw new net.sf.saxon.type.SchemaException("Circular definition found");
						}
						if (itemType is UserUnionType)
						{
							((UserUnionType)itemType).lookForCycles(references, compiler);
							while (true)
							{
								net.sf.saxon.type.SchemaType baseType = itemType.getBaseType();
								if (!(baseType is UserUnionType))
								{
									break;
								}
								((UserUnionType)baseType).lookForCycles(references, compiler);
								itemType = (UserUnionType)baseType;
							}
						}
					}
				}
			}
			references.pop();
		}
	
		// Members are tried in declared order, and the first one whose validateContent returns
		// null gives the value. A ValidationException from a member is swallowed and the next
		// member is tried. Example: with members xs:int then xs:string, "12" is typed as an
		// integer, while "ab" fails int and becomes a string.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
		public override net.sf.saxon.om.AtomicSequence getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules)
		{
			net.sf.saxon.om.AtomicSequence atomicSequence = null;
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (iterator.hasNext())
			{
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				try
				{
					if (simpleType.validateContent(value, resolver, rules) == null)
					{
						atomicSequence = simpleType.getTypedValue(value, resolver, rules);
						break;
					}
				}
				catch (net.sf.saxon.type.ValidationException)
				{
				}
			}
			if (atomicSequence != null)
			{
				// When the base is a union, the value is typed again by the base, which may throw,
				// and this type's facets are checked against the base's result rather than against
				// the member's result.
				net.sf.saxon.type.SchemaType schemaType = this.getBaseType();
				if (schemaType is UserUnionType)
				{
					UserUnionType userUnionType = (UserUnionType)(object)schemaType;
					net.sf.saxon.om.AtomicSequence baseValue = userUnionType.getTypedValue(value, resolver, rules);
					net.sf.saxon.type.ValidationFailure validationFailure = this.checkAgainstFacets(baseValue, value, this.getExtendedFacetList(), rules);
					if (validationFailure != null)
					{
						throw validationFailure.makeException();
					}
				}
				return atomicSequence;
			}
			net.sf.saxon.type.ValidationException validationException = new net.sf.saxon.type.ValidationException("Value " + net.sf.saxon.trans.Err.wrap(value, 4) + " does not match any member of union type " + this.getName());
			validationException.setSchemaType(this);
			throw validationException;
	
		}
	
		// Every member target that is a PlainType is added. Union members are also recursed into,
		// so a nested UserUnionType (itself a PlainType) adds both itself and its own members. The
		// set drops entries reached by more than one path.
		[IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/type/PlainType;>;)V")]
		private void gatherPlainMemberTypes(java.util.Set destination)
		{
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
				if (simpleType is net.sf.saxon.type.PlainType)
				{
					destination.add((object)(net.sf.saxon.type.PlainType)(object)simpleType);
				}
				if (simpleType is UserUnionType)
				{
					((UserUnionType)simpleType).gatherPlainMemberTypes(destination);
				}
				else 
				{
					continue;
				}
			}
	
		}
	
		// Only atomic values can match. Every member target must be a PlainType.
		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			if (!(item is net.sf.saxon.value.AtomicValue))
			{
				return false;
			}
			// Returns true for the first member that matches; an empty member list matches
			// nothing.
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.PlainType plainType = (net.sf.saxon.type.PlainType)typeReference.getTarget();
				if (plainType.matches(item, th))
				{
					return true;
				}
			}
			return false;
	
		}
	
		// Replaces the list as given, and null re-enables the lazy fill in
		// getMemberTypeReferences. The isPlainUnion cache is not reset, so call this before
		// isPlainType.
		[IKVM.Attributes.Signature("(Ljava/util/List<Lcom/weldelia/ee/schema/TypeReference;>;)V")]
		public virtual void setMemberTypeReferences(java.util.List members)
		{
			this.memberTypeReferences = members;
		}
	
		public override bool isAtomicType()
		{
			return false;
		}
	
		// Checks only direct member targets. Nested unions give their answer through their own
		// isIdType.
		public override bool isIdType()
		{
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				if (simpleType.isIdType())
				{
					return true;
				}
			}
			return false;
	
		}
	
		// Follows the same rule as isIdType: any member that is an IDREF type makes the whole
		// union one.
		public override bool isIdRefType()
		{
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				if (simpleType.isIdRefType())
				{
					return true;
				}
			}
			return false;
	
		}
	
		public override bool isBuiltInType()
		{
			return false;
		}
	
		public override bool isListType()
		{
			return false;
		}
	
		public override bool isUnionType()
		{
			return true;
		}
	
		// A single namespace-sensitive member makes the whole union namespace-sensitive.
		public override bool isNamespaceSensitive()
		{
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
				if (simpleType.isNamespaceSensitive())
				{
					return true;
				}
			}
			return false;
	
		}
	
		// VALIDATING is set before the cycle search, so re-entering validate during it reports a
		// circular definition. If lookForCycles throws, the status stays VALIDATING. VALIDATED or
		// INVALID returns at once.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override bool validate(com.weldelia.ee.schema.SchemaCompiler compiler)
		{
			switch (this.getValidationStatus())
			{
			case net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED:
			case net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID:
			{
				return true;
			}
			case net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING:
			{
				string message = "The definition of the union type " + this.getDescription() + " is circular";
				compiler.error(message, this);
				return false;
			}
			default:
			{
				// The inherited checks run before the status is set to VALIDATING.
				base.validate(compiler);
				this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
				// Called only for its side effect: a null member list is filled from the base
				// union, or set to empty, before the cycle search walks it.
				this.getMemberTypeReferences();
				this.lookForCycles(new java.util.Stack(), compiler);
				this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
				return true;
			}
			}
	
		}
	
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void elaborate(com.weldelia.ee.schema.SchemaCompiler compiler)
		{
			// Members that are UserSimpleType are elaborated first, other targets are skipped, and
			// then the inherited elaboration runs for this type.
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				if (simpleType is UserSimpleType)
				{
					((UserSimpleType)simpleType).elaborate(compiler);
				}
			}
			base.elaborate(compiler);
	
		}
	
		// Follows the same order as getTypedValue but returns a failure instead of throwing.
		// Unlike getTypedValue, an exception thrown by a member's validateContent here is not
		// caught and propagates.
		public override net.sf.saxon.type.ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			bool matched = false;
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				if ((object)simpleType.validateContent(value, nsResolver, rules) == null)
				{
					matched = true;
					break;
				}
			}
			net.sf.saxon.type.ValidationFailure validationFailure;
			if (matched)
			{
				net.sf.saxon.type.SchemaType schemaType = this.getBaseType();
				if (schemaType is UserUnionType)
				{
					UserUnionType userUnionType = (UserUnionType)(object)schemaType;
							
					// Any XPathException raised while typing the value against the base union
					// becomes a failure that names the base type. A facet violation comes back as
					// the failure from checkAgainstFacets.
					try
					{
						net.sf.saxon.om.AtomicSequence atomicSequence = userUnionType.getTypedValue(value, nsResolver, rules);
						validationFailure = this.checkAgainstFacets(atomicSequence, value, this.getExtendedFacetList(), rules);
					}
					catch (net.sf.saxon.trans.XPathException)
					{
						validationFailure = new net.sf.saxon.type.ValidationFailure("Value " + net.sf.saxon.trans.Err.wrap(value, 4) + " does not match base type of union type " + this.getDescription());
					}
				}
				else
				{
					validationFailure = null;
				}
			}
			else
			{
				validationFailure = new net.sf.saxon.type.ValidationFailure("Value " + net.sf.saxon.trans.Err.wrap(value, 4) + " does not match any member of union type " + this.getDescription());
			}
			return validationFailure;
	
		}
	
		// Writes the member type links in member order, separated by spaces. A space is added only
		// when the buffer is non-empty, so two members give "linkA linkB" with no leading space,
		// and an empty list gives an empty attribute.
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void serializeVariety(com.weldelia.ee.schema.SchemaModelSerializer serializer)
		{
			serializer.emitAttribute("variety", "union");
			net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(64);
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				if (!(fastStringBuffer.length() == 0))
				{
					fastStringBuffer.append(" ");
				}
				fastStringBuffer.append(serializer.getTypeLink(simpleType));
			}
			serializer.emitAttribute("memberTypes", fastStringBuffer.toString());
		}
	
		// Delegates to matches with the configuration's type hierarchy.
		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
		{
			
			return this.matches(item, context.getConfiguration().getTypeHierarchy());
		}
	
		public virtual net.sf.saxon.type.ItemType getSuperType(net.sf.saxon.type.TypeHierarchy th)
		{
			
			return net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
		}
	
		// Like getSuperType, the primitive item type is always xs:anyAtomicType.
		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
		}

		public virtual int getPrimitiveType()
		{
			return 632;
		}
	
		// Atomizing a value of this type gives items of this union itself.
		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			return this;
		}
	
		public virtual bool isAtomizable()
		{
			return true;
		}
	
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
			// Only this type and its direct member targets are visited; members of nested unions
			// are not visited.
			visitor.visitSchemaComponent(this);
			java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
				net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)(object)typeReference.getTarget();
				visitor.visitSchemaComponent(simpleType);
			}
	
		}
	
		// Combines the UTypes of every plain member type, including nested unions and their
		// members. Because the accumulator starts as null, a union with no plain members returns
		// null.
		[IKVM.Attributes.Signature("()Ljava/util/Set<Lnet/sf/saxon/type/PlainType;>;")]
		public virtual net.sf.saxon.type.UType getUType()
		{
			net.sf.saxon.type.UType u = null;
			java.util.Iterator iterator = this.getPlainMemberTypes().iterator();
			while (iterator.hasNext())
			{
				net.sf.saxon.type.UType m = ((net.sf.saxon.type.ItemType)iterator.next()).getUType();
				u = u == null ? m : u.union(m);
			}
			return u;
		}

		// The interface method forwards to the public getPlainMemberTypes, so both return the same
		// newly built set.
		java.lang.Iterable net.sf.saxon.type.PlainType.getPlainMemberTypes()
		{
			return this.getPlainMemberTypes();
		}

		// Builds a new HashSet on every call, so callers can change it without affecting this
		// type.
		public virtual java.util.Set getPlainMemberTypes()
		{
			java.util.Set ps = new java.util.HashSet(10);
			gatherPlainMemberTypes(ps);
			return ps;
		}

		public virtual double getDefaultPriority()
		{
			return 0.5;
		}
	  
		// An anonymous union is shown as union(m1, m2) using each member target's ToString. The
		// trailing ", " is removed by shortening the buffer by two characters. A named union uses
		// its display name.
		public override System.String toString()
		{
			if (this.isAnonymousType())
			{
				net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(256);
				fastStringBuffer.append("union(");
				java.util.Iterator iterator = this.getMemberTypeReferences().iterator();
	
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					com.weldelia.ee.schema.TypeReference typeReference = (com.weldelia.ee.schema.TypeReference)iterator.next();
	
					System.String str = typeReference.getTarget().ToString();
					fastStringBuffer.append(str);
					fastStringBuffer.append(", ");
					continue;
				}
				fastStringBuffer.setLength(fastStringBuffer.length() - 2);
				fastStringBuffer.append(")");
				return fastStringBuffer.toString();
			}
			return this.getDisplayName();
	
		}
	
		// Member references in declared order. Null means not yet filled; see
		// getMemberTypeReferences. The order decides which member types a value in getTypedValue
		// and validateContent.
		[IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/schema/TypeReference;>;")]
		private java.util.List memberTypeReferences;

		// Cache for isPlainType: -1 means not yet computed, 0 means not plain and 1 means plain.
		private int isPlainUnion;
	}
}
