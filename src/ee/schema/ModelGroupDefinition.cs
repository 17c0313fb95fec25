/*
 * Represents a named, top-level model group in the compiled schema: a qualified name, the
 * particles held by the inherited content model, and optionally the group it redefines. During
 * compilation, lookForCycles rejects a group that reaches itself. validate then checks that the
 * content is not empty and that a redefinition is a valid restriction of the group it replaces,
 * runs the inherited checks, and records the outcome in the validation status. serialize writes
 * the definition under an id that model group particles use as their ref. getComponentAsFunction
 * exposes its properties to XPath as a one-argument function keyed by property name.
 */
namespace com.weldelia.ee.schema
{
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using Err = net.sf.saxon.trans.Err;
	/// <summary>
	/// A named model group definition, part of the internal object model of the compiled schema.
	/// </summary>
    public class ModelGroupDefinition : ModelGroup, SerializableSchemaComponent
    {
        /// <summary>
        /// Qualified name of the group; getName and getTargetNamespace read its local part and URI,
        /// so setModelGroupName must have run before either is called.
        /// </summary>
        private net.sf.saxon.om.StructuredQName modelGroupName;

        /// <summary>
        /// Group that this definition replaces through a redefinition; when set, validate checks
        /// that this group restricts it, and when null that check is skipped.
        /// </summary>
        private ModelGroupDefinition redefinedModelGroupDefinition;

