/*
 * Turns a schema source into a SchemaDocument and checks its root. buildSchemaDocument sends the
 * source's events through comment stripping, a start-tag buffer, version control and whitespace
 * stripping into a linked tree whose nodes come from a SchemaNodeFactory. read then takes the
 * outermost element, which must be an XSDSchema, processes its attributes, validates its subtree
 * against the compiler and registers it as read under the source's system id. getSource and
 * getSources turn schemaLocation URIs into sources, first through the pipeline's schema URI
 * resolver and then through a standard resolver when that one gives null.
 */
namespace com.weldelia.schema.sdoc
{
    /// <summary>
    /// A schema document is parsed into a tree representation. This is done by this class.
    /// </summary>
    /// <remarks>
    /// In this version of Saxon, a first pass over a schema document builds an XDM tree representation.
    /// This is then walked a second time to extract the schema detail.
    /// </remarks>
 
    using net.sf.saxon.type;
    using net.sf.saxon.@event;
    using javax.xml.transform;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.lib;
    using net.sf.saxon.pattern;
    using net.sf.saxon.tree.iter;
    using net.sf.saxon.expr.parser;
    using org.xml.sax;
    using net.sf.saxon.tree.linked;
    using com.weldelia.config;
    using System;
    /// <summary>
    /// Holds only static members; the private constructor and the abstract modifier keep it from
    /// being created.
    /// </summary>
    public abstract class SchemaReader : java.lang.Object
    {
        /// <summary>
        /// Callers get a document that parsed, has an XSDSchema outermost element and reported no
        /// errors; any of these failing ends in a SchemaException.
        /// </summary>
        public static SchemaDocument read(Source source, SchemaCompiler compiler, PipelineConfiguration pipe, SchemaElement referrer)
        {
            bool timing = pipe.getConfiguration().isTiming();
            if (timing)
            {
                pipe.getConfiguration().getStandardErrorOutput().println("Loading schema document " + source.getSystemId());
            }
            SchemaDocument schemaDocument = buildSchemaDocument(source, compiler, pipe, referrer);
            // The first node from this iterator is taken as the outermost element; a null result
            // also fails the XSDSchema test below.
            AxisIterator axisIterator = ((NodeInfo)schemaDocument.getDocument()).iterateAxis((byte)3, NodeKindTest.makeNodeKindTest(1));
            NodeInfo next = axisIterator.next();
            if (!(next is XSDSchema))
            {
                SchemaException schemaException = new SchemaException("Outermost element of schema document must be xs:schema");
                ExpressionLocation location = new ExpressionLocation();
                location.setSystemId(source.getSystemId());
                location.setLineNumber((next != null) ? next.getLineNumber() : 1);
                schemaException.setLocator(location);
                // The error listener is told first, but the schema exception is thrown whether or
                // not the listener throws its own TransformerException.
                try
                {
                    pipe.getErrorListener().fatalError(schemaException);
                }
                catch (TransformerException)
                {
                }
                throw schemaException;
            }
            // The compiler gets the pipeline and learns which document is being read before any
            // attribute is processed, so the processing and validation steps run with that context
            // set.
            compiler.setPipelineConfiguration(pipe);
            compiler.setBeingRead(source.getSystemId());
            ((XSDSchema)next).processAllAttributes();
            ((XSDSchema)next).validateSubtree(compiler);
            // The schema is recorded as read before its error count is checked, so a document with
            // errors is still registered under its system id.
            compiler.markAsRead(source.getSystemId(), (XSDSchema)next);
            int errorCount = ((XSDSchema)next).getErrorCount();
            if (errorCount > 0)
            {
                // Picks the wording by count: 1 gives "One error was found while processing the
                // schema", 3 gives "3 errors were found while processing the schema".
                string text = ((errorCount != 1) ? (errorCount + " errors were") : "One error was");
                string message = text + " found while processing the schema";
                throw new SchemaException(message);
            }
            if (timing)
            {
                pipe.getConfiguration().getStandardErrorOutput().println("Finished loading schema document " + source.getSystemId());
            }
            return schemaDocument;
        }

