/*
 * Implements a particle whose term is a model group: either a named definition found by its
 * qualified name or a group set directly as the target. tryToResolve looks the target up lazily,
 * first in the schema being prepared and then in the configuration's super schema. Most queries
 * delegate to the group through getGroup, which throws while the target is unresolved. fixup
 * resolves the reference and runs cycle detection, and validate validates the group and applies
 * the rules that depend on this particle's own minOccurs and maxOccurs. A maxOccurs of -1 stands
 * for unbounded throughout, as serializeParticle shows.
 */
namespace com.weldelia.ee.schema
{
	using IntHashSet = net.sf.saxon.z.IntHashSet;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using Err = net.sf.saxon.trans.Err;
	using Cardinality = net.sf.saxon.value.Cardinality;
	/// <summary>
	/// A particle that refers to a model group, part of the internal object model of the compiled schema.
	/// </summary>
    public class ModelGroupParticle : Particle
    {
        public virtual ModelGroup getGroup()
        {
            // Goes through getTarget, so it throws when the target is unresolved, and a target
            // that is not a ModelGroup fails the cast.
            return (ModelGroup)getTarget();
        }

        public override void tryToResolve(SchemaCompiler compiler)
        {
            // Each lookup runs only while the target is still null, so a target that is already
            // set is never replaced.
            if (target == null)
            {
                target = compiler.getPreparedSchema().getGroup(this.getTargetComponentName());
            }

            if (this.target == null)
            {
                // Fallback for names not found in the schema being prepared; if both lookups miss,
                // the target stays null and isResolved reports false.
                this.target = compiler.getConfiguration().getSuperSchema().getGroup(this.getTargetComponentName());
            }
        }

        public override bool isResolved()
        {
            return checked(this.target != null);
        }

        public override SchemaComponent getTarget()
        {
            if (this.target == null)
            {
                // An unresolved target raises an exception here instead of returning null, so
                // every method that goes through getGroup needs the reference resolved first.
                throw new MissingComponentExceptionImpl(this);
            }

            return this.target;
        }

        public ModelGroupParticle(com.weldelia.config.EnterpriseConfiguration config, javax.xml.transform.SourceLocator locator)
        {
            this.setLocator(locator);
            this.setConfiguration(config);
        }

        public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler)
        {
            checked
            {
                // This particle already on the reference stack means the group refers back to it;
                // the message names the target group.
                if (references.contains(this))
                {
                    throw new SchemaException("The definition of group " + Err.wrap(this.getTargetComponentName().getDisplayName()) + " is circular");
                }

                this.tryToResolve(compiler);
                // An unresolved reference is skipped at this step without an error.
                if (this.isResolved())
                {
                    this.getGroup().lookForCycles(references, compiler);
                }
            }
        }

        public override int getSymbolSpace()
        {
            return 804;
        }

        public override bool isEmptiable()
        {
            // Example: minOccurs 0 makes the particle emptiable even when the group is not; with
            // minOccurs 1 the answer depends on the group.
            return checked(this.getMinOccurs() == 0 || this.getGroup().isEmptiable());
        }

        public override bool fixup(SchemaCompiler compiler)
        {
            // A null result ends fixup as INVALID before cycle detection, which needs a resolved
            // target to go any further.
            SchemaComponent referenced = PreparedSchema.validateReference(this, compiler, false);
            if (referenced == null)
            {
                this.setFixupStatus(SchemaComponent.ValidationStatus.INVALID);
                return false;
            }

            // Each call starts with a fresh stack; a SchemaException for a cycle propagates out of
            // fixup before the status is set.
            this.lookForCycles(new java.util.Stack(), compiler);
            this.setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
            return true;
        }

        public override bool isPointless(ModelGroup container)
        {
            // Pointless only when the particle occurs exactly once and its group is pointless;
            // e.g. minOccurs 0 or maxOccurs 2 makes it not pointless, whatever the group.
            return checked(this.getMinOccurs() == 1 && this.getMaxOccurs() == 1 && this.getGroup().isPointless(container));
        }

        public override net.sf.saxon.type.SchemaType getElementParticleType(int n)
        {
            return this.getGroup().getElementParticleType(n);
        }

