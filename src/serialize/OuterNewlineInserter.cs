/*
 * Tracks element depth so that comments and processing instructions at the top level of the result
 * get a newline separating them from the outermost element. Before any element has started, the
 * newline follows the comment or instruction. Once an element has started and the depth is back at
 * zero, the newline precedes it instead. Elements pass straight through, updating the depth
 * counter and the first-element flag.
 */
using net.sf.saxon.expr.parser;
using net.sf.saxon.trans;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.serialize
{
    /// <summary>
    /// An OuterNewlineInserter acts as a filter in the serializing pipeline. If it finds processing instructions or
    /// comments in the result, or literal text not appearing within an outermost element, then it outputs a newline before
    /// and/or after the content in question which appears outside the outermost element.
    /// </summary>
    public class OuterNewlineInserter : net.sf.saxon.@event.ProxyReceiver
    {
        /// <summary>
        /// Number of currently open elements; zero means the top level of the document.
        /// </summary>
        private int level;

        /// <summary>
        /// Turns false at the first startElement and never resets, so it tells prolog content apart
        /// from content after the outermost element.
        /// </summary>
        private bool beforeFirstElement;

        [LineNumberTable(new byte[] { 159, 174, 233, 54, 103, 231, 74
        })]
        public OuterNewlineInserter(net.sf.saxon.serialize.XMLEmitter next) : base(next)
        {
            this.level = 0;
            this.beforeFirstElement = true;
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 182, 109 })]
        public override void open()
        {
            this.nextReceiver.open();
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 190, 112, 110, 103 })]
        public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType type, net.sf.saxon.expr.parser.Location location, int properties)
        {
            this.nextReceiver.startElement(nameCode, type, location, properties);
            this.level += 1;
            this.beforeFirstElement = false;
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 9, 110, 109 })]
        public override void endElement()
        {
            this.level -= 1;
            this.nextReceiver.endElement();
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 125, 74, 112, 159, 4, 127, 7, 112, 159, 6
        })]
        public override void processingInstruction(string target, java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
        {
            // Example: an instruction after the root's end tag sees level 0 and the flag false, so
            // a newline is written before it; an instruction ahead of the root gets its newline
            // after it instead.
            if (this.level == 0 && (!this.beforeFirstElement))
            {
                // The newline goes through this filter's characters, which the proxy passes on to
                // the next receiver.
                this.characters("\n", locationId, 0);
            }

            this.nextReceiver.processingInstruction(target, data, locationId, properties);
            if (this.level == 0 && this.beforeFirstElement)
            {
                this.characters("\n", locationId, 0);
            }
        }

        /// <exception cref="net.sf.saxon.trans.XPathException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 122, 138, 112, 159, 4, 127, 5, 112, 159, 6
        })]
        public override void comment(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
        {
            // Comments follow the same placement rule as processing instructions.
            if (this.level == 0 && (!this.beforeFirstElement))
            {
                this.characters("\n", locationId, 0);
            }

            this.nextReceiver.comment(chars, locationId, properties);
            if (this.level == 0 && this.beforeFirstElement)
            {
                this.characters("\n", locationId, 0);
            }
        }
    }
}
