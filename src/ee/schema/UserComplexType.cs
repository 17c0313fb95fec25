/*
 * Models one user-defined XSD complex type while a schema is compiled, and afterwards answers
 * questions about its permitted content during instance validation and static analysis of
 * constructed content. Compilation runs in stages: fixup resolves references, validate checks
 * derivation by extension or restriction and then calls compile, which builds the effective
 * particle through makeExtendedParticle, turns it into a determinized finite state machine, and
 * fills the combined attribute group and the context-determined type maps. elaborate is a separate
 * path that builds the same derived state without validation and marks the type VALIDATED. The
 * derived results are cached in fields and built once, so a later change to the local particle or
 * attributes is not picked up. Many lookups also consult the types registered as extensions of
 * this one, and three nested Callable classes expose the type's properties as component functions
 * keyed by a property name.
 */
using IKVM.Attributes;
using com.weldelia.ee.schema;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using com.weldelia.ee.schema.fsa;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using com.weldelia.config;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using SimpleTypeDefinition = com.weldelia.ee.schema.sdoc.SimpleTypeDefinition;
using StringBuilder = java.lang.StringBuilder;
namespace com.weldelia.ee.schema
{
	[Implements(new string[] { "net.sf.saxon.type.ComplexType", "com.weldelia.ee.schema.UserSchemaComponent", "com.weldelia.ee.schema.SerializableSchemaComponent" })]
	public class UserComplexType : UserDefinedType, ComplexType, UserSchemaComponent, SerializableSchemaComponent
	{
		// Set through setSaxonDebug; when true, recompile and compile write progress to the logger
		// or error output and dump the state machine before and after determinization.
		private bool debug;

		// Content variety code shared by all the predicates: 0 is empty, 1 simple, 3 mixed, and 2
		// is element-only, as serialize and ContentTypeProperties name them. It is 0 until
		// setVariety runs, and validation, extension and restriction can change it, for example
		// from 2 to 0 when the content model turns out to be empty.
		private int variety;

		private bool abstractType;

		// Cached result of computeIsAllContent. It stays false until validate, elaborate or
		// subsumes calls that method, so isAllContent, which compile relies on, is only meaningful
		// after one of them.
		private bool allContent;

		// Locally written attribute uses, attribute group references and wildcard. It is created
		// in the constructor, so it is never null on a constructed instance.
		private AttributeGroupDecl attributes;

		// Combined attribute group including inherited uses. It is null until
		// makeCombinedAttributeGroup or setEmptyCombinedAttributeGroup creates it, and
		// getCombinedAttributeGroup throws while it is null. For a simple base or a base that is
		// not a UserComplexType it can be the same object as attributes.
		private AttributeGroupDecl extendedAttributes;

		// Bit mask of blocked derivations, tested against SchemaType.DERIVATION_EXTENSION and
		// DERIVATION_RESTRICTION in serialize.
		private int block;

		// Reference to the simple content type. When not set explicitly it is filled on demand
		// from the base type by getSimpleContentTypeReference or validateSimpleContent.
		private TypeReference simpleContentTypeRef;

		// The particle as declared locally. Validation may replace it with a simpler equivalent or
		// null it when the content turns out to be empty.
		private Particle particle;

		// Effective content model returned by getParticle: the base content merged with local
		// content for extension, or the simplified local particle otherwise. Null means no element
		// content.
		private Particle extendedParticle;

		private bool restricted;

		// Created empty in the constructor. compile marks its initial state final for simple or
		// empty content, or replaces the whole machine with a determinized one built from the
		// effective particle.
		private FiniteStateMachine machine;

		// Guards compile so the machine is built once. recompile and cancelValidation clear it.
		private bool compiled;

		// Created lazily by addAssertion. validate adds the base type's assertions to it, which is
		// what the subset test in subsumes compares.
		private java.util.Set assertions;

		private Wildcard openContentWildcard;

		// Open content mode code, named by getOpenContentModeString: 0 absent, 1 none, 2
		// interleave, 3 suffix. Only the constructor leaves it at 0.
		private int openContentMode;

		private bool openContentAppliesToEmpty;

		// Maps from element or attribute name to the type declared for it in this type or its base
		// chain, built once by the makeContextDeterminedTypeMap methods and read by the
		// getContextDeterminedType methods.
		private java.util.Map contextDeterminedTypesForElements;

		private java.util.Map contextDeterminedTypesForAttributes;

		// Language version used for this type: 10 by default, overwritten from the compiler in
		// validate and elaborate and read by getLanguageVersion.
		private int xsdVersion;

		// Throws SchemaException unless derived is @base itself or reaches it by walking its chain
		// of base types. At each step the current type's derivation method is tested against
		// block, so a blocked step anywhere in the chain fails. For example, with D extending C, C
		// restricting B and block 0, checking D against B compares B with C, recurses on C, and
		// stops cleanly when C's base is B itself.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public static void checkTypeDerivation(ComplexType derived, SchemaType @base, int block)
		{
			if (!derived.isSameType(@base))
			{
				if ((derived.getDerivationMethod() & block) != 0)
				{
					string message = new StringBuilder().append("Derivation of the requested type ").append(derived.getDescription()).append(" is blocked either by the base type ").append(derived.getDescription()).append(" or by the element declaration").toString();
					throw new SchemaException(message);
				}
				SchemaType schemaType = derived.getBaseType();
				// A type with no base is treated as deriving from xs:anyType. Reaching xs:anyType
				// without having met @base ends the walk with an error.
				if (schemaType == null)
				{
					schemaType = AnyType.getInstance();
				}
				if ((!@base.isSameType(schemaType)))
				{
					if (schemaType == AnyType.getInstance())
					{
						string message = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not derived from the declared type ").append(@base.getDescription()).toString();
						throw new SchemaException(message);
					}
					// A complex ancestor continues the walk by recursion, and any failure further
					// up is reported again with this pair of types in place of the inner message.
					// A simple ancestor hands the rest of the walk to
					// UserSimpleType.isTypeDerivationOK, whose non-null result is an error text
					// appended to the message.
					if ((schemaType.isComplexType()))
					{
						try
						{
							checkTypeDerivation((ComplexType)schemaType, @base, block);
						}
						catch (SchemaException)
						{
							string message = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not validly derived from the declared type ").append(@base.getDescription()).toString();
							throw new SchemaException(message);
						}
					}
					else
					{
						string text = UserSimpleType.isTypeDerivationOK((SimpleType)schemaType, @base, block);
						if (text != null)
						{
							string message = new StringBuilder().append("The requested type ").append(derived.getDescription()).append(" is not validly derived from the declared type ").append(@base.getDescription()).append(". ").append(text).toString();
							throw new SchemaException(message);
						}
					}
				}
			}
		}

		// Finds the particle whose group is an xs:all group within the effective content model, or
		// returns null when there is none. If the top group is not xs:all but contains one, the
		// search descends through the first member of each nested group until an xs:all group
		// appears. When the effective particle is null and the type is an extension, the search
		// moves to a base type that has all content.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual ModelGroupParticle getAllCompositor()
		{
			ModelGroupParticle result;
			if (extendedParticle is ModelGroupParticle)
			{
				ModelGroup group = ((ModelGroupParticle)extendedParticle).getGroup();
				if (group is AllModelGroup)
				{
					result = (ModelGroupParticle)extendedParticle;
					return result;
				}
				if (group.containsAll(true))
				{
					ModelGroupParticle particle = (ModelGroupParticle)extendedParticle;
					for (;;)
					{
						Iterator iterator = group.getParticles().iterator();
						Particle firstMember;
						if (iterator.hasNext())
						{
							firstMember = (Particle)iterator.next();
						}
						else
						{
							string message = "Empty group";
							throw new java.lang.IllegalStateException(message);
						}
						// Descent follows only first members; a first member that is not a group
						// particle ends the loop and reaches the "Failure finding" exception
						// below.
						if (!(firstMember is ModelGroupParticle))
						{
							break;
						}
						// A first member that is the particle just descended from would loop
						// forever, so it is reported as a circular group.
						if (firstMember == particle)
						{
							string message = "Circular group";
							throw new java.lang.IllegalStateException(message);
						}
						particle = (ModelGroupParticle)firstMember;
						group = particle.getGroup();
						if (group is AllModelGroup)
						{
							result = particle;
							return result;
						}
					}
					string message3 = "Failure finding xs:all model group";
					throw new java.lang.IllegalStateException(message3);
				}
				result = null;
				return result;
			}
			if (extendedParticle == null && getDerivationMethod() == SchemaType.DERIVATION_EXTENSION)
			{
				SchemaType baseType = getBaseType();
				SchemaType schemaType = baseType;
				if (baseType is ComplexType && ((ComplexType)schemaType).isAllContent())
				{
					return ((UserComplexType)schemaType).getAllCompositor();
				}
			}
			result = null;
			return result;
		}

		// Computes the effective particle once and caches it in extendedParticle; a null result is
		// recomputed on each call because only a non-null cache returns early. For extension the
		// base's effective particle is combined with the local one; otherwise the local particle
		// is simplified. With a compiler, cycles are checked and some errors reported; with null,
		// those errors throw IllegalStateException. The method may change variety, for example to
		// empty when the merged content is empty.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual Particle makeExtendedParticle(SchemaCompiler compiler)
		{
			Particle result;
			if (extendedParticle != null)
			{
				result = extendedParticle;
			}
			else
			{
				if (compiler != null)
				{
					// Checks the base chain for cycles before any recursion into the base's
					// makeExtendedParticle; a circular chain throws SchemaException from
					// lookForCycles.
					lookForCycles(new Stack(), compiler);
				}
				if (getDerivationMethod() == SchemaType.DERIVATION_EXTENSION)
				{
					ComplexType complexType = (ComplexType)getBaseType();
					// xs:all on either side: an empty base keeps the local particle, an empty
					// extension keeps the base's effective particle, and otherwise the members of
					// both are merged into one new xs:all group, base members first. For example
					// base all(a,b) extended by all(c) gives all(a,b,c).
					if (isAllContent() || complexType.isAllContent())
					{
						if (complexType.isEmptyContent())
						{
							extendedParticle = particle;
						}
						else if (isLocallyEmpty())
						{
							extendedParticle = ((UserComplexType)complexType).getParticle();
						}
						else
						{
							// The base's effective particle is cast to a group particle, so when
							// both sides are non-empty the base must have produced one.
							AllModelGroup allModelGroup = new AllModelGroup();
							allModelGroup.setLocator(this);
							ModelGroupParticle modelGroupParticle = (ModelGroupParticle)((UserComplexType)complexType).makeExtendedParticle(compiler);
							Iterator iterator = modelGroupParticle.getGroup().getParticles().iterator();
							while (iterator.hasNext())
							{
								Particle newMember = (Particle)iterator.next();
								allModelGroup.addParticle(newMember);
							}
							iterator = ((ModelGroupParticle)particle).getGroup().getParticles().iterator();
							while (iterator.hasNext())
							{
								Particle newMember = (Particle)iterator.next();
								allModelGroup.addParticle(newMember);
							}
							allModelGroup.elaborate(compiler);
							ModelGroupParticle mergedParticle = new ModelGroupParticle(getConfiguration(), this);
							mergedParticle.setTarget(allModelGroup);
							mergedParticle.setLocator(this);
							this.extendedParticle = mergedParticle;
							// The merged particle takes its minOccurs from the local particle,
							// which validateExtension requires to equal the base's in XSD 1.1.
							extendedParticle.setMinOccurs(particle.getMinOccurs());
							// Mixed content stays mixed; any other variety becomes element-only,
							// since the merged group has element content.
							variety = ((variety != 3) ? 2 : 3);
						}
						result = extendedParticle;
					}
					else if (complexType is UserComplexType)
					{
						// Non-all extension: a sequence of the base's effective particle followed
						// by the local particle, each left out when null. For example base
						// sequence(a,b) extended by sequence(c) gives a sequence of those two
						// particles.
						SequenceModelGroup sequenceModelGroup = new SequenceModelGroup();
						Particle baseParticle = ((UserComplexType)complexType).makeExtendedParticle(compiler);
						if (baseParticle != null)
						{
							sequenceModelGroup.addParticle(baseParticle);
						}
						if (this.particle != null)
						{
							sequenceModelGroup.addParticle(this.particle);
						}
						// A group that reports itself pointless is replaced by its simplified
						// content: an empty result gives no particle and turns element-only into
						// empty, a single particle is used directly, and more than one keeps the
						// sequence wrapper.
						if (sequenceModelGroup.isPointless(null))
						{
							List simplifiedContentModel = sequenceModelGroup.getSimplifiedContentModel();
							if (simplifiedContentModel.isEmpty())
							{
								extendedParticle = null;
								if (this.variety == 2)
								{
									this.variety = 0;
								}
							}
							else if (simplifiedContentModel.size() == 1)
							{
								extendedParticle = (Particle)simplifiedContentModel.get(0);
							}
							else
							{
								ModelGroupParticle sequenceParticle = new ModelGroupParticle(getConfiguration(), this);
								sequenceParticle.setTarget(sequenceModelGroup);
								extendedParticle = sequenceParticle;
							}
						}
						else
						{
							ModelGroupParticle sequenceParticle = new ModelGroupParticle(getConfiguration(), this);
							sequenceParticle.setTarget(sequenceModelGroup);
							extendedParticle = sequenceParticle;
						}
						if (extendedParticle != null)
						{
							extendedParticle.markVulnerableSubParticles();
						}
						result = extendedParticle;
					}
					else if (complexType is AnyType)
					{
						// The only accepted extension of xs:anyType is an empty one, represented
						// as a lax element wildcard with minOccurs 0 and maxOccurs -1, the value
						// subsumesAll treats as having no upper bound.
						if (isLocallyEmpty())
						{
							ElementWildcard elementWildcard = new ElementWildcard(getConfiguration());
							elementWildcard.setMinOccurs(0);
							elementWildcard.setMaxOccurs(-1);
							elementWildcard.getWildcard().setProcessContents("lax");
							extendedParticle = elementWildcard;
							result = extendedParticle;
							return result;
						}
						// A non-empty extension of xs:anyType marks the type INVALID; with a
						// compiler the error is reported and the local particle is used so
						// compilation can continue.
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						string message = "xs:anyType cannot be extended, because any non-empty extension creates an ambiguity";
						if (compiler == null)
						{
							throw new java.lang.IllegalStateException(message);
						}
						compiler.error(message, this);
						extendedParticle = particle;
						result = particle;
					}
					else
					{
						string message = new StringBuilder().append("Unknown implementation of ComplexType: ").append((complexType == null) ? (object)"null" : ikvm.runtime.Util.getClassFromObject(complexType)).toString();
						throw new java.lang.IllegalStateException(message);
					}
				}
				else
				{
					// Any derivation other than extension uses only the local particle.
					if (particle == null)
					{
						extendedParticle = null;
						result = extendedParticle;
						return result;
					}
					Particle localParticle = particle;
					// A group occurring exactly once whose simplified content is a single particle
					// is replaced by that particle, unless it is xs:all. For example
					// sequence(minOccurs 1, maxOccurs 1) holding only element a becomes a.
					if (localParticle is ModelGroupParticle && localParticle.getMinOccurs() == 1 && localParticle.getMaxOccurs() == 1)
					{
						ModelGroup group = ((ModelGroupParticle)localParticle).getGroup();
						if (group.getSimplifiedContentModel().size() == 1 && (!(group is AllModelGroup)))
						{
							localParticle = (Particle)group.getSimplifiedContentModel().get(0);
						}
					}
					// A pointless group that is empty, element-only, not a choice and without open
					// content applying to empty content makes the type empty. A single simplified
					// member is unwrapped, and anything else keeps the particle as it is.
					if (localParticle.isPointless(null) && localParticle is ModelGroupParticle)
					{
						List simplifiedContentModel = ((ModelGroupParticle)localParticle).getGroup().getSimplifiedContentModel();
						if (variety == 2 && simplifiedContentModel.isEmpty() && !(((ModelGroupParticle)localParticle).getGroup() is ChoiceModelGroup) && (openContentWildcard == null || (!openContentAppliesToEmpty)))
						{
							extendedParticle = null;
							this.variety = 0;
						}
						else if (simplifiedContentModel.size() == 1)
						{
							extendedParticle = (Particle)simplifiedContentModel.get(0);
						}
						else
						{
							extendedParticle = localParticle;
						}
					}
					else
					{
						extendedParticle = localParticle;
					}
					if (extendedParticle != null)
					{
						extendedParticle.markVulnerableSubParticles();
					}
					result = extendedParticle;
				}
			}
			return result;
		}