        public override int getElementParticleCardinality(int n)
        {
            checked
            {
                int groupCardinality = this.getGroup().getElementParticleCardinality(n);
                // The group's cardinality for element n is scaled by this particle's own
                // occurrence range; e.g. an element occurring exactly once in a group used with
                // minOccurs 0 and maxOccurs unbounded becomes zero-or-more.
                return Cardinality.multiply(groupCardinality, Particle.computeParticleCardinality(this.getMinOccurs(), this.getMaxOccurs()));
            }
        }

        public override bool containsElementWildcard()
        {
            return this.getGroup().containsElementWildcard();
        }

        public override void gatherAllPermittedElements(IntHashSet result, bool bl)
        {
            this.getGroup().gatherAllPermittedElements(result, bl);
        }

        public override void markVulnerableSubParticles()
        {
            // Passes true when the particle can repeat, that is when maxOccurs is above 1 or is -1
            // for unbounded.
            this.getGroup().markVulnerableSubParticles(this.getMaxOccurs() > 1 || this.getMaxOccurs() == -1);
        }

        public override bool validate(SchemaCompiler compiler)
        {
            SchemaComponent.ValidationStatus status = this.getValidationStatus();
            // A finished result is reused; statuses INVALID and VALIDATING both return false without checking
            // again.
            if (status == SchemaComponent.ValidationStatus.VALIDATED)
            {
                return true;
            }

            if (status == SchemaComponent.ValidationStatus.INVALID || status == SchemaComponent.ValidationStatus.VALIDATING)
            {
                return false;
            }

            // The returned component is cast to ModelGroup, and isResolved, not a null test on
            // that value, decides which branch runs next.
            ModelGroup group = (ModelGroup)PreparedSchema.validateReference(this, compiler, false);
            if (this.isResolved())
            {
                bool bl = group.validate(compiler);
                // Repetition check: it looks only at a group that validated successfully and is
                // used more than once, and only at that group's first particle.
                if (bl && (this.getMaxOccurs() == -1 || this.getMaxOccurs() > 1))
                {
                    java.util.List list;
                    if (!(list = group.getParticles()).isEmpty())
                    {
                        Particle firstParticle = (Particle)list.get(0);
                        // A first particle that is itself a group particle over an xs:all group
                        // makes the repeated use an error, which is reported against this
                        // particle.
                        if (firstParticle is ModelGroupParticle && firstParticle.getTerm() is AllModelGroup)
                        {
                            compiler.error("A group defined using <xs:all> cannot occur more than once", this);
                            bl = false;
                        }
                    }
                }
                // Runs whether or not validation passed, so a repeated group's sub-particles are
                // marked even after an error has been reported.
                if (this.getMaxOccurs() > 1 || this.getMaxOccurs() == -1)
                {
                    group.markVulnerableSubParticles(true);
                }
                return bl;
            }
            this.setValidationStatus(SchemaComponent.ValidationStatus.INVALID);
            return false;
        }

        public override void compile(SchemaCompiler compiler)
        {
            ((ModelGroup)this.getTarget()).compile(compiler);
        }

        public override Term getTerm()
        {
            return this.getGroup();
        }

        public override void elaborate(SchemaCompiler compiler)
        {
            this.getGroup().elaborate(compiler);
        }

        public override void serializeParticle(SchemaModelSerializer serializer)
        {
            serializer.startElement("modelGroupParticle");
            serializer.emitAttribute("minOccurs", string.Concat( this.getMinOccurs()));
            // Negative maxOccurs, i.e. -1, is written as 'unbounded'; e.g. a maxOccurs of 3 is
            // written as '3'.
            serializer.emitAttribute("maxOccurs", this.getMaxOccurs() >= 0 ? string.Concat(this.getMaxOccurs()) : "unbounded");
            // A named definition is written as a ref to its serializer id, while any other group
            // is serialized inline inside this element.
            if (this.getGroup() is ModelGroupDefinition)
            {
                serializer.emitAttribute("ref", serializer.getId(this.getGroup(), false));
            }
            else
            {
                this.getGroup().serialize(serializer);
            }
            serializer.endElement();
        }
    }
}
