using com.weldelia.validate;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using Receiver = net.sf.saxon.@event.Receiver;

namespace com.weldelia.stream
{
    /// <summary>
    /// This class supports streaming of attributes in streamable xsl:copy and
    /// xsl:copy-of instructions. It copies a selection of attributes
    /// (as defined by a Selection), and only while the start tag is being
    /// processed (that is, until the first call on startContent()).
    /// </summary>
    public class AttributeCopier : Checker
    {
        /// <summary>
        /// True only until the start tag is complete; attributes arriving later are ignored.
        /// </summary>
        private bool active;
        private Selection selection;
        private Receiver nextReceiver;

        public AttributeCopier(Selection selection, Receiver nextReceiver)
        {
            this.active = true;
            this.selection = selection;
            this.nextReceiver = nextReceiver;
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void attribute(int nameCode, int typeCode, CharSequence value, int locationId, int properties)
        {
            // Attributes not matched by the selection are dropped silently.
            if (this.active && this.selection.matchesAttribute(nameCode))
            {
                this.nextReceiver.attribute(nameCode, typeCode, value, locationId, properties);
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void startContent()
        {
            // Copying stops for good at the first startContent, and this receiver is not
            // reactivated by later elements.
            this.active = false;
        }

        /// <summary>
        /// Type annotations matter only if the downstream receiver uses them, so the answer is
        /// delegated.
        /// </summary>
        public override bool usesTypeAnnotations()
        {
            return this.nextReceiver.usesTypeAnnotations();
        }
    }
}