		// Checks whether element declaration sub in a restricted content model may replace @base
		// from the base content model, returning null when it may or a message for the first
		// failed rule. The rules are checked in order: nillability, fixed values, type derivation,
		// identity constraint counts per kind, then blocked substitutions. compiler must be
		// non-null when @base has identity constraints, because a warning is issued then.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		protected internal static string elementParticleMatches(ElementDecl @base, ElementDecl sub, SchemaCompiler compiler)
		{
			SchemaType type = @base.getType();
			SchemaType subType = sub.getType();
			string result;
			if (sub.isNillable() && !@base.isNillable())
			{
				result = new StringBuilder().append("Element ").append(eName(sub)).append(" in derived type is nillable but element ").append(eName(@base)).append(" in base type is not").toString();
			}
			else if (@base.getFixedValue() != null && sub.getFixedValue() == null)
			{
				result = new StringBuilder().append("Element ").append(eName(@base)).append(" in base type has a fixed value, but element ").append(eName(sub)).append(" in derived type does not").toString();
			}
			else if (@base.getFixedValue() != null && !sub.getFixedValue().getSchemaComparable().Equals(@base.getFixedValue().getSchemaComparable()))
			{
				result = new StringBuilder().append("Element ").append(eName(sub)).append(" in derived type has a different fixed value from element ").append(eName(@base)).append(" in base type").toString();
			}
			else
			{
				bool validlyDerived = true;
				string text = null;
				// A simple type is checked with UserSimpleType.isTypeDerivationOK, whose non-null
				// text becomes the detail appended to the message.
				if (subType.isSimpleType())
				{
					text = UserSimpleType.isTypeDerivationOK((SimpleType)subType, type, 0);
					validlyDerived = (text == null);
				}
				else
				{
					validlyDerived = false;
					// A complex type derives validly only through restriction steps: the walk
					// climbs sub's base chain and stops with failure at the first extension step.
					// For example T2 restricting T1 restricting T0 matches a base type T0 on the
					// third comparison.
					while (subType != null)
					{
						if (type.isSameType(subType))
						{
							validlyDerived = true;
							break;
						}
						if (subType.getDerivationMethod() != SchemaType.DERIVATION_RESTRICTION)
						{
							break;
						}
						subType = subType.getBaseType();
					}
				}
				if (!validlyDerived)
				{
					string detail = (text != null) ? new StringBuilder().append(". ").append(text).toString() : "";
					result = new StringBuilder().append("The type of element ").append(eName(sub)).append(" in the restricted content model is not validly derived from the type of the corresponding element ").append(eName(sub)).append(" in the base content model").append(detail).toString();
				}
				else if (@base.getFixedValue() != null && !@base.getFixedValue().getSchemaComparable().Equals(sub.getFixedValue().getSchemaComparable()))
				{
					result = new StringBuilder().append("The fixed value of element ").append(eName(sub)).append(" in the base content model is not reflected in the corresponding element ").append(eName(sub)).append(" of the restricted content model").toString();
				}
				else
				{
					// Identity constraints are sorted into xs:unique, xs:key and xs:keyref sets
					// for each side and compared only by count. For example a base with two keys
					// and a sub with one gives the xs:key message; equal counts pass, with a
					// warning whenever the base has any constraint.
					HashSet baseUniques = new HashSet(4);
					HashSet baseKeys = new HashSet(4);
					HashSet baseKeyRefs = new HashSet(4);
					Iterator iterator = @base.getIdentityConstraints().iterator();
					while (iterator.hasNext())
					{
						IdentityConstraintReference identityConstraintReference = (IdentityConstraintReference)iterator.next();
						IdentityConstraint target = identityConstraintReference.getTarget();
						if (target is Unique)
						{
							baseUniques.add(target);
						}
						else if (target is Key)
						{
							baseKeys.add(target);
						}
						else if (target is KeyRef)
						{
							baseKeyRefs.add(target);
						}
					}
					HashSet subUniques = new HashSet(4);
					HashSet subKeys = new HashSet(4);
					HashSet subKeyRefs = new HashSet(4);
					Iterator subIterator = sub.getIdentityConstraints().iterator();
					while (subIterator.hasNext())
					{
						IdentityConstraintReference subReference = (IdentityConstraintReference)subIterator.next();
						IdentityConstraint subTarget = subReference.getTarget();
						if (subTarget is Unique)
						{
							subUniques.add(subTarget);
						}
						else if (subTarget is Key)
						{
							subKeys.add(subTarget);
						}
						else if (subTarget is KeyRef)
						{
							subKeyRefs.add(subTarget);
						}
					}
					if (baseUniques.size() > subUniques.size())
					{
						result = new StringBuilder().append("Element ").append(eName(@base)).append("in the base type has an xs:unique constraint that is not present in the restricted type").toString();
					}
					else if (baseKeys.size() > subKeys.size())
					{
						result = new StringBuilder().append("Element ").append(eName(sub)).append(" in the base type has an xs:key constraint that is not present in the restricted type").toString();
					}
					else if (baseKeyRefs.size() > subKeyRefs.size())
					{
						result = new StringBuilder().append("Element ").append(eName(sub)).append(" in the base type has an xs:keyref constraint that is not present in the restricted type").toString();
					}
					else
					{
						if (baseUniques.size() + baseKeys.size() + baseKeyRefs.size() > 0)
						{
							compiler.warning(new StringBuilder().append("Saxon is not able to verify that the identity constraints in element ").append(eName(sub)).append(" are compatible with those in the the base type").toString(), sub);
						}
						// Every substitution blocked in the base must also be blocked in sub. For
						// example a base block of extension and restriction against a sub block of
						// extension leaves the restriction bit in @base.getBlock() &
						// ~sub.getBlock(), which is an error.
						if ((@base.getBlock() & ~sub.getBlock()) != 0)
						{
							result = new StringBuilder().append("The disallowed substitutions of element ").append(eName(sub)).append("in the restricted content model (@block) must be a superset of those in the base content model").toString();
						}
						else
						{
							result = null;
						}
					}
				}
			}
			return result;
		}

		public override net.sf.saxon.om.Function getComponentAsFunction()
		{
			return getComponentAsFunction(this);
		}

		// Clearing compiled makes compile run again and rebuild the state machine. The effective
		// particle, combined attribute group and type maps are reused, because each of their
		// builders returns early when its field is already set.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void recompile(SchemaCompiler compiler)
		{
			if (debug)
			{
				getConfiguration().getStandardErrorOutput().println(new StringBuilder().append("Recompiling type ").append(getDescription()).toString());
			}
			compiled = false;
			compile(compiler);
		}

