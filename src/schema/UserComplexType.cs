using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.config;
using com.weldelia.functions.hof;
using com.weldelia.schema.fsa;
using com.weldelia.schema.sdoc;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using StringBuilder = java.lang.StringBuilder;

namespace com.weldelia.schema
{
	[Implements(new string[] { "net.sf.saxon.type.ComplexType", "com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.SerializableSchemaComponent" })]
	[System.Serializable]
	public class UserComplexType : UserDefinedType, java.io.Serializable.__Interface, ComplexType, UserSchemaComponent, SerializableSchemaComponent
	{
		// When set through setSaxonDebug, recompile and compile print progress messages and both
		// state machines to the configuration's standard error output.
		private bool debug;

		// Content variety as read by the content tests and by serialize: 0 is empty, 1 simple, 3
		// mixed, and 2 (or any other value) element-only. The default is 0, and validation or
		// makeExtendedParticle may move 2 to 0 when the effective content turns out empty, or to 3
		// when an empty extension sits on a mixed base.
		private int variety;

		private bool abstractType;

		// Cached result of computeIsAllContent; isAllContent returns it without recomputing, so it
		// is current only after validate, elaborate or subsumes has refreshed it.
		private bool allContent;

		// Attribute uses, attribute group references and the attribute wildcard declared on this
		// type itself, before anything is inherited from the base type.
		private AttributeGroupDecl attributes;

		// Effective attribute group after merging with the base type, built lazily by
		// makeCombinedAttributeGroup. Null means not built yet, and getCombinedAttributeGroup
		// throws in that state.
		private AttributeGroupDecl extendedAttributes;

		// Blocked derivation methods as a bit mask: per serialize, bit value 2 blocks extension
		// and bit value 1 blocks restriction.
		private int block;

		// Reference to the simple type of simple content. When left null it is filled in from the
		// base type by getSimpleContentTypeReference or validateSimpleContent.
		private TypeReference simpleContentTypeRef;

		// Content model as declared on this type, excluding anything inherited; validation may
		// simplify or clear it in place.
		private Particle particle;

		// Effective content model, including inherited content when deriving by extension. Built
		// by makeExtendedParticle and returned by getParticle; null means either not built yet or
		// no element content.
		private Particle extendedParticle;

		private bool restricted;

		// State machine for checking element children and for subsumption tests; compile installs
		// a nondeterministic start state on it and then replaces it with its determinized form.
		private FiniteStateMachine machine;

		// Guards compile so its work runs once; recompile and cancelValidation clear it.
		private bool compiled;

		// Assertions of this type and of its ancestors, created on the first addAssertion;
		// getAssertions returns an empty set while this is null.
		[Signature("Ljava/util/Set<Lcom/weldelia/schema/Assertion;>;")]
		private java.util.Set assertions;

		// Open content wildcard, either declared or inherited from the base during
		// validateExtension; null means no open content.
		private Wildcard openContentWildcard;

		// Open content mode as mapped by setOpenContentWildcard and getOpenContentModeString: 0
		// absent, 1 none, 2 interleave, 3 suffix.
		private int openContentMode;

		// When true, open content keeps an empty element-only type element-only; the variety is
		// only downgraded to empty when there is no wildcard or this is false.
		private bool openContentAppliesToEmpty;

		// Maps element fingerprints to the type of the matching element particle, with entries
		// from base types overwritten by this type's; null until
		// makeContextDeterminedTypeMapForElements runs.
		[Signature("Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SchemaType;>;")]
		private IntHashMap contextDeterminedTypesForElements;

		// Maps attribute fingerprints to their simple types, inherited entries first and local
		// ones overwriting them; null until makeContextDeterminedTypeMapForAttributes runs.
		[Signature("Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SimpleType;>;")]
		private IntHashMap contextDeterminedTypesForAttributes;

		// Schema language version, 10 by default and overwritten from the compiler by validate and
		// elaborate; reported through getLanguageVersion.
		private int xsdVersion;

		// Throws SchemaException unless derived is the same type as base_ or reaches it through
		// its chain of base types with no blocked derivation method on the way. At each level only
		// the derivation method of the current derived type is tested against block, so recursion
		// checks every step. A missing base type counts as xs:anyType, and reaching xs:anyType
		// without meeting base_ fails. When the chain turns into a simple type, the rest of the
		// check goes to UserSimpleType.isTypeDerivationOK. Example: C extends B, B restricts A,
		// checked against A with block 1: at C, 2 & 1 is 0 and passes; at B, 1 & 1 fails.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			170, 222, 200, 109, byte.MaxValue, 42, 72, 99,
			225, 69, 103, 104, 134, 124, 225, 69,
			104, byte.MaxValue, 32, 72, 187, 248, 70, 229,
			59, 97, byte.MaxValue, 32, 71, 111, 100, byte.MaxValue,
			49, 70
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public static void checkTypeDerivation(ComplexType derived, SchemaType base_, int block)
		{
			bool flag = derived.isSameType(base_);
			// The block test is skipped for identical types, so a type is always acceptable where
			// it is itself declared.
			if (!flag && (derived.getDerivationMethod() & block) != 0)
			{
				string msg = new StringBuilder().append("Derivation of the requested type ").append(derived.getDescription()).append(" is blocked either by the base type ").append(base_.getDescription()).append(" or by the element declaration").toString();
				throw new SchemaException(msg);
			}
			if (flag)
			{
				return;
			}
			object baseType = derived.getBaseType();
			if (baseType == null)
			{
				baseType = AnyType.getInstance();
			}
			if (base_.isSameType((SchemaType)baseType))
			{
				return;
			}
			// Reference comparison with the singleton: the chain has ended at xs:anyType without
			// meeting base_, so the derivation is invalid.
			if (baseType == (object)AnyType.getInstance())
			{
				string msg2 = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not derived from the declared type ").append(base_.getDescription()).toString();
				throw new SchemaException(msg2);
			}
			if (((SchemaType)baseType).isComplexType())
			{
				// A failure further up the chain is replaced by a message naming the original
				// derived type and base_; the inner message is not carried over.
				try
				{
					UserComplexType.checkTypeDerivation((ComplexType)baseType, base_, block);
				}
				catch (SchemaException)
				{
					string msg3 = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not validly derived from the declared type ").append(base_.getDescription()).toString();
					throw new SchemaException(msg3);
				}
				return;
			}
			// A simple base type means the rest of the chain is checked by the simple type rules,
			// whose non-null reason becomes part of the exception text.
			string message = UserSimpleType.isTypeDerivationOK((SimpleType)baseType, base_, block);
			if (message != null)
			{
				string msg4 = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not validly derived from the declared type ").append(base_.getDescription()).append(". ").append(message).toString();
				throw new SchemaException(msg4);
			}
		}

		// Finds the particle whose group is an xs:all group in the effective content model, or
		// returns null. It reads extendedParticle, so makeExtendedParticle must have run. If the
		// top group is an xs:all group it is returned; if it only contains one, as reported by
		// containsAll(true), the search descends through the first particle of each nested group
		// until an all group appears. An empty group, a first particle that is not a model group
		// particle, or a particle equal to the one just visited throws IllegalStateException.
		[LineNumberTable(new byte[]
		{
			161, 120, 112, 113, 104, 140, 108, 172,
			108, 104, 142, 144, 104, 100, 144, 103,
			103, 104, 162, 144, 133, 98, 223, 16,
			143
		})]
		public virtual ModelGroupParticle getAllCompositor()
		{
			if (this.extendedParticle is ModelGroupParticle)
			{
				ModelGroup group = ((ModelGroupParticle)this.extendedParticle).getGroup();
				if (group is AllModelGroup)
				{
					return (ModelGroupParticle)this.extendedParticle;
				}
				// Descent only follows the first member of each group, so an xs:all group reached
				// through a later member is reported as a failure.
				if (group.containsAll(true))
				{
					ModelGroupParticle modelGroupParticle = (ModelGroupParticle)this.extendedParticle;
					for (;;)
					{
						Iterator iterator = group.getParticles().iterator();
						Particle particle;
						if (iterator.hasNext())
						{
							particle = (Particle)iterator.next();
						}
						else
						{
							string msg = "Empty group";
							throw new IllegalStateException(msg);
						}
						if (!(particle is ModelGroupParticle))
						{
							string msg3 = "Failure finding xs:all model group";
							throw new IllegalStateException(msg3);
						}
						if ((object)particle == modelGroupParticle)
						{
							string msg2 = "Circular group";
							throw new IllegalStateException(msg2);
						}
						modelGroupParticle = (ModelGroupParticle)particle;
						group = modelGroupParticle.getGroup();
						if (group is AllModelGroup)
						{
							return modelGroupParticle;
						}
					}
				}
				return null;
			}
			// With no effective particle and derivation by extension, the all group lives in the
			// base type; the base is assumed to be a UserComplexType once it reports all content.
			if (this.extendedParticle == null && this.getDerivationMethod() == 2)
			{
				SchemaType baseType = this.getBaseType();
				if (baseType is ComplexType && ((ComplexType)baseType).isAllContent())
				{
					return ((UserComplexType)baseType).getAllCompositor();
				}
			}
			return null;
		}

		// Builds the effective content model and caches it in extendedParticle. For extension
		// (method 2) it joins the base's effective particle with the local one: as one merged
		// xs:all group when either side has all content, otherwise as a sequence of base then
		// local members, simplified when the sequence is pointless. Extending xs:anyType gives a
		// lax, unbounded element wildcard when nothing is added locally and is an error otherwise.
		// For restriction it takes the local particle, unwrapping trivial groups and downgrading
		// element-only variety to empty when nothing remains.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			166, 137, 104, 135, 99, 140, 172, 108,
			115, 104, 113, 104, 182, 102, 103, 114,
			127, 7, 104, 98, 127, 17, 104, 98,
			103, 110, 104, 104, 104, 118, 147, 135,
			107, 103, 110, 100, 137, 104, 141, 109,
			105, 105, 103, 105, 137, 106, 149, 110,
			105, 136, 98, 110, 105, 136, 104, 139,
			103, 171, 136, 109, 104, 104, 113, 104,
			135, 103, 103, 99, 141, 137, 108, 167,
			191, 21, 104, 103, 135, 104, 125, 110,
			184, 180, 121, 115, 159, 3, 103, 105,
			106, 149, 136, 98, 136, 104, 139
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual Particle makeExtendedParticle(SchemaCompiler compiler)
		{
			// Later calls return the cached value, so changing the declared particle afterwards
			// has no effect here; elaborate and validateRestriction write the fields directly.
			if (this.extendedParticle != null)
			{
				return this.extendedParticle;
			}
			if (compiler != null)
			{
				// The cycle check runs before recursing into the base type below; lookForCycles
				// throws on a circular chain instead of letting the recursion continue. A null
				// compiler skips it.
				this.lookForCycles(new Stack(), compiler);
			}
			if (this.getDerivationMethod() == 2)
			{
				ComplexType complexType = (ComplexType)this.getBaseType();
				// Either side using xs:all means the result must be a single xs:all group, because
				// a sequence around it would not be an xs:all model.
				if (this.isAllContent() || complexType.isAllContent())
				{
					// Empty base content: the local particle alone is the effective model.
					if (complexType.isEmptyContent())
					{
						this.extendedParticle = this.particle;
					}
					else
					{
						// Nothing added locally: the base type's effective particle is reused as
						// it stands.
						if (this.isLocallyEmpty())
						{
							this.extendedParticle = ((UserComplexType)complexType).getParticle();
						}
						else
						{
							// Both sides non-empty: copy the members of the base's xs:all group
							// and then the local ones into a new xs:all group, so members from
							// either side may appear in any order. Both the base's effective
							// particle and the local particle are cast to ModelGroupParticle here.
							AllModelGroup allModelGroup = new AllModelGroup();
							allModelGroup.setLocator(this);
							ModelGroupParticle modelGroupParticle = (ModelGroupParticle)((UserComplexType)complexType).makeExtendedParticle(compiler);
							Iterator iterator = modelGroupParticle.getGroup().getParticles().iterator();
							while (iterator.hasNext())
							{
								Particle item = (Particle)iterator.next();
								allModelGroup.addParticle(item);
							}
							iterator = ((ModelGroupParticle)this.particle).getGroup().getParticles().iterator();
							while (iterator.hasNext())
							{
								Particle item2 = (Particle)iterator.next();
								allModelGroup.addParticle(item2);
							}
							allModelGroup.elaborate(compiler);
							ModelGroupParticle modelGroupParticle2 = new ModelGroupParticle(this.getConfiguration(), (SourceLocator)this);
							modelGroupParticle2.setTarget(allModelGroup);
							modelGroupParticle2.setLocator(this);
							this.extendedParticle = modelGroupParticle2;
							// minOccurs of the merged group comes from the local particle;
							// validateExtension requires it to equal the base's when both are
							// xs:all particles under XSD 1.1.
							this.extendedParticle.setMinOccurs(this.particle.getMinOccurs());
							// The merged content is non-empty, so the variety becomes element-only
							// unless it is already mixed.
							this.variety = ((this.variety != 3) ? 2 : 3);
						}
					}
					return this.extendedParticle;
				}
				// Ordinary extension: base content first, then local content, in one sequence;
				// either side may be missing.
				if (complexType is UserComplexType)
				{
					SequenceModelGroup sequenceModelGroup = new SequenceModelGroup();
					Particle particle = ((UserComplexType)complexType).makeExtendedParticle(compiler);
					if (particle != null)
					{
						sequenceModelGroup.addParticle(particle);
					}
					if (this.particle != null)
					{
						sequenceModelGroup.addParticle(this.particle);
					}
					// A pointless sequence is simplified: with no members the type has no element
					// content, with one member that member is used directly, and with several the
					// sequence is still wrapped in a particle.
					if (sequenceModelGroup.isPointless(null))
					{
						java.util.List simplifiedContentModel = sequenceModelGroup.getSimplifiedContentModel();
						if (simplifiedContentModel.isEmpty())
						{
							this.extendedParticle = null;
							// Only element-only variety is downgraded to empty; a mixed type with
							// no elements stays mixed.
							if (this.variety == 2)
							{
								this.variety = 0;
							}
						}
						else
						{
							if (simplifiedContentModel.size() == 1)
							{
								this.extendedParticle = (Particle)simplifiedContentModel.get(0);
							}
							else
							{
								ModelGroupParticle modelGroupParticle3 = new ModelGroupParticle(this.getConfiguration(), (SourceLocator)this);
								modelGroupParticle3.setTarget(sequenceModelGroup);
								this.extendedParticle = modelGroupParticle3;
							}
						}
					}
					else
					{
						ModelGroupParticle modelGroupParticle4 = new ModelGroupParticle(this.getConfiguration(), (SourceLocator)this);
						modelGroupParticle4.setTarget(sequenceModelGroup);
						this.extendedParticle = modelGroupParticle4;
					}
					if (this.extendedParticle != null)
					{
						this.extendedParticle.markVulnerableSubParticles();
					}
					return this.extendedParticle;
				}
				// Extending xs:anyType adds nothing to its content only when the extension is
				// empty.
				if (complexType is AnyType)
				{
					if (this.isLocallyEmpty())
					{
						// maxOccurs -1 is unbounded here, as subsumesAll also treats negative
						// maxOccurs as no upper limit, so the effective model is any number of
						// elements processed laxly.
						ElementWildcard elementWildcard = new ElementWildcard(this.getConfiguration());
						elementWildcard.setMinOccurs(0);
						elementWildcard.setMaxOccurs(-1);
						elementWildcard.getWildcard().setProcessContents("lax");
						this.extendedParticle = elementWildcard;
					}
					else
					{
						// Marks validation as failed with status 4. With a compiler the error is
						// reported and the local particle is used so processing can go on; without
						// one an IllegalStateException is thrown.
						this.setValidationStatus(4);
						string msg = "xs:anyType cannot be extended, because any non-empty extension creates an ambiguity";
						if (compiler == null)
						{
							throw new IllegalStateException(msg);
						}
						compiler.error(msg, this);
						this.extendedParticle = this.particle;
						return this.particle;
					}
					return this.extendedParticle;
				}
				// Any other ComplexType implementation is not handled and stops processing.
				string msg2 = new StringBuilder().append("Unknown implementation of ComplexType: ").append((complexType == null) ? (object)"null" : java.lang.Object.instancehelper_getClass(complexType)).toString();
				throw new IllegalStateException(msg2);
			}
			// Restriction or no derivation: the effective model is the local particle, simplified
			// below; no particle means no element content.
			if (this.particle == null)
			{
				this.extendedParticle = null;
				return this.extendedParticle;
			}
			Particle particle2 = this.particle;
			// A group occurring exactly once with one simplified member is replaced by that
			// member, except an xs:all group, which must stay a group. Example: a sequence with
			// minOccurs 1 and maxOccurs 1 holding only element e becomes e itself.
			if (particle2 is ModelGroupParticle && particle2.getMinOccurs() == 1 && particle2.getMaxOccurs() == 1)
			{
				ModelGroup group = ((ModelGroupParticle)particle2).getGroup();
				if (group.getSimplifiedContentModel().size() == 1 && !(group is AllModelGroup))
				{
					particle2 = (Particle)group.getSimplifiedContentModel().get(0);
				}
			}
			// A pointless group left after unwrapping is collapsed again; an element-only type
			// with no members becomes empty unless open content applies to empty content.
			if (particle2.isPointless(null) && particle2 is ModelGroupParticle)
			{
				java.util.List simplifiedContentModel2 = ((ModelGroupParticle)particle2).getGroup().getSimplifiedContentModel();
				if (this.variety == 2 && simplifiedContentModel2.isEmpty() && (this.openContentWildcard == null || !this.openContentAppliesToEmpty))
				{
					this.extendedParticle = null;
					this.variety = 0;
				}
				else
				{
					if (simplifiedContentModel2.size() == 1)
					{
						this.extendedParticle = (Particle)simplifiedContentModel2.get(0);
					}
					else
					{
						this.extendedParticle = particle2;
					}
				}
			}
			else
			{
				this.extendedParticle = particle2;
			}
			if (this.extendedParticle != null)
			{
				this.extendedParticle.markVulnerableSubParticles();
			}
			return this.extendedParticle;
		}