        public override net.sf.saxon.om.Function getComponentAsFunction()
        {
            // Arity 1: the single argument is the property name, which ComponentPropertyAccessor
            // answers for this definition.
            return new net.sf.saxon.functions.CallableFunction(1, new ModelGroupDefinition.ComponentPropertyAccessor(this), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        public virtual string getName()
        {
            return this.modelGroupName.getLocalPart();
        }

        public virtual string getTargetNamespace()
        {
            return this.modelGroupName.getURI();
        }

        public virtual net.sf.saxon.om.StructuredQName getModelGroupName()
        {
            return this.modelGroupName;
        }

        public ModelGroupDefinition(com.weldelia.config.EnterpriseConfiguration config, javax.xml.transform.SourceLocator locator)
        {
            this.setLocator(locator);
            this.setConfiguration(config);
        }

        public virtual void setRedefinedModelGroupDefinition(ModelGroupDefinition redefined)
        {
            this.redefinedModelGroupDefinition = redefined;
        }

        public virtual void setModelGroupName(net.sf.saxon.om.StructuredQName name)
        {
            this.modelGroupName = name;
        }

        /// <summary>
        /// True only when every particle can match empty content; a group with no particles counts
        /// as emptiable because the loop never runs.
        /// </summary>
        public override bool isEmptiable()
        {
            java.util.Iterator iterator = this.getParticles().iterator();
            while (iterator.hasNext())
            {
                Particle particle = (Particle)iterator.next();
                if (!particle.isEmptiable())
                {
                    return false;
                }
            }

            return true;
        }

        public override bool isPointless(ModelGroup container)
        {
            // True for zero particles or exactly one, e.g. a group holding a single sequence; the
            // container argument plays no part here.
            return checked(this.contentModel.isEmpty() || this.contentModel.size() == 1);
        }

        public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler)
        {
            // Finding this definition already on the reference stack means it refers to itself,
            // directly or through other groups.
            if (references.contains(this))
            {
                string message = "The definition of group " + Err.wrap(this.getModelGroupName().getDisplayName()) + " is circular";
                // The content model is emptied before throwing, so a later validate call on this
                // group takes the empty-content branch and ends INVALID.
                contentModel = new java.util.ArrayList(20);
                throw new SchemaException(message, this);
            }

            // Not on the stack, so the walk continues in the inherited implementation.
            base.lookForCycles(references, compiler);
        }

        public override bool validate(SchemaCompiler compiler)
        {
            checked
            {
                bool result = true;
                // An earlier failure is final: no check reruns and no new error is reported.
                if (this.getValidationStatus() == SchemaComponent.ValidationStatus.INVALID)
                {
                    return false;
                }
                if (!this.isValidationNeeded())
                {
                    return true;
                }

                // Status is set to VALIDATING before any check runs and changed to INVALID or VALIDATED at each
                // later exit.
                this.setValidationStatus(SchemaComponent.ValidationStatus.VALIDATING);
                // A null or empty content model fails at once, without running the redefinition or
                // inherited checks.
                if (this.contentModel == null || this.contentModel.isEmpty())
                {
                    string message = "The group should contain 'all' or 'sequence' or 'choice'";
                    compiler.error(message, this);
                    this.setValidationStatus(SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }

                if (this.redefinedModelGroupDefinition != null)
                {
                    // Redefinition check: each group is wrapped in a throwaway complex type whose
                    // particle points at the group and whose base reference is already resolved to
                    // xs:anyType, so the complex-type subsumption test can compare them. Both
                    // wrapper types share this one reference.
                    TypeReference anyTypeReference = new TypeReference(net.sf.saxon.om.StandardNames.XS_ANY_TYPE, this.getConfiguration(), this);
                    anyTypeReference.setTarget(net.sf.saxon.type.AnyType.getInstance());
                    UserComplexType groupType = new UserComplexType(compiler.getConfiguration(), this);
                    ModelGroupParticle groupParticle = new ModelGroupParticle(compiler.getConfiguration(), null);
                    groupParticle.setTarget(this);
                    groupType.setParticle(groupParticle);
                    groupType.setVariety(2);
                    groupType.setBaseTypeReference(anyTypeReference);
                    // Each wrapper type is validated before the comparison is made.
                    groupType.validate(compiler);
                    UserComplexType redefinedType = new UserComplexType(compiler.getConfiguration(), this.redefinedModelGroupDefinition);
                    ModelGroupParticle redefinedParticle = new ModelGroupParticle(compiler.getConfiguration(), null);
                    redefinedParticle.setTarget(this.redefinedModelGroupDefinition);
                    redefinedType.setParticle(redefinedParticle);
                    redefinedType.setVariety(2);
                    redefinedType.setBaseTypeReference(anyTypeReference);
                    redefinedType.validate(compiler);
                    // isSubsumedBy yields null when this group's type is a valid restriction of
                    // the redefined one; otherwise it returns a reason string that is appended to
                    // the error.
                    string reason = groupType.isSubsumedBy(redefinedType, compiler);
                    if (reason != null)
                    {
                        compiler.error("Group " + this.getName() + " is not a valid restriction of the group that it redefines. " + reason, this);
                        // A failed restriction does not stop validation; the inherited checks
                        // still run, so their errors are reported too.
                        result = false;
                    }
                }

                // &= keeps an earlier false, so a passing inherited check cannot turn a failed
                // restriction back into success.
                result &= base.validate(compiler);
                this.setValidationStatus(result ? SchemaComponent.ValidationStatus.VALIDATED : SchemaComponent.ValidationStatus.INVALID);
                return result;
            }
        }

        public virtual bool isSameGroup(ModelGroupDefinition other)
        {
            // Two objects count as the same group when they are identical, or when they share a
            // qualified name and hasSameLocation holds.
            return this == other || (this.getModelGroupName().equals(other.getModelGroupName()) && this.hasSameLocation(other));
        }

        public override void serialize(SchemaModelSerializer serializer)
        {
            checked
            {
                // The definition is written under this id; a particle referring to it emits the id
                // that the serializer gives the same object as its ref attribute.
                string id = serializer.getId(this, true);
                serializer.startElement("modelGroupDefinition");
                serializer.emitAttribute("id", id);
                serializer.emitAttribute("name", this.getName());
                // The targetNamespace attribute is left out for a null or empty namespace.
                if (this.getTargetNamespace() != null && !string.IsNullOrEmpty(this.getTargetNamespace()))
                {
                    serializer.emitAttribute("targetNamespace", this.getTargetNamespace());
                }

                java.util.Iterator iterator = this.getParticles().iterator();
                while (iterator.hasNext())
                {
                    Particle particle = (Particle)iterator.next();
                    particle.serializeParticle(serializer);
                }

                serializer.endElement();
            }
        }

        public override string getCompositorName()
        {
            return "modelGroupDefinition";
        }

        /// <summary>
        /// Calls the inherited getComponentAsFunction and bypasses the override above, so the
        /// 'model group' property yields the base class's view of this object.
        /// </summary>
        internal virtual net.sf.saxon.om.Function getBaseComponentAsFunction()
        {
            return base.getComponentAsFunction();
        }

        /// <summary>
        /// Answers property lookups for one definition; the property name is the string value of
        /// the first item of the first argument.
        /// </summary>
        internal class ComponentPropertyAccessor : net.sf.saxon.expr.Callable
        {
            internal ModelGroupDefinition _this;

            internal ComponentPropertyAccessor(ModelGroupDefinition definition)
            {
                _this = definition;
            }

            public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                string propertyName = arguments[0].head().getStringValue();
                // Any name other than the five handled below yields the empty sequence rather than
                // an error.
                switch (propertyName)
                {
                    case "class":
                        return new net.sf.saxon.value.StringValue("Model Group Definition");
                    case "implementation":
                        return new net.sf.saxon.value.ObjectValue(_this);
                    case "name":
                        // The name is typed as xs:NCName, which matches a local part without a
                        // prefix.
                        return new net.sf.saxon.value.StringValue(_this.getName(), net.sf.saxon.type.BuiltInAtomicType.NCNAME);
                    case "target namespace":
                        return new net.sf.saxon.value.AnyURIValue(_this.getTargetNamespace());
                    case "model group":
                        return _this.getBaseComponentAsFunction();
                    default:
                        return net.sf.saxon.value.EmptySequence.getInstance();
                }
            }
        }
    }
}
