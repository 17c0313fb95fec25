/*
 * Parses a string of XML into a new document node, using the controller's tree builder. The string
 * is wrapped as a SAX source whose system ID is the static base URI. Parse options come from the
 * stylesheet package when there is one. The overridable setXMLReader hook runs after those options
 * are set, so a subclass can change the reader and any option set before it. The events are then
 * sent through the pipeline into the builder, and the built root is returned.
 */
using System;
using net.sf.saxon.trans;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.value;
using StringReader=java.io.StringReader;
using String=java.lang.String;
using Exception=System.Exception;
using InputSource=org.xml.sax.InputSource;
using SAXSource=javax.xml.transform.sax.SAXSource;

namespace com.weldelia.functions.extfn {
    /**
    * Implement the extension function saxon:parse(String)
    */

    public class Parse : SystemFunction {
        /**
        * Set the XMLReader to be used for parsing. This method is provided so that Parse can be subclassed
        * @param config the Saxon configuration
        * @param source the supplied ParseOptions
        * @throws XPathException if an error occurs
        */
        protected internal virtual void setXMLReader(Configuration config, ParseOptions source) /*throws XPathException*/ {

        }

        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {
            Controller controller = context.getController();
            Configuration config = controller.getConfiguration();
            AtomicValue sourceVal = (AtomicValue) arguments[0].head();

            StringReader reader = new StringReader(sourceVal.getStringValue());
            InputSource inputSource = new InputSource(reader);
            inputSource.setSystemId(getStaticBaseUriString());
            SAXSource source = new SAXSource(inputSource);
            source.setSystemId(getStaticBaseUriString());
            Builder builder = controller.makeBuilder();
            // A TinyBuilder is sized with small-document statistics, since a parsed string is
            // expected to be small.
            if (builder is TinyBuilder) {
                ((TinyBuilder) builder).setStatistics(Statistics.SMALL_DOCUMENT_STATISTICS);
            }

            // The pipeline start begins as the builder itself and may be replaced by an annotation
            // stripper placed in front of it. Events are always sent to pipelineStart, while the
            // result is always read from the builder.
            object pipelineStart = builder;
            ParseOptions options = new ParseOptions();
            PackageData pack = getRetainedStaticContext().getPackageData();
            if (pack is StylesheetPackage) {
            options.setSpaceStrippingRule(((StylesheetPackage) pack).getSpaceStrippingRule());
            if (((StylesheetPackage) pack).isStripsTypeAnnotations()) {
            pipelineStart = config.getAnnotationStripper((Builder) pipelineStart);
            }
            } else {
            // Outside a stylesheet package, only ignorable whitespace is stripped.
            options.setSpaceStrippingRule(net.sf.saxon.om.IgnorableSpaceStrippingRule.getInstance());
            }
            options.setErrorListener(context.getConfiguration().getErrorListener());
            // This call must come after the space-stripping rule is set, because an override may
            // replace that rule.
            setXMLReader(config, options);
            ((Receiver)pipelineStart).setPipelineConfiguration(builder.getPipelineConfiguration());
            Sender.send(source, (Receiver)pipelineStart, options);
            NodeInfo doc = builder.getCurrentRoot();
            // The root is taken before reset, because reset clears the builder's state for its
            // next use.
            builder.reset();
            return doc;
        }
    }
}
