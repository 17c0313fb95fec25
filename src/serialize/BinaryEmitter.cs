/*
 * Turns a serialized result into raw bytes: every markup event is accepted and dropped, and only
 * character data reaches the output. Each characters call hands its text to the subclass's
 * textNodeToBinary and writes the returned bytes straight to the output stream. Adjacent text
 * events are therefore converted separately and their bytes concatenated. The stream is looked up
 * on the first characters call, from the StreamResult, and is then reused for the rest of the run.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.serialize
{
    /// <summary>
    /// An emitter that ignores markup and writes the text content of the result as binary data.
    /// </summary>
    public abstract class BinaryEmitter : Emitter
    {
        /// <exception cref="XPathException"><preliminary/></exception>
        protected internal abstract byte[] textNodeToBinary(java.lang.CharSequence commandNode);

        [LineNumberTable(17)]
        public BinaryEmitter()
        {
        }

        /// <summary>
        /// Returning false tells the serializer that this emitter writes bytes to an OutputStream
        /// rather than characters to a Writer.
        /// </summary>
        public override bool usesWriter() => false;

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void open()
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void startDocument(int properties)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void endDocument()
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void @namespace(NamespaceBindingSet namespaceBindings, int properties)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void attribute(NodeName nameCode, SimpleType typeCode, java.lang.CharSequence value, Location locationId, int properties)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void startContent()
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void endElement()
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
        {
            // The stream is looked up only once; after setOutputStream succeeds, later calls skip
            // this whole block.
            if (outputStream == null)
            {
                if (streamResult == null)
                {
                    string message = "BinaryEmitter must have a StreamResult to write to";
                    throw new java.lang.IllegalStateException(message);
                }
                java.io.OutputStream stream = streamResult.getOutputStream();
                // A StreamResult built from a system ID rather than a stream has no OutputStream
                // of its own, so the emitter's makeOutputStream is asked to supply one.
                if (stream == null)
                {
                    stream = makeOutputStream();
                }

                if (stream != null)
                {
                    setOutputStream(stream);
                }
                else
                {
                    string message = "BinaryEmitter's StreamResult must have an OutputStream to write to";
                    throw new java.lang.IllegalStateException(message);
                }
            }

            java.lang.CharSequence commandNode = chars;
            // Conversion errors raised by the subclass propagate unchanged; only the I/O failure
            // of the write below is wrapped.
            byte[] ba = textNodeToBinary(commandNode);
            try
            {
                outputStream.write(ba);
            }
            catch (java.io.IOException ioe)
            {
                // Wrapping lets the I/O failure travel through the serializer's
                // XPathException-only signatures.
                throw new XPathException(ioe);
            }
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void processingInstruction(string name, java.lang.CharSequence data, Location locationId, int properties)
        {
        }

        /// <exception cref="XPathException"><preliminary/></exception>
        public override void comment(java.lang.CharSequence content, Location locationId, int properties)
        {
        }
        public override bool usesTypeAnnotations() => false;
    }
}
