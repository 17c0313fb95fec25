using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;
namespace com.weldelia.ee.validate
{
    /// <summary>
    /// Passes content on unvalidated: every element is retyped as Untyped and every attribute gets
    /// BuiltInAtomicType.UNTYPED_ATOMIC.
    /// </summary>
    public class SkipValidator : ContentValidator
    {
        internal bool stripIdProperty;
        internal TypeHierarchy typeHierarchy;

        public SkipValidator(net.sf.saxon.@event.Receiver next)
            : base(next)
        {
            stripIdProperty = false;
        }

        public override void setPipelineConfiguration(PipelineConfiguration pipe)
        {
            base.setPipelineConfiguration(pipe);
            // Host language 51 switches on stripping of the ID and IDREF property bits from
            // attributes.
            stripIdProperty = pipe.getHostLanguage() == net.sf.saxon.Configuration.XQUERY;
            typeHierarchy = pipe.getConfiguration().getTypeHierarchy();
        }

        public override SchemaType getSchemaType()
        {
            return null;
        }

        protected internal override ConstraintChecker getConstraintChecker()
        {
            return null;
        }

        public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
        {
            // Before the type annotation is dropped, bit 2048 or 4096 records whether the element
            // was ID or IDREF, and bit 8192 marks that this has been done so it happens only once.
            if (!stripIdProperty && typeCode != Untyped.getInstance() && (properties & 8192) == 0)
            {
                if (typeCode.isIdType())
                    properties |= 2048;
                else if (typeCode.isIdRefType())
                    properties |= 4096;
                properties |= 8192;
            }
            // -17 clears bit 16 from the properties and leaves all other bits.
            properties &= -17;
            base.startElement(nameCode, Untyped.getInstance(), location, properties);
        }

        protected internal override ContentValidator getChildValidator()
        {
            // The same instance serves every descendant, so skipping applies to the whole subtree.
            return this;
        }

        public override void attribute(NodeName nameCode, SimpleType type, CharSequence value, Location locationId, int properties)
        {
            if (!stripIdProperty && (properties & 8192) == 0)
            {
                if (type.isIdType())
                    properties |= 2048;
                else if (type.isIdRefType())
                    properties |= 4096;
                properties |= 8192;
            }
            if (stripIdProperty)
            {
                // -6145 clears bits 2048 and 4096, removing ID and IDREF marks even when they came
                // from upstream; 8192 is then set so later stages do not recompute them.
                properties &= -6145;
                properties |= 8192;
            }
            nextReceiver.attribute(nameCode, BuiltInAtomicType.UNTYPED_ATOMIC, value, locationId, properties);
        }

        public override void append(Item item, Location locationId, int copyNamespaces)
        {
            // Nodes are split into events so their element and attribute annotations pass through
            // the stripping above.
            if (item is NodeInfo)
                decompose(item, locationId, copyNamespaces);
            else
                nextReceiver.append(item, locationId, copyNamespaces);
        }
    }
}