        /// <summary>
        /// Gives null when the resolver returns no sources and throws when it returns more than
        /// one, since each schemaLocation must map to one source.
        /// </summary>
        public static Source getSource(string baseURI, string relativeURI, PipelineConfiguration pipe, string targetNamespace)
        {
            try
            {
                Source[] array = pipe.getSchemaURIResolver().resolve(targetNamespace, baseURI, new string[1] { relativeURI });
                if (array == null)
                {
                    // The standard resolver is only asked when the configured resolver gives null,
                    // not when it gives an empty array.
                    StandardSchemaResolver standardSchemaResolver = new StandardSchemaResolver((EnterpriseConfiguration)pipe.getConfiguration());
                    array = standardSchemaResolver.resolve(targetNamespace, baseURI, new string[1] { relativeURI });
                }
                if (array.Length == 0)
                {
                    return null;
                }
                if (array.Length == 1)
                {
                    return array[0];
                }
                string message = "SchemaURIResolver is currently restricted to return one source for each schemaLocation";
                throw new java.lang.UnsupportedOperationException(message);
            }
            catch (XPathException cause)
            {
                // Resolver failures reach the caller as SchemaException, not XPathException.
                throw new SchemaException(cause);
            }
        }

        /// <summary>
        /// Unlike getSource, the array comes back without a check on its length.
        /// </summary>
        public static Source[] getSources(string baseURI, string[] relativeURIs, PipelineConfiguration pipe, string targetNamespace)
        {
            try
            {
                Source[] array = pipe.getSchemaURIResolver().resolve(targetNamespace, baseURI, relativeURIs);
                if (array == null)
                {
                    StandardSchemaResolver standardSchemaResolver = new StandardSchemaResolver((EnterpriseConfiguration)pipe.getConfiguration());
                    array = standardSchemaResolver.resolve(targetNamespace, baseURI, relativeURIs);
                }
                return array;
            }
            catch (XPathException cause)
            {
                throw new SchemaException(cause);
            }
        }

