/*
 * Models a named attribute group in a schema and turns its own attribute uses, its references to
 * other groups and an optional local wildcard into one effective attribute set. Compilation runs
 * through fixup, which resolves references and then checks for cycles, and validate, which
 * validates members, checks for duplicate names and ID attributes, builds the counter map and
 * checks any redefined group. Every walk over referenced groups carries a stack of groups on the
 * current path, so circular references end instead of recursing forever. Name accessors read
 * nameCode through the configuration's name pool, so the configuration and setNameCode must be in
 * place before they are called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;

namespace com.weldelia.schema
{


	[System.Serializable]
	[ImplementsAttribute(new string[]
	{
		"com.weldelia.schema.UserSchemaComponent",
		"com.weldelia.schema.SerializableSchemaComponent"
	})]
	public sealed class AttributeGroupDecl : SchemaStructure, java.io.Serializable.__Interface, net.sf.saxon.type.SchemaComponent, UserSchemaComponent, SerializableSchemaComponent
	{
		// Only the uses declared directly in this group, in declaration order; uses from
		// referenced groups are added only when the set is flattened.
		[SignatureAttribute("Ljava/util/List<Lcom/weldelia/schema/AttributeUse;>;")]
		private List attributes;

		// References to other attribute groups; fixup resolves their targets, and
		// gatherAttributeUses relies on that.
		[SignatureAttribute("Ljava/util/List<Lcom/weldelia/schema/AttributeGroupReference;>;")]
		private List references;

		// Local anyAttribute wildcard, or null; the effective wildcard also depends on the
		// referenced groups.
		private AttributeWildcard anyAttribute;

		// Stays -1 until setNameCode is called.
		private int nameCode = -1;

		// Lazy cache from fingerprint to attribute use over the flattened set; once built,
		// getDeclaredAttributes returns it unchanged.
		[SignatureAttribute("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/AttributeUse;>;")]
		private net.sf.saxon.z.IntHashMap declaredAttributes;

		// Maps each flattened attribute fingerprint to its position; null until buildCounterMap
		// runs.
		private net.sf.saxon.z.IntToIntMap counterMap;

		// When set, validate checks this group as a valid restriction of this one.
		private AttributeGroupDecl redefinedAttributeGroup;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162, 144, 231, 
			92
		})]
		public net.sf.saxon.om.FunctionItem getComponentAsFunction()
		{
			// Wraps the group in a callable so it can be exposed as a function item with the
			// generic schema-component function type.
			net.sf.saxon.expr.Callable callable = new AttributeGroupCallable(this);
			return new com.weldelia.functions.hof.CallableFunctionItem(null, 1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public int getFingerprint()
		{
			// Keeps only the low 20 bits of nameCode, so name codes that differ only in higher
			// bits give the same fingerprint.
			return nameCode & 1048575;
		}

		[LineNumberTable((ushort)121)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string getTargetNamespace()
		{
			return getConfiguration().getNamePool().getURI(nameCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)656)]
		public bool isSameDeclaration(AttributeGroupDecl other)
		{
			// Apart from identity, two objects count as the same declaration when they share a
			// fingerprint and a source position: line, column and system id, with the system id
			// compared by isSameURI.
			return this == other || (getFingerprint() == other.getFingerprint() && getLineNumber() == other.getLineNumber() && getColumnNumber() == other.getColumnNumber() && com.weldelia.schema.UserDefinedType.isSameURI(getSystemId(), other.getSystemId()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)327)]
		public string getDisplayName()
		{
			return getConfiguration().getNamePool().getDisplayName(nameCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)111)]
		public string getName()
		{
			return getConfiguration().getNamePool().getLocalName(nameCode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 161, 104, 
			103
		})]
		[SignatureAttribute("()Ljava/util/List<Lcom/weldelia/schema/AttributeUse;>;")]
		public List getAttributeUses()
		{
			// Builds a new list on every call; 20 is only the initial capacity. Own uses come
			// first, then the uses of each referenced group, depth first.
			ArrayList arrayList = new ArrayList(20);
			gatherAttributeUses(arrayList);
			return arrayList;
		}

		public AttributeWildcard getLocalAttributeWildcard()
		{
			return anyAttribute;
		}

		[SignatureAttribute("()Ljava/util/List<Lcom/weldelia/schema/AttributeGroupReference;>;")]
		public List getLocalAttributeGroupReferences()
		{
			return references;
		}

		[LineNumberTable(new byte[]
		{
			160, 129, 103, 
			109, 105, 130, 
			104, 127, 4, 
			106, 112, 100, 
			99, 133, 180, 
			101, 103
		})]
		[SignatureAttribute("(Lcom/weldelia/schema/SchemaCompiler;Ljava/util/Stack<Lcom/weldelia/schema/AttributeGroupDecl;>;)Lcom/weldelia/schema/AttributeWildcard;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]{ "net.sf.saxon.type.UnresolvedReferenceException" })]
		protected internal AttributeWildcard getAttributeWildcard(SchemaCompiler compiler, java.util.Stack stack)
		{
			AttributeWildcard localAttributeWildcard = getLocalAttributeWildcard();
			Wildcard wildcard = localAttributeWildcard != null ? localAttributeWildcard.getWildcard() : null;
			// If this group is already on the path, it contributes no wildcard at all, including
			// its local one, and the recursion stops here.
			if (stack.contains(this))
			{
				return null;
			}
			// Pushed before the references are visited and popped afterwards, so the stack holds
			// only the current path; a group reached along two separate paths is visited twice.
			stack.push(this);
			java.util.Iterator iterator = getLocalAttributeGroupReferences().iterator();
			while (iterator.hasNext())
			{
				AttributeGroupReference attributeGroupReference = (AttributeGroupReference)iterator.next();
				AttributeWildcard attributeWildcard = attributeGroupReference.getAttributeWildcard(compiler, stack);
				Wildcard wildcard2 = attributeWildcard != null ? attributeWildcard.getWildcard() : null;
				if (wildcard2 != null)
				{
					if (wildcard == null)
					{
						wildcard = wildcard2;
					}
					else
					{
						// Two wildcards are intersected, so the result allows only names allowed
						// by both. References without a wildcard do not narrow the result.
						wildcard = Wildcard.makeIntersection(wildcard, wildcard2, getConfiguration().getNamePool());
					}
				}
			}
			stack.pop();
			// Returns a new AttributeWildcard wrapper on every call, even when only the local
			// wildcard applies.
			AttributeWildcard result = (wildcard != null) ? new AttributeWildcard(wildcard) : null;

			return result;
		}

		[SignatureAttribute("(Ljava/util/List<Lcom/weldelia/schema/AttributeUse;>;)V")]
		[LineNumberTable(new byte[]
		{
			160, 175, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gatherAttributeUses(List attList)
		{
			// Starts with an empty path.
			gatherAttributeUses(attList, new Stack());
		}

		[SignatureAttribute("(Ljava/util/List<Lcom/weldelia/schema/AttributeUse;>;Ljava/util/Stack<Lcom/weldelia/schema/AttributeGroupDecl;>;)V")]
		[LineNumberTable(new byte[]
		{
			160, 179, 127, 
			1, 104, 98, 127, 
			1, 108, 104, 105, 
			136, 103, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void gatherAttributeUses(List attList, java.util.Stack stack)
		{
			java.util.Iterator iterator = attributes.iterator();
			while (iterator.hasNext())
			{
				AttributeUse value = (AttributeUse)iterator.next();
				// Own uses go in first, so they come before any use gathered from a referenced
				// group.
				attList.add(value);
			}
			iterator = references.iterator();
			while (iterator.hasNext())
			{
				AttributeGroupReference attributeGroupReference = (AttributeGroupReference)iterator.next();
				// Casts the resolved target, so this must run only after fixup has resolved the
				// references.
				AttributeGroupDecl attributeGroupDecl = (AttributeGroupDecl)(object)attributeGroupReference.getTarget();
				// Example: A refers to B and B refers to A. A adds its uses, pushes A and visits
				// B; B adds its uses, pushes B and finds A already on the stack, so it skips A.
				// Each group is collected once along that path.
				stack.push(this);
				if (!stack.contains(attributeGroupDecl))
				{
					attributeGroupDecl.gatherAttributeUses(attList, stack);
				}
				stack.pop();
			}
		}

		[LineNumberTable(new byte[]
		{
			160, 236, 107, 
			103, 127, 1, 
			109, 99, 103, 
			130, 104, 99, 
			167, 98, 127, 
			2, 111, 100, 
			104, 103, 130, 
			105, 99, 167, 
			98, 105, 130, 
			140, 103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool fixup(SchemaCompiler compiler)
		{
			// Resolution runs only from status 0. Status 2 is set before the targets are fixed up,
			// so a reentrant call on this group skips straight to the final status. A failed
			// fixup (status 4) stays failed.
			if (getFixupStatus() == 4)
			{
				return false;
			}
			if (getFixupStatus() == 0)
			{
				setFixupStatus(2);
				java.util.Iterator iterator = attributes.iterator();
				while (iterator.hasNext())
				{
					AttributeUse item = (AttributeUse)iterator.next();
					// The loop does not stop at the first failure, so every unresolved member gets
					// resolved or reported in a single pass.
					AttributeDecl target = (AttributeDecl)(object)PreparedSchema.validateReference(item, compiler);
					if (target == null)
					{
						setFixupStatus(4);
					}
					else
					{
						// Fixes up the referenced attribute declaration; if that fails, this group
						// fails too.
						int v = target.fixup(compiler) ? 1 : 0;

						if (v == 0)
						{
							setFixupStatus(4);
						}
					}
				}
				iterator = references.iterator();
				while (iterator.hasNext())
				{
					AttributeGroupReference attributeGroupReference = (AttributeGroupReference)iterator.next();
					AttributeGroupDecl target = (AttributeGroupDecl)(object)PreparedSchema.validateReference(attributeGroupReference, compiler);
					if (target == null)
					{
						// Marks the reference itself as failed as well as the group.
						attributeGroupReference.setFixupStatus(4);
						setFixupStatus(4);
					}
					else
					{
						int v2 = target.fixup(compiler) ? 1 : 0;

						if (v2 == 0)
						{
							setFixupStatus(4);
						}
					}
				}
				// Runs after every member has been tried; on failure, the cycle check is skipped.
				if (getFixupStatus() == 4)
				{
					return false;
				}
				// Runs only after all references have resolved, because the cycle walk follows
				// their targets; a cycle raises SchemaException.
				lookForCycles(new Stack(), compiler);
			}
			// Also reached when the call entered with status 2 or 3.
			setFixupStatus(3);
			return true;
		}

		[LineNumberTable(new byte[]
		{
			160, 80, 138, 
			129, 105, 223, 
			54, 104, 127, 
			1, 104, 98, 
			103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void lookForCycles(Stack references, SchemaCompiler compiler)
		{
			// When the compiler reports language version 11, no cycle check is made.
			if (compiler.getLanguageVersion() == 11)
			{
				return;
			}
			// Finding this group on the current path means the reference chain leads back to it.
			if (references.contains(this))
			{
				throw new net.sf.saxon.type.SchemaException("The definition of attribute group " + net.sf.saxon.trans.Err.wrap(compiler.getNamePool().getDisplayName(getFingerprint())) + " is circular", this);
			}
			references.push(this);
			java.util.Iterator iterator = getLocalAttributeGroupReferences().iterator();
			while (iterator.hasNext())
			{
				AttributeGroupReference attributeGroupReference = (AttributeGroupReference)iterator.next();
				// Each reference continues the walk with the same stack; the pop below restores
				// the path for sibling branches.
				attributeGroupReference.lookForCycles(references, compiler);
			}
			references.pop();
		}

		[LineNumberTable((ushort)238)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeWildcard getAttributeWildcard(SchemaCompiler compiler)
		{
			return getAttributeWildcard(compiler, new Stack());
		}

		[LineNumberTable(new byte[]
		{
			161, 144, 102, 
			103, 103, 100, 
			144, 174, 98, 
			124, 105, 114, 
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void buildCounterMap()
		{
			ArrayList arrayList = new ArrayList();
			gatherAttributeUses(arrayList);
			int size = arrayList.size();
			// Picks the map implementation by size: for example, 5 uses give an IntToIntArrayMap
			// with capacity 7, while 8 or more give a hash map.
			if (size < 8)
			{
				counterMap = new net.sf.saxon.z.IntToIntArrayMap(size + 2);
			}
			else
			{
				counterMap = new net.sf.saxon.z.IntToIntHashMap(size + 2);
			}
			int num = 0;
			java.util.Iterator iterator = arrayList.iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				int fingerprint = attributeUse.getFingerprint();
				// Positions are numbered from 0 in flattened order, the same order
				// getAttributeUses returns.
				counterMap.put(fingerprint, num++);
			}
		}

		[LineNumberTable(new byte[]
		{
			161, 174, 98, 
			127, 4, 136, 
			130, 103, 105, 
			112, 105, 103, 
			159, 76, 135, 
			122, 159, 76, 
			162, 101, 113, 
			159, 45, 130, 
			114, 104, 191, 
			47, 191, 45, 
			130, 109, 110, 
			118, 100, 159, 
			52, 130, 105, 
			100, 137, 103, 
			104, 159, 45, 
			130, 104, 156, 
			159, 45, 100, 
			100, 159, 45, 
			226, 69, 101, 
			127, 4, 104, 
			110, 100, 159, 
			35, 162, 101, 
			105, 103, 105, 
			100, 140, 130, 
			123, 140, 130, 
			118, 140, 162
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool isValidRestriction(AttributeGroupDecl @base, SchemaCompiler compiler)
		{
			// Cleared on each violation but the checks go on, so every attribute problem is
			// reported; only the wildcard checks at the end return at once.
			int num = 1;
			java.util.Iterator iterator = getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				// A prohibited use in this group adds nothing and needs no match in the base.
				if (!attributeUse.isProhibited())
				{
					int fingerprint = attributeUse.getFingerprint();
					AttributeUse attributeUse2 = @base.getAttributeUse(fingerprint);
					// An attribute that the base lacks or prohibits is allowed only if the base's
					// effective wildcard matches its name.
					if (attributeUse2 == null || attributeUse2.isProhibited())
					{
						AttributeWildcard baseWildcard = @base.getAttributeWildcard(compiler);
						if (baseWildcard == null)
						{
							compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is " + ((attributeUse2 != null) ? "prohibited" : "not defined") + " in the base type", this);
							num = 0;
						}
						else if (!baseWildcard.getWildcard().matches(fingerprint, false, getConfiguration(), null))
						{
							compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is " + ((attributeUse2 != null) ? "prohibited" : "not defined") + " in the base type", this);
							num = 0;
						}
					}
					else
					{
						// A restriction may not make a required base attribute optional.
						if (attributeUse2.isRequired() && !attributeUse.isRequired())
						{
							compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is optional but the base attribute is required", this);
							num = 0;
						}
						// Inheritability must be equal in both directions; each direction gets its
						// own message.
						if (attributeUse2.isInheritable() != attributeUse.isInheritable())
						{
							if (attributeUse.isInheritable())
							{
								compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is inheritable, but the corresponding attribute in the base type is not", this);
							}
							else
							{
								compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is not inheritable, but the corresponding attribute in the base type is", this);
							}
							num = 0;
						}
						AttributeDecl attributeDecl = (AttributeDecl)(object)attributeUse.getTarget();
						AttributeDecl attributeDecl2 = (AttributeDecl)(object)attributeUse2.getTarget();
						// A non-null result is the explanation of why the attribute's simple type
						// is not validly derived from the base's.
						string text = UserSimpleType.isTypeDerivationOK(attributeDecl.getSimpleType(), attributeDecl2.getSimpleType(), 0);
						if (text != null)
						{
							compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " is inconsistent with the base type. " + text, this);
							num = 0;
						}
						net.sf.saxon.om.AtomicSequence atomicSequence = attributeUse2.getFixedValue();
						if (atomicSequence == null)
						{
							// A fixed value on the base use takes precedence; the base
							// declaration's fixed value is used only when the use has none.
							atomicSequence = attributeDecl2.getFixedValue();
						}
						if (atomicSequence != null)
						{
							if (attributeUse.getUnderlyingDefaultValue() != null)
							{
								compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " has a default value but the base attribute is fixed", this);
								num = 0;
							}
							net.sf.saxon.om.AtomicSequence atomicSequence2 = attributeUse.getUnderlyingFixedValue();
							// Fixed values are compared by their schema-comparable forms, not by
							// their lexical forms.
							if (atomicSequence2 != null && !atomicSequence2.getSchemaComparable().equals(atomicSequence.getSchemaComparable()))
							{
								compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " has a fixed value different from that of the base attribute", this);
								num = 0;
							}
							else if (atomicSequence2 == null)
							{
								// A base fixed value requires this attribute to fix a value too;
								// having none is an error.
								compiler.error("Invalid restriction: attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " must have the same fixed value as the base attribute", this);
								num = 0;
							}
						}
					}
				}
			}
			iterator = @base.getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				// Every required base attribute must appear among this group's flattened uses.
				if (attributeUse.isRequired())
				{
					AttributeUse attributeUse2 = getAttributeUse(attributeUse.getFingerprint());
					if (attributeUse2 == null)
					{
						compiler.error("Invalid restriction: base type has a required attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2), this);
						num = 0;
					}
				}
			}
			AttributeWildcard attributeWildcard = getAttributeWildcard(compiler);
			if (attributeWildcard != null)
			{
				AttributeWildcard attributeWildcard2 = @base.getAttributeWildcard(compiler);
				if (attributeWildcard2 == null)
				{
					compiler.error("Invalid restriction: this type has an <xs:anyAttribute> but the base type does not", this);
					return false;
				}
				// The derived wildcard may only allow names that the base wildcard also allows.
				if (!attributeWildcard.getWildcard().isSubset(attributeWildcard2.getWildcard(), compiler.getNamePool()))
				{
					compiler.error("Invalid restriction: this type has an <anyAttribute> wildcard which allows attribute names that are not permitted by the <anyAttribute> on the base type", this);
					return false;
				}
				// A positive comparison means the base has the stronger processContents, which the
				// derived wildcard may not weaken.
				if (attributeWildcard2.getWildcard().compareStrength(attributeWildcard.getWildcard()) > 0)
				{
					compiler.error("Invalid <anyAttribute> restriction: this type has a weaker processContents than the base type", this);
					return false;
				}
			}
			return num != 0;
		}

		[LineNumberTable(new byte[]
		{
			162, 68, 104, 
			104, 127, 1, 
			110, 98, 135
		})]
		[SignatureAttribute("()Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/AttributeUse;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public net.sf.saxon.z.IntHashMap getDeclaredAttributes()
		{
			// Built on first use from the flattened set; later calls to addAttributeUse do not
			// refresh it.
			if (declaredAttributes == null)
			{
				net.sf.saxon.z.IntHashMap intHashMap = new net.sf.saxon.z.IntHashMap(10);
				java.util.Iterator iterator = getAttributeUses().iterator();
				while (iterator.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)iterator.next();
					intHashMap.put(attributeUse.getFingerprint(), attributeUse);
				}
				declaredAttributes = intHashMap;
			}

			return declaredAttributes;
		}

		[LineNumberTable(new byte[]
		{
			162, 90, 127, 
			1, 105, 130, 98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeUse getAttributeUse(int fingerprint)
		{
			// Scans a freshly flattened list on every call and returns the first use with a
			// matching fingerprint, or null.
			java.util.Iterator iterator = getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				if (attributeUse.getFingerprint() == fingerprint)
				{
					return attributeUse;
				}
			}
			return null;
		}

		[LineNumberTable(new byte[]
		{
			162, 123, 127, 
			1, 103, 98, 105, 
			141
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void serializeContents(SchemaModelSerializer serializer)
		{
			// Writes the flattened uses, including those from referenced groups, and not just the
			// local ones.
			java.util.Iterator iterator = getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				attributeUse.serialize(serializer);
			}
			// The effective wildcard is worked out without a compiler and is computed once for the
			// test and again for the output.
			if (getAttributeWildcard(null) != null)
			{
				getAttributeWildcard(null).serialize(serializer);
			}
		}

		[LineNumberTable(new byte[]
		{
			48, 232, 24, 
			231, 70, 231, 
			73, 231, 90, 
			103, 109, 109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeGroupDecl(com.weldelia.config.EnterpriseConfiguration config)
		{
			setConfiguration(config);
			// Both lists start empty; the wildcard and the redefined group stay null until their
			// setters are called.
			attributes = new ArrayList(10);
			references = new ArrayList(10);
		}

		[LineNumberTable(new byte[]
		{
			84, 99, 129, 
			109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addAttributeUse(AttributeUse use)
		{
			// Null arguments are ignored, so the lists never hold null entries.
			if (use == null)
			{
				return;
			}
			attributes.add(use);
		}

		[LineNumberTable(new byte[]
		{
			97, 99, 129, 
			109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addAttributeGroupReference(AttributeGroupReference attrGroup)
		{
			if (attrGroup == null)
			{
				return;
			}
			references.add(attrGroup);
		}

		public void setRedefinedAttributeGroupDecl(AttributeGroupDecl other)
		{
			redefinedAttributeGroup = other;
		}

		[SignatureAttribute("()Ljava/util/List<Lcom/weldelia/schema/AttributeUse;>;")]
		public List getLocalAttributes()
		{
			return attributes;
		}

		public net.sf.saxon.z.IntToIntMap getCounterMap()
		{
			return counterMap;
		}

		public void setAnyAttribute(AttributeWildcard wildcard)
		{
			anyAttribute = wildcard;
		}

		[LineNumberTable(new byte[]
		{
			161, 30, 130, 
			104, 168, 105, 
			103, 194, 191, 
			2, 130, 191, 
			49, 194, 167, 
			108, 104, 104, 
			105, 107, 98, 
			108, 104, 109, 
			107, 130, 99, 
			103, 162, 105, 
			100, 201, 102, 
			99, 103, 104, 
			105, 240, 74, 
			109, 108, 110, 
			107, 102, 110, 
			105, 159, 19, 
			110, 159, 32, 
			130, 169, 105, 
			107, 159, 44, 
			130, 170, 101, 
			230, 69, 104, 
			208, 135, 103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool validate(SchemaCompiler compiler)
		{
			int num = 1;
			// Validation forces fixup first if it has not run yet.
			if (getFixupStatus() == 0)
			{
				num = (fixup(compiler) ? 1 : 0);
			}
			// A failed fixup makes validation fail without checking any members.
			if (getFixupStatus() == 4)
			{
				setValidationStatus(4);
				return false;
			}
			switch (getValidationStatus())
			{
			case 0:
			// Any unexpected status is handled like status 0.
			default:
				// Status 2 marks validation in progress, so a reentrant validate reached through a
				// reference hits case 2 and reports the group as circular.
				setValidationStatus(2);
				java.util.Iterator iterator = attributes.iterator();
				while (iterator.hasNext())
				{
					object item = iterator.next();
					UserSchemaComponent param = (UserSchemaComponent)item;
					// The &= keeps validating the remaining members after a failure, so all errors
					// are reported.
					num &= (param.validate(compiler) ? 1 : 0);
				}
				iterator = references.iterator();
				while (iterator.hasNext())
				{
					AttributeGroupReference param2 = (AttributeGroupReference)iterator.next();
					num &= (param2.validate(compiler) ? 1 : 0);
				}
				if (num == 0)
				{
					setValidationStatus(4);
					return false;
				}
				AttributeWildcard attributeWildcard = getAttributeWildcard(compiler);
				if (attributeWildcard != null)
				{
					// The flag is 1 at this point, so the wildcard's result alone decides whether
					// the flattened checks run.
					num = (attributeWildcard.validate(compiler) ? 1 : 0);
				}
				if (num != 0)
				{
					string text = null;
					ArrayList arrayList = new ArrayList();
					gatherAttributeUses(arrayList);
					java.util.Iterator iterator2 = arrayList.iterator();
					// Tracks fingerprints already seen, because the flattened set can hold the
					// same attribute twice, for example through two references that both pull it
					// in.
					net.sf.saxon.z.IntHashSet intHashSet = new net.sf.saxon.z.IntHashSet(arrayList.size() * 2);
					net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
					while (iterator2.hasNext())
					{
						AttributeUse attributeUse = (AttributeUse)iterator2.next();
						num &= (attributeUse.validate(compiler) ? 1 : 0);
						if (num != 0)
						{
							AttributeDecl attributeDecl = (AttributeDecl)(object)attributeUse.getTarget();
							net.sf.saxon.type.SimpleType simpleType = attributeDecl.getSimpleType();
							// Only atomic types derived from xs:ID count, except the one with
							// fingerprint 573.
							if (simpleType.isAtomicType() && simpleType.getFingerprint() != 573 && typeHierarchy.isSubType((net.sf.saxon.type.AtomicType)simpleType, net.sf.saxon.type.BuiltInAtomicType.ID))
							{
								// A second ID attribute is an error only under language version
								// 10; text remembers the name of the previous one for the message.
								if (text != null && compiler.getLanguageVersion() == 10)
								{
									compiler.error("Attribute group contains more than one ID attribute (" + text + ", " + attributeUse.getDisplayName() + ')', this);
									num = 0;
								}
								text = attributeUse.getDisplayName();
							}
							int fingerprint = attributeUse.getFingerprint();
							if (intHashSet.contains(fingerprint))
							{
								compiler.error("Attribute " + net.sf.saxon.trans.Err.wrap(attributeUse.getDisplayName(), 2) + " appears more than once in attribute group", this);
								num = 0;
							}
							intHashSet.add(fingerprint);
						}
					}
					// Built whenever the wildcard check passed, even if the per-attribute checks
					// above cleared the flag.
					buildCounterMap();
				}
				if (redefinedAttributeGroup != null)
				{
					num &= (isValidRestriction(redefinedAttributeGroup, compiler) ? 1 : 0);
				}
				// Fills the declared-attribute cache before the group is marked as validated.
				getDeclaredAttributes();
				setValidationStatus(3);
				return num != 0;
			case 2:
				// Reached only by reentry while this group is still being validated.
				compiler.error("The definition of attribute group " + net.sf.saxon.trans.Err.wrap(compiler.getNamePool().getDisplayName(getFingerprint())) + " is circular", this);
				return false;
			case 3:
				return true;
			case 4:
				return false;
			}
		}

		public void setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		[LineNumberTable(new byte[]
		{
			162, 103, 105, 
			107, 108, 113, 
			118, 145, 103, 
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void serialize(SchemaModelSerializer serializer)
		{
			// The id from getId is written as the element's id attribute.
			string id = serializer.getId(this, true);
			serializer.startElement("attributeGroup");
			serializer.emitAttribute("id", id);
			serializer.emitAttribute("name", getName());
			// targetNamespace is left out when it is null or empty.
			if (getTargetNamespace() != null && getTargetNamespace().Length > 0)
			{
				serializer.emitAttribute("targetNamespace", getTargetNamespace());
			}
			serializeContents(serializer);
			serializer.endElement();
		}

		[LineNumberTable(new byte[]
		{
			162, 140, 102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void elaborate(SchemaCompiler compiler)
		{
			// Rebuilds the counter map from the current flattened set, replacing any map built
			// during validate.
			buildCounterMap();
		}

		// Deserialization constructor; all the work is done by the base constructor.
		[HideFromJava]
		protected AttributeGroupDecl(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