		// Checks that element declaration sub in a restricted content model validly restricts the
		// matching declaration base_, returning null when it does or a message for the first
		// failed check. Checks run in order: nillability, fixed value, type derivation, identity
		// constraints by count, and block. A simple sub type is checked with
		// UserSimpleType.isTypeDerivationOK with no blocking; a complex one must reach base_'s
		// type through restriction steps only. compiler must be non-null whenever base_ has
		// identity constraints, because a warning is issued then.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			169, 111, 103, 199, 112, byte.MaxValue, 34, 71,
			107, 104, 191, 34, 125, byte.MaxValue, 34, 70,
			98, 98, 104, 110, 138, 105, 105, 98,
			130, 103, 99, 98, 194, 102, byte.MaxValue, 85,
			70, 159, 6, byte.MaxValue, 44, 71, 104, 104,
			104, 127, 8, 105, 105, 108, 105, 108,
			105, 138, 101, 104, 104, 104, 127, 8,
			105, 105, 108, 105, 108, 105, 138, 101,
			112, 191, 23, 112, 191, 23, 112, 191,
			23, 122, byte.MaxValue, 17, 72, 113, 191, 23
		})]
		protected internal static string elementParticleMatches(ElementDecl base_, ElementDecl sub, SchemaCompiler compiler)
		{
			SchemaType type = base_.getType();
			SchemaType type2 = sub.getType();
			// A nillable element may only restrict a nillable element.
			if (sub.isNillable() && !base_.isNillable())
			{
				return new StringBuilder().append("Element ").append(UserComplexType.eName(sub)).append(" in derived type is nillable but element ").append(UserComplexType.eName(base_)).append(" in base type is not").toString();
			}
			// A fixed value on base_ must appear on sub with an equal value, compared through the
			// schema-comparable forms of the two values.
			if (base_.getFixedValue() != null)
			{
				if (sub.getFixedValue() == null)
				{
					return new StringBuilder().append("Element ").append(UserComplexType.eName(base_)).append(" in base type has a fixed value, but element ").append(UserComplexType.eName(sub)).append(" in derived type does not").toString();
				}
				if (!java.lang.Object.instancehelper_equals(sub.getFixedValue().getSchemaComparable(), base_.getFixedValue().getSchemaComparable()))
				{
					return new StringBuilder().append("Element ").append(UserComplexType.eName(sub)).append(" in derived type has a different fixed value from element ").append(UserComplexType.eName(base_)).append(" in base type").toString();
				}
			}
			bool flag = true;
			string message = null;
			if (type2.isSimpleType())
			{
				message = UserSimpleType.isTypeDerivationOK((SimpleType)type2, type, 0);
				flag = (message == null);
			}
			else
			{
				// Walk up from sub's type until base_'s type is met; an extension step (method
				// other than 1) or the end of the chain fails.
				while (!type.isSameType(type2))
				{
					if (type2.getDerivationMethod() != 1)
					{
						flag = false;
						break;
					}
					type2 = type2.getBaseType();
					if (type2 == null)
					{
						flag = false;
						break;
					}
				}
			}
			if (!flag)
			{
				return new StringBuilder().append("Type of element ").append(UserComplexType.eName(sub)).append(" in restricted content model is not validly derived from the ").append("type of the corresponding element ").append(UserComplexType.eName(sub)).append(" in base content model").append((message != null) ? new StringBuilder().append(". ").append(message).toString() : "").toString();
			}
			if (base_.getFixedValue() != null && !java.lang.Object.instancehelper_equals(base_.getFixedValue().getSchemaComparable(), sub.getFixedValue().getSchemaComparable()))
			{
				return new StringBuilder().append("Fixed value of element ").append(UserComplexType.eName(sub)).append(" in base content model is not reflected in the corresponding ").append("element ").append(UserComplexType.eName(sub)).append(" of the restricted content model").toString();
			}
			// Constraints of each declaration are sorted into unique, key and keyref sets, with
			// the same target counted once.
			HashSet hashSet = new HashSet(4);
			HashSet hashSet2 = new HashSet(4);
			HashSet hashSet3 = new HashSet(4);
			Iterator iterator = base_.getIdentityConstraints().iterator();
			while (iterator.hasNext())
			{
				IdentityConstraintReference identityConstraintReference = (IdentityConstraintReference)iterator.next();
				IdentityConstraint target = identityConstraintReference.getTarget();
				if (target is Unique)
				{
					hashSet.add(target);
				}
				else
				{
					if (target is Key)
					{
						hashSet2.add(target);
					}
					else
					{
						if (target is KeyRef)
						{
							hashSet3.add(target);
						}
					}
				}
			}
			HashSet hashSet4 = new HashSet(4);
			HashSet hashSet5 = new HashSet(4);
			HashSet hashSet6 = new HashSet(4);
			iterator = sub.getIdentityConstraints().iterator();
			while (iterator.hasNext())
			{
				IdentityConstraintReference identityConstraintReference2 = (IdentityConstraintReference)iterator.next();
				IdentityConstraint target2 = identityConstraintReference2.getTarget();
				if (target2 is Unique)
				{
					hashSet4.add(target2);
				}
				else
				{
					if (target2 is Key)
					{
						hashSet5.add(target2);
					}
					else
					{
						if (target2 is KeyRef)
						{
							hashSet6.add(target2);
						}
					}
				}
			}
			// Only counts are compared, not the constraints themselves. Example: base_ has 2
			// xs:unique constraints and sub has 1, so 2 > 1 fails.
			if (hashSet.size() > hashSet4.size())
			{
				return new StringBuilder().append("Element ").append(UserComplexType.eName(base_)).append("in the base type has an xs:unique constraint that ").append("is not present in the restricted type").toString();
			}
			if (hashSet2.size() > hashSet5.size())
			{
				return new StringBuilder().append("Element ").append(UserComplexType.eName(sub)).append(" in the base type has an xs:key constraint that is not present ").append("in the restricted type").toString();
			}
			if (hashSet3.size() > hashSet6.size())
			{
				return new StringBuilder().append("Element ").append(UserComplexType.eName(sub)).append(" in the base type has an xs:keyref constraint that is not present ").append("in the restricted type").toString();
			}
			// Because only counts were compared, any identity constraint on base_ produces a
			// warning that compatibility was not fully checked.
			if (hashSet.size() + hashSet2.size() + hashSet3.size() > 0)
			{
				compiler.warning(new StringBuilder().append("Saxon is not able to verify that the identity constraints in element ").append(UserComplexType.eName(sub)).append(" are compatible with those in the the base type").toString(), sub);
			}
			// sub must block at least what base_ blocks: a bit set in base_ and clear in sub
			// fails. Example: base_ block 3 and sub block 1 give 3 & ~1 = 2, which is non-zero, so
			// the check fails.
			if ((base_.getBlock() & (sub.getBlock() ^ -1)) != 0)
			{
				return new StringBuilder().append("Disallowed substitutions of element ").append(UserComplexType.eName(sub)).append("in restricted content model (@block) must be ").append("a superset of those in the base content model").toString();
			}
			return null;
		}

		// Delegates to the static overload, so an instance and any other ComplexType are wrapped
		// the same way.
		[LineNumberTable((ushort)3088)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FunctionItem getComponentAsFunction()
		{
			return UserComplexType.getComponentAsFunction(this);
		}

		// Forces compile to run again by clearing the compiled flag; the cached effective particle
		// and combined attribute group are not cleared, so compile reuses them.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			166, 78, 104, 159, 16, 103, 135
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void recompile(SchemaCompiler compiler)
		{
			if (this.debug)
			{
				this.getConfiguration().getStandardErrorOutput().println(new StringBuilder().append("Recompiling type ").append(this.getDescription()).toString());
			}
			this.compiled = false;
			this.compile(compiler);
		}

		// Validates this type against the schema rules, returning true with status 3 or false with
		// status 4. A failed fixup returns false at once. The order matters: the local particle
		// and base reference come first, then the base UserComplexType is validated and its
		// assertions copied in, then simple content, the combined attribute group, the extension
		// or restriction rules and the all-content flag, and compile runs last, only when
		// everything before it succeeded.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			163, 13, 130, 105, 194, 191, 2, 130,
			226, 70, 103, 172, 104, 109, 99, 103,
			226, 69, 104, 109, 109, 103, 194, 103,
			104, 108, 141, 127, 6, 103, 194, 106,
			203, 99, 136, 99, 237, 69, 105, 235,
			69, 105, 235, 69, 172, 99, 167, 141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool validate(SchemaCompiler compiler)
		{
			bool flag = true;
			if (this.getFixupStatus() == 4)
			{
				return false;
			}
			// Statuses 2 and 3 return true and status 4 returns false, all without rework. The
			// early true for status 2 stops recursion when a derivation chain leads back to this
			// type.
			switch (this.getValidationStatus())
			{
			case 2:
				return true;
			case 3:
				return true;
			case 4:
				return false;
			}
			this.setValidationStatus(2);
			// Records the compiler's schema language version, which getLanguageVersion reports
			// later.
			this.xsdVersion = compiler.getLanguageVersion();
			if (this.particle != null)
			{
				flag = this.particle.validate(compiler);
				if (!flag)
				{
					this.setValidationStatus(4);
					return false;
				}
			}
			if (this.getBaseTypeReference() != null)
			{
				PreparedSchema.validateReference(this.getBaseTypeReference(), compiler);
				if (!this.getBaseTypeReference().isResolved())
				{
					this.setValidationStatus(4);
					return false;
				}
			}
			SchemaType baseType = this.getBaseType();
			if (baseType is UserComplexType)
			{
				UserComplexType userComplexType = (UserComplexType)baseType;
				// lookForCycles reports a circular base chain and throws before validate recurses
				// into the base type.
				this.lookForCycles(new Stack(), compiler);
				flag = userComplexType.validate(compiler);
				// Assertions are inherited by copying them from the base type, whatever the result
				// of the base type's validation.
				Iterator iterator = userComplexType.getAssertions().iterator();
				while (iterator.hasNext())
				{
					Assertion assertion = (Assertion)iterator.next();
					this.addAssertion(assertion);
				}
			}
			if (flag && this.isSimpleContent())
			{
				flag &= this.validateSimpleContent(compiler, baseType);
			}
			if (flag)
			{
				// The combined attribute group must exist before its own validation and before the
				// extension and restriction checks, which read combined groups of this type and
				// its ancestors.
				flag = this.makeCombinedAttributeGroup(compiler);
			}
			if (flag)
			{
				flag = this.extendedAttributes.validate(compiler);
			}
			// The derivation checks run even after an earlier failure so their errors are reported
			// too; the &= keeps any earlier false.
			if (this.getDerivationMethod() == 2)
			{
				flag &= this.validateExtension(compiler, baseType);
			}
			if (this.getDerivationMethod() == 1)
			{
				flag &= this.validateRestriction(compiler, baseType);
			}
			// Refreshed here so that compile, which runs next, and later isAllContent calls see
			// the current value.
			this.allContent = this.computeIsAllContent();
			if (flag)
			{
				this.compile(compiler);
			}
			this.setValidationStatus((!flag) ? 4 : 3);
			return flag;
		}

		// Builds the content state machine, once until the compiled flag is cleared. Simple and
		// empty content just make the initial state final, so only an empty list of children is
		// accepted. For all content only the effective particle is built and the machine is left
		// as it is. Otherwise the effective particle is compiled with a final end state as its
		// continuation, the returned start state is installed, the machine is determinized and
		// given the open content wildcard with interleave mode passed as a flag. The combined
		// attribute group and both context-determined type maps are built at the end.
		[LineNumberTable(new byte[]
		{
			165, byte.MaxValue, 104, 225, 69, 107, 108, 127,
			6, 127, 6, 127, 6, 127, 6, 127,
			6, 127, 6, 127, 6, 159, 11, 135,
			112, 118, 104, 141, 104, 99, 113, 191,
			0, 113, 167, 112, 172, 104, 109, 127,
			7, 173, 210, 104, 109, 127, 7, 173,
			byte.MaxValue, 15, 71, 226, 59, 98, 191, 29,
			136, 104, 204, 104, 102, 102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void compile(SchemaCompiler compiler)
		{
			if (this.compiled)
			{
				return;
			}
			if (this.debug)
			{
				PrintStream standardErrorOutput = compiler.getConfiguration().getStandardErrorOutput();
				standardErrorOutput.println(new StringBuilder().append("==== Compiling complex type ").append(this.getDescription()).toString());
				standardErrorOutput.println(new StringBuilder().append("  simple content: ").append(this.isSimpleContent()).toString());
				standardErrorOutput.println(new StringBuilder().append("  complex content: ").append(this.isComplexContent()).toString());
				standardErrorOutput.println(new StringBuilder().append("  all content: ").append(this.isAllContent()).toString());
				standardErrorOutput.println(new StringBuilder().append("  empty content: ").append(this.isEmptyContent()).toString());
				standardErrorOutput.println(new StringBuilder().append("  emptiable: ").append(this.isEmptiable()).toString());
				standardErrorOutput.println(new StringBuilder().append("  mixed content: ").append(this.isMixedContent()).toString());
				standardErrorOutput.println(new StringBuilder().append("  base type: ").append(this.getBaseType().getDescription()).toString());
			}
			// Set before the work, so the type stays marked as compiled even if compilation throws
			// below.
			this.compiled = true;
			if (this.isSimpleContent() || this.isEmptyContent())
			{
				this.machine.getInitialState().setFinalState(true);
			}
			else
			{
				if (this.isAllContent())
				{
					this.makeExtendedParticle(compiler);
				}
				else
				{
					Particle particle = this.makeExtendedParticle(compiler);
					// No effective particle means no declared element children, so the start state
					// is final; open content can still admit elements.
					if (particle == null)
					{
						this.machine.getInitialState().setFinalState(true);
						this.machine.setOpenContentWildcard(this.openContentWildcard, this.openContentMode == 2);
					}
					else
					{
						// End state of the content model; being final lets input stop once the
						// whole particle has been matched.
						NonDeterminizedState nonDeterminizedState = new NonDeterminizedState(this.machine);
						nonDeterminizedState.setFinalState(true);
						try
						{
							NonDeterminizedState nonDeterminizedState2 = FiniteStateMachine.compileParticle(compiler, particle, nonDeterminizedState, this, this.machine);
							this.machine.setInitialState(nonDeterminizedState2);
							if (this.debug)
							{
								PrintStream standardErrorOutput2 = compiler.getConfiguration().getStandardErrorOutput();
								standardErrorOutput2.println(new StringBuilder().append("==== NFSA for complex type ").append(this.getDescription()).toString());
								this.machine.display(standardErrorOutput2);
							}
							this.machine = FiniteStateMachine.determinize(compiler, this.machine);
							if (this.debug)
							{
								PrintStream standardErrorOutput3 = compiler.getConfiguration().getStandardErrorOutput();
								standardErrorOutput3.println(new StringBuilder().append("==== DFSA for complex type ").append(this.getDescription()).toString());
								this.machine.display(standardErrorOutput3);
							}
							this.machine.setOpenContentWildcard(this.openContentWildcard, this.openContentMode == 2);
						}
						catch (SchemaException ex)
						{
							compiler.error(new StringBuilder().append("Error in complex type ").append(this.getDescription()).append(": ").append(ex.getMessage()).toString(), this);
							throw;
						}
						// The declared particle is compiled as well, separately from the effective
						// particle already built into the machine.
						if (this.particle != null)
						{
							this.particle.compile(compiler);
						}
					}
				}
			}
			// Each of these checks its own cache first, so calling them after validate has already
			// built them repeats no work.
			this.makeCombinedAttributeGroup(compiler);
			this.makeContextDeterminedTypeMapForAttributes();
			this.makeContextDeterminedTypeMapForElements();
		}

		// Sets defaults: empty variety (0), open content mode 0 meaning absent, XSD version 10,
		// and a fresh state machine bound to this type. The local attribute group gets the same
		// configuration and locator, while the combined group stays null until
		// makeCombinedAttributeGroup builds it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			119, 232, 159, 126, 231, 75, 231, 70,
			231, 71, 231, 72, 231, 70, 231, 74,
			231, 77, 231, 69, 231, 70, 237, 70,
			231, 83, 231, 88, 232, 74, 103, 103,
			108, 108
		})]
		public UserComplexType(EnterpriseConfiguration config, SourceLocator locator)
		{
			this.debug = false;
			this.abstractType = false;
			this.allContent = false;
			this.attributes = null;
			this.extendedAttributes = null;
			this.block = 0;
			this.simpleContentTypeRef = null;
			this.extendedParticle = null;
			this.restricted = false;
			this.machine = new FiniteStateMachine(this, false);
			this.compiled = false;
			this.openContentMode = 0;
			this.xsdVersion = 10;
			this.setConfiguration(config);
			this.setLocator(locator);
			this.attributes = new AttributeGroupDecl(config);
			this.attributes.setLocator(locator);
		}

		// Replaces the declared particle only; a cached effective particle is left untouched.
		// subsumesAll uses this to swap a particle in for one comparison and then restore it.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void setParticle(Particle particle)
		{
			this.particle = particle;
		}

		public virtual void setVariety(int variety)
		{
			this.variety = variety;
		}

		// Returns null when this type's content model is a valid restriction of base_, otherwise a
		// reason. xs:anyType subsumes every type and Untyped subsumes none; any other base_ is
		// cast to UserComplexType. Open content is compared first: without base open content, open
		// content here is only accepted when the base's particle is a zero-to-unbounded element
		// wildcard, this type has no elements, and the open wildcard is a subset of that wildcard.
		// With base open content, this wildcard must be a subset, no weaker in processContents,
		// and may only interleave where the base interleaves. The content models are then compared
		// by subsumes.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			169, 17, 104, 98, 104, 134, 103, 103,
			103, 102, 230, 69, 103, byte.MaxValue, 50, 69,
			130, 166, 99, 111, 166, 106, 166, 104,
			107, 107, 104, 230, 70
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual string isSubsumedBy(ComplexType base_, SchemaCompiler compiler)
		{
			if (base_ is AnyType)
			{
				return null;
			}
			if (base_ is Untyped)
			{
				return "Untyped does not subsume any other type";
			}
			UserComplexType userComplexType = (UserComplexType)base_;
			Wildcard openContentWildcard = userComplexType.getOpenContentWildcard();
			Wildcard openContentWildcard2 = this.getOpenContentWildcard();
			if (openContentWildcard == null)
			{
				if (openContentWildcard2 != null)
				{
					Particle baseParticle = userComplexType.getParticle();
					if (baseParticle is ElementWildcard && baseParticle.getMinOccurs() == 0 && baseParticle.getMaxOccurs() == -1)
					{
						// This type must have empty content or a top-level group with no content;
						// the declared particle's target is cast to ModelGroup here.
						if (this.isEmptyContent() || ((ModelGroup)this.getParticle().getTarget()).getContentModelSize() == 0)
						{
							Wildcard wildcard = ((ElementWildcard)baseParticle).getWildcard();
							if (openContentWildcard2.isSubset(wildcard, this.getNamePool()))
							{
								return null;
							}
						}
					}
					return "Restricted type has open content; base type does not";
				}
			}
			else
			{
				if (openContentWildcard2 != null)
				{
					if (!openContentWildcard2.isSubset(openContentWildcard, compiler.getNamePool()))
					{
						return "Restricted type has an open content wildcard that matches names which are not matched by the open content of the base type";
					}
					// A positive result means the base wildcard's processContents is stronger, so
					// the restricted wildcard is weaker than allowed.
					if (openContentWildcard.compareStrength(openContentWildcard2) > 0)
					{
						return "The processContents on the open content wildcard of the restricted type is weaker than that on the open content wildcard of the base type";
					}
					// The interleave rule applies only when this type declares some content of its
					// own.
					if (!this.isLocallyEmpty())
					{
						bool flag = userComplexType.getOpenContentMode() == 2;
						bool flag2 = this.getOpenContentMode() == 2;
						if (flag2 && !flag)
						{
							return "Restricted type allows interleaved open content, but base type only allows suffixed open content";
						}
					}
				}
			}
			return userComplexType.subsumes(this, compiler);
		}

		public virtual bool isSimpleContent()
		{
			return this.variety == 1;
		}

		// Creates the set on first use with a capacity of 4; adding an assertion equal to one
		// already present leaves the set unchanged.
		[LineNumberTable(new byte[]
		{
			162,
			156,
			104,
			140,
			109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addAssertion(Assertion assertion)
		{
			if (this.assertions == null)
			{
				this.assertions = new HashSet(4);
			}
			this.assertions.add(assertion);
		}

		// Adds the use to both the local and the combined group, so the combined group must
		// already exist, for example through setEmptyCombinedAttributeGroup; it is not inherited
		// by anything derived later through the base-merging code.
		[LineNumberTable(new byte[]
		{
			160,
			137,
			108,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addNonInheritedAttributeUse(AttributeUse use)
		{
			this.attributes.addAttributeUse(use);
			this.extendedAttributes.addAttributeUse(use);
		}

		// Same as for attribute uses: the wildcard goes into both groups, so the combined group
		// must already exist.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			162,
			79,
			108,
			108
		})]
		public virtual void setNonInheritedAnyAttribute(AttributeWildcard wildcard)
		{
			this.attributes.setAnyAttribute(wildcard);
			this.extendedAttributes.setAnyAttribute(wildcard);
		}

		// Supplies an empty combined group, so makeCombinedAttributeGroup finds it already built
		// and no attributes are inherited from the base type.
		[LineNumberTable(new byte[]
		{
			160,
			125,
			113
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setEmptyCombinedAttributeGroup()
		{
			this.extendedAttributes = new AttributeGroupDecl(this.getConfiguration());
		}

		public virtual void setAbstract(bool isAbstract)
		{
			int num = isAbstract ? 1 : 0;
			this.abstractType = (num != 0);
		}

		public virtual void setSimpleContentTypeReference(TypeReference ref_)
		{
			this.simpleContentTypeRef = ref_;
		}

		public virtual void setBlock(int block)
		{
			this.block = block;
		}

		// Replaces the machine; compile later reads and replaces its initial state, so the machine
		// should be installed before compiling.
		public virtual void setFiniteStateMachine(FiniteStateMachine machine)
		{
			this.machine = machine;
		}

		// Maps the mode text to 2 for interleave, 3 for suffix and 1 for none. Any other text,
		// including null, throws IllegalArgumentException, after the wildcard has already been
		// stored but before appliesToEmpty is.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			158,
			208,
			163,
			103,
			109,
			105,
			109,
			105,
			109,
			137,
			159,
			6,
			103
		})]
		public virtual void setOpenContentWildcard(Wildcard wildcard, string mode, bool appliesToEmpty)
		{
			int num = appliesToEmpty ? 1 : 0;
			this.openContentWildcard = wildcard;
			if (java.lang.String.instancehelper_equals("interleave", mode))
			{
				this.openContentMode = 2;
			}
			else
			{
				if (java.lang.String.instancehelper_equals("suffix", mode))
				{
					this.openContentMode = 3;
				}
				else
				{
					if (java.lang.String.instancehelper_equals("none", mode))
					{
						this.openContentMode = 1;
					}
					else
					{
						string msg = new StringBuilder().append("Invalid value of open content mode - ").append(mode).toString();
						throw new IllegalArgumentException(msg);
					}
				}
			}
			this.openContentAppliesToEmpty = (num != 0);
		}

		public virtual FiniteStateMachine getFiniteStateMachine()
		{
			return this.machine;
		}

		public virtual Wildcard getOpenContentWildcard()
		{
			return this.openContentWildcard;
		}

		// Returns the effective particle, not the declared one, so it is null before
		// makeExtendedParticle or elaborate has run and also for types without element content.
		public virtual Particle getParticle()
		{
			return this.extendedParticle;
		}

		// Inverse of the mapping in setOpenContentWildcard, with 0 reported as absent; an unknown
		// code gives null.
		public virtual string getOpenContentModeString()
		{
			switch (this.openContentMode)
			{
			case 0:
				return "absent";
			case 1:
				return "none";
			case 2:
				return "interleave";
			case 3:
				return "suffix";
			default:
				return null;
			}
		}

		// Local attributes only; inherited ones are in getCombinedAttributeGroup.
		public virtual AttributeGroupDecl getAttributeGroup()
		{
			return this.attributes;
		}

		// Never returns null; before any addAssertion it returns the shared immutable empty set,
		// so new assertions must go through addAssertion.
		[LineNumberTable(new byte[]
		{
			162,
			177,
			104,
			136
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("()Ljava/util/Set<Lcom/weldelia/schema/Assertion;>;")]
		public virtual java.util.Set getAssertions()
		{
			if (this.assertions == null)
			{
				return Collections.emptySet();
			}
			return this.assertions;
		}

		// Builds the combined attribute group once and returns false only when the local group
		// fails validation; with a null compiler that validation is skipped. For extension, a
		// simple base contributes nothing; a UserComplexType base has its group built first, then
		// local uses followed by the base's uses are added and the two attribute wildcards are
		// joined by union. For restriction, the base's non-prohibited uses are keyed by
		// fingerprint, local uses replace or, when prohibited, remove them, and only the local
		// wildcard is kept. Any other base, such as xs:anyType, leaves the local group as the
		// combined group.
		[LineNumberTable(new byte[]
		{
			160,
			188,
			104,
			98,
			140,
			99,
			109,
			99,
			162,
			103,
			168,
			108,
			162,
			107,
			109,
			99,
			130,
			113,
			172,
			127,
			6,
			108,
			98,
			109,
			127,
			6,
			109,
			162,
			106,
			110,
			100,
			100,
			155,
			118,
			109,
			98,
			175,
			141,
			130,
			140,
			194,
			99,
			109,
			99,
			162,
			103,
			113,
			108,
			105,
			107,
			109,
			109,
			127,
			6,
			105,
			145,
			130,
			127,
			13,
			105,
			112,
			196,
			105,
			140,
			174,
			140,
			101,
			105,
			105,
			153,
			110,
			100,
			141,
			130,
			140
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool makeCombinedAttributeGroup(SchemaCompiler compiler)
		{
			// An existing group is reused, whether built here earlier or supplied by
			// setEmptyCombinedAttributeGroup.
			if (this.extendedAttributes != null)
			{
				return true;
			}
			if (this.getDerivationMethod() == 2)
			{
				if (compiler != null)
				{
					bool flag = this.attributes.validate(compiler);
					if (!flag)
					{
						return false;
					}
				}
				SchemaType baseType = this.getBaseType();
				// A simple base type has no attributes, so the combined group is the local group
				// object itself.
				if (baseType.isSimpleType())
				{
					this.extendedAttributes = this.attributes;
					return true;
				}
				if (baseType is UserComplexType)
				{
					// The base type's combined group must be built before its uses and wildcard
					// can be read below.
					bool flag2 = ((UserComplexType)baseType).makeCombinedAttributeGroup(compiler);
					if (!flag2)
					{
						return false;
					}
					this.extendedAttributes = new AttributeGroupDecl(this.getConfiguration());
					this.extendedAttributes.setLocator(this);
					Iterator iterator = this.getAttributeGroup().getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse use = (AttributeUse)iterator.next();
						this.extendedAttributes.addAttributeUse(use);
					}
					AttributeGroupDecl combinedAttributeGroup = ((UserComplexType)baseType).getCombinedAttributeGroup();
					iterator = combinedAttributeGroup.getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse use2 = (AttributeUse)iterator.next();
						this.extendedAttributes.addAttributeUse(use2);
					}
					// Wildcards of both sides are joined by union; when only one side has a
					// wildcard it is used alone, and when the union cannot be expressed the local
					// wildcard is kept.
					AttributeWildcard attributeWildcard = combinedAttributeGroup.getAttributeWildcard(compiler);
					AttributeWildcard attributeWildcard2 = this.attributes.getAttributeWildcard(compiler);
					if (attributeWildcard != null)
					{
						if (attributeWildcard2 != null)
						{
							Wildcard wildcard = Wildcard.makeUnion(attributeWildcard2.getWildcard(), attributeWildcard.getWildcard(), this.getNamePool());
							AttributeWildcard anyAttribute = (!wildcard.isInexpressible()) ? new AttributeWildcard(wildcard) : attributeWildcard2;
							this.extendedAttributes.setAnyAttribute(anyAttribute);
						}
						else
						{
							this.extendedAttributes.setAnyAttribute(attributeWildcard);
						}
					}
					else
					{
						this.extendedAttributes.setAnyAttribute(attributeWildcard2);
					}
				}
				else
				{
					// Any other complex base, such as xs:anyType, contributes no attributes here.
					this.extendedAttributes = this.attributes;
				}
				return true;
			}
			if (compiler != null)
			{
				bool flag3 = this.attributes.validate(compiler);
				if (!flag3)
				{
					return false;
				}
			}
			SchemaType baseType2 = this.getBaseType();
			this.extendedAttributes = new AttributeGroupDecl(this.getConfiguration());
			this.extendedAttributes.setLocator(this);
			// Keyed by fingerprint, so a local use replaces the inherited use of the same
			// attribute. Example: base uses a and b, local uses b prohibited and c; the map ends
			// with a and c.
			IntHashMap intHashMap = new IntHashMap(20);
			if (baseType2 is UserComplexType)
			{
				((UserComplexType)baseType2).makeCombinedAttributeGroup(compiler);
				AttributeGroupDecl combinedAttributeGroup2 = ((UserComplexType)baseType2).getCombinedAttributeGroup();
				Iterator iterator2 = combinedAttributeGroup2.getAttributeUses().iterator();
				while (iterator2.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)iterator2.next();
					if (!attributeUse.isProhibited())
					{
						intHashMap.put(attributeUse.getFingerprint(), attributeUse);
					}
				}
				iterator2 = this.getAttributeGroup().getAttributeUses().iterator();
				while (iterator2.hasNext())
				{
					AttributeUse attributeUse2 = (AttributeUse)iterator2.next();
					int fingerprint = attributeUse2.getFingerprint();
					AttributeUse attributeUse3 = (AttributeUse)intHashMap.get(fingerprint);
					if (attributeUse3 != null)
					{
						if (attributeUse2.isProhibited())
						{
							intHashMap.remove(fingerprint);
						}
						else
						{
							intHashMap.put(fingerprint, attributeUse2);
						}
					}
					else
					{
						intHashMap.put(fingerprint, attributeUse2);
					}
				}
				iterator2 = intHashMap.valueIterator();
				while (iterator2.hasNext())
				{
					AttributeUse use3 = (AttributeUse)iterator2.next();
					this.extendedAttributes.addAttributeUse(use3);
				}
				// Only the local wildcard is carried over; a base wildcard is not inherited
				// through restriction.
				AttributeWildcard attributeWildcard3 = this.getAttributeGroup().getAttributeWildcard(compiler);
				if (attributeWildcard3 != null)
				{
					this.extendedAttributes.setAnyAttribute(attributeWildcard3);
				}
			}
			else
			{
				this.extendedAttributes = this.attributes;
			}
			return true;
		}

		// Throws IllegalStateException until makeCombinedAttributeGroup has run, which validate,
		// compile, elaborate and isValidRestriction all do.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			173,
			104,
			144
		})]
		public virtual AttributeGroupDecl getCombinedAttributeGroup()
		{
			if (this.extendedAttributes == null)
			{
				string msg = "Extended attribute group has not been computed";
				throw new IllegalStateException(msg);
			}
			return this.extendedAttributes;
		}

		// Resolves the simple content reference on first use: a simple base gives the base type
		// reference itself, and a complex base is asked for its own, recursively. Stays null for
		// complex content or when the base is neither simple nor a UserComplexType; a value set
		// earlier is returned whatever the variety.
		[LineNumberTable(new byte[]
		{
			161,
			175,
			104,
			104,
			103,
			136,
			110,
			104,
			209
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual TypeReference getSimpleContentTypeReference()
		{
			if (this.simpleContentTypeRef == null && this.isSimpleContent())
			{
				SchemaType baseType = this.getBaseType();
				if (baseType.isSimpleType())
				{
					this.simpleContentTypeRef = this.getBaseTypeReference();
				}
				else
				{
					if (baseType is UserComplexType)
					{
						this.simpleContentTypeRef = ((UserComplexType)baseType).getSimpleContentTypeReference();
					}
				}
			}
			return this.simpleContentTypeRef;
		}

		// Unwraps a SimpleTypeDefinition target to its simple type; returns null when there is no
		// reference. The reference target is cast to SimpleType, so it must be one.
		[LineNumberTable(new byte[]
		{
			161,
			197,
			103,
			99,
			130,
			108,
			109,
			145
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SimpleType getSimpleContentType()
		{
			TypeReference simpleContentTypeReference = this.getSimpleContentTypeReference();
			if (simpleContentTypeReference == null)
			{
				return null;
			}
			object target = (SimpleType)simpleContentTypeReference.getTarget();
			if (target is SimpleTypeDefinition)
			{
				target = ((SimpleTypeDefinition)target).getSimpleType();
			}
			return (SimpleType)target;
		}

		// Depth-first walk up the base-type chain with references as the stack of types on the
		// current path. Meeting this type already on the stack reports a circular definition and
		// throws SchemaException. Each type is pushed before recursing into its base and popped
		// afterwards, so the stack only holds the current path; an unresolved base reference ends
		// the walk quietly. Example: A's base is B and B's base is A: the stack grows to [A, B],
		// then A is found on it when entering A again.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.UnresolvedReferenceException"
		})]
		[LineNumberTable(new byte[]
		{
			162,
			197,
			118,
			110,
			159,
			17,
			144,
			98,
			104,
			108,
			109,
			113,
			104,
			173,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void lookForCycles(Stack references, SchemaCompiler compiler)
		{
			Iterator iterator = ((Vector)references).iterator();
			while (iterator.hasNext())
			{
				SchemaType item = (SchemaType)iterator.next();
				if (item.isSameType(this))
				{
					compiler.error(new StringBuilder().append("The definition of the complex type ").append(this.getDescription()).append(" is circular").toString(), this);
					string msg = "Circular definition found";
					throw new SchemaException(msg);
				}
			}
			references.push(this);
			this.getBaseTypeReference().tryToResolve(compiler);
			if (this.getBaseTypeReference().isResolved())
			{
				SchemaType schemaType = (SchemaType)this.getBaseTypeReference().getTarget();
				if (schemaType is UserSchemaComponent)
				{
					((UserSchemaComponent)schemaType).lookForCycles(references, compiler);
				}
			}
			references.pop();
		}

		// Checks a type with simple content. A missing simple content reference is taken from the
		// base, and a base with complex content is an error. The reference is then resolved; when
		// it points to a SimpleTypeDefinition it is retargeted to the type the prepared schema
		// holds under the same fingerprint, unwrapped again if needed, and a complex type found
		// there is an error. In that branch a UserSimpleType result is validated in turn.
		[LineNumberTable(new byte[]
		{
			163,
			111,
			107,
			136,
			113,
			117,
			147,
			127,
			1,
			123,
			104,
			103,
			162,
			242,
			71,
			107,
			103,
			109,
			107,
			109,
			109,
			145,
			159,
			5,
			127,
			2,
			125,
			105,
			103,
			226,
			69,
			109,
			180
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool validateSimpleContent(SchemaCompiler compiler, SchemaType baseType)
		{
			if (this.simpleContentTypeRef == null)
			{
				if (baseType.isSimpleType())
				{
					this.simpleContentTypeRef = this.getBaseTypeReference();
				}
				else
				{
					// A complex base only supplies simple content when it has simple content
					// itself; its reference is then looked up recursively through
					// getSimpleContentTypeReference.
					if (baseType.isComplexType() && ((ComplexType)baseType).isSimpleContent())
					{
						this.simpleContentTypeRef = ((UserComplexType)((ComplexType)baseType)).getSimpleContentTypeReference();
					}
					else
					{
						string msg = new StringBuilder().append("The complex type ").append(this.getDescription()).toString();
						msg = new StringBuilder().append(msg).append(" has simple content but its base type has complex content").toString();
						compiler.error(msg, this);
						this.setValidationStatus(4);
						return false;
					}
				}
			}
			SimpleType simpleType = (SimpleType)PreparedSchema.validateReference(this.getSimpleContentTypeReference(), compiler);
			if (simpleType is SimpleTypeDefinition)
			{
				// The prepared schema may hold a different object for the same fingerprint, and
				// the reference is pointed at that object.
				int fingerprint = simpleType.getFingerprint();
				SchemaType schemaType = compiler.getPreparedSchema().getSchemaType(fingerprint);
				if (schemaType != null)
				{
					if (schemaType.isSimpleType())
					{
						if (schemaType is SimpleTypeDefinition)
						{
							schemaType = ((SimpleTypeDefinition)schemaType).getSimpleType();
						}
						this.getSimpleContentTypeReference().setTarget(schemaType);
					}
					else
					{
						string msg2 = new StringBuilder().append("The complex type ").append(this.getDescription()).toString();
						msg2 = new StringBuilder().append(msg2).append(" has simple content that references a complex type").toString();
						compiler.error(msg2, this);
						this.setValidationStatus(4);
						return false;
					}
				}
				if (this.getSimpleContentType() is UserSimpleType)
				{
					return ((UserSimpleType)this.getSimpleContentType()).validate(compiler);
				}
			}
			return true;
		}

		// Applies the rules for derivation by extension; the first failure is reported to the
		// compiler, sets status 4 and returns false. Checks cover a sealed base namespace, final
		// on the base, complex content over a simple base, the XSD 1.0 and XSD 1.1 rules on
		// xs:all, content variety against the base, inheritance and merging of open content, the
		// validity of the effective particle, and attributes or elements reintroduced with types
		// incompatible with an ancestor reached by restriction. On success every user-defined or
		// built-in ancestor is told of this extension so queries on it can consult this type.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			163, 173, 103, 121, 191, 21, 104, 103,
			226, 71, 105, 159, 11, 104, 103, 226,
			69, 122, 103, 167, 112, 159, 32, 104,
			103, 226, 69, 109, 118, 159, 21, 104,
			103, 162, 159, 12, 134, 104, 103, 194,
			123, 213, 123, 122, 223, 41, 104, 103,
			130, 125, 191, 31, 104, 103, 130, 105,
			106, 100, 103, 130, 177, 159, 21, 104,
			103, 162, 159, 16, 166, 104, 103, 194,
			159, 7, 242, 69, 103, 103, 136, 191,
			42, 104, 103, 162, 107, 141, 104, 159,
			21, 104, 103, 98, 109, 191, 42, 104,
			103, 194, 107, 104, 104, 223, 6, 159,
			21, 104, 103, 130, 136, 116, 159, 21,
			104, 103, 130, 104, 113, 231, 72, 107,
			169, 104, 113, 214, 109, 144, 103, 149,
			191, 22, 105, 103, 98, 104, 159, 12,
			105, 103, 162, 104, 249, 77, 136, 105,
			116, 100, 103, 226, 75, 127, 13, 105,
			107, 99, 108, 105, 105, 123, 149, 103,
			110, 103, 142, 254, 75, 229, 54, 98,
			byte.MaxValue, 84, 70, 105, 103, 226, 69, 100,
			133, 229, 73, 107, 105, 110, 105, 108,
			105, 107, 99, 108, 105, 105, 116, 113,
			103, 143, 254, 75, 229, 54, 98, byte.MaxValue,
			84, 70, 105, 103, 194, 100, 133, 229,
			71, 131, 110, 110, 147, 109, 127, 2,
			191, 2, 120, 243, 69
		})]
		private bool validateExtension(SchemaCompiler compiler, SchemaType baseType)
		{
			EnterpriseConfiguration configuration = this.getConfiguration();
			// Per the message, a type from a sealed namespace is already in use for validation or
			// compiled code, and extending it is refused.
			if (configuration.isSealedNamespace(configuration.getNamePool().getURI(baseType.getNameCode())))
			{
				string detail = new StringBuilder().append("It is not possible to extend type ").append(baseType.getDescription()).append(" because that type has already been used for validating instance documents").append(" or for compiling queries or stylesheets").toString();
				compiler.error(detail, this);
				this.setValidationStatus(4);
				return false;
			}
			if (!baseType.allowsDerivation(2))
			{
				string detail2 = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" is derived by extension, but the base type prohibits extension").toString();
				compiler.error(detail2, this);
				this.setValidationStatus(4);
				return false;
			}
			// An element-only type that adds nothing to an empty base is itself empty, and its
			// declared particle is dropped.
			if (this.variety == 2 && this.isLocallyEmpty() && this.isEmptyContent(baseType))
			{
				this.variety = 0;
				this.particle = null;
			}
			if (this.isComplexContent() && baseType.isSimpleType())
			{
				string detail3 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has complex content so it ").append("cannot be based on the simple type ").append(baseType.getDescription()).toString();
				compiler.error(detail3, this);
				this.setValidationStatus(4);
				return false;
			}
			// XSD 1.0 rules: xs:all may only be added to an empty base, and an xs:all base may
			// only be extended with nothing.
			if (compiler.getLanguageVersion() == 10)
			{
				if (UserComplexType.isAllParticle(this.particle) && !this.isEmptyContent(baseType))
				{
					string detail4 = new StringBuilder().append("The type ").append(this.getDescription()).append(" is defined with xs:all so (in XSD 1.0) it ").append("cannot be derived by extension from a non-empty type").toString();
					compiler.error(detail4, this);
					this.setValidationStatus(4);
					return false;
				}
				if (!this.isLocallyEmpty() && baseType is UserComplexType && UserComplexType.isAllParticle(((UserComplexType)baseType).particle))
				{
					string detail5 = "In XSD 1.0, a type cannot be derived by extension from a type defined using xs:all unless the extension is empty";
					compiler.error(detail5, this);
					this.setValidationStatus(4);
					return false;
				}
			}
			else
			{
				// XSD 1.1 rules: an xs:all extension needs an xs:all base with the same minOccurs
				// and not an empty mixed group, or an empty base.
				if (UserComplexType.isAllParticle(this.particle) && baseType is UserComplexType)
				{
					if (UserComplexType.isAllParticle(((UserComplexType)baseType).particle))
					{
						AllModelGroup allModelGroup = (AllModelGroup)((ModelGroupParticle)((UserComplexType)baseType).particle).getGroup();
						if (allModelGroup.getSimplifiedContentModel().isEmpty() && ((UserComplexType)baseType).isMixedContent())
						{
							string detail6 = new StringBuilder().append("The type ").append(this.getDescription()).append(" defined with xs:all cannot ").append("be derived by extension from a base type that is defined using xs:all with mixed ").append("content but no element content. This is because the base type ").append("is treated as if the compositor were xs:sequence rather than xs:all").toString();
							compiler.error(detail6, this);
							this.setValidationStatus(4);
							return false;
						}
						if (this.particle.getMinOccurs() != ((UserComplexType)baseType).particle.getMinOccurs())
						{
							string detail7 = new StringBuilder().append("The type ").append(this.getDescription()).append(" defined with xs:all cannot ").append("be derived by extension from a base type that is defined using xs:all because ").append("the two xs:all particles have different minOccurs values").toString();
							compiler.error(detail7, this);
							this.setValidationStatus(4);
							return false;
						}
						// The merged xs:all particle is built and validated here;
						// makeExtendedParticle caches it, so compile reuses it.
						Particle particle = this.makeExtendedParticle(compiler);
						bool flag = particle.validate(compiler);
						if (!flag)
						{
							this.setValidationStatus(4);
							return false;
						}
					}
					else
					{
						if (!((UserComplexType)baseType).isEmptyContent())
						{
							string detail8 = new StringBuilder().append("The type ").append(this.getDescription()).append(" is defined with xs:all so it ").append("cannot be derived by extension unless the base type is empty or is itself defined with xs:all").toString();
							compiler.error(detail8, this);
							this.setValidationStatus(4);
							return false;
						}
					}
				}
				if (!this.isLocallyEmpty() && !UserComplexType.isAllParticle(this.particle) && baseType is UserComplexType && UserComplexType.isAllParticle(((UserComplexType)baseType).particle))
				{
					string detail9 = "A type cannot be derived by extension from a type defined using xs:all unless the extension is empty or the extension is itself defined using xs:all";
					compiler.error(detail9, this);
					this.setValidationStatus(4);
					return false;
				}
			}
			// Complex content over simple content: under XSD 1.0 an empty extension is retyped as
			// simple content and validation restarts; otherwise it is an error.
			if (this.isComplexContent() && baseType is UserComplexType && ((UserComplexType)baseType).isSimpleContent())
			{
				if (this.isLocallyEmpty() && compiler.getLanguageVersion() == 10)
				{
					this.setVariety(1);
					// The status is reset from 2 to 0 first, because validate returns at once
					// while the status is 2.
					this.setValidationStatus(0);
					return this.validate(compiler);
				}
				string detail10 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has complex content so it ").append("cannot be derived by extension from the complex type ").append(baseType.getDescription()).append(" which has simple content").toString();
				compiler.error(detail10, this);
				this.setValidationStatus(4);
				return false;
			}
			if (this.isSimpleContent())
			{
				if (!baseType.isSimpleType())
				{
					if (baseType is AnyType)
					{
						string detail11 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has simple content so it ").append("cannot be derived by extension from xs:anyType").toString();
						compiler.error(detail11, this);
						this.setValidationStatus(4);
						return false;
					}
					if (!((ComplexType)baseType).isSimpleContent())
					{
						string detail12 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has simple content so it ").append("cannot be derived by extension from the type ").append(baseType.getDescription()).append(" which has complex content").toString();
						compiler.error(detail12, this);
						this.setValidationStatus(4);
						return false;
					}
				}
			}
			if (baseType.isComplexType())
			{
				ComplexType complexType = (ComplexType)baseType;
				// A mixed extension needs a mixed or empty base, with xs:anyType accepted as a
				// base.
				if (this.isMixedContent())
				{
					if (!(baseType is AnyType) && !complexType.isMixedContent() && !complexType.isEmptyContent())
					{
						string detail13 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has mixed content, ").append("so its base type must have mixed or empty content").toString();
						compiler.error(detail13, this);
						this.setValidationStatus(4);
						return false;
					}
				}
				else
				{
					if (this.particle != null)
					{
						if (baseType is ComplexType && complexType.isMixedContent())
						{
							string detail14 = new StringBuilder().append("The type ").append(this.getDescription()).append(" has element-only content, ").append("so it cannot be derived by extension from a type with mixed content").toString();
							compiler.error(detail14, this);
							this.setValidationStatus(4);
							return false;
						}
					}
					else
					{
						// An empty element-only extension of a mixed base becomes mixed itself.
						if (this.isLocallyEmpty() && baseType is ComplexType && complexType.isMixedContent())
						{
							this.setVariety(3);
						}
					}
				}
				// Without local open content the base's wildcard and mode are inherited; with
				// both, interleave in the base requires interleave here, and the two wildcards are
				// joined by union.
				if (baseType is UserComplexType)
				{
					if (this.openContentWildcard == null)
					{
						this.openContentWildcard = ((UserComplexType)baseType).getOpenContentWildcard();
						this.openContentMode = ((UserComplexType)baseType).getOpenContentMode();
					}
					else
					{
						Wildcard openContentWildcard = ((UserComplexType)baseType).getOpenContentWildcard();
						bool flag2 = ((UserComplexType)baseType).getOpenContentMode() == 2;
						if (openContentWildcard != null)
						{
							if (this.openContentWildcard != null && flag2 && this.openContentMode != 2)
							{
								string detail16 = new StringBuilder().append("Invalid extension. The type ").append(this.getDescription()).append(" has interleaved open content,").append(" but its base type has suffix open content").toString();
								compiler.error(detail16, this);
								this.setValidationStatus(4);
								return false;
							}
							if (this.openContentWildcard == null)
							{
								string detail15 = new StringBuilder().append("Invalid extension. The base type of type ").append(this.getDescription()).append(" allows open content, but this type does not").toString();
								compiler.error(detail15, this);
								this.setValidationStatus(4);
								return false;
							}
							if (this.openContentWildcard != null)
							{
								this.openContentWildcard = Wildcard.makeUnion(this.openContentWildcard, openContentWildcard, this.getNamePool());
							}
						}
					}
				}
				// The effective particle is built and cached now, then validated, so compile later
				// reuses it.
				if (this.isComplexContent())
				{
					Particle particle2 = this.makeExtendedParticle(compiler);
					if (particle2 != null)
					{
						bool flag3 = particle2.validate(compiler);
						if (!flag3)
						{
							this.setValidationStatus(4);
							return false;
						}
					}
				}
				// For each local attribute, walk up the base chain; at every restriction step into
				// a UserComplexType, an attribute of the same name in that ancestor's combined
				// group must have a type this one derives from. Example: A declares @x as
				// xs:decimal, B restricts A, C extends B and redeclares @x as xs:string: at B the
				// step into A finds @x, and xs:string does not derive from xs:decimal, so C fails.
				Iterator iterator = this.attributes.getAttributeUses().iterator();
				while (iterator.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)iterator.next();
					int fingerprint = attributeUse.getFingerprint();
					if (baseType is UserComplexType)
					{
						SchemaType schemaType = baseType;
						while (schemaType is UserComplexType)
						{
							int derivationMethod = schemaType.getDerivationMethod();
							SchemaType baseType2 = schemaType.getBaseType();
							if (baseType2 != null && baseType2 is UserComplexType && derivationMethod == 1)
							{
								AttributeUse attributeUse2 = ((UserComplexType)baseType2).getCombinedAttributeGroup().getAttributeUse(fingerprint);
								if (attributeUse2 != null)
								{
									SimpleType type = attributeUse2.getAttributeDeclaration().getType();
									if (type != null)
									{
										SimpleType type2 = attributeUse.getAttributeDeclaration().getType();
										try
										{
											type2.checkTypeDerivationIsOK(type, 0);
										}
										catch (SchemaException ex)
										{
											string message = new StringBuilder().append("The type ").append(this.getDescription()).append(" is derived by extension, and reintroduces").append(" attribute ").append(compiler.getNamePool().getClarkName(fingerprint)).append(" which was defined in the content model of the ancestor type ").append(baseType2.getDescription()).append(" with an incompatible type. ").append(ex.getMessage()).toString();
											compiler.error(message, this);
											this.setValidationStatus(4);
											return false;
										}
									}
								}
							}
							schemaType = baseType2;
						}
					}
				}
				// The same check for element names in the local particle, with the ancestor's
				// element type looked up without considering its extensions.
				if (this.particle != null)
				{
					IntHashSet intHashSet = new IntHashSet(10);
					this.particle.gatherAllPermittedElements(intHashSet, true);
					IntIterator intIterator = intHashSet.iterator();
					while (intIterator.hasNext())
					{
						int num = intIterator.next();
						if (baseType is UserComplexType)
						{
							SchemaType schemaType2 = baseType;
							while (schemaType2 is UserComplexType)
							{
								int derivationMethod2 = schemaType2.getDerivationMethod();
								SchemaType baseType3 = schemaType2.getBaseType();
								if (baseType3 is UserComplexType && derivationMethod2 == 1)
								{
									SchemaType elementParticleType = ((UserComplexType)baseType3).getElementParticleType(num, false);
									if (elementParticleType != null)
									{
										SchemaType elementParticleType2 = this.particle.getElementParticleType(num);
										try
										{
											elementParticleType2.checkTypeDerivationIsOK(elementParticleType, 0);
										}
										catch (SchemaException ex3)
										{
											string message2 = new StringBuilder().append("The type ").append(this.getDescription()).append(" is derived by extension, and reintroduces").append(" element ").append(compiler.getNamePool().getClarkName(num)).append(" which was defined in the content model of the ancestor type ").append(baseType3.getDescription()).append(" with an incompatible type. ").append(ex3.getMessage()).toString();
											compiler.error(message2, this);
											this.setValidationStatus(4);
											return false;
										}
									}
								}
								schemaType2 = baseType3;
							}
						}
					}
				}
			}
			// Registers this type as an extension of each ancestor, unwrapping a
			// SimpleTypeDefinition first. Built-in simple ancestors are registered with the
			// prepared schema instead; the walk stops at the first type that is neither
			// user-defined nor a built-in simple type, or at null.
			object schemaType3 = baseType;
			for (;;)
			{
				if (schemaType3 is UserDefinedType)
				{
					if (schemaType3 is SimpleTypeDefinition)
					{
						schemaType3 = ((SimpleTypeDefinition)schemaType3).getSimpleType();
					}
					((UserDefinedType)schemaType3).registerExtensionType(this);
					schemaType3 = ((SchemaType)schemaType3).getBaseType();
				}
				else
				{
					if (!(schemaType3 is SimpleType) || !((SimpleType)schemaType3).isBuiltInType())
					{
						break;
					}
					compiler.getPreparedSchema().registerExtensionOfBuiltInType(((SchemaType)schemaType3).getFingerprint(), this);
					schemaType3 = ((SchemaType)schemaType3).getBaseType();
				}
			}
			return true;
		}

		// Applies the rules for derivation by restriction, reporting failures and setting status
		// 4. A simple base is rejected. For simple content, the simple content type must derive
		// from the base's when the base has simple content; otherwise the base must be mixed and
		// emptiable and this type must give a simple type with a real base. Complex content may
		// not restrict simple content, and mixed content needs a mixed base. The declared particle
		// is then simplified, and isValidRestriction checks the attributes and the content model.
		// A base that is neither simple nor complex passes.
		[LineNumberTable(new byte[]
		{
			165,
			12,
			105,
			159,
			11,
			104,
			103,
			226,
			69,
			191,
			2,
			103,
			167,
			168,
			127,
			1,
			123,
			124,
			104,
			103,
			130,
			235,
			69,
			103,
			98,
			139,
			107,
			103,
			136,
			103,
			169,
			139,
			100,
			132,
			191,
			29,
			105,
			103,
			194,
			102,
			104,
			127,
			2,
			125,
			105,
			103,
			162,
			109,
			159,
			12,
			105,
			103,
			194,
			109,
			109,
			191,
			22,
			105,
			103,
			130,
			194,
			104,
			159,
			12,
			105,
			103,
			226,
			69,
			117,
			159,
			12,
			105,
			103,
			226,
			69,
			107,
			113,
			114,
			105,
			191,
			3,
			103,
			105,
			179,
			243,
			70,
			127,
			12,
			246,
			70,
			139
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool validateRestriction(SchemaCompiler compiler, SchemaType baseType)
		{
			if (!baseType.allowsDerivation(1))
			{
				string detail = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" is derived by restriction, but the base type prohibits restriction").toString();
				compiler.error(detail, this);
				this.setValidationStatus(4);
				return false;
			}
			// An element-only type with nothing declared becomes empty, unless open content
			// applies to empty content.
			if (this.variety == 2)
			{
				if (this.openContentWildcard == null || !this.openContentAppliesToEmpty)
				{
					if (this.isLocallyEmpty())
					{
						this.variety = 0;
						this.particle = null;
					}
				}
			}
			if (baseType.isSimpleType())
			{
				string msg = new StringBuilder().append("The complex type ").append(this.getDescription()).toString();
				msg = new StringBuilder().append(msg).append(" is defined as a restriction of the simple type ").toString();
				msg = new StringBuilder().append(msg).append(baseType.getDescription()).toString();
				compiler.error(msg, this);
				this.setValidationStatus(4);
				return false;
			}
			if (baseType.isComplexType())
			{
				ComplexType complexType = (ComplexType)baseType;
				// Set to 1 when the simple content type derives from the base's simple content
				// type, which skips the checks against a mixed base below.
				int num = 0;
				if (this.isSimpleContent())
				{
					if (complexType.isSimpleContent())
					{
						SimpleType simpleContentType = this.getSimpleContentType();
						SimpleType simpleContentType2 = complexType.getSimpleContentType();
						string text;
						// Either simple content type being unknown counts as a failed derivation
						// with its own reason.
						if (simpleContentType == null || simpleContentType2 == null)
						{
							text = "Cannot establish the simple content type";
						}
						else
						{
							text = UserSimpleType.isTypeDerivationOK(simpleContentType, simpleContentType2, 0);
						}
						if (text == null)
						{
							num = 1;
						}
						else
						{
							string detail2 = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" has simple content of a type that is not validly derived from that ").append("of the base type. ").append(text).toString();
							compiler.error(detail2, this);
							this.setValidationStatus(4);
							return false;
						}
					}
					if (num == 0)
					{
						if (!complexType.isMixedContent())
						{
							string msg2 = new StringBuilder().append("The complex type ").append(this.getDescription()).toString();
							msg2 = new StringBuilder().append(msg2).append(" has simple content so its base type, if complex, must have mixed content").toString();
							compiler.error(msg2, this);
							this.setValidationStatus(4);
							return false;
						}
						if (!((ComplexType)baseType).isEmptiable())
						{
							string msg3 = new StringBuilder().append("The complex type ").append(this.getDescription()).toString();
							msg3 = new StringBuilder().append(msg3).append(" has simple content so its base type, if complex, must allow empty content").toString();
							compiler.error(msg3, this);
							this.setValidationStatus(4);
							return false;
						}
						// Both a missing base and xs:anySimpleType count as no simple type having
						// been given.
						SchemaType baseType2 = this.getSimpleContentType().getBaseType();
						if (baseType2 == null || baseType2 is AnySimpleType)
						{
							string msg4 = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" has simple content and its base type is a mixed complex type,").append(" so it must specify a simpleType").toString();
							compiler.error(msg4, this);
							this.setValidationStatus(4);
							return false;
						}
					}
				}
				else
				{
					if (complexType.isSimpleContent())
					{
						string msg5 = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" has complex content, but is derived by restriction from a base type that has simple content").toString();
						compiler.error(msg5, this);
						this.setValidationStatus(4);
						return false;
					}
				}
				if (this.isMixedContent() && !((ComplexType)baseType).isMixedContent())
				{
					string msg6 = new StringBuilder().append("The complex type ").append(this.getDescription()).append(" has mixed content so its base type must also have mixed content").toString();
					compiler.error(msg6, this);
					this.setValidationStatus(4);
					return false;
				}
				if (this.particle != null)
				{
					// Same collapse as the restriction branch of makeExtendedParticle, but the
					// declared particle is overwritten; a pointless particle is cast to
					// ModelGroupParticle here.
					if (this.particle.isPointless(null))
					{
						ModelGroup group = ((ModelGroupParticle)this.particle).getGroup();
						java.util.List simplifiedContentModel = group.getSimplifiedContentModel();
						if (this.variety == 2 && simplifiedContentModel.isEmpty() && (this.openContentWildcard == null || !this.openContentAppliesToEmpty))
						{
							this.particle = null;
							this.variety = 0;
						}
						else
						{
							if (simplifiedContentModel.size() == 1 && !(group is AllModelGroup))
							{
								this.particle = (Particle)simplifiedContentModel.get(0);
							}
						}
					}
					else
					{
						if (this.particle is ModelGroupParticle && this.particle.getMinOccurs() == 1 && this.particle.getMaxOccurs() == 1)
						{
							((ModelGroupParticle)this.particle).getGroup().getSimplifiedContentModel();
						}
					}
				}
				return this.isValidRestriction(baseType, compiler);
			}
			return true;
		}

		// Recomputes and caches allContent: false for simple content; true when the declared
		// particle's group contains an xs:all group, or when there is no declared particle, the
		// type is an extension and the base has all content.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			161,
			94,
			104,
			162,
			127,
			6,
			205,
			223,
			14,
			141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool computeIsAllContent()
		{
			if (this.isSimpleContent())
			{
				return false;
			}
			if (this.particle is ModelGroupParticle && ((ModelGroupParticle)this.particle).getGroup().containsAll(true))
			{
				this.allContent = true;
				return true;
			}
			if (this.particle == null && this.getDerivationMethod() == 2)
			{
				SchemaType baseType = this.getBaseType();
				if (baseType is ComplexType && ((ComplexType)baseType).isAllContent())
				{
					this.allContent = true;
					return true;
				}
			}
			this.allContent = false;
			return false;
		}

		// True when nothing is declared locally: no particle, maxOccurs 0, an empty xs:all or
		// sequence group, or an empty choice that may occur zero times. Simple content is never
		// locally empty. Example: an empty xs:choice with minOccurs 1 gives false, and with
		// minOccurs 0 gives true.
		[LineNumberTable(new byte[]
		{
			165,
			169,
			104,
			130,
			117,
			130,
			109,
			113,
			223,
			19
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool isLocallyEmpty()
		{
			if (this.isSimpleContent())
			{
				return false;
			}
			if (this.particle == null || this.particle.getMaxOccurs() == 0)
			{
				return true;
			}
			if (this.particle is ModelGroupParticle)
			{
				ModelGroup group = ((ModelGroupParticle)this.particle).getGroup();
				return group.isEmpty() && (group is AllModelGroup || group is SequenceModelGroup || (group is ChoiceModelGroup && this.particle.getMinOccurs() == 0));
			}
			return false;
		}

		// Any type that is not complex, including a simple base type, counts as not empty here.
		[LineNumberTable((ushort)1579)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool isEmptyContent(SchemaType type)
		{
			return type is ComplexType && ((ComplexType)type).isEmptyContent();
		}

		// Everything other than simple content, so empty and mixed types count as complex content.
		public virtual bool isComplexContent()
		{
			return this.variety != 1;
		}

		// Tests only the top level; an xs:all group nested inside another group gives false.
		[LineNumberTable((ushort)1552)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool isAllParticle(Particle p)
		{
			return p is ModelGroupParticle && ((ModelGroupParticle)p).getGroup() is AllModelGroup;
		}

		public virtual bool isMixedContent()
		{
			return this.variety == 3;
		}

		public virtual bool isEmptyContent()
		{
			return this.variety == 0;
		}

		public virtual int getOpenContentMode()
		{
			return this.openContentMode;
		}

		// Finds the type of the element with this fingerprint in the effective particle. When it
		// is absent and considerExtensions is set, a match on the open content wildcard gives
		// xs:anyType; otherwise each registered extension type is asked without its own
		// extensions, and two different answers give xs:anyType. Example: extensions E1 and E2
		// both declare child c of type T, giving T; if E2 gives U instead, the result is
		// xs:anyType.
		[LineNumberTable(new byte[]
		{
			157,
			167,
			163,
			103,
			110,
			99,
			98,
			102,
			158,
			136,
			159,
			2,
			107,
			100,
			99,
			101,
			167,
			168,
			98,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SchemaType getElementParticleType(int fingerprint, bool considerExtensions)
		{
			int num = considerExtensions ? 1 : 0;
			Particle particle = this.getParticle();
			SchemaType schemaType = (particle != null) ? particle.getElementParticleType(fingerprint) : null;
			if (schemaType != null)
			{
				return schemaType;
			}
			if (num != 0)
			{
				if (this.openContentWildcard != null && this.openContentWildcard.matches(fingerprint, true, this.getConfiguration(), this))
				{
					return AnyType.getInstance();
				}
				Iterator iterator = this.getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					SchemaType elementParticleType = userComplexType.getElementParticleType(fingerprint, false);
					if (elementParticleType != null)
					{
						if (schemaType == null)
						{
							schemaType = elementParticleType;
						}
						else
						{
							if (schemaType != elementParticleType)
							{
								return AnyType.getInstance();
							}
						}
					}
				}
			}
			return schemaType;
		}

		// Returns true for an xs:anyType base or when base_ is this type, and false when either
		// side has failed validation. Otherwise it builds both combined attribute groups and
		// compiles both machines if needed, then checks the attributes (for a UserComplexType
		// base) and the content model, reporting each failure. A reason starting with a question
		// mark marks an undecided check and gets a separate message with the mark removed.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			165,
			198,
			104,
			130,
			100,
			130,
			146,
			130,
			103,
			104,
			104,
			103,
			104,
			104,
			199,
			104,
			153,
			159,
			28,
			194,
			104,
			135,
			105,
			102,
			109,
			byte.MaxValue,
			52,
			69,
			223,
			44,
			130
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual bool isValidRestriction(SchemaType base_, SchemaCompiler compiler)
		{
			if (base_ is AnyType)
			{
				return true;
			}
			if ((object)this == base_)
			{
				return true;
			}
			if (this.getValidationStatus() == 4 || base_.getValidationStatus() == 4)
			{
				return false;
			}
			// base_ is cast to ComplexType, so any other base must have been rejected earlier, as
			// validateRestriction does for simple types.
			ComplexType complexType = (ComplexType)base_;
			this.makeCombinedAttributeGroup(compiler);
			if (base_ is UserComplexType)
			{
				UserComplexType userComplexType = (UserComplexType)base_;
				userComplexType.makeCombinedAttributeGroup(compiler);
				if (!userComplexType.compiled)
				{
					userComplexType.compile(compiler);
				}
			}
			if (complexType is UserComplexType && !this.getCombinedAttributeGroup().isValidRestriction(((UserComplexType)complexType).getCombinedAttributeGroup(), compiler))
			{
				compiler.error(new StringBuilder().append("The attributes of complex type ").append(this.getDescription()).append(" are not a restricted subset of the attributes of the type ").append(base_.getDescription()).toString(), this);
				return false;
			}
			if (!this.compiled)
			{
				this.compile(compiler);
			}
			string text = this.isSubsumedBy((ComplexType)base_, compiler);
			if (text != null)
			{
				if (java.lang.String.instancehelper_startsWith(text, "?"))
				{
					compiler.error(new StringBuilder().append("Saxon is unable to determine whether or not the content model of the complex type ").append(this.getDescription()).append(" is a valid restriction of the content model of the type ").append(base_.getDescription()).append(". ").append(java.lang.String.instancehelper_substring(text, 1)).toString(), this);
				}
				else
				{
					compiler.error(new StringBuilder().append("The content model of the complex type ").append(this.getDescription()).append(" is not a valid restriction of the content model of the type ").append(base_.getDescription()).append(". ").append(text).toString(), this);
				}
				return false;
			}
			return true;
		}

		public virtual bool isAllContent()
		{
			return this.allContent;
		}

		// A missing effective particle counts as emptiable; it is also missing before
		// makeExtendedParticle has run.
		[LineNumberTable(new byte[]
		{
			167,
			26,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isEmptiable()
		{
			Particle particle = this.getParticle();
			return particle == null || particle.isEmptiable();
		}

		// Builds the attribute map once; an existing map, even an empty one, is kept.
		[LineNumberTable(new byte[]
		{
			168,
			48,
			104,
			129,
			107,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void makeContextDeterminedTypeMapForAttributes()
		{
			if (this.contextDeterminedTypesForAttributes != null)
			{
				return;
			}
			this.contextDeterminedTypesForAttributes = new IntHashMap();
			this.gatherContextDeterminedTypesForAttributes(this.contextDeterminedTypesForAttributes);
		}

		// Builds the element map once; an existing map, even an empty one, is kept.
		[LineNumberTable(new byte[]
		{
			168,
			2,
			104,
			129,
			107,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void makeContextDeterminedTypeMapForElements()
		{
			if (this.contextDeterminedTypesForElements != null)
			{
				return;
			}
			this.contextDeterminedTypesForElements = new IntHashMap();
			this.gatherContextDeterminedTypesForElements(this.contextDeterminedTypesForElements);
		}

		// Combines cardinality codes for an element name: the effective particle's value, or 8192
		// when there is no particle. A match on the open content wildcard returns 57344 at once,
		// whether or not extensions are considered. With considerExtensions each extension type's
		// value is merged through Cardinality.union, stopping early once the result is 57344.
		[LineNumberTable(new byte[]
		{
			157,
			156,
			163,
			103,
			99,
			136,
			168,
			158,
			198,
			99,
			127,
			2,
			136,
			162,
			107,
			105,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getElementParticleCardinality(int fingerprint, bool considerExtensions)
		{
			int num = considerExtensions ? 1 : 0;
			Particle particle = this.getParticle();
			int num2;
			if (particle == null)
			{
				num2 = 8192;
			}
			else
			{
				num2 = particle.getElementParticleCardinality(fingerprint);
			}
			if (this.openContentWildcard != null && this.openContentWildcard.matches(fingerprint, true, this.getConfiguration(), this))
			{
				return 57344;
			}
			if (num != 0)
			{
				Iterator iterator = this.getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					if (num2 == 57344)
					{
						return num2;
					}
					int elementParticleCardinality = userComplexType.getElementParticleCardinality(fingerprint, false);
					num2 = Cardinality.union(num2, elementParticleCardinality);
				}
			}
			return num2;
		}

		// Finds an attribute's type: a non-prohibited use in the combined group is used first.
		// Otherwise extension types are asked, and two different answers give xs:anySimpleType.
		// Failing that, a matching attribute wildcard decides by processContents: skip gives
		// xs:anySimpleType, strict gives the global declaration's type or null, and any other
		// value gives that type or xs:anySimpleType. No match gives null.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			167,
			127,
			103,
			104,
			107,
			147,
			98,
			127,
			2,
			106,
			100,
			99,
			101,
			167,
			168,
			98,
			99,
			162,
			105,
			100,
			130,
			105,
			117,
			115,
			104,
			115,
			115,
			100,
			138,
			162,
			115,
			100,
			138,
			200
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SimpleType getAttributeUseType(int fingerprint)
		{
			AttributeGroupDecl combinedAttributeGroup = this.getCombinedAttributeGroup();
			AttributeUse attributeUse = combinedAttributeGroup.getAttributeUse(fingerprint);
			if (attributeUse != null && !attributeUse.isProhibited())
			{
				return ((AttributeDecl)attributeUse.getTarget()).getType();
			}
			SimpleType simpleType = null;
			Iterator iterator = this.getExtensionTypes().iterator();
			while (iterator.hasNext())
			{
				UserComplexType userComplexType = (UserComplexType)iterator.next();
				SimpleType attributeUseType = userComplexType.getAttributeUseType(fingerprint);
				if (attributeUseType != null)
				{
					if (simpleType == null)
					{
						simpleType = attributeUseType;
					}
					else
					{
						if (simpleType != attributeUseType)
						{
							return AnySimpleType.getInstance();
						}
					}
				}
			}
			if (simpleType != null)
			{
				return simpleType;
			}
			AttributeWildcard attributeWildcard = combinedAttributeGroup.getAttributeWildcard((SchemaCompiler)null);
			if (attributeWildcard == null)
			{
				return null;
			}
			Wildcard wildcard = attributeWildcard.getWildcard();
			if (wildcard.matches(fingerprint, false, this.getConfiguration(), (UserComplexType)null))
			{
				if (java.lang.String.instancehelper_equals(wildcard.getProcessContents(), "skip"))
				{
					return AnySimpleType.getInstance();
				}
				if (java.lang.String.instancehelper_equals(wildcard.getProcessContents(), "strict"))
				{
					AttributeDecl attributeDecl = this.getConfiguration().getSuperSchema().getAttributeDecl(fingerprint);
					if (attributeDecl != null)
					{
						return attributeDecl.getType();
					}
					return null;
				}
				else
				{
					AttributeDecl attributeDecl2 = this.getConfiguration().getSuperSchema().getAttributeDecl(fingerprint);
					if (attributeDecl2 != null)
					{
						return attributeDecl2.getType();
					}
					return AnySimpleType.getInstance();
				}
			}
			return null;
		}

		// A declared use, even a prohibited one, supplies its own cardinality. Otherwise the first
		// extension type returning a value other than 8192 decides, then a matching attribute
		// wildcard gives 24576, and 8192 is returned when nothing matches.
		[LineNumberTable(new byte[]
		{
			167,
			189,
			103,
			104,
			99,
			137,
			127,
			1,
			105,
			105,
			131,
			98,
			105,
			100,
			134,
			105,
			114,
			134
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual int getAttributeUseCardinality(int fingerprint)
		{
			AttributeGroupDecl combinedAttributeGroup = this.getCombinedAttributeGroup();
			AttributeUse attributeUse = combinedAttributeGroup.getAttributeUse(fingerprint);
			if (attributeUse != null)
			{
				return attributeUse.getCardinality();
			}
			Iterator iterator = this.getExtensionTypes().iterator();
			while (iterator.hasNext())
			{
				UserComplexType userComplexType = (UserComplexType)iterator.next();
				int attributeUseCardinality = userComplexType.getAttributeUseCardinality(fingerprint);
				if (attributeUseCardinality != 8192)
				{
					return attributeUseCardinality;
				}
			}
			AttributeWildcard attributeWildcard = combinedAttributeGroup.getAttributeWildcard((SchemaCompiler)null);
			if (attributeWildcard == null)
			{
				return 8192;
			}
			Wildcard wildcard = attributeWildcard.getWildcard();
			if (wildcard.matches(fingerprint, false, this.getConfiguration(), (UserComplexType)null))
			{
				return 24576;
			}
			return 8192;
		}

		// True when the combined group has any use or a wildcard, or any extension type allows
		// attributes; prohibited uses count too, since only whether the use list is empty is
		// tested.
		[LineNumberTable(new byte[]
		{
			167,
			219,
			103,
			109,
			130,
			105,
			130,
			127,
			1,
			104,
			130,
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool allowsAttributes()
		{
			AttributeGroupDecl combinedAttributeGroup = this.getCombinedAttributeGroup();
			if (!combinedAttributeGroup.getAttributeUses().isEmpty())
			{
				return true;
			}
			if (combinedAttributeGroup.getAttributeWildcard((SchemaCompiler)null) != null)
			{
				return true;
			}
			Iterator iterator = this.getExtensionTypes().iterator();
			while (iterator.hasNext())
			{
				UserComplexType userComplexType = (UserComplexType)iterator.next();
				if (userComplexType.allowsAttributes())
				{
					return true;
				}
			}
			return false;
		}

		// Reads extendedParticle directly, so the result reflects the content only after
		// makeExtendedParticle or elaborate; extension types are checked recursively.
		[LineNumberTable(new byte[]
		{
			167,
			241,
			117,
			130,
			127,
			1,
			104,
			130,
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool containsElementWildcard()
		{
			if (this.extendedParticle != null && this.extendedParticle.containsElementWildcard())
			{
				return true;
			}
			Iterator iterator = this.getExtensionTypes().iterator();
			while (iterator.hasNext())
			{
				UserComplexType userComplexType = (UserComplexType)iterator.next();
				if (userComplexType.containsElementWildcard())
				{
					return true;
				}
			}
			return false;
		}

		// Fills the map from the base type first, then from this type's effective particle, so a
		// name declared here overwrites the inherited entry. Names are gathered with wildcards
		// ignored, and types are looked up without extensions.
		[LineNumberTable(new byte[]
		{
			168,
			11,
			103,
			104,
			140,
			103,
			131,
			102,
			104,
			111,
			104,
			107,
			107,
			130
		})]
		[Signature("(Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SchemaType;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private void gatherContextDeterminedTypesForElements(IntHashMap contextDependentTypes)
		{
			SchemaType baseType = this.getBaseType();
			if (baseType is UserComplexType)
			{
				((UserComplexType)baseType).gatherContextDeterminedTypesForElements(contextDependentTypes);
			}
			Particle particle = this.getParticle();
			if (particle != null)
			{
				IntHashSet intHashSet = new IntHashSet();
				particle.gatherAllPermittedElements(intHashSet, true);
				IntIterator intIterator = intHashSet.iterator();
				while (intIterator.hasNext())
				{
					int num = intIterator.next();
					SchemaType elementParticleType = this.getElementParticleType(num, false);
					contextDependentTypes.put(num, elementParticleType);
				}
			}
		}

		// Base entries first, then local non-prohibited uses overwrite them; each type comes from
		// getAttributeUseType, which reads the combined group, so that group must already be
		// built.
		[LineNumberTable(new byte[]
		{
			168,
			57,
			103,
			104,
			140,
			127,
			6,
			104,
			103,
			105,
			138,
			98
		})]
		[Signature("(Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/type/SimpleType;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private void gatherContextDeterminedTypesForAttributes(IntHashMap contextDependentTypes)
		{
			SchemaType baseType = this.getBaseType();
			if (baseType is UserComplexType)
			{
				((UserComplexType)baseType).gatherContextDeterminedTypesForAttributes(contextDependentTypes);
			}
			Iterator iterator = this.getAttributeGroup().getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				if (!attributeUse.isProhibited())
				{
					int fingerprint = attributeUse.getFingerprint();
					SimpleType attributeUseType = this.getAttributeUseType(fingerprint);
					contextDependentTypes.put(fingerprint, attributeUseType);
				}
			}
		}

		// Adds the element names allowed as children by the effective particle and, recursively,
		// by every registered extension type. Without an effective particle it returns before
		// looking at extensions.
		[LineNumberTable(new byte[]
		{
			157,
			90,
			131,
			103,
			99,
			129,
			104,
			104,
			123,
			104,
			105,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void gatherAllPermittedChildren(IntHashSet children, bool ignoreWildcards)
		{
			int num = ignoreWildcards ? 1 : 0;
			Particle particle = this.getParticle();
			if (particle == null)
			{
				return;
			}
			particle.gatherAllPermittedElements(children, num != 0);
			if (base.extendedTypes != null)
			{
				Iterator iterator = base.extendedTypes.iterator();
				while (iterator.hasNext())
				{
					object current = iterator.next();
					UserComplexType userComplexType = (UserComplexType)current;
					userComplexType.gatherAllPermittedChildren(children, num != 0);
				}
			}
		}

		// Collects element names that may appear at any depth below this type, wildcards included.
		// A -1 entry among the children is copied over and ends the walk, as does a child whose
		// complex type is not a UserComplexType, which adds -1 too. descendants doubles as the
		// visited set: a name already present is not expanded again, which stops recursion through
		// recursive content models.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			168,
			120,
			103,
			99,
			129,
			104,
			136,
			105,
			104,
			129,
			114,
			103,
			108,
			106,
			100,
			159,
			16,
			105,
			105,
			143,
			104,
			193,
			101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void gatherAllPermittedDescendants(IntHashSet descendants)
		{
			Particle particle = this.getParticle();
			if (particle == null)
			{
				return;
			}
			IntHashSet intHashSet = new IntHashSet(16);
			this.gatherAllPermittedChildren(intHashSet, false);
			if (intHashSet.contains(-1))
			{
				descendants.add(-1);
				return;
			}
			IntIterator intIterator = intHashSet.iterator();
			while (intIterator.hasNext())
			{
				int num = intIterator.next();
				if (descendants.add(num))
				{
					SchemaType elementParticleType = this.getElementParticleType(num, true);
					if (elementParticleType == null)
					{
						string msg = new StringBuilder().append("Child particle ").append(num).append(" not found").toString();
						// Every gathered child name is expected to have a type, considering
						// extensions; a missing one throws AssertionError.
						throw new AssertionError(msg);
					}
					if (elementParticleType is ComplexType)
					{
						if (elementParticleType is UserComplexType)
						{
							((UserComplexType)elementParticleType).gatherAllPermittedDescendants(descendants);
						}
						else
						{
							descendants.add(-1);
							return;
						}
					}
				}
			}
		}

		// Adds to result the types of elements with this fingerprint at any depth below this type.
		// A direct child match is added first, and an xs:anyType match ends the search here. A -1
		// child entry adds xs:anyType. Each child type is expanded once per whole search through
		// visited, and complex types that are not UserComplexType are added to result as they are.
		[LineNumberTable(new byte[]
		{
			168,
			178,
			103,
			99,
			193,
			105,
			99,
			104,
			104,
			193,
			104,
			136,
			105,
			108,
			129,
			114,
			104,
			107,
			100,
			159,
			17,
			106,
			105,
			105,
			105,
			145,
			201,
			101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[Signature("(ILjava/util/Set<Lnet/sf/saxon/type/SchemaType;>;Ljava/util/Set<Lnet/sf/saxon/type/SchemaType;>;)V")]
		private void getDescendantElementTypes(int fingerprint, java.util.Set visited, java.util.Set result)
		{
			Particle particle = this.getParticle();
			if (particle == null)
			{
				return;
			}
			SchemaType elementParticleType = this.getElementParticleType(fingerprint, true);
			if (elementParticleType != null)
			{
				result.add(elementParticleType);
				if (elementParticleType == AnyType.getInstance())
				{
					return;
				}
			}
			IntHashSet intHashSet = new IntHashSet(16);
			this.gatherAllPermittedChildren(intHashSet, false);
			if (intHashSet.contains(-1))
			{
				result.add(AnyType.getInstance());
				return;
			}
			IntIterator intIterator = intHashSet.iterator();
			while (intIterator.hasNext())
			{
				int num = intIterator.next();
				SchemaType elementParticleType2 = this.getElementParticleType(num, true);
				if (elementParticleType2 == null)
				{
					string msg = new StringBuilder().append("Child particle ").append(num).append(" not found").toString();
					throw new AssertionError(msg);
				}
				if (!visited.contains(elementParticleType2))
				{
					visited.add(elementParticleType2);
					if (elementParticleType2 is ComplexType)
					{
						if (elementParticleType2 is UserComplexType)
						{
							((UserComplexType)elementParticleType2).getDescendantElementTypes(fingerprint, visited, result);
						}
						else
						{
							result.add(elementParticleType2);
						}
					}
				}
			}
		}

		// Decides whether this base type's content model contains sub's, returning null for yes or
		// a reason. Both all-content flags are refreshed first, and sub must carry every assertion
		// of this type. An xs:all content model on the base side goes to AllModelGroup.allSubsumes
		// and on the sub side to subsumesAll; otherwise the two machines are compared, unless sub
		// is empty, in which case this type must be emptiable.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			169,
			78,
			103,
			115,
			191,
			24,
			103,
			104,
			107,
			104,
			107,
			104,
			104,
			130,
			166
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string subsumes(UserComplexType sub, SchemaCompiler compiler)
		{
			this.computeIsAllContent();
			if (!sub.getAssertions().containsAll(this.getAssertions()))
			{
				return new StringBuilder().append("The assertions defined on complex type ").append(this.getDescription()).append(" are not a subset of the assertions defined on the type ").append(sub.getDescription()).toString();
			}
			sub.computeIsAllContent();
			if (this.isAllContent())
			{
				return AllModelGroup.allSubsumes(this, sub, compiler);
			}
			if (sub.isAllContent())
			{
				return this.subsumesAll(sub, compiler);
			}
			if (!sub.isEmptyContent())
			{
				return FiniteStateMachine.subsumesMachine(this.machine, sub.machine, compiler);
			}
			if (this.isEmptiable())
			{
				return null;
			}
			return "Derived type has empty content model, but base type does not allow empty content";
		}

		// Handles an xs:all content model in sub against a base without one. An xs:all group with
		// a single element particle is treated as that particle: sub's declared particle is
		// swapped in, which makes sub's computeIsAllContent false so subsumes compares machines,
		// and then restored. Otherwise the base's effective particle must be an element wildcard
		// matching every member's name, with the summed member minOccurs at least its minOccurs
		// and the summed maxOccurs within its maxOccurs when that is non-negative. Example:
		// members a 1..1 and b 0..2 give 1 and 3; a wildcard 0..2 fails on 3.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			169,
			240,
			113,
			105,
			102,
			119,
			103,
			119,
			105,
			103,
			130,
			105,
			104,
			108,
			99,
			99,
			127,
			8,
			108,
			108,
			126,
			116,
			191,
			45,
			101,
			107,
			134,
			117,
			134,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string subsumesAll(UserComplexType sub, SchemaCompiler compiler)
		{
			AllModelGroup allModelGroup = (AllModelGroup)sub.getAllCompositor().getGroup();
			if (allModelGroup.getNumberOfElementParticles() == 1)
			{
				SequenceModelGroup sequenceModelGroup = new SequenceModelGroup();
				sequenceModelGroup.addParticle((Particle)allModelGroup.getSimplifiedContentModel().get(0));
				Particle particle = sub.getParticle();
				sub.setParticle((Particle)allModelGroup.getSimplifiedContentModel().get(0));
				string result = this.subsumes(sub, compiler);
				sub.setParticle(particle);
				return result;
			}
			Particle particle2 = this.makeExtendedParticle(compiler);
			EnterpriseConfiguration configuration = this.getConfiguration();
			if (particle2 is ElementWildcard)
			{
				int num = 0;
				int num2 = 0;
				Iterator iterator = allModelGroup.getParticles().iterator();
				while (iterator.hasNext())
				{
					Particle particle3 = (Particle)iterator.next();
					num += particle3.getMinOccurs();
					num2 += particle3.getMaxOccurs();
					if (!((ElementWildcard)particle2).getWildcard().matches(particle3.getFingerprint(), true, configuration, this))
					{
						string text = compiler.getNamePool().getURI(particle3.getFingerprint());
						// An empty namespace URI is reported as no namespace.
						return new StringBuilder().append("The base type does not allow elements in ").append(java.lang.String.instancehelper_equals("", text) ? "no namespace" : new StringBuilder().append("namespace ").append(text).toString()).toString();
					}
				}
				if (num < particle2.getMinOccurs())
				{
					return "The derived type allows fewer elements to appear than the base type requires in its minOccurs";
				}
				if (particle2.getMaxOccurs() >= 0 && num2 > particle2.getMaxOccurs())
				{
					return "The derived type allows more elements to appear than the base type permits in its maxOccurs";
				}
				return null;
			}
			else
			{
				return "A type using xs:all cannot be validly derived from this base type";
			}
		}

		// Display name of the element, formatted for messages through Err.wrap.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)2643)]
		private static string eName(ElementDecl element)
		{
			string displayName = element.getDisplayName();
			return Err.wrap(CharSequence.Cast(displayName), 1);
		}

		// Returns the machine's start state, wrapped in a new counting state with count 0 when the
		// state needs counters, so each caller starts with its own count.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			166,
			114,
			108,
			136,
			138
		})]
		public virtual State getInitialState()
		{
			AutomatonState initialState = this.machine.getInitialState();
			if (initialState.requiresCounter())
			{
				return new CountingState(initialState, 0);
			}
			return initialState;
		}

		// Fills in the derived state without validation checks, and does nothing once the status
		// is 3. The base UserComplexType is elaborated first. The effective particle is set to the
		// declared particle itself, with no merging of base content. The combined attribute group
		// is built with a null compiler, so local attributes are not validated. Attribute counters
		// and uses are elaborated, both context maps are built, and status 3 is set.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			171,
			36,
			172,
			103,
			104,
			140,
			108,
			108,
			104,
			140,
			104,
			103,
			107,
			127,
			6,
			103,
			98,
			102,
			102,
			135
		})]
		public override void elaborate(SchemaCompiler compiler)
		{
			if (this.getValidationStatus() != 3)
			{
				SchemaType baseType = this.getBaseType();
				if (baseType is UserComplexType)
				{
					((UserComplexType)baseType).elaborate(compiler);
				}
				this.xsdVersion = compiler.getLanguageVersion();
				this.extendedParticle = this.particle;
				if (this.particle != null)
				{
					this.particle.elaborate(compiler);
				}
				this.makeCombinedAttributeGroup(null);
				this.computeIsAllContent();
				this.extendedAttributes.buildCounterMap();
				Iterator iterator = this.extendedAttributes.getAttributeUses().iterator();
				while (iterator.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)iterator.next();
					attributeUse.elaborate(compiler);
				}
				this.makeContextDeterminedTypeMapForAttributes();
				this.makeContextDeterminedTypeMapForElements();
				this.setValidationStatus(3);
			}
		}

		public virtual bool isAbstract()
		{
			return this.abstractType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)794)]
		public virtual bool hasAssertions()
		{
			return this.assertions != null && !this.assertions.isEmpty();
		}

		// Wraps the type as an unnamed function item of arity 1 with the schema component function
		// type.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			171,
			162,
			231,
			160,
			156
		})]
		public static FunctionItem getComponentAsFunction(ComplexType type)
		{
			im callable = new im(type);
			return new CallableFunctionItem((StructuredQName)null, 1, (Callable)callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public virtual int getVariety()
		{
			return this.variety;
		}

		// Builds the expanded Q{namespace}local form from the target namespace and the local name.
		[LineNumberTable((ushort)192)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getEQName()
		{
			return new StringBuilder().append("Q{").append(this.getTargetNamespace()).append("}").append(this.getName()).toString();
		}

		public virtual void setSaxonDebug(bool debug)
		{
			int num = debug ? 1 : 0;
			this.debug = (num != 0);
		}

		// Version recorded by the last validate or elaborate, and 10 before either has run.
		public virtual int getLanguageVersion()
		{
			return this.xsdVersion;
		}

		// Adds to the local attributes only; once makeCombinedAttributeGroup has run, the combined
		// group does not include the new use.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			116,
			108
		})]
		public virtual void addAttributeUse(AttributeUse use)
		{
			this.attributes.addAttributeUse(use);
		}

		// Adds a group reference to the local attributes only; its uses reach the combined group
		// only if it is built afterwards.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			149,
			108
		})]
		public virtual void addAttributeGroupReference(AttributeGroupReference attrGroupRef)
		{
			this.attributes.addAttributeGroupReference(attrGroupRef);
		}

		public override int getBlock()
		{
			return this.block;
		}

		public virtual bool isRestricted()
		{
			return this.restricted;
		}

		public override bool isSimpleType()
		{
			return false;
		}

		public override bool isAtomicType()
		{
			return false;
		}

		// Only a type with simple content can be an ID type, decided by the simple content type.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)633)]
		public override bool isIdType()
		{
			return this.isSimpleContent() && ((SchemaType)this.getSimpleContentType()).isIdType();
		}

		// Only a type with simple content can be an IDREF type, decided by the simple content
		// type.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable((ushort)644)]
		public override bool isIdRefType()
		{
			return this.isSimpleContent() && ((SchemaType)this.getSimpleContentType()).isIdRefType();
		}

		// Sets the local wildcard only; the combined group picks it up only if it is built
		// afterwards.
		[LineNumberTable(new byte[]
		{
			162,
			69,
			108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setAnyAttribute(AttributeWildcard wildcard)
		{
			this.attributes.setAnyAttribute(wildcard);
		}

		public virtual void setRestriction(bool restricted)
		{
			int num = restricted ? 1 : 0;
			this.restricted = (num != 0);
		}

		// Resolves references, moving the fixup status from 0 through 2 to 3, or to 4 on failure.
		// It fixes up the local attributes, the simple content type reference and its target, the
		// base type reference and its target, and the declared particle. A status of 4 returns
		// false at once; any status other than 0 or 4 skips the work and sets 3.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			162,
			223,
			107,
			103,
			104,
			109,
			99,
			103,
			162,
			104,
			114,
			99,
			103,
			130,
			104,
			109,
			99,
			103,
			194,
			104,
			114,
			99,
			103,
			130,
			104,
			173,
			104,
			173,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool fixup(SchemaCompiler compiler)
		{
			if (this.getFixupStatus() == 4)
			{
				return false;
			}
			if (this.getFixupStatus() == 0)
			{
				// Status 2 marks fixup in progress, so a recursive call reaching this type again
				// skips the work.
				this.setFixupStatus(2);
				if (this.attributes != null)
				{
					bool flag = this.attributes.fixup(compiler);
					if (!flag)
					{
						this.setFixupStatus(4);
						return false;
					}
				}
				if (this.simpleContentTypeRef != null)
				{
					SchemaType schemaType = (SchemaType)PreparedSchema.validateReference(this.simpleContentTypeRef, compiler);
					if (schemaType == null)
					{
						this.setFixupStatus(4);
						return false;
					}
					if (schemaType is UserSchemaComponent)
					{
						bool flag2 = ((UserSchemaComponent)schemaType).fixup(compiler);
						if (!flag2)
						{
							this.setFixupStatus(4);
							return false;
						}
					}
				}
				if (this.getBaseTypeReference() != null)
				{
					SchemaType schemaType2 = (SchemaType)PreparedSchema.validateReference(this.getBaseTypeReference(), compiler);
					if (schemaType2 == null)
					{
						this.setFixupStatus(4);
						return false;
					}
					if (schemaType2 is UserSchemaComponent)
					{
						((UserSchemaComponent)schemaType2).fixup(compiler);
					}
				}
				if (this.particle != null)
				{
					this.particle.fixup(compiler);
				}
			}
			this.setFixupStatus(3);
			return true;
		}

		// Resets the validation status to 0 and clears the compiled flag, so validate and compile
		// run again; the cached particle, combined attribute group and context maps remain.
		[LineNumberTable(new byte[]
		{
			166,
			91,
			103,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void cancelValidation()
		{
			this.setValidationStatus(0);
			this.compiled = false;
		}

		// Returns null both before the map is built and for a name not in it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			168,
			36,
			104,
			130
		})]
		public virtual SchemaType getContextDeterminedTypeForElement(int fp)
		{
			return (this.contextDeterminedTypesForElements != null) ? ((SchemaType)this.contextDeterminedTypesForElements.get(fp)) : null;
		}

		[LineNumberTable(new byte[]
		{
			168,
			78,
			104,
			130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SimpleType getContextDeterminedTypeForAttribute(int fp)
		{
			return (this.contextDeterminedTypesForAttributes != null) ? ((SimpleType)this.contextDeterminedTypesForAttributes.get(fp)) : null;
		}

		// Reduces the descendant types of a name to one: null when none are found, the single type
		// when exactly one is found, and xs:anyType when there are several.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			168,
			160,
			102,
			102,
			105,
			104,
			130,
			105,
			103,
			104,
			172
		})]
		public virtual SchemaType getDescendantElementType(int fingerprint)
		{
			HashSet hashSet = new HashSet();
			HashSet hashSet2 = new HashSet();
			this.getDescendantElementTypes(fingerprint, hashSet, hashSet2);
			if (hashSet2.isEmpty())
			{
				return null;
			}
			if (hashSet2.size() == 1)
			{
				Iterator iterator = hashSet2.iterator();
				if (iterator.hasNext())
				{
					return (SchemaType)iterator.next();
				}
			}
			return AnyType.getInstance();
		}

		// Adds up the occurrences of the named element at any depth: for each permitted child, its
		// own cardinality counts if it is the named element, and if its type is complex and can
		// contain the name, the child's cardinality times the descendant cardinality within that
		// type is added. The sum starts at 8192, the value getElementParticleCardinality gives
		// without a particle, and 57344 is returned at once for a -1 child entry or once the sum
		// reaches it.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		[LineNumberTable(new byte[]
		{
			168,
			226,
			102,
			102,
			104,
			105,
			134,
			114,
			103,
			106,
			100,
			105,
			136,
			162,
			106,
			109,
			103,
			110,
			106,
			155,
			136,
			194,
			101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getDescendantElementCardinality(int fingerprint)
		{
			int num = 8192;
			IntHashSet intHashSet = new IntHashSet();
			this.gatherAllPermittedChildren(intHashSet, false);
			if (intHashSet.contains(-1))
			{
				return 57344;
			}
			IntIterator intIterator = intHashSet.iterator();
			while (intIterator.hasNext())
			{
				int num2 = intIterator.next();
				int elementParticleCardinality = this.getElementParticleCardinality(num2, true);
				if (num2 == fingerprint)
				{
					num = Cardinality.sum(num, elementParticleCardinality);
					if (num == 57344)
					{
						return num;
					}
				}
				SchemaType elementParticleType = this.getElementParticleType(num2, true);
				if (elementParticleType != null && elementParticleType.isComplexType())
				{
					IntHashSet intHashSet2 = new IntHashSet();
					((ComplexType)elementParticleType).gatherAllPermittedDescendants(intHashSet2);
					if (intHashSet2.contains(fingerprint))
					{
						num = Cardinality.sum(num, Cardinality.multiply(elementParticleCardinality, ((ComplexType)elementParticleType).getDescendantElementCardinality(fingerprint)));
						if (num == 57344)
						{
							return num;
						}
					}
				}
			}
			return num;
		}

		// Statically checks an expression that builds the content of an element of this type,
		// throwing static errors or XPTY0004. For each required local attribute it fails when the
		// expression's item type has relation 4 to attribute nodes, which the code reports as no
		// instruction creating the attribute, or, for a Block, when no child is a fixed attribute
		// of that name and every other child also has relation 4. For a Block, each child is
		// checked against the type, then the fixed child elements are run through the state
		// machine from the initial state, and the content must end in a final state. Any other
		// expression is checked as a whole.
		[LineNumberTable(new byte[]
		{
			170,
			39,
			103,
			199,
			127,
			9,
			107,
			117,
			191,
			49,
			104,
			104,
			168,
			107,
			109,
			99,
			103,
			124,
			105,
			122,
			99,
			130,
			118,
			99,
			226,
			56,
			235,
			76,
			100,
			191,
			49,
			104,
			104,
			232,
			69,
			165,
			107,
			109,
			100,
			129,
			121,
			42,
			232,
			71,
			118,
			104,
			124,
			108,
			115,
			127,
			9,
			103,
			104,
			105,
			151,
			137,
			101,
			159,
			0,
			103,
			165,
			191,
			13,
			133,
			159,
			9,
			105,
			223,
			52,
			255,
			103,
			70,
			105,
			108,
			105,
			168,
			255,
			22,
			70,
			226,
			59,
			98,
			110,
			108,
			104,
			168,
			98,
			106,
			144,
			225,
			10,
			235,
			122,
			127,
			0,
			101,
			100,
			108,
			108,
			104,
			136,
			108,
			108,
			110,
			200,
			98,
			137
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void analyzeContentExpression(Expression expression, int kind, StaticContext env)
		{
			net.sf.saxon.Configuration configuration = env.getConfiguration();
			TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			Iterator iterator = this.getAttributeGroup().getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				if (!attributeUse.isRequired())
				{
					continue;
				}
				if (typeHierarchy.relationship(expression.getItemType(typeHierarchy), NodeKindTest.ATTRIBUTE) == 4)
				{
					XPathException ex = new XPathException(new StringBuilder().append("Type ").append(this.getDescription()).append(" defines a mandatory attribute ").append(configuration.getNamePool().getDisplayName(attributeUse.getFingerprint())).append(", but there is no instruction to create such an attribute").toString());
					ex.setLocator((SourceLocator)expression);
					ex.setIsStaticError(true);
					throw ex;
				}
				if (expression is Block)
				{
					Expression[] children = ((Block)expression).getChildren();
					int num = 0;
					if (children != null)
					{
						Expression[] array = children;
						int num2 = array.Length;
						int i = 0;
						while (i < num2)
						{
							Expression item = array[i];
							if (item is FixedAttribute)
							{
								// The name code is masked down to the part compared with the
								// attribute use's fingerprint.
								if ((((FixedAttribute)item).getAttributeNameCode() & 1048575) == attributeUse.getFingerprint())
								{
									num = 1;
									break;
								}
							}
							else
							{
								if (typeHierarchy.relationship(item.getItemType(typeHierarchy), NodeKindTest.ATTRIBUTE) != 4)
								{
									num = 1;
									break;
								}
							}
							i++;
						}
					}
					if (num == 0)
					{
						XPathException ex2 = new XPathException(new StringBuilder().append("Type ").append(this.getDescription()).append(" defines a mandatory attribute ").append(configuration.getNamePool().getDisplayName(attributeUse.getFingerprint())).append(", but there is no instruction to create such an attribute").toString());
						ex2.setLocator((SourceLocator)expression);
						ex2.setIsStaticError(true);
						throw ex2;
					}
				}
			}
			if (expression is Block)
			{
				Expression[] children2 = ((Block)expression).getChildren();
				if (children2 == null)
				{
					return;
				}
				Expression[] array2 = children2;
				int num3 = array2.Length;
				for (int j = 0; j < num3; j++)
				{
					Expression expression2 = array2[j];
					expression2.checkPermittedContents(this, env, false);
				}
				// The machine walk is skipped for all content, whose order is not checked through
				// the machine.
				if (this.getFiniteStateMachine() != null && !this.isAllContent())
				{
					State state = this.getInitialState();
					array2 = children2;
					int num4 = array2.Length;
					for (int i = 0; i < num4; i++)
					{
						Expression expression3 = array2[i];
						if (expression3 is FixedElement)
						{
							int fingerprint = ((FixedElement)expression3).getElementName().getFingerprint();
							Edge transition = state.getTransition(fingerprint, this);
							if (transition == null)
							{
								FiniteStateMachine finiteStateMachine = this.getFiniteStateMachine();
								Wildcard openContentWildcard = finiteStateMachine.getOpenContentWildcard();
								// An unmatched element may be open content: interleave mode keeps
								// the current state, and suffix mode moves to the suffix state,
								// but only from a final state.
								if (openContentWildcard != null && openContentWildcard.matches(fingerprint, true, this.getConfiguration(), this))
								{
									if (finiteStateMachine.isOpenContentInterleaved())
									{
										continue;
									}
									if (state.isFinalState())
									{
										state = (State)SuffixState.getInstance();
										continue;
									}
								}
								// When the type has extension types, a final state stops checking
								// the rest of the children instead of raising an error.
								if (state.isFinalState() && !this.getExtensionTypes().isEmpty())
								{
									break;
								}
								CharSequence allowedElements = state.listAllowedElements();
								CharSequence elementName = CharSequence.Cast(this.getNamePool().getDisplayName(fingerprint));
								string msg;
								if (state is SuffixState)
								{
									msg = new StringBuilder().append("The content model does not allow element ").append(Err.wrap(elementName, 1)).append(" to appear after an element that matches the suffix open content wildcard. ").toString();
								}
								else
								{
									msg = new StringBuilder().append("The content model does not allow element ").append(Err.wrap(elementName, 1)).append(" to appear here").append((openContentWildcard != null) ? " (it does not match the open content wildcard)" : "").append(". ").append(allowedElements.toString()).toString();
								}
								XPathException ex3 = new XPathException(msg);
								ex3.setErrorCode("XPTY0004");
								ex3.setLocator((SourceLocator)expression3);
								throw ex3;
							}
							// A ValidationException from the transition is rethrown as XPTY0004
							// located at the whole expression rather than at the child.
							try
							{
								state = (State)transition.makeTransition(state);
							}
							catch (ValidationException ex5)
							{
								XPathException ex6 = new XPathException(ex5.getMessage());
								ex6.setErrorCode("XPTY0004");
								ex6.setLocator((SourceLocator)expression);
								throw ex6;
							}
						}
						else
						{
							// A child whose item type does not have relation 4 to element nodes
							// ends the whole check without error, since the machine cannot follow
							// it.
							ItemType itemType = expression3.getItemType(typeHierarchy);
							if (typeHierarchy.relationship(itemType, NodeKindTest.ELEMENT) != 4)
							{
								return;
							}
						}
					}
					// An empty Block gets its own message; otherwise the error is located at the
					// last child.
					if (!state.isFinalState())
					{
						int num7 = children2.Length;
						if (num7 == 0)
						{
							XPathException ex7 = new XPathException("The generated content is empty: the schema requires at least one child element");
							ex7.setErrorCode("XPTY0004");
							ex7.setLocator((SourceLocator)expression);
							throw ex7;
						}
						XPathException ex8 = new XPathException("The generated content is incomplete: the schema requires further child elements");
						ex8.setErrorCode("XPTY0004");
						ex8.setLocator((SourceLocator)children2[num7 - 1]);
						throw ex8;
					}
				}
				return;
			}
			expression.checkPermittedContents(this, env, true);
		}

		// Gives the typed value according to content variety: simple content atomizes through the
		// simple content type, mixed content gives the string value as untypedAtomic, empty
		// content gives an empty sequence, and element-only content throws the type error
		// FOTY0012. A nilled element gives an empty sequence for simple and mixed content.
		[LineNumberTable(new byte[]
		{
			170,
			187,
			104,
			104,
			171,
			123,
			97,
			144,
			104,
			104,
			139,
			127,
			10,
			104,
			139,
			108,
			108,
			104
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override AtomicSequence atomize(NodeInfo node)
		{
			if (this.isSimpleContent())
			{
				if (node.isNilled())
				{
					return new AtomicArray((SequenceIterator)EmptyIterator.emptyIterator());
				}
				try
				{
					return ((SchemaType)this.getSimpleContentType()).atomize(node);
				}
				catch (UnresolvedReferenceException)
				{
					string msg = "Can't get typed value; node is annotated with an incomplete type definition";
					throw new XPathException(msg);
				}
			}
			if (this.isMixedContent())
			{
				if (node.isNilled())
				{
					return new AtomicArray((SequenceIterator)EmptyIterator.emptyIterator());
				}
				CharSequence stringValueCS = ((Item)node).getStringValueCS();
				return new UntypedAtomicValue(stringValueCS);
			}
			if (this.isEmptyContent())
			{
				return new AtomicArray((SequenceIterator)EmptyIterator.emptyIterator());
			}
			string msg2 = "Cannot get the typed value of an element with element-only content";
			XPathException ex = new XPathException(msg2);
			ex.setErrorCode("FOTY0012");
			ex.setIsTypeError(true);
			throw ex;
		}

		// Writes the type as a complexType element with its id, its name and non-empty target
		// namespace unless anonymous, a base type link, final and block lists, derivation method,
		// abstract flag, variety and simple content type. An openContent child follows for
		// interleave or suffix mode, then the combined attributes, then for complex content the
		// effective particle and the state machine, and finally the assertions. The combined
		// attribute group must already be built.
		[LineNumberTable(new byte[]
		{
			171,
			65,
			105,
			107,
			108,
			104,
			113,
			109,
			177,
			119,
			107,
			102,
			106,
			159,
			15,
			106,
			159,
			21,
			140,
			107,
			102,
			106,
			134,
			106,
			159,
			21,
			140,
			159,
			1,
			159,
			0,
			157,
			102,
			130,
			102,
			130,
			102,
			162,
			166,
			108,
			104,
			103,
			146,
			191,
			3,
			151,
			144,
			102,
			130,
			198,
			111,
			107,
			108,
			109,
			134,
			108,
			104,
			104,
			100,
			136,
			109,
			172,
			104,
			127,
			5,
			104,
			130,
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			string id = serializer.getId(this, true);
			serializer.startElement("complexType");
			serializer.emitAttribute("id", id);
			if (!this.isAnonymousType())
			{
				serializer.emitAttribute("name", this.getName());
				if (java.lang.String.instancehelper_length(this.getTargetNamespace()) != 0)
				{
					serializer.emitAttribute("targetNamespace", this.getTargetNamespace());
				}
			}
			serializer.emitAttribute("base", serializer.getTypeLink(this.getBaseType()));
			// Lists extension before restriction, space separated, with bit value 2 for extension
			// and 1 for restriction. Example: a value of 3 gives "extension restriction".
			if (base.finalProhibitions != 0)
			{
				string text2 = "";
				if ((base.finalProhibitions & 2) != 0)
				{
					text2 = new StringBuilder().append((java.lang.String.instancehelper_length(text2) != 0) ? " " : "").append("extension").toString();
				}
				if ((base.finalProhibitions & 1) != 0)
				{
					text2 = new StringBuilder().append(text2).append((java.lang.String.instancehelper_length(text2) != 0) ? " " : "").append("restriction").toString();
				}
				serializer.emitAttribute("final", text2);
			}
			if (this.block != 0)
			{
				string text2 = "";
				if ((this.block & 2) != 0)
				{
					text2 = "extension";
				}
				if ((this.block & 1) != 0)
				{
					text2 = new StringBuilder().append(text2).append((java.lang.String.instancehelper_length(text2) != 0) ? " " : "").append("restriction").toString();
				}
				serializer.emitAttribute("block", text2);
			}
			// Any derivation method other than 2 is written as restriction.
			serializer.emitAttribute("derivationMethod", (this.getDerivationMethod() != 2) ? "restriction" : "extension");
			serializer.emitAttribute("abstract", this.isAbstract() ? "true" : "false");
			string text4;
			// Variety 2 and any unknown value are written as element-only.
			switch (this.variety)
			{
			case 0:
				text4 = "empty";
				break;
			case 3:
				text4 = "mixed";
				break;
			case 1:
				text4 = "simple";
				break;
			default:
				text4 = "element-only";
				break;
			}
			serializer.emitAttribute("variety", text4);
			if (this.isSimpleContent())
			{
				SimpleType simpleContentType = this.getSimpleContentType();
				serializer.emitAttribute("simpleType", serializer.getTypeLink(simpleContentType));
			}
			// Modes 0 (absent) and 1 (none) write no openContent element; the wildcard is written
			// by reference through its id.
			if (this.openContentWildcard != null && this.openContentMode != 0 && this.openContentMode != 1)
			{
				string mode;
				switch (this.openContentMode)
				{
				case 2:
					mode = "interleave";
					break;
				case 3:
					mode = "suffix";
					break;
				default:
				{
					string msg = "openContent mode must be suffix or interleave";
					throw new IllegalStateException(msg);
				}
				}
				string wildcardId = serializer.getId(this.openContentWildcard, false);
				serializer.startElement("openContent");
				serializer.emitAttribute("mode", mode);
				serializer.emitAttribute("wildcard", wildcardId);
				serializer.endElement();
			}
			this.getCombinedAttributeGroup().serializeContents(serializer);
			if (this.isComplexContent())
			{
				Particle particle = this.getParticle();
				if (particle != null)
				{
					particle.serializeParticle(serializer);
				}
				// The machine is written only once it has an initial state.
				if (this.machine.getInitialState() != null)
				{
					this.machine.serialize(serializer);
				}
			}
			if (this.hasAssertions())
			{
				Iterator iterator = this.getAssertions().iterator();
				while (iterator.hasNext())
				{
					Assertion item = (Assertion)iterator.next();
					item.serialize(serializer);
				}
			}
			serializer.endElement();
		}
	}
}