		// Returns false at once for an invalid fixup or validation status and true when no
		// validation is needed; otherwise it marks the type VALIDATING and runs the checks in
		// order. valid is kept as a 0/1 int so results can be combined with &=. The extension or
		// restriction check runs even after an earlier failure, but compile only runs when every
		// check has passed, and the final status is VALIDATED or INVALID accordingly.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public override bool validate(SchemaCompiler compiler)
		{
			int valid = 1;
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return false;
			}
			if (getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return false;
			}
			if (!isValidationNeeded())
			{
				return true;
			}
			setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
			xsdVersion = compiler.getLanguageVersion();
			if (particle != null)
			{
				// A failing local particle ends validation immediately with the type marked
				// INVALID.
				valid = (particle.validate(compiler) ? 1 : 0);
				if (valid == 0)
				{
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			if (getBaseTypeReference() != null)
			{
				PreparedSchema.validateReference(getBaseTypeReference(), compiler, true);
				if (!getBaseTypeReference().isResolved())
				{
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			SchemaType baseType = getBaseType();
			if (baseType is UserComplexType)
			{
				// The base chain is checked for cycles before the base is validated, so a circular
				// chain raises SchemaException here.
				lookForCycles(new Stack(), compiler);
				valid = (((UserComplexType)baseType).validate(compiler) ? 1 : 0);
				// The base's assertions are added to this type's set, so a derived type carries
				// every assertion of its base; subsumes checks this subset relation.
				Iterator iterator = ((UserComplexType)baseType).getAssertions().iterator();
				while (iterator.hasNext())
				{
					Assertion assertion = (Assertion)iterator.next();
					addAssertion(assertion);
				}
			}
			if (valid != 0 && isSimpleContent())
			{
				valid &= (validateSimpleContent(compiler, baseType) ? 1 : 0);
			}
			if (valid != 0)
			{
				valid = (makeCombinedAttributeGroup(compiler) ? 1 : 0);
			}
			if (valid != 0)
			{
				// makeCombinedAttributeGroup has returned true at this point, so
				// extendedAttributes exists.
				valid = (this.extendedAttributes.validate(compiler) ? 1 : 0);
			}
			if (getDerivationMethod() == SchemaType.DERIVATION_EXTENSION)
			{
				valid &= (validateExtension(compiler, baseType) ? 1 : 0);
			}
			if (getDerivationMethod() == SchemaType.DERIVATION_RESTRICTION)
			{
				valid &= (validateRestriction(compiler, baseType) ? 1 : 0);
			}
			// allContent is recomputed here because compile chooses its branch with isAllContent.
			allContent = computeIsAllContent();
			if (valid != 0)
			{
				compile(compiler);
			}
			setValidationStatus((valid == 0) ? net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID : net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return valid != 0;
		}

		// Builds the content automaton once, skipping INVALID types. Simple or empty content marks
		// the existing initial state final, so the end of content is accepted before any child
		// element. xs:all content only computes the effective particle and builds no machine here.
		// Other content compiles the effective particle into a non-deterministic machine,
		// determinizes it and attaches the open content wildcard. The combined attribute group and
		// the type maps are built last in every case.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void compile(SchemaCompiler compiler)
		{
			if (!compiled && getValidationStatus() != net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				if (debug)
				{
					Logger logger = compiler.getConfiguration().getLogger();
					logger.info(new StringBuilder().append("==== Compiling complex type ").append(getDescription()).toString());
					logger.info(new StringBuilder().append("  simple content: ").append(isSimpleContent()).toString());
					logger.info(new StringBuilder().append("  complex content: ").append(isComplexContent()).toString());
					logger.info(new StringBuilder().append("  all content: ").append(isAllContent()).toString());
					logger.info(new StringBuilder().append("  empty content: ").append(isEmptyContent()).toString());
					logger.info(new StringBuilder().append("  emptiable: ").append(isEmptiable()).toString());
					logger.info(new StringBuilder().append("  mixed content: ").append(isMixedContent()).toString());
					logger.info(new StringBuilder().append("  base type: ").append(getBaseType().getDescription()).toString());
				}
				// Set before any building, so a re-entrant call returns at once; a SchemaException
				// thrown below also leaves the flag set.
				compiled = true;
				if (isSimpleContent() || isEmptyContent())
				{
					machine.getInitialState().setFinalState(true);
				}
				else if (isAllContent())
				{
					makeExtendedParticle(compiler);
				}
				else
				{
					Particle extended = makeExtendedParticle(compiler);
					// An effective particle of null gives a machine that accepts empty content,
					// with the open content wildcard still attached; mode 2 means interleave.
					if (extended == null)
					{
						machine.getInitialState().setFinalState(true);
						machine.setOpenContentWildcard(openContentWildcard, openContentMode == 2);
					}
					else
					{
						// The final state is created first and handed to compileParticle, which
						// returns the initial state of the machine for the whole particle.
						NonDeterminizedState nonDeterminizedState = new NonDeterminizedState(machine);
						nonDeterminizedState.setFinalState(true);
						try
						{
							NonDeterminizedState initialState = FiniteStateMachine.compileParticle(compiler, extended, nonDeterminizedState, this, machine);
							machine.setInitialState(initialState);
							if (debug)
							{
								Logger logger = compiler.getConfiguration().getLogger();
								logger.info(new StringBuilder().append("==== NFSA for complex type ").append(getDescription()).toString());
								machine.display(logger);
							}
							// determinize returns a new machine that replaces the field; the open
							// content wildcard is attached to this new machine.
							machine = FiniteStateMachine.determinize(compiler, machine);
							if (debug)
							{
								Logger logger = compiler.getConfiguration().getLogger();
								logger.info(new StringBuilder().append("==== DFSA for complex type ").append(getDescription()).toString());
								machine.display(logger);
							}
							machine.setOpenContentWildcard(openContentWildcard, openContentMode == 2);
						}
						catch (SchemaException ex)
						{
							// The error is reported with the type's description and then rethrown,
							// so the caller still sees the failure.
							compiler.error(new StringBuilder().append("Error in complex type ").append(getDescription()).append(": ").append(ex.getMessage()).toString(), this);
							throw;
						}
						if (particle != null)
						{
							particle.compile(compiler);
						}
					}
				}
				makeCombinedAttributeGroup(compiler);
				makeContextDeterminedTypeMapForAttributes();
				makeContextDeterminedTypeMapForElements();
			}
		}

		// Sets defaults: no particle, variety 0 (empty) until setVariety runs, open content mode 0
		// (absent), language version 10, and a fresh empty state machine. Only the local attribute
		// group is created; the combined group stays null until it is computed.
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
			setConfiguration(config);
			setLocator(locator);
			attributes = new AttributeGroupDecl(config);
			attributes.setLocator(locator);
		}

		// Sets only the local particle; an already computed effective particle in extendedParticle
		// is not changed.
		public virtual void setParticle(Particle particle)
		{
			this.particle = particle;
		}

		public virtual void setVariety(int variety)
		{
			this.variety = variety;
		}

		// Returns null when this type's content is a valid restriction of @base's content, or a
		// message otherwise; a message starting with "?" is reported by isValidRestriction as
		// undecidable. xs:anyType subsumes everything and Untyped nothing; any other base is cast
		// to UserComplexType. Open content is checked first, then the content models are compared
		// by the base's subsumes.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual string isSubsumedBy(ComplexType @base, SchemaCompiler compiler)
		{
			string result;
			if (@base is AnyType)
			{
				result = null;
			}
			else if (@base is Untyped)
			{
				result = "Untyped does not subsume any other type";
			}
			else
			{
				UserComplexType userComplexType = (UserComplexType)@base;
				Wildcard baseOpenContent = userComplexType.getOpenContentWildcard();
				Wildcard openContent = getOpenContentWildcard();
				if (baseOpenContent == null)
				{
					// Open content on the restriction alone is accepted only when the base
					// particle is an element wildcard with minOccurs 0 and maxOccurs -1, this type
					// has no element content, and the open content wildcard is a subset of that
					// base wildcard.
					if (openContent != null)
					{
						Particle particle = userComplexType.getParticle();
						if (particle is ElementWildcard && particle.getMinOccurs() == 0 && particle.getMaxOccurs() == -1 && (isEmptyContent() || ((ModelGroup)getParticle().getTarget()).getContentModelSize() == 0) && openContent.isSubset(((ElementWildcard)particle).getWildcard(), getNamePool()))
						{
							result = null;
							return result;
						}
						result = "Restricted type has open content; base type does not";
						return result;
					}
				}
				else if (openContent != null)
				{
					if (!openContent.isSubset(baseOpenContent, compiler.getNamePool()))
					{
						result = "Restricted type has an open content wildcard that matches names which are not matched by the open content of the base type";
						return result;
					}
					// A positive compareStrength means the base wildcard's processContents is
					// stronger than the restriction's, which is rejected.
					if (baseOpenContent.compareStrength(openContent) > 0)
					{
						result = "The processContents on the open content wildcard of the restricted type is weaker than that on the open content wildcard of the base type";
						return result;
					}
					// The interleave-against-suffix rule applies only when this type has local
					// content of its own.
					if (!isLocallyEmpty())
					{
						bool baseInterleaved = userComplexType.getOpenContentMode() == 2;
						bool interleaved = getOpenContentMode() == 2;
						if (interleaved && !baseInterleaved)
						{
							result = "Restricted type allows interleaved open content, but base type only allows suffixed open content";
							return result;
						}
					}
				}
				result = userComplexType.subsumes(this, compiler);
			}
			return result;
		}

		public virtual bool isSimpleContent()
		{
			return variety == 1;
		}

		// The set is created on first use; adding the same assertion twice keeps one copy.
		public virtual void addAssertion(Assertion assertion)
		{
			if (assertions == null)
			{
				assertions = new HashSet(4);
			}
			assertions.add(assertion);
		}

		// Adds the use to both the local and the combined group, so the combined group must
		// already exist, for example after setEmptyCombinedAttributeGroup.
		public virtual void addNonInheritedAttributeUse(AttributeUse use)
		{
			attributes.addAttributeUse(use);
			extendedAttributes.addAttributeUse(use);
		}

		public virtual void setNonInheritedAnyAttribute(AttributeWildcard wildcard)
		{
			attributes.setAnyAttribute(wildcard);
			extendedAttributes.setAnyAttribute(wildcard);
		}

		// Starts an empty combined group; because the field is now set, makeCombinedAttributeGroup
		// returns early afterwards and inherits nothing.
		public virtual void setEmptyCombinedAttributeGroup()
		{
			extendedAttributes = new AttributeGroupDecl(getConfiguration());
		}

		public virtual void setAbstract(bool isAbstract)
		{
			abstractType = isAbstract;
		}

		public virtual void setSimpleContentTypeReference(TypeReference @ref)
		{
			simpleContentTypeRef = @ref;
		}

		public virtual void setBlock(int block)
		{
			this.block = block;
		}

		public virtual void setFiniteStateMachine(FiniteStateMachine machine)
		{
			this.machine = machine;
		}

		// Maps the mode text to its code: "interleave" 2, "suffix" 3, "none" 1; any other text
		// throws IllegalArgumentException before appliesToEmpty is stored, though the wildcard has
		// already been set.
		public virtual void setOpenContentWildcard(Wildcard wildcard, string mode, bool appliesToEmpty)
		{
			openContentWildcard = wildcard;
			if ("interleave".Equals(mode))
			{
				openContentMode = 2;
			}
			else if ("suffix".Equals(mode))
			{
				openContentMode = 3;
			}
			else
			{
				if (!"none".Equals(mode))
				{
					string message = new StringBuilder().append("Invalid value of open content mode - ").append(mode).toString();
					throw new java.lang.IllegalArgumentException(message);
				}
				openContentMode = 1;
			}
			openContentAppliesToEmpty = appliesToEmpty;
		}

		public virtual FiniteStateMachine getFiniteStateMachine()
		{
			return machine;
		}

		public virtual Wildcard getOpenContentWildcard()
		{
			return openContentWildcard;
		}

		// Returns the effective particle, not the local one, so it is null until
		// makeExtendedParticle or elaborate has set it.
		public virtual Particle getParticle()
		{
			return extendedParticle;
		}

		// Inverse of the codes set by setOpenContentWildcard, plus "absent" for the constructor
		// default; unknown codes give null.
		public virtual string getOpenContentModeString()
		{
			string result;
			switch (openContentMode)
			{
			case 0:
				result = "absent";
				break;
			case 1:
				result = "none";
				break;
			case 2:
				result = "interleave";
				break;
			case 3:
				result = "suffix";
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		public virtual AttributeGroupDecl getAttributeGroup()
		{
			return attributes;
		}

		// Returns an empty set when no assertion was ever added.
		public virtual java.util.Set getAssertions()
		{
			return assertions ?? java.util.Collections.emptySet();
		}

		// Builds extendedAttributes once; later calls return true at once. For extension from a
		// UserComplexType the base's group is built first, and the new group holds the local uses
		// followed by the base's combined uses, with the two wildcards united. For restriction
		// from a UserComplexType, uses are merged by fingerprint and only the local wildcard is
		// kept. Any other base uses the local group itself. False is returned only when local
		// attributes fail validation or the base's extension build fails.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool makeCombinedAttributeGroup(SchemaCompiler compiler)
		{
			if (extendedAttributes != null)
			{
				return true;
			}
			if (getDerivationMethod() == SchemaType.DERIVATION_EXTENSION)
			{
				// With a null compiler, as elaborate passes, the local attributes are not
				// validated.
				if (compiler != null && !attributes.validate(compiler))
				{
					return false;
				}
				SchemaType baseType = getBaseType();
				if ((baseType.isSimpleType()))
				{
					extendedAttributes = attributes;
				}
				else if (baseType is UserComplexType)
				{
					if (!((UserComplexType)baseType).makeCombinedAttributeGroup(compiler))
					{
						return false;
					}
					extendedAttributes = new AttributeGroupDecl(getConfiguration());
					extendedAttributes.setLocator(this);
					Iterator iterator = getAttributeGroup().getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse attributeUse = (AttributeUse)iterator.next();
						extendedAttributes.addAttributeUse(attributeUse);
					}
					AttributeGroupDecl combinedAttributeGroup = ((UserComplexType)baseType).getCombinedAttributeGroup();
					iterator = combinedAttributeGroup.getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse attributeUse = (AttributeUse)iterator.next();
						extendedAttributes.addAttributeUse(attributeUse);
					}
					AttributeWildcard baseWildcard = combinedAttributeGroup.getAttributeWildcard(compiler);
					AttributeWildcard localWildcard = attributes.getAttributeWildcard(compiler);
					if (baseWildcard != null)
					{
						if (localWildcard != null)
						{
							// When the union of the two wildcards cannot be expressed, the local
							// wildcard is used alone.
							Wildcard wildcard = Wildcard.makeUnion(localWildcard.getWildcard(), baseWildcard.getWildcard(), getNamePool());
							AttributeWildcard combinedWildcard = wildcard.isInexpressible() ? localWildcard : new AttributeWildcard(wildcard);
							extendedAttributes.setAnyAttribute(combinedWildcard);
						}
						else
						{
							extendedAttributes.setAnyAttribute(baseWildcard);
						}
					}
					else
					{
						extendedAttributes.setAnyAttribute(localWildcard);
					}
				}
				else
				{
					extendedAttributes = attributes;
				}
			}
			else
			{
				if (compiler != null && !attributes.validate(compiler))
				{
					return false;
				}
				SchemaType baseType = getBaseType();
				extendedAttributes = new AttributeGroupDecl(getConfiguration());
				extendedAttributes.setLocator(this);
				IntHashMap intHashMap = new IntHashMap(20);
				if (baseType is UserComplexType)
				{
					((UserComplexType)baseType).makeCombinedAttributeGroup(compiler);
					AttributeGroupDecl combinedAttributeGroup = ((UserComplexType)baseType).getCombinedAttributeGroup();
					Iterator iterator = combinedAttributeGroup.getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse attributeUse = (AttributeUse)iterator.next();
						// Inherited uses are keyed by declaration fingerprint, leaving out
						// prohibited ones, so a local use of the same name replaces them.
						if (!attributeUse.isProhibited())
						{
							intHashMap.put(attributeUse.getAttributeDeclaration().getFingerprint(), attributeUse);
						}
					}
					iterator = getAttributeGroup().getAttributeUses().iterator();
					while (iterator.hasNext())
					{
						AttributeUse localUse = (AttributeUse)iterator.next();
						int fingerprint = localUse.getAttributeDeclaration().getFingerprint();
						AttributeUse inheritedUse = (AttributeUse)intHashMap.get(fingerprint);
						// A local prohibited use removes the inherited one; a prohibited use with
						// nothing inherited under that name is put in the map as it stands. For
						// example inherited a and b with local a redeclared and b prohibited gives
						// the local a only.
						if (inheritedUse != null && localUse.isProhibited())
						{
							intHashMap.remove(fingerprint);
						}
						else
						{
							intHashMap.put(fingerprint, localUse);
						}
					}
					iterator = intHashMap.valueIterator();
					while (iterator.hasNext())
					{
						extendedAttributes.addAttributeUse((AttributeUse)iterator.next());
					}
					AttributeWildcard localWildcard = getAttributeGroup().getAttributeWildcard(compiler);
					if (localWildcard != null)
					{
						extendedAttributes.setAnyAttribute(localWildcard);
					}
				}
				else
				{
					extendedAttributes = attributes;
				}
			}
			return true;
		}

		// Readers must run after makeCombinedAttributeGroup; before that this throws
		// IllegalStateException.
		public virtual AttributeGroupDecl getCombinedAttributeGroup()
		{
			if (extendedAttributes == null)
			{
				string message = new StringBuilder().append("Extended attribute group for complex type ").append(getDescription()).append(" has not been computed").toString();
				throw new java.lang.IllegalStateException(message);
			}
			return extendedAttributes;
		}

		// For simple content with no explicit reference, takes the base's reference when the base
		// is simple or walks to a UserComplexType base, and caches the result. Other cases return
		// whatever was set, which may be null.
		public virtual TypeReference getSimpleContentTypeReference()
		{
			if (simpleContentTypeRef == null && isSimpleContent())
			{
				SchemaType baseType = getBaseType();
				if (baseType.isSimpleType())
				{
					simpleContentTypeRef = getBaseTypeReference();
				}
				else if (baseType is UserComplexType)
				{
					simpleContentTypeRef = ((UserComplexType)baseType).getSimpleContentTypeReference();
				}
			}
			return simpleContentTypeRef;
		}

		// Returns null when there is no reference, and unwraps a SimpleTypeDefinition target into
		// its simple type.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual SimpleType getSimpleContentType()
		{
			TypeReference typeReference = getSimpleContentTypeReference();
			SimpleType result;
			if (typeReference == null)
			{
				result = null;
			}
			else
			{
				SimpleType simpleType = (SimpleType)typeReference.getTarget();
				if (simpleType is SimpleTypeDefinition)
				{
					simpleType = ((SimpleTypeDefinition)simpleType).getSimpleType();
				}
				result = simpleType;
			}
			return result;
		}

		// Detects a circular chain of base types. references holds the types currently being
		// walked; finding this type already there reports an error and throws. Otherwise the type
		// pushes itself, resolves its base reference, recurses into a base that is a
		// UserSchemaComponent and pops itself again. For example A based on B based on A gives
		// stacks [A], then [A, B], and A is found on the third visit. The base type reference must
		// be non-null.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.MissingComponentException"
		})]
		public override void lookForCycles(Stack references, SchemaCompiler compiler)
		{
			Iterator iterator = references.iterator();
			while (iterator.hasNext())
			{
				if (((SchemaType)iterator.next()).isSameType(this))
				{
					compiler.error(new StringBuilder().append("The definition of the complex type ").append(getDescription()).append(" is circular").toString(), this);
					string text = "Circular definition found";
					throw new SchemaException(text);
				}
			}
			references.push(this);
			getBaseTypeReference().tryToResolve(compiler);
			if (getBaseTypeReference().isResolved())
			{
				SchemaType schemaType = (SchemaType)getBaseTypeReference().getTarget();
				if (schemaType is UserSchemaComponent)
				{
					((UserSchemaComponent)schemaType).lookForCycles(references, compiler);
				}
			}
			references.pop();
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool validateSimpleContent(SchemaCompiler compiler, SchemaType @base)
		{
			// Chooses the simple content type from a simple base or from a complex base with
			// simple content; a complex base with complex content is an error.
			if (simpleContentTypeRef == null)
			{
				if (@base.isSimpleType())
				{
					simpleContentTypeRef = getBaseTypeReference();
				}
				else if (@base.isComplexType() && ((ComplexType)@base).isSimpleContent())
				{
					simpleContentTypeRef = ((UserComplexType)@base).getSimpleContentTypeReference();
				}
				else
				{
					string text = new StringBuilder().append("The complex type ").append(getDescription()).toString();
					text = new StringBuilder().append(text).append(" has simple content but its base type has complex content").toString();
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			SimpleType simpleType = (SimpleType)PreparedSchema.validateReference(getSimpleContentTypeReference(), compiler, false);
			// A reference that resolves to a SimpleTypeDefinition is retargeted to the type
			// registered under the same name in the prepared schema, unwrapped if needed; a
			// complex type registered there is an error. Only on this path is a UserSimpleType
			// content type validated here.
			if (simpleType is SimpleTypeDefinition)
			{
				SchemaType schemaType = compiler.getPreparedSchema().getSchemaType(simpleType.getStructuredQName());
				if (schemaType != null)
				{
					if (schemaType.isSimpleType())
					{
						if (schemaType is SimpleTypeDefinition)
						{
							schemaType = ((SimpleTypeDefinition)schemaType).getSimpleType();
						}
						TypeReference typeReference = getSimpleContentTypeReference();
						typeReference.setTarget(schemaType);
					}
					else
					{
						string message = new StringBuilder().append("The complex type ").append(getDescription()).toString();
						message = new StringBuilder().append(message).append(" has simple content that references a complex type").toString();
						compiler.error(message, this);
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				if (getSimpleContentType() is UserSimpleType)
				{
					return ((UserSimpleType)getSimpleContentType()).validate(compiler);
				}
			}
			return true;
		}

		// Checks the rules for derivation by extension, reporting each failure and marking the
		// type INVALID. It returns true at once when the base already lists this type among its
		// extension types, so repeated validation skips the checks. The checks cover sealed
		// namespaces, the base's final setting, simple and complex content, xs:all rules for each
		// language version, mixed content, open content and reintroduced attributes and elements.
		// On success it registers this type as an extension with every user-defined ancestor and
		// with built-in simple ancestors.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool validateExtension(SchemaCompiler compiler, SchemaType @base)
		{
			if (@base is UserDefinedType)
			{
				java.util.Set extensionTypes = ((UserDefinedType)@base).getExtensionTypes();
				Iterator iterator = extensionTypes.iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					if (userComplexType.getStructuredQName().equals(getStructuredQName()) && userComplexType.isSameType(this))
					{
						return true;
					}
				}
			}
			EnterpriseConfiguration configuration = getConfiguration();
			string text;
			// A base whose target namespace the configuration reports as sealed cannot be
			// extended.
			if (configuration.isSealedNamespace(@base.getTargetNamespace()))
			{
				text = new StringBuilder().append("It is not possible to extend type ").append(@base.getDescription()).append(" because that type has already been used for validating instance documents or for compiling queries or stylesheets").toString();
				compiler.error(text, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			if (!@base.allowsDerivation(SchemaType.DERIVATION_EXTENSION))
			{
				text = new StringBuilder().append("The complex type ").append(getDescription()).append(" is derived by extension, but the base type prohibits extension").toString();
				compiler.error(text, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			// An element-only extension that adds nothing to an empty base becomes empty, and the
			// local particle is dropped.
			if (variety == 2 && isLocallyEmpty() && isEmptyContent(@base))
			{
				variety = 0;
				particle = null;
			}
			if (isComplexContent() && @base.isSimpleType())
			{
				text = new StringBuilder().append("The type ").append(getDescription()).append(" has complex content so it cannot be based on the simple type ").append(@base.getDescription()).toString();
				compiler.error(text, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			// Version 10 applies the XSD 1.0 xs:all rules; any other version applies the xs:all
			// extension rules of the else branch.
			if (compiler.getLanguageVersion() == 10)
			{
				if (isAllParticle(particle) && !isEmptyContent(@base))
				{
					text = new StringBuilder().append("The type ").append(getDescription()).append(" is defined with xs:all so (in XSD 1.0) it cannot be derived by extension from a non-empty type").toString();
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				if (!isLocallyEmpty() && @base is UserComplexType && isAllParticle(((UserComplexType)@base).particle))
				{
					text = "In XSD 1.0, a type cannot be derived by extension from a type defined using xs:all unless the extension is empty";
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			else
			{
				if (isAllParticle(particle) && @base is UserComplexType)
				{
					if (isAllParticle(((UserComplexType)@base).particle))
					{
						// When both sides use xs:all, a mixed base whose xs:all group is empty is
						// rejected, both particles must have the same minOccurs, and the merged
						// particle must validate.
						AllModelGroup allModelGroup = (AllModelGroup)((ModelGroupParticle)((UserComplexType)@base).particle).getGroup();
						if (allModelGroup.getSimplifiedContentModel().isEmpty() && ((UserComplexType)@base).isMixedContent())
						{
							text = new StringBuilder().append("The type ").append(getDescription()).append(" defined with xs:all cannot be derived by extension from a base type that is defined using xs:all with mixed content but no element content. This is because the base type is treated as if the compositor were xs:sequence rather than xs:all").toString();
							compiler.error(text, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
						if (particle.getMinOccurs() != ((UserComplexType)@base).particle.getMinOccurs())
						{
							text = new StringBuilder().append("The type ").append(getDescription()).append(" defined with xs:all cannot be derived by extension from a base type that is defined using xs:all because the two xs:all particles have different minOccurs values").toString();
							compiler.error(text, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
						Particle extended = makeExtendedParticle(compiler);
						if (!extended.validate(compiler))
						{
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
					}
					else if (!((UserComplexType)@base).isEmptyContent())
					{
						text = new StringBuilder().append("The type ").append(getDescription()).append(" is defined with xs:all so it cannot be derived by extension unless the base type is empty or is itself defined with xs:all").toString();
						compiler.error(text, this);
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				if (!isLocallyEmpty() && !isAllParticle(particle) && @base is UserComplexType && isAllParticle(((UserComplexType)@base).particle))
				{
					text = "A type cannot be derived by extension from a type defined using xs:all unless the extension is empty or the extension is itself defined using xs:all";
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			if (isComplexContent() && @base is UserComplexType && ((UserComplexType)@base).isSimpleContent())
			{
				// In XSD 1.0 an empty extension of a simple-content base is turned into simple
				// content and validation restarts from UNVALIDATED; the restart does not come back
				// here because variety is now 1.
				if (isLocallyEmpty() && compiler.getLanguageVersion() == 10)
				{
					setVariety(1);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED);
					return validate(compiler);
				}
				text = new StringBuilder().append("The type ").append(getDescription()).append(" has complex content so it cannot be derived by extension from the complex type ").append(@base.getDescription()).append(" which has simple content").toString();
				compiler.error(text, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			if (isSimpleContent() && !@base.isSimpleType())
			{
				if (@base is AnyType)
				{
					text = new StringBuilder().append("The type ").append(getDescription()).append(" has simple content so it cannot be derived by extension from xs:anyType").toString();
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				if (!((ComplexType)@base).isSimpleContent())
				{
					text = new StringBuilder().append("The type ").append(getDescription()).append(" has simple content so it cannot be derived by extension from the type ").append(@base.getDescription()).append(" which has complex content").toString();
					compiler.error(text, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
			}
			if ((@base.isComplexType()))
			{
				ComplexType complexType = (ComplexType)@base;
				// A mixed extension needs a mixed or empty base; an element-only extension with
				// local content cannot extend a mixed base.
				if (isMixedContent())
				{
					if (!(@base is AnyType) && !complexType.isMixedContent() && !complexType.isEmptyContent())
					{
						text = new StringBuilder().append("The type ").append(getDescription()).append(" has mixed content, so its base type must have mixed or empty content").toString();
						compiler.error(text, this);
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				else if (particle != null)
				{
					if (@base is ComplexType && complexType.isMixedContent())
					{
						text = new StringBuilder().append("The type ").append(getDescription()).append(" has element-only content, so it cannot be derived by extension from a type with mixed content").toString();
						compiler.error(text, this);
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				else if (isLocallyEmpty() && @base is ComplexType && complexType.isMixedContent())
				{
					setVariety(3);
				}
				if (@base is UserComplexType)
				{
					// Without local open content the base's wildcard and mode are taken over. With
					// both present, a base in interleave mode combined with a local mode other
					// than interleave is rejected, and otherwise the wildcard becomes the union of
					// both.
					if (this.openContentWildcard == null)
					{
						this.openContentWildcard = ((UserComplexType)@base).getOpenContentWildcard();
						this.openContentMode = ((UserComplexType)@base).getOpenContentMode();
					}
					else
					{
						Wildcard openContentWildcard = ((UserComplexType)@base).getOpenContentWildcard();
						bool baseInterleaved = ((UserComplexType)@base).getOpenContentMode() == 2;
						if (openContentWildcard != null)
						{
							if (this.openContentWildcard != null && baseInterleaved && this.openContentMode != 2)
							{
								text = new StringBuilder().append("Invalid extension. The type ").append(getDescription()).append(" has interleaved open content, but its base type has suffix open content").toString();
								compiler.error(text, this);
								setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
								return false;
							}
							if (this.openContentWildcard != null)
							{
								this.openContentWildcard = Wildcard.makeUnion(this.openContentWildcard, openContentWildcard, getNamePool());
							}
						}
					}
				}
				if (isComplexContent())
				{
					Particle extended = makeExtendedParticle(compiler);
					// A null merged particle counts as valid.
					int extendedValid = (extended != null && !extended.validate(compiler)) ? 0 : 1;
					if (extendedValid == 0)
					{
						setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				// Each local attribute is looked up at every restriction step in the base chain,
				// and its type must derive from the type found there. For example A declares @x as
				// xs:int, B restricts A and prohibits @x, and C extends B with @x as xs:string:
				// the check at A fails.
				Iterator attributeUses = attributes.getAttributeUses().iterator();
				while (attributeUses.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)attributeUses.next();
					StructuredQName targetComponentName = attributeUse.getTargetComponentName();
					if (@base is UserComplexType)
					{
						SchemaType schemaType = @base;
						while (schemaType is UserComplexType)
						{
							int derivationMethod = schemaType.getDerivationMethod();
							SchemaType baseType = schemaType.getBaseType();
							if (baseType is UserComplexType && derivationMethod == SchemaType.DERIVATION_RESTRICTION)
							{
								AttributeUse baseUse = ((UserComplexType)baseType).getCombinedAttributeGroup().getAttributeUse(targetComponentName);
								if (baseUse != null)
								{
									SimpleType type = baseUse.getAttributeDeclaration().getType();
									if (type != null)
									{
										SimpleType localType = attributeUse.getAttributeDeclaration().getType();
										try
										{
											localType.checkTypeDerivationIsOK(type, 0);
										}
										catch (SchemaException ex)
										{
											text = new StringBuilder().append("The type ").append(getDescription()).append(" is derived by extension, and reintroduces attribute ").append(targetComponentName.getStructuredQName().getEQName()).append(" which was defined in the content model of the ancestor type ").append(baseType.getDescription()).append(" with an incompatible type. ").append(ex.getMessage()).toString();
											compiler.error(text, this);
											setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
											return false;
										}
									}
								}
							}
							schemaType = baseType;
						}
					}
				}
				// Applies the same reintroduction check to every element name the local particle
				// permits, comparing local and ancestral element types.
				if (particle != null)
				{
					IntHashSet intHashSet = new IntHashSet(10);
					particle.gatherAllPermittedElements(intHashSet, true);
					IntIterator intIterator = intHashSet.iterator();
					while (intIterator.hasNext())
					{
						int elementName = intIterator.next();
						if (@base is UserComplexType)
						{
							SchemaType schemaType = @base;
							while (schemaType is UserComplexType)
							{
								int derivationMethod = schemaType.getDerivationMethod();
								SchemaType baseType = schemaType.getBaseType();
								if (baseType is UserComplexType && derivationMethod == SchemaType.DERIVATION_RESTRICTION)
								{
									SchemaType elementParticleType = ((UserComplexType)baseType).getElementParticleType(elementName, false);
									if (elementParticleType != null)
									{
										SchemaType localType = particle.getElementParticleType(elementName);
										try
										{
											localType.checkTypeDerivationIsOK(elementParticleType, 0);
										}
										catch (SchemaException ex)
										{
											text = new StringBuilder().append("The type ").append(getDescription()).append(" is derived by extension, and reintroduces element ").append(getNamePool().getClarkName(elementName)).append(" which was defined in the content model of the ancestor type ").append(baseType.getDescription()).append(" with an incompatible type. ").append(ex.getMessage()).toString();
											compiler.error(text, this);
											setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
											return false;
										}
									}
								}
								schemaType = baseType;
							}
						}
					}
				}
			}
			// Registers this type with each ancestor: user-defined ancestors record it directly,
			// built-in simple ancestors are recorded in the prepared schema by fingerprint, and
			// the walk ends at the first ancestor of neither kind.
			SchemaType ancestor = @base;
			while (true)
			{
				if (ancestor is UserDefinedType)
				{
					if (ancestor is SimpleTypeDefinition)
					{
						ancestor = ((SimpleTypeDefinition)ancestor).getSimpleType();
					}
					((UserDefinedType)ancestor).registerExtensionType(this);
					ancestor = ancestor.getBaseType();
				}
				else if (ancestor is SimpleType && ((SimpleType)ancestor).isBuiltInType())
				{
					compiler.getPreparedSchema().registerExtensionOfBuiltInType(ancestor.getFingerprint(), this);
					ancestor = ancestor.getBaseType();
				}
				else
				{
					break;
				}
			}
			return true;
		}

		// Checks the rules for derivation by restriction, reporting each failure and marking the
		// type INVALID. The base must allow restriction and must not be simple; then simple
		// content, mixed content and local particle simplification are handled before
		// isValidRestriction compares attributes and content models. A base that is neither simple
		// nor complex passes.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private bool validateRestriction(SchemaCompiler compiler, SchemaType @base)
		{
			if (!@base.allowsDerivation(SchemaType.DERIVATION_RESTRICTION))
			{
				string text = new StringBuilder().append("The complex type ").append(getDescription()).append(" is derived by restriction, but the base type prohibits restriction").toString();
				compiler.error(text, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			// Element-only content whose local particle is empty, with no open content applying to
			// empty content, becomes empty content.
			if (variety == 2 && (openContentWildcard == null || (!openContentAppliesToEmpty)) && isLocallyEmpty())
			{
				variety = 0;
				particle = null;
			}
			if ((@base.isSimpleType()))
			{
				string message = new StringBuilder().append("The complex type ").append(getDescription()).toString();
				message = new StringBuilder().append(message).append(" is defined as a restriction of the simple type ").toString();
				message = new StringBuilder().append(message).append(@base.getDescription()).toString();
				compiler.error(message, this);
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			if (@base.isComplexType())
			{
				ComplexType complexType = (ComplexType)@base;
				int checkedAgainstBase = 0;
				// Simple content over a simple-content base needs a content type derived from the
				// base's. Over a complex base, the base must be mixed and emptiable, and the
				// content type must have a base other than xs:anySimpleType.
				if (isSimpleContent())
				{
					if (complexType.isSimpleContent())
					{
						SimpleType simpleContentType = getSimpleContentType();
						SimpleType other = complexType.getSimpleContentType();
						string derivationError;
						if (simpleContentType == null || other == null)
						{
							derivationError = "Cannot establish the simple content type";
						}
						else
						{
							derivationError = UserSimpleType.isTypeDerivationOK(simpleContentType, other, 0);
						}
						if (derivationError == null)
						{
							checkedAgainstBase = 1;
						}
						else
						{
							string message = new StringBuilder().append("The complex type ").append(getDescription()).append(" has simple content of a type that is not validly derived from that of the base type. ").append(derivationError).toString();
							compiler.error(message, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
					}
					if (checkedAgainstBase == 0)
					{
						if (!complexType.isMixedContent())
						{
							string message = new StringBuilder().append("The complex type ").append(getDescription()).toString();
							message = new StringBuilder().append(message).append(" has simple content so its base type, if complex, must have mixed content").toString();
							compiler.error(message, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
						if (!((ComplexType)@base).isEmptiable())
						{
							string message = new StringBuilder().append("The complex type ").append(getDescription()).append(" has simple content so its base type, if complex, must allow empty content").toString();
							compiler.error(message, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
						SchemaType baseType = getSimpleContentType().getBaseType();
						if (baseType == null || (baseType is AnySimpleType))
						{
							string message = new StringBuilder().append("The complex type ").append(getDescription()).append(" has simple content and its base type is a mixed complex type, so it must specify a simpleType").toString();
							compiler.error(message, this);
							setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
					}
				}
				else if (complexType.isSimpleContent())
				{
					string message = new StringBuilder().append("The complex type ").append(getDescription()).append(" has complex content, but is derived by restriction from a base type that has simple content").toString();
					compiler.error(message, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				if (isMixedContent() && !((ComplexType)@base).isMixedContent())
				{
					string message = new StringBuilder().append("The complex type ").append(getDescription()).append(" has mixed content so its base type must also have mixed content").toString();
					compiler.error(message, this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				if (particle != null)
				{
					// A pointless local group is simplified: empty element-only content not from a
					// choice and without applicable open content becomes empty, and a single
					// member outside xs:all replaces the group.
					if (particle.isPointless(null))
					{
						ModelGroup group = ((ModelGroupParticle)particle).getGroup();
						List simplifiedContentModel = group.getSimplifiedContentModel();
						if (variety == 2 && simplifiedContentModel.isEmpty() && !(group is ChoiceModelGroup) && (openContentWildcard == null || (!openContentAppliesToEmpty)))
						{
							particle = null;
							this.variety = 0;
						}
						else if (simplifiedContentModel.size() == 1 && (!(group is AllModelGroup)))
						{
							particle = (Particle)simplifiedContentModel.get(0);
						}
					}
					else if (particle is ModelGroupParticle && particle.getMinOccurs() == 1 && particle.getMaxOccurs() == 1)
					{
						((ModelGroupParticle)particle).getGroup().getSimplifiedContentModel();
					}
				}
				return isValidRestriction(@base, compiler);
			}
			return true;
		}

		// Stores and returns whether the content uses xs:all: the local group contains an xs:all
		// group, or a type with no local particle extends a base with all content. Simple content
		// returns false without changing the field.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual bool computeIsAllContent()
		{
			if (isSimpleContent())
			{
				return false;
			}
			if (particle is ModelGroupParticle && ((ModelGroupParticle)particle).getGroup().containsAll(true))
			{
				allContent = true;
				return true;
			}
			if (particle == null && getDerivationMethod() == SchemaType.DERIVATION_EXTENSION)
			{
				SchemaType schemaType = getBaseType();
				if (schemaType is ComplexType && ((ComplexType)schemaType).isAllContent())
				{
					allContent = true;
					return true;
				}
			}
			allContent = false;
			return false;
		}

		// True when the type adds no local element content: no particle, maxOccurs 0, or an empty
		// xs:all or sequence group, or an empty choice with minOccurs 0. An empty choice with
		// minOccurs 1 is not locally empty. Simple content is never locally empty.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		private bool isLocallyEmpty()
		{
			bool result;
			if (isSimpleContent())
			{
				result = false;
			}
			else if (particle == null || particle.getMaxOccurs() == 0)
			{
				result = true;
			}
			else if (particle is ModelGroupParticle)
			{
				ModelGroup group = ((ModelGroupParticle)particle).getGroup();
				result = group.isEmpty() && (group is AllModelGroup || group is SequenceModelGroup || (group is ChoiceModelGroup && particle.getMinOccurs() == 0));
			}
			else
			{
				result = false;
			}
			return result;
		}

		private bool isEmptyContent(SchemaType type)
		{
			return type is ComplexType && ((ComplexType)type).isEmptyContent();
		}

		public virtual bool isComplexContent()
		{
			return variety != 1;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		private static bool isAllParticle(Particle particle)
		{
			return particle is ModelGroupParticle && ((ModelGroupParticle)particle).getGroup() is AllModelGroup;
		}

		public virtual bool isMixedContent()
		{
			return variety == 3;
		}

		public virtual bool isEmptyContent()
		{
			return variety == 0;
		}

		public virtual int getOpenContentMode()
		{
			return openContentMode;
		}

		// Looks the element up in the effective particle first. When that fails and
		// considerExtensions is set, a match by the open content wildcard gives xs:anyType, and
		// otherwise each extension type is asked without further extensions: one distinct answer
		// is returned, and two different answers give xs:anyType.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual SchemaType getElementParticleType(int elementName, bool considerExtensions)
		{
			Particle particle = getParticle();
			SchemaType result = (particle != null) ? particle.getElementParticleType(elementName) : null;
			if (result != null)
			{
				return result;
			}
			if (considerExtensions)
			{
				if (openContentWildcard != null && openContentWildcard.matches(elementName, true, getConfiguration(), this))
				{
					return AnyType.getInstance();
				}
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					SchemaType elementParticleType = userComplexType.getElementParticleType(elementName, false);
					if (elementParticleType != null)
					{
						if (result != null)
						{
							if (result != elementParticleType)
							{
								result = AnyType.getInstance();
								return result;
							}
						}
						else
						{
							result = elementParticleType;
						}
					}
				}
			}
			return result;
		}

		// Returns true for xs:anyType or for this same type, and false when either type is
		// INVALID. Otherwise both combined attribute groups are built and the base is compiled;
		// the attributes must form a valid restriction, then this type is compiled so the machines
		// exist before isSubsumedBy compares content models. A message starting with "?" is
		// reported as undecidable with the "?" removed.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual bool isValidRestriction(SchemaType @base, SchemaCompiler compiler)
		{
			bool result;
			if (@base is net.sf.saxon.type.AnyType)
			{
				result = true;
			}
			else if (this == @base)
			{
				result = true;
			}
			else if (getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID || @base.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				result = false;
			}
			else
			{
				ComplexType complexType = (ComplexType)@base;
				makeCombinedAttributeGroup(compiler);
				if (complexType is UserComplexType)
				{
					UserComplexType baseComplexType = (UserComplexType)complexType;
					baseComplexType.makeCombinedAttributeGroup(compiler);
					if (!baseComplexType.compiled)
					{
						baseComplexType.compile(compiler);
					}
				}
				if (complexType is UserComplexType && !getCombinedAttributeGroup().isValidRestriction(((UserComplexType)complexType).getCombinedAttributeGroup(), compiler))
				{
					compiler.error(new StringBuilder().append("The attributes of complex type ").append(getDescription()).append(" are not a restricted subset of the attributes of the type ").append(@base.getDescription()).toString(), this);
					result = false;
				}
				else
				{
					if (!this.compiled)
					{
						compile(compiler);
					}
					string text = isSubsumedBy(complexType, compiler);
					if (text != null)
					{
						if (text.StartsWith("?"))
						{
							compiler.error(new StringBuilder().append("Saxon is unable to determine whether or not the content model of the complex type ").append(getDescription()).append(" is a valid restriction of the content model of the type ").append(@base.getDescription()).append(". ").append(text.Substring(1)).toString(), this);
						}
						else
						{
							compiler.error(new StringBuilder().append("The content model of the complex type ").append(getDescription()).append(" is not a valid restriction of the content model of the type ").append(@base.getDescription()).append(". ").append(text).toString(), this);
						}
						result = false;
					}
					else
					{
						result = true;
					}
				}
			}
			return result;
		}

		public virtual bool isAllContent()
		{
			return allContent;
		}

		// Based on the effective particle, so it returns true when that particle has not been
		// computed yet.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual bool isEmptiable()
		{
			Particle particle = getParticle();
			return particle == null || particle.isEmptiable();
		}

		// Built once; later calls return without work because the map is already set.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void makeContextDeterminedTypeMapForAttributes()
		{
			if (contextDeterminedTypesForAttributes != null)
			{
				return;
			}
			contextDeterminedTypesForAttributes = new java.util.HashMap();
			gatherContextDeterminedTypesForAttributes(contextDeterminedTypesForAttributes);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void makeContextDeterminedTypeMapForElements()
		{
			if (contextDeterminedTypesForElements != null)
			{
				return;
			}
			contextDeterminedTypesForElements = new java.util.HashMap();
			gatherContextDeterminedTypesForElements(contextDeterminedTypesForElements);
		}

		// Unlike getElementParticleType, the open content wildcard is consulted even when
		// considerExtensions is false, and it overrides a declared cardinality.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual int getElementParticleCardinality(int elementName, bool considerExtensions)
		{
			Particle particle = getParticle();
			// EMPTY is the cardinality used when the element is not declared. A matching open
			// content wildcard gives ALLOWS_ZERO_OR_MORE, the union of EMPTY with ALLOWS_ZERO_OR_ONE.
			// Extension types are combined with Cardinality.union, stopping early at
			// ALLOWS_ZERO_OR_MORE since nothing wider can result.
			int cardinality = (particle != null) ? particle.getElementParticleCardinality(elementName) : StaticProperty.EMPTY;
			if (openContentWildcard != null && openContentWildcard.matches(elementName, true, getConfiguration(), this))
			{
				return StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			if (considerExtensions)
			{
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					if (cardinality == StaticProperty.ALLOWS_ZERO_OR_MORE)
					{
						return cardinality;
					}
					int elementParticleCardinality = userComplexType.getElementParticleCardinality(elementName, false);
					cardinality = Cardinality.union(cardinality, elementParticleCardinality);
				}
			}
			return cardinality;
		}

		// A non-prohibited use in the combined group gives its declared type. Otherwise the
		// extension types are asked: one distinct type is returned, and different types give
		// xs:anySimpleType. Failing that, the combined wildcard decides: skip gives
		// xs:anySimpleType, strict gives the global declaration's type or null, any other mode
		// gives the global type or xs:anySimpleType. A name that no wildcard matches gives null.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual SimpleType getAttributeUseType(StructuredQName attributeName)
		{
			AttributeGroupDecl combinedAttributeGroup = getCombinedAttributeGroup();
			AttributeUse attributeUse = combinedAttributeGroup.getAttributeUse(attributeName);
			SimpleType result;
			if (attributeUse != null && !attributeUse.isProhibited())
			{
				result = ((AttributeDecl)attributeUse.getTarget()).getType();
			}
			else
			{
				SimpleType simpleType = null;
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					SimpleType attributeUseType = userComplexType.getAttributeUseType(attributeName);
					if (attributeUseType != null)
					{
						if (simpleType != null)
						{
							if (simpleType != attributeUseType)
							{
								result = AnySimpleType.getInstance();
								return result;
							}
						}
						else
						{
							simpleType = attributeUseType;
						}
					}
				}
				if (simpleType != null)
				{
					result = simpleType;
				}
				else
				{
					// The wildcard is read without a compiler, so no errors are reported from
					// here.
					AttributeWildcard attributeWildcard = combinedAttributeGroup.getAttributeWildcard(null);
					if (attributeWildcard == null)
					{
						result = null;
					}
					else
					{
						Wildcard wildcard = attributeWildcard.getWildcard();
						if (wildcard.matches(attributeName, false, getConfiguration(), null))
						{
							switch (wildcard.getProcessContents())
							{
							case "skip":
								result = AnySimpleType.getInstance();
								break;
							case "strict":
							{
								// Global attribute declarations are looked up in the
								// configuration's super schema.
								AttributeDecl attributeDecl = getConfiguration().getSuperSchema().getAttributeDecl(attributeName);
								if (attributeDecl != null)
								{
									result = attributeDecl.getType();
								}
								else
								{
									result = null;
								}
								break;
							}
							default:
							{
								AttributeDecl attributeDecl = getConfiguration().getSuperSchema().getAttributeDecl(attributeName);
								if (attributeDecl != null)
								{
									result = attributeDecl.getType();
								}
								else
								{
									result = AnySimpleType.getInstance();
								}
								break;
							}
							}
						}
						else
						{
							result = null;
						}
					}
				}
			}
			return result;
		}

		// A declared use gives its own cardinality even when prohibited, unlike
		// getAttributeUseType, which skips prohibited uses.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual int getAttributeUseCardinality(StructuredQName attributeName)
		{
			AttributeGroupDecl combinedAttributeGroup = getCombinedAttributeGroup();
			AttributeUse attributeUse = combinedAttributeGroup.getAttributeUse(attributeName);
			int result;
			if (attributeUse != null)
			{
				result = attributeUse.getCardinality();
			}
			else
			{
				// Cardinalities of extension types are OR-ed together. 0 means none of them
				// declares the attribute, and the wildcard then decides: ALLOWS_ZERO_OR_ONE if it
				// matches, EMPTY if not.
				int cardinality = 0;
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					int attributeUseCardinality = userComplexType.getAttributeUseCardinality(attributeName);
					cardinality |= attributeUseCardinality;
				}
				if (cardinality != 0)
				{
					result = cardinality;
				}
				else
				{
					AttributeWildcard attributeWildcard = combinedAttributeGroup.getAttributeWildcard(null);
					if (attributeWildcard == null)
					{
						result = StaticProperty.EMPTY;
					}
					else
					{
						Wildcard wildcard = attributeWildcard.getWildcard();
						if (wildcard.matches(attributeName, false, getConfiguration(), null))
						{
							result = StaticProperty.ALLOWS_ZERO_OR_ONE;
						}
						else
						{
							result = StaticProperty.EMPTY;
						}
					}
				}
			}
			return result;
		}

		// True when the combined group has any use or a wildcard, or when any extension type
		// allows attributes. The combined group must already be built.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual bool allowsAttributes()
		{
			AttributeGroupDecl combinedAttributeGroup = getCombinedAttributeGroup();
			bool result;
			if (!combinedAttributeGroup.getAttributeUses().isEmpty())
			{
				result = true;
			}
			else if (combinedAttributeGroup.getAttributeWildcard(null) != null)
			{
				result = true;
			}
			else
			{
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					if (userComplexType.allowsAttributes())
					{
						result = true;
						return result;
					}
				}
				result = false;
			}
			return result;
		}

		// Checks the effective particle first, then asks each extension type in turn, which also
		// asks its own extensions.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public virtual bool containsElementWildcard()
		{
			bool result;
			if (extendedParticle != null && extendedParticle.containsElementWildcard())
			{
				result = true;
			}
			else
			{
				Iterator iterator = getExtensionTypes().iterator();
				while (iterator.hasNext())
				{
					UserComplexType userComplexType = (UserComplexType)iterator.next();
					if (userComplexType.containsElementWildcard())
					{
						result = true;
						return result;
					}
				}
				result = false;
			}
			return result;
		}

		// Fills the base chain's entries first, so entries for the same name from this type
		// overwrite inherited ones. Names come from the effective particle and are converted from
		// fingerprints to qualified names through the name pool.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private void gatherContextDeterminedTypesForElements(java.util.Map map)
		{
			SchemaType baseType = getBaseType();
			if (baseType is UserComplexType)
			{
				((UserComplexType)baseType).gatherContextDeterminedTypesForElements(map);
			}
			Particle particle = getParticle();
			if (particle != null)
			{
				IntHashSet intHashSet = new IntHashSet();
				particle.gatherAllPermittedElements(intHashSet, true);
				IntIterator intIterator = intHashSet.iterator();
				while (intIterator.hasNext())
				{
					int elementName = intIterator.next();
					SchemaType elementParticleType = getElementParticleType(elementName, false);
					map.put(getNamePool().getStructuredQName(elementName), elementParticleType);
				}
			}
		}

		// Base entries go in first so local ones overwrite them; prohibited local uses are
		// skipped, and types come from getAttributeUseType, which needs the combined group.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private void gatherContextDeterminedTypesForAttributes(java.util.Map map)
		{
			SchemaType baseType = getBaseType();
			if (baseType is UserComplexType)
			{
				((UserComplexType)baseType).gatherContextDeterminedTypesForAttributes(map);
			}
			Iterator iterator = getAttributeGroup().getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				if (!attributeUse.isProhibited())
				{
					StructuredQName targetComponentName = attributeUse.getTargetComponentName();
					SimpleType attributeUseType = getAttributeUseType(targetComponentName);
					map.put(targetComponentName, attributeUseType);
				}
			}
		}

		// Adds nothing when the effective particle is null, even if extension types exist;
		// otherwise the extension types recorded in extendedTypes add their children too.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void gatherAllPermittedChildren(IntHashSet children, bool ignoreWildcards)
		{
			Particle particle = getParticle();
			if (particle != null)
			{
				particle.gatherAllPermittedElements(children, ignoreWildcards);
				if (extendedTypes != null)
				{
					Iterator iterator = extendedTypes.iterator();
					while (iterator.hasNext())
					{
						UserComplexType userComplexType = (UserComplexType)iterator.next();
						userComplexType.gatherAllPermittedChildren(children, ignoreWildcards);
					}
				}
			}
		}

		// Adds every element name permitted at any depth. A -1 among the children is copied to the
		// result and ends the walk, as does meeting a complex type that is not a UserComplexType.
		// Recursion is guarded by descendants.add, which returns false for a name already present,
		// so a recursive content model visits each name once.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual void gatherAllPermittedDescendants(IntHashSet descendants)
		{
			Particle particle = getParticle();
			if (particle != null)
			{
				IntHashSet intHashSet = new IntHashSet(16);
				gatherAllPermittedChildren(intHashSet, false);
				if (intHashSet.contains(-1))
				{
					descendants.add(-1);
					return;
				}
				IntIterator intIterator = intHashSet.iterator();
				while (intIterator.hasNext())
				{
					int child = intIterator.next();
					if (descendants.add(child))
					{
						// Every permitted child must have a declared type; a missing one throws
						// AssertionError.
						SchemaType elementParticleType = getElementParticleType(child, true);
						if (elementParticleType == null)
						{
							string message = new StringBuilder().append("Child particle ").append(child).append(" not found").toString();
							throw new java.lang.AssertionError(message);
						}
						if (elementParticleType is ComplexType)
						{
							if (!(elementParticleType is UserComplexType))
							{
								descendants.add(-1);
								return;
							}
							((UserComplexType)elementParticleType).gatherAllPermittedDescendants(descendants);
						}
					}
				}
			}
		}

		// Collects the types declared for elementName at any depth into found. visited holds child
		// types already walked so recursive types are not re-entered. Finding xs:anyType, either
		// for the element itself or from a -1 among the children, stops the search at this level.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private void getDescendantElementTypes(int elementName, java.util.Set visited, java.util.Set found)
		{
			Particle particle = getParticle();
			if (particle != null)
			{
				SchemaType elementParticleType = getElementParticleType(elementName, true);
				if (elementParticleType != null)
				{
					found.add(elementParticleType);
					if (elementParticleType == AnyType.getInstance())
					{
						return;
					}
				}
				IntHashSet intHashSet = new IntHashSet(16);
				gatherAllPermittedChildren(intHashSet, false);
				if (intHashSet.contains(-1))
				{
					found.add(AnyType.getInstance());
					return;
				}
				IntIterator intIterator = intHashSet.iterator();
				while (intIterator.hasNext())
				{
					int child = intIterator.next();
					SchemaType childType = getElementParticleType(child, true);
					if (childType == null)
					{
						string message = new StringBuilder().append("Child particle ").append(child).append(" not found").toString();
						throw new java.lang.AssertionError(message);
					}
					if (!visited.contains(childType))
					{
						visited.add(childType);
						if (childType is ComplexType)
						{
							if (!(childType is UserComplexType))
							{
								found.add(childType);
							}
							else
							{
								((UserComplexType)childType).getDescendantElementTypes(elementName, visited, found);
							}
						}
					}
				}
			}
		}

		// Returns null when this base type subsumes sub, else a message. sub must carry every
		// assertion of the base: base {p} with sub {p, q} passes, and sub {q} fails. Then the base
		// or the sub having xs:all content, or sub being empty, are handled separately; otherwise
		// the two state machines are compared.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		private string subsumes(UserComplexType sub, SchemaCompiler compiler)
		{
			computeIsAllContent();
			string result;
			if (!sub.getAssertions().containsAll(getAssertions()))
			{
				result = new StringBuilder().append("The assertions defined on complex type ").append(getDescription()).append(" are not a subset of the assertions defined on the type ").append(sub.getDescription()).toString();
			}
			else
			{
				sub.computeIsAllContent();
				if (isAllContent())
				{
					result = AllModelGroup.allSubsumes(this, sub, compiler);
				}
				else if (sub.isAllContent())
				{
					result = subsumesAll(sub, compiler);
				}
				else if (sub.isEmptyContent())
				{
					if (isEmptiable())
					{
						result = null;
					}
					else
					{
						result = "Derived type has empty content model, but base type does not allow empty content";
					}
				}
				else
				{
					result = FiniteStateMachine.subsumesMachine(machine, sub.machine, compiler);
				}
			}
			return result;
		}

		// Checks a restriction whose content uses xs:all. With one element particle the sub's
		// local particle is temporarily swapped for that element, so computeIsAllContent no longer
		// sees xs:all during subsumes, and restored afterwards. Otherwise the base's effective
		// particle must be an element wildcard that matches every member, with member occurrences
		// summed. For example a wildcard with minOccurs 0 and maxOccurs 5 against members a(1..1)
		// and b(0..2) gives totals 1 and 3, which pass.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual string subsumesAll(UserComplexType sub, SchemaCompiler compiler)
		{
			AllModelGroup allModelGroup = (AllModelGroup)sub.getAllCompositor().getGroup();
			string result;
			if (allModelGroup.getNumberOfElementParticles() == 1)
			{
				SequenceModelGroup sequenceModelGroup = new SequenceModelGroup();
				sequenceModelGroup.addParticle((Particle)allModelGroup.getSimplifiedContentModel().get(0));
				Particle particle = sub.getParticle();
				sub.setParticle((Particle)allModelGroup.getSimplifiedContentModel().get(0));
				string text = subsumes(sub, compiler);
				sub.setParticle(particle);
				result = text;
			}
			else
			{
				Particle baseParticle = makeExtendedParticle(compiler);
				Configuration configuration = getConfiguration();
				if (baseParticle is ElementWildcard)
				{
					int minTotal = 0;
					int maxTotal = 0;
					Iterator iterator = allModelGroup.getParticles().iterator();
					while (iterator.hasNext())
					{
						Particle member = (Particle)iterator.next();
						minTotal += member.getMinOccurs();
						maxTotal += member.getMaxOccurs();
						if (!((ElementWildcard)baseParticle).getWildcard().matches(member.getTargetComponentName(), true, configuration, this))
						{
							string uRI = member.getTargetComponentName().getURI();
							result = new StringBuilder().append("The base type does not allow elements in ").append(("".Equals(uRI)) ? "no namespace" : new StringBuilder().append("namespace ").append(uRI).toString()).toString();
							return result;
						}
					}
					if (minTotal < baseParticle.getMinOccurs())
					{
						result = "The derived type allows fewer elements to appear than the base type requires in its @minOccurs";
					}
					else if (baseParticle.getMaxOccurs() >= 0 && maxTotal > baseParticle.getMaxOccurs())
					{
						result = "The derived type allows more elements to appear than the base type permits in its @maxOccurs";
					}
					else
					{
						result = null;
					}
				}
				else
				{
					result = "A type using xs:all cannot be validly derived from this base type";
				}
			}
			return result;
		}

		// Formats a declaration's display name for error messages.
		private static string eName(ElementDecl e)
		{
			return Err.wrap(java.lang.CharSequence.Cast(e.getDisplayName()), 1);
		}

		// A machine whose initial state needs counters starts from a CountingState with counter 0,
		// so counted transitions have a counter to work with.
		public virtual State getInitialState()
		{
			AutomatonState initialState = machine.getInitialState();
			State result;
			if (initialState.requiresCounter())
			{
				result = new CountingState(initialState, 0);
			}
			else
			{
				result = initialState;
			}
			return result;
		}

		// Builds the derived state without validation when the type is not yet VALIDATED. The base
		// is elaborated first; the effective particle is the local particle as it stands, with no
		// merge with the base; the combined attribute group is built without validation, then the
		// counter map, attribute uses and type maps follow. The type is then marked VALIDATED, so
		// later calls do nothing.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public override void elaborate(SchemaCompiler compiler)
		{
			if (getValidationStatus() != net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED)
			{
				SchemaType baseType = getBaseType();
				if (baseType is UserComplexType)
				{
					((UserComplexType)baseType).elaborate(compiler);
				}
				xsdVersion = compiler.getLanguageVersion();
				extendedParticle = particle;
				if (particle != null)
				{
					particle.elaborate(compiler);
				}
				makeCombinedAttributeGroup(null);
				computeIsAllContent();
				extendedAttributes.buildCounterMap();
				Iterator iterator = extendedAttributes.getAttributeUses().iterator();
				while (iterator.hasNext())
				{
					AttributeUse attributeUse = (AttributeUse)iterator.next();
					attributeUse.elaborate(compiler);
				}
				makeContextDeterminedTypeMapForAttributes();
				makeContextDeterminedTypeMapForElements();
				setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			}
		}

		public virtual bool isAbstract()
		{
			return abstractType;
		}

		public virtual bool hasAssertions()
		{
			return assertions != null && !assertions.isEmpty();
		}

		// Wraps the property table in a one-argument function; the argument names the property to
		// read.
		public static net.sf.saxon.om.Function getComponentAsFunction(ComplexType type)
		{
			ComplexTypeProperties properties = new ComplexTypeProperties(type);
			return new CallableFunction(1, properties, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		public virtual int getVariety()
		{
			return variety;
		}

		// Produces the Q{uri}local form; a type with no namespace gives Q{} followed by its name.
		public override string getEQName()
		{
			return new StringBuilder().append("Q{").append(getTargetNamespace()).append("}").append(getName()).toString();
		}

		public virtual void setSaxonDebug(bool debug)
		{
			this.debug = debug;
		}

		public virtual int getLanguageVersion()
		{
			return xsdVersion;
		}

		public virtual void addAttributeUse(AttributeUse use)
		{
			attributes.addAttributeUse(use);
		}

		public virtual void addAttributeGroupReference(AttributeGroupReference attrGroupRef)
		{
			attributes.addAttributeGroupReference(attrGroupRef);
		}

		public override int getBlock()
		{
			return block;
		}

		public virtual bool isRestricted()
		{
			return restricted;
		}

		public override bool isSimpleType()
		{
			return false;
		}

		public override bool isAtomicType()
		{
			return false;
		}

		// Only a simple-content type can be an ID or IDREF type, judged by its content type.
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public override bool isIdType()
		{
			return isSimpleContent() && getSimpleContentType().isIdType();
		}

		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public override bool isIdRefType()
		{
			return isSimpleContent() && getSimpleContentType().isIdRefType();
		}

		public virtual void setAnyAttribute(AttributeWildcard wildcard)
		{
			attributes.setAnyAttribute(wildcard);
		}

		public virtual void setRestriction(bool restricted)
		{
			this.restricted = restricted;
		}

		// Does the work only while the fixup status is UNVALIDATED, marking VALIDATING meanwhile,
		// and returns false once INVALID. Local attributes, the simple content type and the base
		// reference must resolve and fix up. The base's own fixup result and the particle's result
		// are not checked. Any status other than INVALID ends as VALIDATED and returns true,
		// including a re-entry while VALIDATING.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public override bool fixup(SchemaCompiler compiler)
		{
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return false;
			}
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
				if (attributes != null)
				{
					int attributesFixedUp = attributes.fixup(compiler) ? 1 : 0;
					if (attributesFixedUp == 0)
					{
						setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
				}
				if (simpleContentTypeRef != null)
				{
					SchemaType schemaType = (SchemaType)PreparedSchema.validateReference(simpleContentTypeRef, compiler, false);
					if (schemaType == null)
					{
						setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
					if (schemaType is UserSchemaComponent)
					{
						int typeFixedUp = ((UserSchemaComponent)schemaType).fixup(compiler) ? 1 : 0;
						if (typeFixedUp == 0)
						{
							setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
					}
				}
				if (getBaseTypeReference() != null)
				{
					SchemaType baseType = (SchemaType)PreparedSchema.validateReference(getBaseTypeReference(), compiler, true);
					if (baseType == null)
					{
						setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
					if (baseType is UserSchemaComponent)
					{
						((UserSchemaComponent)baseType).fixup(compiler);
					}
				}
				if (particle != null)
				{
					particle.fixup(compiler);
				}
			}
			setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}

		// Lets validate and compile run again from scratch; cached particles and attribute groups
		// are kept.
		public virtual void cancelValidation()
		{
			setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED);
			compiled = false;
		}

		// Converts the name to a fingerprint through the name pool and delegates to the
		// fingerprint overload.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual int getElementParticleCardinality(StructuredQName elementName, bool considerExtensions)
		{
			int fingerprint = getNamePool().getFingerprint(elementName.getURI(), elementName.getLocalPart());
			return getElementParticleCardinality(fingerprint, considerExtensions);
		}

		// Returns null before the map has been built, as well as for unknown names.
		public virtual SchemaType getContextDeterminedTypeForElement(StructuredQName fp)
		{
			SchemaType result;
			if (contextDeterminedTypesForElements == null)
			{
				result = null;
			}
			else
			{
				result = (SchemaType)contextDeterminedTypesForElements.get(fp);
			}
			return result;
		}

		public virtual SimpleType getContextDeterminedTypeForAttribute(StructuredQName fp)
		{
			SimpleType result;
			if (contextDeterminedTypesForAttributes == null)
			{
				result = null;
			}
			else
			{
				result = (SimpleType)contextDeterminedTypesForAttributes.get(fp);
			}
			return result;
		}

		// Returns null when no descendant of that name exists, its type when exactly one type is
		// found, and xs:anyType when several are.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual SchemaType getDescendantElementType(int elementName)
		{
			HashSet visited = new HashSet();
			HashSet found = new HashSet();
			getDescendantElementTypes(elementName, visited, found);
			SchemaType result;
			if (found.isEmpty())
			{
				result = null;
			}
			else if (found.size() == 1)
			{
				Iterator iterator = found.iterator();
				if (iterator.hasNext())
				{
					result = (SchemaType)iterator.next();
					return result;
				}
				result = AnyType.getInstance();
			}
			else
			{
				result = AnyType.getInstance();
			}
			return result;
		}

		// Combines, for each permitted child, the child's own occurrences when it is the target
		// and, for complex children, the child's cardinality multiplied by the target's descendant
		// cardinality inside it. For example child a occurring exactly once whose type allows b
		// zero or one time gives zero-or-one for b. A -1 among the children or a child's
		// descendants gives zero-or-more, and the walk stops early once many occurrences are
		// allowed.
		[Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException"
		})]
		public virtual int getDescendantElementCardinality(int elementFingerprint)
		{
			int cardinality = StaticProperty.EMPTY;
			IntHashSet intHashSet = new IntHashSet();
			gatherAllPermittedChildren(intHashSet, false);
			int result;
			if (intHashSet.contains(-1))
			{
				result = StaticProperty.ALLOWS_ZERO_OR_MORE;
			}
			else
			{
				IntIterator intIterator = intHashSet.iterator();
				while (intIterator.hasNext())
				{
					int child = intIterator.next();
					int elementParticleCardinality = getElementParticleCardinality(child, true);
					if (child == elementFingerprint)
					{
						cardinality = Cardinality.sum(cardinality, elementParticleCardinality);
						if (Cardinality.allowsMany(cardinality))
						{
							result = cardinality;
							return result;
						}
					}
					SchemaType elementParticleType = getElementParticleType(child, true);
					if (elementParticleType != null && elementParticleType.isComplexType())
					{
						IntHashSet descendants = new IntHashSet();
						((ComplexType)elementParticleType).gatherAllPermittedDescendants(descendants);
						if (descendants.contains(-1))
						{
							result = StaticProperty.ALLOWS_ZERO_OR_MORE;
							return result;
						}
						if (descendants.contains(elementFingerprint))
						{
							cardinality = Cardinality.sum(cardinality, Cardinality.multiply(elementParticleCardinality, ((ComplexType)elementParticleType).getDescendantElementCardinality(elementFingerprint)));
							if (cardinality == StaticProperty.ALLOWS_ZERO_OR_MORE)
							{
								result = cardinality;
								return result;
							}
						}
					}
				}
				result = cardinality;
			}
			return result;
		}

		// Statically checks content built by an expression against this type, throwing
		// XPathException. Each required local attribute needs an expression that may produce
		// attributes and, for a Block, an operand creating it by fingerprint or one that may yield
		// an attribute. Then each operand's contents are checked, and for non-all content the
		// fixed child elements are run through the state machine from the initial state. A run
		// that ends outside a final state is reported as empty or incomplete content.
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void analyzeContentExpression(Expression expression, int kind)
		{
			EnterpriseConfiguration configuration = getConfiguration();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			Iterator iterator = getAttributeGroup().getAttributeUses().iterator();
			while (iterator.hasNext())
			{
				AttributeUse attributeUse = (AttributeUse)iterator.next();
				if (attributeUse.isRequired())
				{
					if (typeHierarchy.relationship(expression.getItemType(), NodeKindTest.ATTRIBUTE) == Affinity.DISJOINT)
					{
						XPathException ex = new XPathException(new StringBuilder().append("Type ").append(getDescription()).append(" defines a mandatory attribute ").append(attributeUse.getTargetComponentName().getDisplayName()).append(", but there is no instruction to create such an attribute").toString());
						ex.setLocation(expression.getLocation());
						ex.setIsStaticError(true);
						throw ex;
					}
					if (expression is Block)
					{
						Operand[] operanda = ((Block)expression).getOperanda();
						bool found = false;
						if (operanda != null)
						{
							for (int i = 0; i < operanda.Length; i++)
							{
								Expression e = operanda[i].getChildExpression();
								if (e is FixedAttribute)
								{
									if (((FixedAttribute)e).getAttributeFingerprint() == attributeUse.getAttributeDeclaration().getFingerprint())
									{
										found = true;
										break;
									}
								}
								else if (typeHierarchy.relationship(e.getItemType(), NodeKindTest.ATTRIBUTE) != Affinity.DISJOINT)
								{
									found = true;
									break;
								}
							}
						}
						if (!found)
						{
							XPathException exception = new XPathException(new StringBuilder().append("Type ").append(getDescription()).append(" defines a mandatory attribute ").append(attributeUse.getTargetComponentName().getDisplayName()).append(", but there is no instruction to create such an attribute").toString());
							exception.setLocation(expression.getLocation());
							exception.setIsStaticError(true);
							throw exception;
						}
					}
				}
			}
			if (expression is Block)
			{
				Operand[] operanda = ((Block)expression).getOperanda();
				if (operanda == null)
				{
					return;
				}
				for (int i = 0; i < operanda.Length; i++)
				{
					operanda[i].getChildExpression().checkPermittedContents(this, false);
				}
				if (getFiniteStateMachine() != null && !isAllContent())
				{
					State state = getInitialState();
					for (int j = 0; j < operanda.Length; j++)
					{
						Expression childExpression = operanda[j].getChildExpression();
						if (childExpression is FixedElement)
						{
							NodeName nodeName = ((FixedElement)childExpression).getElementName();
							int fingerprint = ((FixedElement)childExpression).getElementName().getFingerprint();
							// The transition for each fixed element name advances the state; a
							// failing transition becomes an XPTY0004 error located at the whole
							// expression.
							Edge transition = state.getTransition(fingerprint, this);
							if (transition != null)
							{
								try
								{
									state = transition.makeTransition(state);
								}
								catch (ValidationException ex)
								{
									XPathException exception = new XPathException(ex.getMessage());
									exception.setErrorCode("XPTY0004");
									exception.setLocation(expression.getLocation());
									throw exception;
								}
							}
							else
							{
								FiniteStateMachine finiteStateMachine = getFiniteStateMachine();
								Wildcard openContentWildcard = finiteStateMachine.getOpenContentWildcard();
								// An element the content model rejects may still match the open
								// content wildcard: interleaved mode skips it, and suffix mode at
								// a final state moves to SuffixState, after which only wildcard
								// matches are accepted.
								if (openContentWildcard != null && openContentWildcard.matches(nodeName, true, getConfiguration(), this))
								{
									if (finiteStateMachine.isOpenContentInterleaved())
									{
										continue;
									}
									if (state.isFinalState())
									{
										state = SuffixState.getInstance();
										continue;
									}
								}
								// At a final state with extension types present, later elements
								// may belong to an extension, so the check stops without error.
								if (state.isFinalState() && !getExtensionTypes().isEmpty())
								{
									break;
								}
								java.lang.CharSequence allowedElements = state.listAllowedElements();
								string text;
								if (state is SuffixState)
								{
									text = new StringBuilder().append("The content model does not allow element ").append(Err.wrap(java.lang.CharSequence.Cast(nodeName.getStructuredQName().getEQName()), 1)).append(" to appear after an element that matches the suffix open content wildcard. ").toString();
								}
								else
								{
									text = new StringBuilder().append("The content model does not allow element ").append(Err.wrap(java.lang.CharSequence.Cast(nodeName.getStructuredQName().getEQName()), 1)).append(" to appear here").append((openContentWildcard != null) ? " (it does not match the open content wildcard)" : "").append(". ").append(allowedElements).toString();
								}
								XPathException exception = new XPathException(text);
								exception.setErrorCode("XPTY0004");
								exception.setLocation(childExpression.getLocation());
								throw exception;
							}
						}
						else
						{
							net.sf.saxon.type.ItemType itemType = childExpression.getItemType();
							// An operand that is not a fixed element but may produce elements
							// makes the rest of the sequence unknown, so the whole check ends
							// here.
							if (typeHierarchy.relationship(itemType, NodeKindTest.ELEMENT) != Affinity.DISJOINT)
							{
								return;
							}
						}
					}
					if (!state.isFinalState())
					{
						int count = operanda.Length;
						if (count == 0)
						{
							XPathException emptyError = new XPathException("The generated content is empty: the schema requires at least one child element");
							emptyError.setErrorCode("XPTY0004");
							emptyError.setLocation(expression.getLocation());
							throw emptyError;
						}
						XPathException incompleteError = new XPathException("The generated content is incomplete: the schema requires further child elements");
						incompleteError.setErrorCode("XPTY0004");
						incompleteError.setLocation(operanda[count - 1].getChildExpression().getLocation());
						throw incompleteError;
					}
				}
			}
			else
			{
				expression.checkPermittedContents(this, true);
			}
		}

		// Simple content gives the typed value of its content type, and mixed content gives the
		// string value as xs:untypedAtomic; nilled nodes give an empty sequence in both. Empty
		// content gives an empty sequence, and element-only content raises type error FOTY0012.
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override AtomicSequence atomize(NodeInfo node)
		{
			if (isSimpleContent())
			{
				if (node.isNilled())
				{
					return EmptyAtomicSequence.getInstance();
				}
				try
				{
					return getSimpleContentType().atomize(node);
				}
				catch (MissingComponentException)
				{
					string message = "Can't get typed value; node is annotated with an incomplete type definition";
					throw new XPathException(message);
				}
			}
			if (isMixedContent())
			{
				if (node.isNilled())
				{
					return EmptyAtomicSequence.getInstance();
				}
				java.lang.CharSequence stringValueCS = node.getStringValueCS();
				return new UntypedAtomicValue(stringValueCS);
			}
			else
			{
				if (isEmptyContent())
				{
					return EmptyAtomicSequence.getInstance();
				}
				XPathException ex = new XPathException(new StringBuilder().append("Cannot get the typed value of an element (").append(node.getDisplayName()).append(") with element-only content").toString());
				ex.setErrorCode("FOTY0012");
				ex.setIsTypeError(true);
				throw ex;
			}
		}

		// Writes the type as a complexType element: id, then name and target namespace for named
		// types only, base link, final and block lists, derivation method, abstract flag and
		// variety. These are followed by the simple content type, open content, combined
		// attributes, particle and state machine for complex content, and any assertions.
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			string id = serializer.getId(this, true);
			serializer.startElement("complexType");
			serializer.emitAttribute("id", id);
			if (!isAnonymousType())
			{
				serializer.emitAttribute("name", getName());
				if (getTargetNamespace().Length != 0)
				{
					serializer.emitAttribute("targetNamespace", getTargetNamespace());
				}
			}
			serializer.emitAttribute("base", serializer.getTypeLink(getBaseType()));
			// Names are joined with a space: with both bits set the result is "extension
			// restriction".
			if (finalProhibitions != 0)
			{
				string text = "";
				if ((finalProhibitions & SchemaType.DERIVATION_EXTENSION) != 0)
				{
					text = new StringBuilder().append((text.Length == 0) ? "" : " ").append("extension").toString();
				}
				if ((finalProhibitions & SchemaType.DERIVATION_RESTRICTION) != 0)
				{
					text = new StringBuilder().append(text).append((text.Length == 0) ? "" : " ").append("restriction").toString();
				}
				serializer.emitAttribute("final", text);
			}
			if (block != 0)
			{
				string text = "";
				if ((block & SchemaType.DERIVATION_EXTENSION) != 0)
				{
					text = "extension";
				}
				if ((block & SchemaType.DERIVATION_RESTRICTION) != 0)
				{
					text = new StringBuilder().append(text).append((text.Length == 0) ? "" : " ").append("restriction").toString();
				}
				serializer.emitAttribute("block", text);
			}
			// Any derivation method other than extension is written as restriction.
			serializer.emitAttribute("derivationMethod", (getDerivationMethod() != SchemaType.DERIVATION_EXTENSION) ? "restriction" : "extension");
			serializer.emitAttribute("abstract", (!isAbstract()) ? "false" : "true");
			string value;
			if (variety == 0)
			{
				value = "empty";
			}
			else if (variety == 3)
			{
				value = "mixed";
			}
			else if (variety == 1)
			{
				value = "simple";
			}
			else
			{
				value = "element-only";
			}
			serializer.emitAttribute("variety", value);
			if (isSimpleContent())
			{
				SimpleType simpleContentType = getSimpleContentType();
				serializer.emitAttribute("simpleType", serializer.getTypeLink(simpleContentType));
			}
			// Open content is written only for interleave or suffix mode; absent and none produce
			// nothing.
			if (this.openContentWildcard != null && this.openContentMode != 0 && this.openContentMode != 1)
			{
				string mode;
				if (this.openContentMode == 2)
				{
					mode = "interleave";
				}
				else if (this.openContentMode == 3)
				{
					mode = "suffix";
				}
				else
				{
					string message = "openContent mode must be suffix or interleave";
					throw new java.lang.IllegalStateException(message);
				}
				string wildcardId = serializer.getId(this.openContentWildcard, false);
				serializer.startElement("openContent");
				serializer.emitAttribute("mode", mode);
				serializer.emitAttribute("wildcard", wildcardId);
				serializer.endElement();
			}
			getCombinedAttributeGroup().serializeContents(serializer);
			if (isComplexContent())
			{
				Particle particle = getParticle();
				if (particle != null)
				{
					particle.serializeParticle(serializer);
				}
				if (machine.getInitialState() != null)
				{
					machine.serialize(serializer);
				}
			}
			if (hasAssertions())
			{
				Iterator iterator = getAssertions().iterator();
				while (iterator.hasNext())
				{
					Assertion assertion = (Assertion)iterator.next();
					assertion.serialize(serializer);
				}
			}
			serializer.endElement();
		}

		// Answers property queries for a complex type by the name in the first argument's first
		// item; an unknown name gives an empty sequence. Bit 1 of the final and block masks is
		// reported as restriction and bit 2 as extension.
		private sealed class ComplexTypeProperties : java.lang.Object, Callable
		{
			internal ComplexType complexType;

			internal ComplexTypeProperties(ComplexType complexType)
			{
				this.complexType = complexType;
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				string property = arguments[0].head().getStringValue();
				switch (property)
				{
				case "class":
					return new StringValue(java.lang.CharSequence.Cast("Complex Type Definition"));
				case "implementation":
					return new ObjectValue(complexType);
				case "name":
					// Anonymous types have neither a name nor a target namespace, so both give an
					// empty sequence.
					if (complexType.isAnonymousType())
					{
						return EmptySequence.getInstance();
					}
					return new StringValue(java.lang.CharSequence.Cast(complexType.getName()), BuiltInAtomicType.NCNAME);
				case "target namespace":
					if (complexType.isAnonymousType())
					{
						return EmptySequence.getInstance();
					}
					return new AnyURIValue(java.lang.CharSequence.Cast(complexType.getTargetNamespace()));
				case "base type definition":
					return complexType.getBaseType().getComponentAsFunction();
				case "final":
				{
					ArrayList list = new ArrayList();
					int prohibitions = complexType.getFinalProhibitions();
					if ((prohibitions & 1) != 0)
					{
						list.add(new StringValue(java.lang.CharSequence.Cast("restriction")));
					}
					if ((prohibitions & 2) != 0)
					{
						list.add(new StringValue(java.lang.CharSequence.Cast("extension")));
					}
					return SequenceExtent.makeSequenceExtent(list);
				}
				case "context":
					return EmptySequence.getInstance();
				case "derivation method":
					return new StringValue(java.lang.CharSequence.Cast((complexType.getDerivationMethod() != SchemaType.DERIVATION_RESTRICTION) ? "extension" : "restriction"));
				case "abstract":
					return BooleanValue.get(complexType.isAbstract());
				case "attribute uses":
					// Only locally declared attribute uses are listed, not inherited ones; other
					// type implementations give an empty sequence.
					if (complexType is UserComplexType)
					{
						ArrayList list = new ArrayList();
						Iterator iterator = ((UserComplexType)complexType).getAttributeGroup().getLocalAttributes().iterator();
						while (iterator.hasNext())
						{
							AttributeUse attributeUse = (AttributeUse)iterator.next();
							list.add(attributeUse.getComponentAsFunction());
						}
						return SequenceExtent.makeSequenceExtent(list);
					}
					return EmptySequence.getInstance();
				case "attribute wildcard":
					if (complexType is UserComplexType)
					{
						AttributeWildcard attributeWildcard = ((UserComplexType)complexType).getAttributeGroup().getLocalAttributeWildcard();
						// A type with no local wildcard gives the empty sequence.
						if (attributeWildcard == null)
						{
							return EmptySequence.getInstance();
						}
						return attributeWildcard.getComponentAsFunction();
					}
					return EmptySequence.getInstance();
				case "content type":
					return new CallableFunction(1, new ContentTypeProperties(this), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
				case "prohibited substitutions":
				{
					ArrayList list = new ArrayList();
					int blocked = complexType.getBlock();
					if ((blocked & 2) != 0)
					{
						list.add(new StringValue(java.lang.CharSequence.Cast("extension")));
					}
					if ((blocked & 1) != 0)
					{
						list.add(new StringValue(java.lang.CharSequence.Cast("restriction")));
					}
					return SequenceExtent.makeSequenceExtent(list);
				}
				case "assertions":
					if (complexType is UserComplexType)
					{
						ArrayList list = new ArrayList();
						Iterator iterator = ((UserComplexType)complexType).getAssertions().iterator();
						while (iterator.hasNext())
						{
							Assertion assertion = (Assertion)iterator.next();
							list.add(assertion.getComponentAsFunction());
						}
						return SequenceExtent.makeSequenceExtent(list);
					}
					return EmptySequence.getInstance();
				default:
					return EmptySequence.getInstance();
				}
			}
		}

		// Answers content type properties by reading the complex type held by the outer properties
		// object; an unknown name gives an empty sequence.
		private sealed class ContentTypeProperties : java.lang.Object, Callable
		{
			internal ComplexTypeProperties outer;

			internal ContentTypeProperties(ComplexTypeProperties outer)
			{
				this.outer = outer;
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				ComplexType complexType = outer.complexType;
				string property = arguments[0].head().getStringValue();
				switch (property)
				{
				case "class":
					return new StringValue(java.lang.CharSequence.Cast("Content Type"));
				case "variety":
				{
					string name;
					// Variety 1 and any unknown code fall to the default branch and report simple.
					switch (complexType.getVariety())
					{
					case 2:
						name = "element-only";
						break;
					case 0:
						name = "empty";
						break;
					case 3:
						name = "mixed";
						break;
					default:
						name = "simple";
						break;
					}
					return new StringValue(java.lang.CharSequence.Cast(name));
				}
				case "particle":
					if ((complexType.getVariety() == 3 || complexType.getVariety() == 2) && complexType is UserComplexType && ((UserComplexType)complexType).getParticle() != null)
					{
						// For mixed or element-only content, this reads the effective particle of
						// a UserComplexType when it has one.
						return ((UserComplexType)complexType).getParticle().getComponentAsFunction();
					}
					return EmptySequence.getInstance();
				case "open content":
					if (complexType is UserComplexType)
					{
						UserComplexType userComplexType = (UserComplexType)complexType;
						string mode = userComplexType.getOpenContentModeString();
						// Open content appears only for interleave or suffix mode, matching what
						// serialize writes.
						if ("interleave".Equals(mode) || "suffix".Equals(mode))
						{
							return new CallableFunction(1, new OpenContentProperties(mode, userComplexType), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
						}
						return EmptySequence.getInstance();
					}
					return EmptySequence.getInstance();
				case "simple type definition":
					if (complexType.isSimpleContent())
					{
						return complexType.getSimpleContentType().getComponentAsFunction();
					}
					return EmptySequence.getInstance();
				default:
					return EmptySequence.getInstance();
				}
			}
		}

		// Answers open content properties for one type: the mode text fixed when the object was
		// created and the type's current open content wildcard.
		private sealed class OpenContentProperties : java.lang.Object, Callable
		{
			internal string mode;

			internal UserComplexType complexType;

			internal OpenContentProperties(string mode, UserComplexType complexType)
			{
				this.mode = mode;
				this.complexType = complexType;
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				string property = arguments[0].head().getStringValue();
				switch (property)
				{
				case "class":
					return new StringValue(java.lang.CharSequence.Cast("Open Content"));
				case "mode":
					return new StringValue(java.lang.CharSequence.Cast(mode));
				case "wildcard":
					return complexType.getOpenContentWildcard().getComponentAsFunction();
				default:
					return EmptySequence.getInstance();
				}
			}
		}
	}
}
