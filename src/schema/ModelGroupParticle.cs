using System;
using java.util;
using javax.xml.transform;
using com.weldelia.config;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.schema{

	/// <summary>A particle that refers to a model group.</summary>
	[Serializable]
	public class ModelGroupParticle : Particle, SourceLocator, ComponentReference
	{

		/// <summary>Get the referenced model group</summary>
		/// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
		public virtual ModelGroup getGroup()
		{
            // Throws UnresolvedReferenceException through getTarget when not yet resolved. The
            // cast assumes the target is a ModelGroup.
            return (ModelGroup) getTarget();
		}
		public ModelGroupParticle(EnterpriseConfiguration config, SourceLocator locator) : base()
		{
			{
				setLocator(locator);
				setConfiguration(config);
			}
		}

		/// <summary>The compile method - resolve the reference and try to determine the target</summary>
		public override void  tryToResolve(SchemaCompiler compiler)
		{
			// Groups are looked up by fingerprint, regardless of the symbolSpace field. The schema
			// being compiled is tried before the super schema, and an existing target is never
			// replaced.
			if (target == null)
			{
				target = compiler.getPreparedSchema().getGroup(getFingerprint());
			}
			if (target == null)
			{
				target = compiler.getConfiguration().getSuperSchema().getGroup(getFingerprint());
			}
		}

		/// <summary>Determine whether this reference has been resolved.</summary>
		public override bool isResolved()
		{
			return target != null;
		}

        /// <summary>Get the target of this reference.</summary>
        /// <exception cref="UnresolvedReferenceException">if the reference has not been resolved yet</exception>
        public override SchemaComponent getTarget()
        {
            if (target == null)
            {
                throw new UnresolvedReferenceExceptionImpl(this);
            }
            return target;
        }

        public override void lookForCycles(Stack references, SchemaCompiler compiler)
        {
            // If this reference is already on the stack, the chain of group references has led
            // back to it, so the group is circular.
            if (references.contains(this))
            {
                throw new SchemaException("The definition of group " + Err.wrap(getConfiguration().getNamePool().getDisplayName(getFingerprint())) + " is circular");
            }
            tryToResolve(compiler);
            // An unresolved reference ends the walk here without raising an error.
            if (isResolved())
            {
                getGroup().lookForCycles(references, compiler);
            }
        }

        public override int getSymbolSpace()
        {
            // Always reports this fixed symbol space, whatever the inherited field holds.
            return 804;
        }



        // implementations of the generic Particle methods


        /// <summary>Determine whether this is emptiable</summary>
        /// <returns> true if this particle all members are emptiable (via the occurrence indicator or the ability to match "no node")</returns>
        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override bool isEmptiable()
        {
            // minOccurs 0 short-circuits. The group is consulted, and may throw if unresolved,
            // only when minOccurs is nonzero.
            return getMinOccurs() == 0 || getGroup().isEmptiable();
        }

        public override bool fixup(SchemaCompiler compiler)
        {
            // If validateReference returns null, the particle is marked INVALID and the cycle
            // check is skipped.
            if (PreparedSchema.validateReference(this, compiler) == null)
            {
                setFixupStatus(SchemaComponent.INVALID);
                return false;
            }
            // Each fixup starts from an empty stack. A circular group throws SchemaException here,
            // so the status is never set to VALIDATED.
            lookForCycles(new Stack(), compiler);
            setFixupStatus(SchemaComponent.VALIDATED);
            return true;
        }

        /// <summary>Determine whether this particle consists of a model group reference
        /// whose minOccurs and maxOccurs are inconsistent with that term as matched against the
        /// containing component or complex type.
        /// </summary>
        /// <param name="container">the complex content model in which the particle occurs</param>
        /// <returns>true if the particle is pointless in this context</returns>
        public override bool isPointless(ModelGroup container)
        {
            // Only a particle occurring exactly once can be pointless. Any other bounds give false
            // without consulting the group.
            return getMinOccurs() == 1 && getMaxOccurs() == 1 && ((ModelGroup)getTarget()).isPointless(container);
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override SchemaType getElementParticleType(int fingerprint)
        {
            return getGroup().getElementParticleType(fingerprint);
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override int getElementParticleCardinality(int fingerprint)
        {
            int groupCard = getGroup().getElementParticleCardinality(fingerprint);
            // The group's cardinality for the name is scaled by this particle's bounds. For
            // example, a group allowing the element exactly once, referenced with minOccurs 0 and
            // maxOccurs unbounded, gives zero or more.
            return Cardinality.multiply(groupCard, Particle.computeParticleCardinality(getMinOccurs(), getMaxOccurs()));
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override bool containsElementWildcard()
        {
            return getGroup().containsElementWildcard();
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
        {
            int d = ignoreWildcards ? 1 : 0;
            getGroup().gatherAllPermittedElements(result, d != 0);
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override void markVulnerableSubParticles()
        {
            // Sub-particles are marked vulnerable only when this reference can repeat.
            getGroup().markVulnerableSubParticles(getMaxOccurs() > 1 || getMaxOccurs() == UNBOUNDED);
        }

        /// <summary>Validate this ModelGroupParticle against XML Schema static constraints.</summary>
        /// <param name="compiler">object representing the schema being compiled</param>
        public override bool validate(SchemaCompiler compiler)
        {
            switch (getValidationStatus())
            {
                case SchemaComponent.VALIDATED:
                    {
                        return true;
                    }

                case SchemaComponent.INVALID:
                    {
                        return false;
                    }

                // A particle already being validated returns false, so a path that leads back here
                // stops instead of recursing.
                case SchemaComponent.VALIDATING:
                    {
                        return false;
                    }

                case SchemaComponent.UNVALIDATED:
                default:
                    {
                        // Called for its resolution effect. isResolved is checked next instead of
                        // the returned group.
                        ModelGroup group = (ModelGroup)PreparedSchema.validateReference(this, compiler);
                        if (isResolved())
                        {
                            bool ok = group.validate(compiler);
                            if (ok)
                            {
                                if (getMaxOccurs() == UNBOUNDED || getMaxOccurs() > 1)
                                {
                                    List list;
                                    // Only the first particle of the group is examined. If that
                                    // particle is itself a group reference whose term is an all
                                    // group, repeating this particle is an error.
                                    if (!(list = group.getParticles()).isEmpty())
                                    {
                                        Particle item = (Particle)list.get(0);
                                        Particle particle = item;
                                        if (item is ModelGroupParticle && particle.getTerm() is AllModelGroup)
                                        {
                                            compiler.error("A group defined using <xs:all> cannot occur more than once", this);
                                            ok = false;
                                        }
                                    }
                                }
                            }
                            // Marking happens whether or not validation succeeded.
                            if (getMaxOccurs() > 1 || getMaxOccurs() == UNBOUNDED)
                            {
                                group.markVulnerableSubParticles(true);
                            }
                            return ok;
                        }
                        else
                        {
                            // Recording INVALID makes later calls return false at once.
                            setValidationStatus(SchemaComponent.INVALID);
                            return false;
                        }
                    }
            }
        }

        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override void compile(SchemaCompiler compiler)
        {
            ((ModelGroup)getTarget()).compile(compiler);
        }

        /// <summary>Get the term (group, element, or wildcard) of this particle</summary>
        /// <returns> the term</returns>
        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override Term getTerm()
        {
            return getGroup();
        }

        /// <summary>Elaborate the referenced group</summary>
        public override void elaborate(SchemaCompiler compiler)
        {
            getGroup().elaborate(compiler);
        }

        /// <exception cref="XPathException">if an error occurs while serializing</exception>
        /// <exception cref="UnresolvedReferenceException">if the particle is not resolved</exception>
        public override void serializeParticle(SchemaModelSerializer serializer)
        {
            serializer.startElement("modelGroupParticle");
            serializer.emitAttribute("minOccurs", "" + getMinOccurs());
            // Any negative maxOccurs, which means UNBOUNDED, is written as "unbounded".
            serializer.emitAttribute("maxOccurs", getMaxOccurs() >= 0 ? "" + getMaxOccurs() : "unbounded");
            // A named group definition is written as a reference by id. Any other group is
            // serialized inline inside this element.
            if (getGroup() is ModelGroupDefinition)
            {
                serializer.emitAttribute("ref", serializer.getId(getGroup(), false));
            }
            else
            {
                getGroup().serialize(serializer);
            }
            serializer.endElement();
        }
	}


}
