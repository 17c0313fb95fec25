using com.weldelia.config;
using net.sf.saxon.tree;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema
{
    /// <summary>
    /// Model group whose particles must appear in the order given; xs:all inside it is rejected
    /// during validation.
    /// </summary>
    public class SequenceModelGroup : ModelGroup
    {
        public SequenceModelGroup() : base() { }


        /// <summary>
        /// Ask whether the content is emptiable (that is, whether the model group match the empty sequence).
        /// This is determined solely by examining the content model structure, it does not look at the contents
        /// of the particles.
        /// </summary>
        /// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
        public override bool isEmptiable()
        {
            // A sequence matches empty only if every particle does, so one non-emptiable particle
            // decides the answer; an empty sequence is emptiable.
            java.util.Iterator particles = contentModel.iterator();
            while (particles.hasNext())
            {
                Particle p = (Particle)particles.next();
                if (!p.isEmptiable())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determine whether this model group is pointless. It is pointless if it contains
        /// no particles or one particle, or if it is contained in another sequence.
        /// </summary>
        /// <param name="container">The containing model group</param>
        /// <returns>true if the group is pointless</returns>
        public override bool isPointless(ModelGroup container)
        {
            // With zero or one particle the ordering adds nothing, and a sequence nested directly
            // in a sequence can be flattened into its parent.
            return contentModel.size() == 0 || contentModel.size() == 1 || (container is SequenceModelGroup);
        }

        /// <exception cref="net.sf.saxon.type.SchemaException"></exception>
        public override bool validate(SchemaCompiler compiler)
        {
            // The xs:all check runs before the base validation so that this error is reported and
            // validation stops at once.
            if (containsAll(false))
            {
                compiler.error("An <xs:sequence> model group must not contain an <xs:all> model group", this);
                return false;
            }
            return base.validate(compiler);
        }

        public override string getCompositorName()
        {
            return "sequence";
        }
    }
}