        /// <summary>
        /// Builds the tree without checking that it is a schema; read does that check.
        /// </summary>
        public static SchemaDocument buildSchemaDocument(Source source, SchemaCompiler compiler, PipelineConfiguration pipe, SchemaElement referrer)
        {
            SchemaNodeFactory fac = new SchemaNodeFactory(compiler, pipe, referrer);
            LinkedTreeBuilder linkedTreeBuilder = new LinkedTreeBuilder(pipe);
            linkedTreeBuilder.setSystemId(source.getSystemId());
            linkedTreeBuilder.setNodeFactory(fac);
            // Line numbers are kept on the tree nodes so later schema errors, such as the one read
            // raises, can report a line.
            linkedTreeBuilder.setLineNumbering(true);
            Stripper stripper = new Stripper(AllElementsSpaceStrippingRule.getInstance(), linkedTreeBuilder);
            VersionControlFilter versionControlFilter = new VersionControlFilter(compiler, stripper);
            StartTagBuffer startTagBuffer = new StartTagBuffer(versionControlFilter);
            // The buffer and the version control filter each hold a reference to the other; events
            // flow from the buffer into the filter, and the filter can reach the buffered start
            // tag.
            versionControlFilter.setStartTagBuffer(startTagBuffer);
            startTagBuffer.setUnderlyingReceiver(versionControlFilter);
            CommentStripper commentStripper = new CommentStripper(startTagBuffer);
            // A source that is already a tree node has no parser locations, so a LocationCopier is
            // set as location provider and registered as the copy informee.
            if (source is NodeInfo)
            {
                string baseURI = ((NodeInfo)source).getBaseURI();
                // The tree takes the node's base URI as its system id when it differs from the
                // source's.
                if (!baseURI.Equals(source.getSystemId()))
                {
                    linkedTreeBuilder.setSystemId(baseURI);
                }
                LocationCopier locationCopier = new LocationCopier(((NodeInfo)source) is DocumentInfo);
                pipe.setLocationProvider(locationCopier);
                pipe.setComponent(ikvm.@internal.ClassLiteral<CopyInformee>.Value.getName(), locationCopier);
            }
            net.sf.saxon.Configuration configuration = pipe.getConfiguration();
            ParseOptions parseOptions = new ParseOptions(configuration.getParseOptions());
            parseOptions.setSchemaValidationMode(3);
            DocumentImpl result;
            try
            {
                commentStripper.setPipelineConfiguration(pipe);
                // Only on the Java platform, with no reader already set and a source that is
                // neither a tree node nor a DOM source, the configuration's style parser is
                // borrowed; it is handed back for reuse after the send.
                if (net.sf.saxon.Configuration.getPlatform().isJava() && parseOptions.getXMLReader() == null && !(source is NodeInfo) && !(source is javax.xml.transform.dom.DOMSource))
                {
                    XMLReader styleParser = configuration.getStyleParser();
                    parseOptions.setXMLReader(styleParser);
                    if (parseOptions.getEntityResolver() != null && styleParser.getEntityResolver() == null)
                    {
                        styleParser.setEntityResolver(parseOptions.getEntityResolver());
                    }
                    parseOptions.setDTDValidationMode(4);
                    Sender.send(source, commentStripper, parseOptions);
                    configuration.reuseStyleParser(styleParser);
                }
                else if ((source is NodeInfo && ((NodeInfo)source).getNodeKind() == 1) || (source is javax.xml.transform.dom.DOMSource && ((javax.xml.transform.dom.DOMSource)source).getNode().getNodeType() == 1))
                {
                    DocumentWrapper documentWrapper = new DocumentWrapper(commentStripper);
                    documentWrapper.startDocument(0);
                    Sender.send(source, documentWrapper, parseOptions);
                    documentWrapper.endDocument();
                }
                else
                {
                    Sender.send(source, commentStripper, parseOptions);
                }
                // The root is taken before reset clears the builder's state.
                result = (DocumentImpl)linkedTreeBuilder.getCurrentRoot();
                linkedTreeBuilder.reset();
            }
            catch (XPathException err)
            {
                // Unwraps the failure: a SchemaException nested in a SAX parse exception is
                // rethrown as it stands, and any other cause is wrapped in a new SchemaException.
                if (err.getException() != null)
                {
                    Exception exception = err.getException();
                    if (exception is SAXParseException)
                    {
                        SAXParseException parseException = (SAXParseException)exception;
                        java.lang.Exception exception2 = parseException.getException();
                        if (exception2 != null)
                        {
                            if (exception2 is SchemaException)
                            {
                                throw (SchemaException)exception2;
                            }
                            if (exception2 is java.lang.RuntimeException)
                            {
                                // Runtime exceptions also have their stack trace printed before
                                // being wrapped.
                                exception2.printStackTrace();
                            }
                            java.lang.Exception e = exception2;
                            throw new SchemaException(e);
                        }
                        string message = "Failed to parse schema document";
                        throw new SchemaException(message);
                    }
                    if (exception is TransformerConfigurationException)
                    {
                        throw (SchemaException)exception;
                    }
                    Exception exception3 = exception;
                    throw new SchemaException(exception3);
                }
                XPathException e2 = err;
                throw new SchemaException(e2);
            }
            finally
            {
                // Runs on success and failure alike, closing the source only when the parse
                // options ask for it.
                if (parseOptions.isPleaseCloseAfterUse())
                {
                    ParseOptions.close(source);
                }
            }
            // A parse that yields no document element, such as an empty document, is reported here
            // and not as a parse error.
            if (result.getDocumentElement() == null)
            {
                string message2 = "Schema document is empty or absent";
                throw new SchemaException(message2);
            }
            return new SchemaDocument(result);
        }

        private SchemaReader()
        {
        }
    }
}
