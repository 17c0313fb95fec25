/*
 * Represents an XML Schema model group as an ordered list of particles and runs its compile-time
 * checks. Particles arrive through addParticle or setContentModel, and getSimplifiedContentModel
 * lazily builds and caches a flattened copy in simplifiedContentModel. fixup fixes up each
 * particle and then runs lookForCycles. validate resolves and validates nested group references,
 * then runs checkElements, which passes one fingerprint-to-declaration map through every nested
 * group so that same-named elements are checked across the whole model. Query methods such as
 * getElementParticleType and getElementParticleCardinality recurse through the particles, and
 * serialize writes the group as an element named by the concrete compositor.
 */
using System;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using com.weldelia.schema;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.schema
{
	/// <summary>
	/// Subclasses supply the compositor name and emptiability. Everything else here is shared, and
	/// a few methods branch on whether the instance is an AllModelGroup or a SequenceModelGroup.
	/// </summary>
	[Implements(new[] { "com.weldelia.schema.UserSchemaComponent", "com.weldelia.schema.Term" })]
	[Serializable]
	public abstract class ModelGroup : SchemaStructure, SchemaComponent, UserSchemaComponent, Term
	{
		// Particles in the order they were added. Null particles and particles with both minOccurs
		// and maxOccurs of zero are filtered out by addParticle, but setContentModel replaces the
		// list as given.
		[Signature("Ljava/util/List<Lcom/weldelia/schema/Particle;>;")]
		protected internal List contentModel;

		// Lazily built flattened view of contentModel. It stays null until the first call to
		// getSimplifiedContentModel, and that call's result is then returned on every later call.
		[Signature("Ljava/util/List<Lcom/weldelia/schema/Particle;>;")]
		protected internal List simplifiedContentModel;

		public abstract string getCompositorName();

		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		public abstract bool isEmptiable();

		[LineNumberTable(new byte[] { 161, 214, 231, 84 })]
		public virtual FunctionItem getComponentAsFunction()
		{
			// The group becomes an unnamed function item of arity 1 whose body is
			// ModelGroupCallable bound to this group.
			Callable callable = new ModelGroupCallable(this);
			return new CallableFunctionItem((StructuredQName)null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[LineNumberTable(new byte[]
		{
			160, 64, 107, 118, 127, 4, 107, 108, 105, 116, 
			112, 148, 141, 98, 141, 133
		})]
		[Signature("()Ljava/util/List<Lcom/weldelia/schema/Particle;>;")]
		public virtual List getSimplifiedContentModel()
		{
			// The list is built only once, so the nested recursion below also runs once per group.
			if (simplifiedContentModel == null)
			{
				simplifiedContentModel = new ArrayList(contentModel.size());
				Iterator enumerator = contentModel.iterator();
				while (enumerator.hasNext())
				{
					Particle particle = (Particle)enumerator.next();
					// A nested group is spliced in, replacing its particle with the nested group's
					// own simplified particles, in two cases: when the particle reports itself
					// pointless within this container, or when an all group sits directly inside
					// an all group. For example, an all group holding an all-group particle over
					// elements a and b ends up holding a and b directly.
					if (particle is ModelGroupParticle)
					{
						ModelGroup @group = ((ModelGroupParticle)particle).getGroup();
						if (particle.isPointless(this))
						{
							simplifiedContentModel.addAll(@group.getSimplifiedContentModel());
						}
						else
						{
							if (this is AllModelGroup && @group is AllModelGroup)
							{
								simplifiedContentModel.addAll(@group.getSimplifiedContentModel());
							}
							else
							{
								simplifiedContentModel.add(particle);
							}
						}
					}
					else
					{
						simplifiedContentModel.add(particle);
					}
				}
			}
			return simplifiedContentModel;
		}

		[Signature("()Ljava/util/List<Lcom/weldelia/schema/Particle;>;")]
		public virtual List getParticles()
		{
			return contentModel;
		}

		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 104, 163, 99, 103, 103, 98, 140, 104, 108, 
			123, 130, 98
		})]
		public virtual bool containsAll(bool simplified)
		{
			// When simplified is true, the walk covers the flattened model. Otherwise it covers
			// the raw particles, and the same flag is passed down to nested groups.
			int num = (simplified ? 1 : 0);
			List list;
			Iterator enumerator;
			if (num != 0)
			{
				list = getSimplifiedContentModel();
				enumerator = list.iterator();
			}
			else
			{
				enumerator = contentModel.iterator();
			}
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				// This returns true as soon as any directly nested group reports true. Particles
				// that are not groups never make it true here.
				if (particle is ModelGroupParticle && ((ModelGroupParticle)particle).getGroup().containsAll(num != 0))
				{
					return true;
				}
			}
			return false;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		[LineNumberTable(new byte[]
		{
			160, 150, 98, 127, 4, 107, 103, 103, 104, 145, 
			159, 23, 105, 103, 130, 98, 138, 133, 99, 103, 
			226, 72, 169, 108, 99, 103, 130
		})]
		public virtual bool validate(SchemaCompiler compiler)
		{
			// Failures are accumulated with &= rather than returned at once, so every particle
			// gets validated and can report its own errors before the status is set.
			bool flag = true;
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				if (particle is ModelGroupParticle)
				{
					ModelGroupParticle modelGroupParticle = (ModelGroupParticle)particle;
					// A group reference has to be resolved before its target can be validated. An
					// unresolved reference stops the whole check at once with a different status
					// from the one used for ordinary failures.
					modelGroupParticle.tryToResolve(compiler);
					if (modelGroupParticle.isResolved())
					{
						flag &= (modelGroupParticle.getGroup().validate(compiler) ? 1 : 0) != 0;
					}
					else
					{
						string message = new StringBuilder().append("Group ").append(compiler.getNamePool().getDisplayName(modelGroupParticle.getFingerprint())).append(" is referenced, but has not been declared").toString();
						compiler.error(message, this);
						setValidationStatus(5);
						return false;
					}
				}
				else
				{
					flag &= (particle.validate(compiler) ? 1 : 0) != 0;
				}
			}
			if (!flag)
			{
				setValidationStatus(4);
				return false;
			}
			// checkElements runs only when every particle validated. It starts with a fresh map
			// that is then shared by all nested groups.
			IntHashMap map = new IntHashMap(20);
			flag &= (checkElements(map, compiler) ? 1 : 0) != 0;
			if (!flag)
			{
				setValidationStatus(4);
				return false;
			}
			return true;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		[Signature("(Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/ElementDecl;>;Lcom/weldelia/schema/SchemaCompiler;)Z")]
		[LineNumberTable(new byte[]
		{
			160, 203, 102, 127, 4, 136, 115, 99, 130, 109, 
			114, 107, 136, 159, 41, 105, 130, 109, 105, 111, 
			100, 144, 117, 223, 51, 105, 130, 107, 223, 51, 
			105, 194, 229, 75, 103, 107, 109, 108, 127, 9, 
			116, 112, 120, 255, 111, 70, 105, 103, 130, 110, 
			255, 111, 70, 105, 162, 133, 229, 71, 119, 162, 
			103, 107, 109, 108, 116, 167, 127, 3, 105, 159, 
			18, 110, 255, 81, 70, 105, 162, 165, 101
		})]
		protected internal virtual bool checkElements(IntHashMap map, SchemaCompiler compiler)
		{
			// Only wildcards that appear directly in this group are collected. The set is local to
			// this call, so wildcards inside nested groups are checked in their own recursive
			// calls.
			Set set = new HashSet();
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				if (particle is ModelGroupParticle)
				{
					// The same map goes down into nested groups, so an element name seen anywhere
					// in the model is compared against every later occurrence of that name.
					bool flag = ((ModelGroupParticle)particle).getGroup().checkElements(map, compiler);
					if (!flag)
					{
						return false;
					}
				}
				else
				{
					if (particle is ElementWildcard)
					{
						set.add((ElementWildcard)particle);
					}
					else
					{
						if (particle is ElementParticle)
						{
							// An element reference must be resolved before its declaration can be
							// compared, so an unresolved one is reported and ends the check.
							if (!particle.isResolved())
							{
								string text = new StringBuilder().append("Unresolved reference to element ").append(Err.wrap((CharSequence)compiler.getNamePool().getDisplayName(particle.getNameCode()), Err.ELEMENT)).toString();
								compiler.error(text, this);
								return false;
							}
							ElementDecl declaration = ((ElementParticle)particle).getDeclaration();
							int fingerprint = declaration.getFingerprint();
							// The first declaration seen for a fingerprint is stored. Each later
							// declaration with the same fingerprint must have an equal type and
							// the same type table as that first one.
							ElementDecl elementDecl = (ElementDecl)map.get(fingerprint);
							if (elementDecl == null)
							{
								map.put(fingerprint, declaration);
							}
							else
							{
								if (!declaration.getType().Equals(elementDecl.getType()))
								{
									string text2 = new StringBuilder().append("Two elements in the content model have the same name ").append(Err.wrap((CharSequence)declaration.getDisplayName(), Err.ELEMENT)).append(" but different types. ").append("This violates the constraint 'Element Declarations Consistent'.").toString();
									compiler.error(text2, this);
									return false;
								}
								if (!declaration.hasSameTypeTable(elementDecl))
								{
									string text3 = new StringBuilder().append("Two elements in the content model have the same name ").append(Err.wrap((CharSequence)declaration.getDisplayName(), Err.ELEMENT)).append(" but different type alternatives. ").append("This violates the constraint 'Element Declarations Consistent'.").toString();
									compiler.error(text3, this);
									return false;
								}
							}
						}
					}
				}
			}
			// For every global element in the map, any substitution-group member whose name maps
			// to a different declaration must match the member's type and type table.
			enumerator = map.valueIterator();
			// This second phase runs after all particles have been recorded, so substitution-group
			// members are checked against every element name in the model, whatever the order in
			// which those names appeared.
			while (enumerator.hasNext())
			{
				ElementDecl elementDecl2 = (ElementDecl)enumerator.next();
				if (elementDecl2.isGlobal())
				{
					Iterator enumerator2 = elementDecl2.getSubstitutionGroupMembers().iterator();
					while (enumerator2.hasNext())
					{
						ElementDecl elementDecl3 = (ElementDecl)enumerator2.next();
						ElementDecl elementDecl4 = (ElementDecl)map.get(elementDecl3.getFingerprint());
						// A member that maps to itself is the same declaration and needs no check.
						// The check runs only when the name maps to a different declaration.
						if (elementDecl4 != null && elementDecl4 != elementDecl3)
						{
							if (!elementDecl3.getType().isSameType(elementDecl4.getType()))
							{
								string text4 = new StringBuilder().append("An element ").append(Err.wrap((CharSequence)elementDecl3.getDisplayName(), Err.ELEMENT)).append(" appears in the content model both as a local element and also as ").append("a member of the substitution group of element ").append(Err.wrap((CharSequence)elementDecl2.getDisplayName(), Err.ELEMENT)).append(", and the two element declarations have different types. ").append("This violates the constraint 'Element Declarations Consistent'.").toString();
								compiler.error(text4, this);
								setValidationStatus(4);
								return false;
							}
							if (!elementDecl3.hasSameTypeTable(elementDecl4))
							{
								string text5 = new StringBuilder().append("An element ").append(Err.wrap((CharSequence)elementDecl3.getDisplayName(), Err.ELEMENT)).append(" appears in the content model both as a local element and also as ").append("a member of the substitution group of element ").append(Err.wrap((CharSequence)elementDecl2.getDisplayName(), Err.ELEMENT)).append(", and the two element declarations have different type alternatives. ").append("This violates the constraint 'Element Declarations Consistent'.").toString();
								compiler.error(text5, this);
								return false;
							}
						}
					}
				}
			}
			// The wildcard phase is skipped when this group has no wildcards of its own, or when
			// the configuration reports an XSD version of 10.
			if (set.isEmpty() || compiler.getConfiguration().getXsdVersion() == 10)
			{
				return true;
			}
			enumerator = map.valueIterator();
			while (enumerator.hasNext())
			{
				ElementDecl elementDecl2 = (ElementDecl)enumerator.next();
				if (!elementDecl2.isGlobal())
				{
					// For each local element in the map, the compiler's prepared schema is
					// searched for a global declaration with the same fingerprint. Only when one
					// exists can a wildcard bring that global declaration into competition with
					// the local one.
					ElementDecl elementDecl5 = (ElementDecl)compiler.getPreparedSchema().getElementDecl(elementDecl2.getFingerprint());
					if (elementDecl5 != null)
					{
						Iterator enumerator3 = set.iterator();
						while (enumerator3.hasNext())
						{
							ElementWildcard elementWildcard = (ElementWildcard)enumerator3.next();
							Wildcard wildcard = elementWildcard.getWildcard();
							// Skip wildcards are ignored. A strict or lax wildcard that matches
							// the global name causes an error only if the two declarations have
							// different type tables.
							if (!"skip".Equals(wildcard.getProcessContents()) && wildcard.matches(elementDecl5.getFingerprint(), true, getConfiguration(), null) && !elementDecl2.hasSameTypeTable(elementDecl5))
							{
								string text6 = new StringBuilder().append("A local element ").append(Err.wrap((CharSequence)elementDecl2.getDisplayName(), Err.ELEMENT)).append(" appears in the content model that has the same name as a global element ").append("declaration that could match a strict or lax wildcard in the content model. ").append("The table of type alternatives differs between the local element declaration ").append("and the global element declaration, which violates the Element Declarations ").append("Consistent constraint.").toString();
								compiler.error(text6, this);
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		[LineNumberTable(new byte[]
		{
			160, 136, 104, 127, 1, 104, 98, 103
		})]
		public override void lookForCycles(Stack references, SchemaCompiler compiler)
		{
			// This group stays on the references stack while its particles are visited and is
			// popped afterwards, so the stack holds only the chain of components that enclose the
			// current particle.
			references.push(this);
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				particle.lookForCycles(references, compiler);
			}
			references.pop();
		}

		[LineNumberTable(new byte[]
		{
			0, 104, 109
		})]
		public ModelGroup()
		{
			// The model starts empty with an initial capacity of 20. The capacity is a sizing hint
			// only, not a limit.
			contentModel = new ArrayList(20);
		}

		[LineNumberTable(new byte[]
		{
			24, 115, 141
		})]
		public virtual void addParticle(Particle particle)
		{
			if (particle != null)
			{
				// A particle is dropped only when minOccurs and maxOccurs are both 0, because it
				// can never occur. A particle with minOccurs 0 and maxOccurs 1 is kept.
				if (particle.getMinOccurs() != 0 || particle.getMaxOccurs() != 0)
				{
					contentModel.add(particle);
				}
			}
		}

		[Signature("(Ljava/util/List<Lcom/weldelia/schema/Particle;>;)V")]
		public virtual void setContentModel(List particles)
		{
			// The list passed in is stored as is, and it is the list that later reads and appends
			// use.
			contentModel = particles;
		}

		[LineNumberTable((ushort)108)]
		public virtual bool isPointless(ModelGroup container)
		{
			// A group counts as pointless when flattening leaves it with no particles.
			return getSimplifiedContentModel().isEmpty();
		}

		[LineNumberTable((ushort)130)]
		public virtual int getContentModelSize()
		{
			// This counts the raw particles, not the simplified ones.
			return contentModel.size();
		}

		[LineNumberTable((ushort)140)]
		public virtual bool isEmpty()
		{
			return getParticles().isEmpty();
		}

		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 91, 163, 102, 98, 127, 1, 112, 132, 98, 
			142, 127, 1, 103, 100, 144, 127, 1, 112, 103, 
			130, 194, 127, 5, 105, 135, 98
		})]
		public virtual void markVulnerableSubParticles(bool isRepeatable)
		{
			int num = (isRepeatable ? 1 : 0);
			// Vulnerability marking happens only when the group can repeat. Nested groups are
			// still visited below either way.
			if (num != 0)
			{
				int num2 = 0;
				Iterator enumerator = contentModel.iterator();
				while (enumerator.hasNext())
				{
					Particle particle = (Particle)enumerator.next();
					// A particle counts as optional when it has minOccurs 0 or can match empty
					// content.
					if (particle.getMinOccurs() == 0 || particle.isEmptiable())
					{
						num2++;
					}
				}
				// When every particle is optional, every particle is marked. With an empty model
				// the count is 0 and equals the size, so the loop runs over nothing.
				if (num2 == contentModel.size())
				{
					enumerator = contentModel.iterator();
					while (enumerator.hasNext())
					{
						Particle particle = (Particle)enumerator.next();
						particle.setVulnerable(true);
					}
				}
				else
				{
					// When exactly one particle is required, only that one is marked. For a
					// repeatable sequence of a?, b and c*, the count is 2 out of 3, so only b is
					// marked.
					if (num2 == contentModel.size() - 1)
					{
						enumerator = contentModel.iterator();
						while (enumerator.hasNext())
						{
							Particle particle = (Particle)enumerator.next();
							if (particle.getMinOccurs() != 0 && !particle.isEmptiable())
							{
								particle.setVulnerable(true);
								break;
							}
						}
					}
				}
			}
			Iterator enumerator2 = contentModel.iterator();
			while (enumerator2.hasNext())
			{
				Particle particle2 = (Particle)enumerator2.next();
				if (particle2 is ModelGroupParticle)
				{
					// Each nested group particle gets its own marking pass, whatever the outcome
					// above.
					particle2.markVulnerableSubParticles();
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			161, 84, 127, 1, 104, 99, 130, 98
		})]
		public virtual SchemaType getElementParticleType(int fingerprint)
		{
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				// The first particle, in model order, that reports a type for this fingerprint
				// decides the result. The method returns null when no particle reports one.
				SchemaType elementParticleType = particle.getElementParticleType(fingerprint);
				if (elementParticleType != null)
				{
					return elementParticleType;
				}
			}
			return null;
		}

		[LineNumberTable(new byte[]
		{
			161, 106, 102, 127, 1, 104, 104, 104, 138, 168, 
			98
		})]
		public virtual int getElementParticleCardinality(int fingerprint)
		{
			// The result starts at 8192. Particles reporting that same value are skipped, so a
			// group in which no particle reports the element returns 8192.
			int num = 8192;
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				int elementParticleCardinality = particle.getElementParticleCardinality(fingerprint);
				if (elementParticleCardinality != 8192)
				{
					// In a sequence every particle occurs in turn, so the particles' cardinalities
					// are summed. In any other compositor the cardinalities are combined by union.
					if (this is SequenceModelGroup)
					{
						num = Cardinality.sum(num, elementParticleCardinality);
					}
					else
					{
						num = Cardinality.union(num, elementParticleCardinality);
					}
				}
			}
			return num;
		}

		[LineNumberTable(new byte[]
		{
			161, 127, 127, 1, 104, 130, 98
		})]
		public virtual bool containsElementWildcard()
		{
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				// The search stops at the first particle that reports a wildcard, at any depth
				// that particle reaches.
				if (particle.containsElementWildcard())
				{
					return true;
				}
			}
			return false;
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 13, 99, 127, 1, 104, 98
		})]
		public virtual void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
		{
			int num = (ignoreWildcards ? 1 : 0);
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				// Each particle adds its permitted element names into the shared result set, and
				// the wildcard flag is passed down unchanged.
				particle.gatherAllPermittedElements(result, num != 0);
			}
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		[LineNumberTable(new byte[]
		{
			161, 162, 127, 1, 103, 98
		})]
		public virtual void compile(SchemaCompiler compiler)
		{
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				// Compilation is delegated to each particle in model order.
				particle.compile(compiler);
			}
		}

		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		/// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"></exception>
		[LineNumberTable(new byte[]
		{
			161, 175, 104, 103, 127, 1, 104, 98, 140, 103
		})]
		public override bool fixup(SchemaCompiler compiler)
		{
			// Setting the status before the particles are visited means a re-entrant call for this
			// group skips the particle loop. After fixing up the particles, the cycle check starts
			// from an empty stack.
			if (getFixupStatus() == 0)
			{
				setFixupStatus(2);
				Iterator enumerator = contentModel.iterator();
				while (enumerator.hasNext())
				{
					Particle particle = (Particle)enumerator.next();
					particle.fixup(compiler);
				}
				lookForCycles(new Stack(), compiler);
			}
			// Every call ends with the status set to 3 and returns true, whether or not the
			// particle loop ran.
			setFixupStatus(3);
			return true;
		}

		public virtual Term getTerm()
		{
			// A model group is its own term.
			return this;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		[LineNumberTable(new byte[]
		{
			161, 205, 103, 103, 127, 1, 103, 98, 102
		})]
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			// The group is written as one element named by the concrete compositor, with each
			// particle serialized inside it in model order.
			string compositorName = getCompositorName();
			serializer.startElement(compositorName);
			Iterator enumerator = getParticles().iterator();
			while (enumerator.hasNext())
			{
				Particle particle = (Particle)enumerator.next();
				particle.serializeParticle(serializer);
			}
			serializer.endElement();
		}

		// This constructor is used by .NET serialization and passes the stored data to the base
		// class.
		[HideFromJava]
		protected ModelGroup(SerializationInfo arg_1, StreamingContext arg_2)
			: base(arg_1, arg_2)
		{
		}
	}
}
