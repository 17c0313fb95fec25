/*
 * Serializes a node to a string. The output properties come either from a named output format or
 * from an xsl:output element. A string second argument is resolved as a QName against the
 * stylesheet package's named output formats. Outside a stylesheet package, the string is used
 * directly as the output method. The node is copied into a serializer that writes to a
 * StringWriter, and the buffered text is returned.
 */
using System;
using net.sf.saxon.trans;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.value;
using Properties=java.util.Properties;
using StringWriter=java.io.StringWriter;
namespace com.weldelia.functions.extfn {
	/**
	* Implement the extension function saxon:serialize(node) or saxon:serialize(node, format-name)
	*/

   public class Serialize : SystemFunction {
        /**
        * Evaluate the expression
        *
        * @param context   XPathContext
        * @param arguments The actual arguments to be supplied
        * @return the serialized node as a string
        */

        /*@Nullable*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {

            NodeInfo node = (NodeInfo) arguments[0].head();
            // An empty first argument gives a zero-length string, not an empty sequence.
            if (node == null) {
                return StringValue.EMPTY_STRING;
            }

            Item arg2 = arguments[1].head();
            Properties props;
            if (arg2 is StringValue) {
                String formatName = arg2.getStringValue();
                PackageData pack = getRetainedStaticContext().getPackageData();
                if (pack is StylesheetPackage) {
                    StructuredQName outputFormatQN;
                    try {
                        // The name is parsed as a lexical QName using the static context's
                        // namespaces, and a parse failure is rethrown with the bad name in the
                        // message.
                        outputFormatQN = StructuredQName.fromLexicalQName(formatName, false, true, getRetainedStaticContext());
                    } catch (net.sf.saxon.trans.XPathException err) {
                        throw new net.sf.saxon.trans.XPathException("Invalid output format name " + formatName + ". " + err.getMessage());
                    }

                    // An undeclared format gives null here, which is caught by the check below.
                    props = ((StylesheetPackage) pack).getNamedOutputProperties(outputFormatQN);
                } else {
                    props = new Properties();
                    // With no stylesheet package there are no named formats, so a string such as
                    // "xml" or "html" is taken as the method name.
                    props.setProperty("method", formatName);
                }
                if (props == null) {
                    throw new net.sf.saxon.trans.XPathException("Unknown output format " + formatName);
                }
            } else if (arg2 is NodeInfo && ((NodeInfo)arg2).getNodeKind() == net.sf.saxon.type.Type.ELEMENT &&
                "http://www.w3.org/1999/XSL/Transform".Equals(((NodeInfo)arg2).getURI()) &&
                "output".Equals(((NodeInfo)arg2).getLocalPart())) {
                props = new Properties();
                // The attributes of the xsl:output element are read into the fresh Properties
                // object.
                ResultDocument.processXslOutputElement((NodeInfo)arg2, props, context);

            } else {
                // Any other second value, including a non-string atomic value or a different
                // element, is rejected.
                throw new net.sf.saxon.trans.XPathException("The second argument of saxon:serialize must either be a string literal, or an xsl:output element");
            }

            StringWriter writer = new StringWriter();
            XPathContextMinor c2 = context.newMinorContext();
            SerializerFactory sf = context.getConfiguration().getSerializerFactory();
            PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
            net.sf.saxon.@event.SequenceReceiver receiver =
                    sf.getReceiver(new javax.xml.transform.stream.StreamResult(writer), pipe, props);
            c2.setReceiver(receiver);
            // The receiver has to be opened before the copy and closed after it, so that all
            // output reaches the writer before toString is read.
            receiver.open();
            // Copying with all namespaces and type annotations keeps in-scope namespace
            // declarations and schema types in the serialized tree.
            node.copy(receiver, net.sf.saxon.om.CopyOptions.ALL_NAMESPACES | net.sf.saxon.om.CopyOptions.TYPE_ANNOTATIONS, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
            receiver.close();
            return new StringValue(writer.toString());
        }
    }
}
