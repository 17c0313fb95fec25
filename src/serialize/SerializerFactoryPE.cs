/*
 * Builds the serializer pipeline pieces that the base factory leaves to subclasses: emitters for
 * XML, HTML and XHTML variants, indenters, attribute and namespace sorters, a binary-text filter,
 * a sequence wrapper, four extra output methods, and a receiver that chains output into a second
 * stylesheet. Several entry points first call the configuration's licensed-feature check with code
 * 8, so an unlicensed request fails before any component is built. checkOutputProperty validates
 * keys in the saxon namespace and passes all other keys to the base class. getPropertySorter turns
 * a whitespace-separated name list into ranks, and a nested comparator orders values by those
 * ranks.
 */
using com.weldelia.config;
using IKVM.Attributes;
using java.lang;
using java.util;
using java.util.function;
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.query;
using net.sf.saxon.serialize;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using javax.xml.transform;
using javax.xml.transform.stream;
namespace com.weldelia.serialize
{


    /// <summary>
    /// Overrides the base factory's hooks so that each serialization stage is built from the
    /// classes chosen here.
    /// </summary>
    public class SerializerFactoryPE : SerializerFactory
    {







        /// <summary>
        /// Hands the configuration to the base class; this constructor keeps no state of its own.
        /// </summary>
        [LineNumberTable(20)]
        public SerializerFactoryPE(ProfessionalConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Sets up HTML and XHTML emitters from the character-representation property, written as
        /// "first;second" or as a single token that is used for both parts. The first part selects
        /// the generator used for non-ASCII characters. The second part matters only when the first
        /// is "entity", where it picks decimal or hex.
        /// </summary>
        [LineNumberTable(216)]
        private void setCharacterRepresention(XMLEmitter xmlEmitter, Properties properties)
        {
            // With no property set, the emitter keeps its defaults and non-ASCII escaping is left
            // unchanged.
            var value = properties.getProperty("{http://saxon.sf.net/}character-representation");
            if (value == null)
                return;
            // Only the first semicolon splits the value, so "entity;decimal" gives "entity" and
            // "decimal", and any later semicolons stay in the second part.
            var semicolon = value.IndexOf(';');
            object charSequence;
            CharSequence charSequence1;
            string str1, str2;
            // With no semicolon both parts are the same trimmed value: "decimal" gives "decimal"
            // twice.
            if (semicolon < 0)
            {
                charSequence = value;
                charSequence1 = CharSequence.Cast(charSequence);
                str1 = Whitespace.trim(charSequence1);
                str2 = str1;
            }
            else
            {
                charSequence = value.Substring(0, semicolon);
                charSequence1 = CharSequence.Cast(charSequence);
                str1 = Whitespace.trim(charSequence1);
                charSequence = value.Substring(semicolon + 1);
                charSequence1 = CharSequence.Cast(charSequence);
                str2 = Whitespace.trim(charSequence1);
            }

            // "native" in the second part is rewritten to "entity"; it only takes effect when the
            // first part is also "entity".
            if ("native".Equals(str2))
                str2 = "entity";
            // A first part of "native" leaves escaping off, so non-ASCII characters are written as
            // they are.
            if ("native".Equals(str1))
                return;
            // Every other first part turns on non-ASCII escaping, and the branches below pick the
            // reference format.
            xmlEmitter.setEscapeNonAscii(java.lang.Boolean.valueOf(true));
            // For example, "entity;decimal" uses the entity generator in decimal form, while
            // "entity" alone or "entity;hex" uses its hex form.
            if ("entity".Equals(str1))
            {
                if ("decimal".Equals(str2))
                    xmlEmitter.setCharacterReferenceGenerator(HTMLEntityReferenceGenerator.inDecimal);
                else
                    xmlEmitter.setCharacterReferenceGenerator(HTMLEntityReferenceGenerator.inHex);
            }
            else if ("decimal".Equals(str1))
                xmlEmitter.setCharacterReferenceGenerator(DecimalCharacterReferenceGenerator.instance);
            else
                xmlEmitter.setCharacterReferenceGenerator(HexCharacterReferenceGenerator.instance);
        }
        /// <summary>
        /// Any first part other than "native", "entity" or "decimal" falls through to the hex
        /// generator, so "hex" and unknown words behave alike.
        /// </summary>
        [LineNumberTable(351)]
        protected internal override void checkExtensions(string key)
        {
            getConfiguration().checkLicensedFeature(8, new StringBuilder().append("custom serialization ").append(key).toString(), -1);
        }

        /// <summary>
        /// Wraps the next receiver in an attribute sorter, which is given the full output
        /// properties.
        /// </summary>
        [LineNumberTable(230)]
        protected internal override net.sf.saxon.@event.ProxyReceiver newAttributeSorter(net.sf.saxon.@event.Receiver next, Properties outputProperties)
        {
            var attributeSorter = new AttributeSorter(next);
            attributeSorter.setOutputProperties(outputProperties);
            return attributeSorter;
        }

        /// <summary>
        /// Orders two atomic values by the ranks in map, looking them up by their string values. An
        /// unlisted name counts as rank 10000000, so with ranks a=1 and z=10000003 an unlisted name
        /// sorts after a and before z. Two unlisted names fall back to ordinal string comparison.
        /// </summary>
        [LineNumberTable(new byte[] { 161, 58, 114, 114, 99,
        99, 147, 138, 99, 179})]
        [ModifiersAttribute(Modifiers.Static | Modifiers.Synthetic)]
        private static int compareByPropertyOrder(Map map, AtomicValue a, AtomicValue b)
        {
            // The "as Integer" cast leaves null both for a missing key and for any value that is
            // not an Integer.
            var rank1 = map.get((object)a.getStringValue()) as Integer;
            var rank2 = map.get((object)b.getStringValue()) as Integer;
            // Only the first value is listed here, so it is compared with the fixed unlisted rank
            // 10000000.
            if (rank1 != null)
            {
                if (rank2 == null)
                    return rank1.compareTo(Integer.valueOf(10000000));
                return rank1.compareTo(rank2);
            }
            // Only the second value is listed; comparing 10000000 with its rank keeps the result
            // sign consistent with the branch above.
            if (rank2 != null)
                return Integer.compare(10000000, rank2.intValue());
            // Neither value is listed, so ordinal comparison orders them, which for ASCII names
            // means character by character.
            return string.CompareOrdinal(a.getStringValue(), b.getStringValue());
        }

        /// <summary>
        /// Builds the receiver for the four extra output methods, matched on their exact names
        /// including the namespace. The xquery emitter goes through createXMLSerializer so that the
        /// usual XML stages wrap it. The binary emitters and the ptree emitter are returned
        /// directly, without those stages.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 184, 103, 114, 109,
        102, 103, 104, 113, 103,
        144, 109, 102, 103, 104,
        113, 103, 130, 109, 102,
        103, 104, 113, 103, 130,
        109, 169, 127, 2, 108})]
        protected internal override net.sf.saxon.@event.SequenceReceiver createSaxonSerializationMethod(
          string method,
          SerializationProperties serProps,
          net.sf.saxon.@event.PipelineConfiguration pipe,
          CharacterMapExpander characterMapExpander,
          net.sf.saxon.@event.ProxyReceiver normalizer,
          StreamResult result)
        {
            // The branches below write to this properties object before passing it to the emitter.
            var properties = serProps.getProperties();
            // The licence check runs before the method is matched, so an unlicensed configuration
            // fails even when the method name is unknown.
            pipe.getConfiguration().checkLicensedFeature(8, "custom serialization", -1);
            if ("{http://saxon.sf.net/}xquery".Equals((object)method))
            {
                var xmlEmitter = new XQueryEmitter();
                xmlEmitter.setPipelineConfiguration(pipe);
                xmlEmitter.setStreamResult(result);
                // The XML declaration is always omitted for this method, whatever the caller asked
                // for.
                properties.setProperty("omit-xml-declaration", ("yes"));
                xmlEmitter.setOutputProperties(properties);
                // Unlike the other branches, this one returns the emitter wrapped by the base XML
                // serializer chain, not the bare emitter.
                return createXMLSerializer(xmlEmitter, serProps);
            }
            // The base64Binary and hexBinary branches set up their emitters the same way and
            // differ only in the emitter class.
            if ("{http://saxon.sf.net/}base64Binary".Equals((object)method))
            {
                var base64BinaryEmitter = new Base64BinaryEmitter();
                base64BinaryEmitter.setPipelineConfiguration(pipe);
                base64BinaryEmitter.setStreamResult(result);
                properties.setProperty("omit-xml-declaration", "yes");
                base64BinaryEmitter.setOutputProperties(properties);
                return base64BinaryEmitter;
            }
            if ("{http://saxon.sf.net/}hexBinary".Equals((object)method))
            {
                var hexBinaryEmitter = new HexBinaryEmitter();
                hexBinaryEmitter.setPipelineConfiguration(pipe);
                hexBinaryEmitter.setStreamResult(result);
                properties.setProperty("omit-xml-declaration", "yes");
                hexBinaryEmitter.setOutputProperties(properties);
                return hexBinaryEmitter;
            }
            // The ptree emitter is built from the pipeline alone, so the stream result and the
            // properties are not passed to it.
            if ("{http://saxon.sf.net/}ptree".Equals((object)method))
                return new com.weldelia.ptree.PTreeEmitter(pipe);
            // Any other method name raises an XPathException with error code SXCH0004.
            var e = new XPathException(new StringBuilder().append("Unknown serialization method ").append(method).toString());
            e.setErrorCode("SXCH0004");
            throw e;
        }

        /// <summary>
        /// HTML indentation uses the indenter with the "html" mode.
        /// </summary>
        [LineNumberTable(30)]
        protected internal override net.sf.saxon.@event.ProxyReceiver newHTMLIndenter(net.sf.saxon.@event.Receiver next, Properties outputProperties)
        {
            var htmlIndenterPe = new HTMLIndenterPE(next, "html");
            htmlIndenterPe.setOutputProperties(outputProperties);
            return htmlIndenterPe;
        }

        /// <summary>
        /// Picks "xhtml5" mode when html-version starts with "5", so "5" or "5.0" gives xhtml5,
        /// while "4.01" or no value gives plain "xhtml".
        /// </summary>
        [LineNumberTable(new byte[] { 37, 102, 108, 112, 134,
        104, 103})]
        protected internal override net.sf.saxon.@event.ProxyReceiver newXHTMLIndenter(net.sf.saxon.@event.Receiver next, Properties outputProperties)
        {
            var str = "xhtml";
            var property = outputProperties.getProperty("html-version");
            if (property != null && property.StartsWith("5", System.StringComparison.Ordinal))
                str = "xhtml5";
            var htmlIndenterPe = new HTMLIndenterPE(next, str);
            htmlIndenterPe.setOutputProperties(outputProperties);
            return htmlIndenterPe;
        }

        /// <summary>
        /// Canonical output set to "yes" skips normal indentation and only inserts newlines through
        /// OuterNewlineInserter; the output properties are not passed to it.
        /// </summary>
        [LineNumberTable(49)]
        protected internal override net.sf.saxon.@event.ProxyReceiver newXMLIndenter(net.sf.saxon.serialize.XMLEmitter next, Properties outputProperties)
        {
            if ("yes".Equals(outputProperties.getProperty("{http://saxon.sf.net/}canonical")))
                return new OuterNewlineInserter(next);
            var xmlIndenterPe = new XMLIndenterPE(next);
            xmlIndenterPe.setOutputProperties(outputProperties);
            return xmlIndenterPe;
        }

        /// <summary>
        /// The XML emitter looks at character-representation only to switch to decimal references
        /// and does not split on semicolons, so "decimal;hex" leaves the emitter's default
        /// generator.
        /// </summary>
        [LineNumberTable(new byte[] { 60, 102, 108, 119, 109,
        139})]
        protected internal override Emitter newXMLEmitter(Properties properties)
        {
            var xmlEmitter = new XMLEmitter();
            var charSequence = properties.getProperty("{http://saxon.sf.net/}character-representation");
            CharSequence charSequence1 = CharSequence.Cast(charSequence);
            var str1 = Whitespace.trim(charSequence1);
            if ("decimal".Equals(str1))
                xmlEmitter.setCharacterReferenceGenerator(DecimalCharacterReferenceGenerator.instance);
            return xmlEmitter;
        }

        /// <summary>
        /// HTML 5 properties select the HTML 5 emitter and all other versions select the HTML 4
        /// emitter; both then share the character-representation setup.
        /// </summary>
        [LineNumberTable(72)]
        protected internal override net.sf.saxon.serialize.Emitter newHTMLEmitter(Properties properties)
        {
            XMLEmitter xmlEmitter;
            if (SaxonOutputKeys.isHtmlVersion5(properties))
                xmlEmitter = new HTML50Emitter();
            else
                xmlEmitter = new HTML40Emitter();
            setCharacterRepresention(xmlEmitter, properties);
            return xmlEmitter;
        }

        /// <summary>
        /// Output properties are ignored here and the sorter is built from the next receiver only.
        /// </summary>
        [LineNumberTable(155)]
        protected internal override net.sf.saxon.@event.Receiver newNamespaceSorter(net.sf.saxon.@event.Receiver next, Properties outputProperties)
        {
            return new NamespaceSorter(next);
        }

        /// <summary>
        /// Picks the XHTML 5 emitter when the properties say the HTML version is 5, otherwise XHTML
        /// 1, then applies the same character-representation rules as HTML.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 85, 103, 112, 104})]
        protected internal override net.sf.saxon.serialize.Emitter newXHTMLEmitter(Properties properties)
        {
            var xmlEmitter = !SaxonOutputKeys.isXhtmlHtmlVersion5(properties) ? (XMLEmitter)new XHTML1Emitter() : (XMLEmitter)new XHTML5Emitter();
            setCharacterRepresention(xmlEmitter, properties);
            return xmlEmitter;
        }

        /// <summary>
        /// Inserts a binary text decoder only when recognize-binary is exactly "yes"; any other
        /// value, or no value, returns next unchanged.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 101, 118, 99, 138})]
        public override net.sf.saxon.@event.Receiver addTextOutputFilter(net.sf.saxon.@event.Receiver next, Properties properties)
        {
            if ("yes".Equals(properties.getProperty("{http://saxon.sf.net/}recognize-binary"))) 
                return new BinaryTextDecoder(next, properties);
            return next;
        }


        /// <summary>
        /// Handles next-in-chain output by compiling, or reusing, the stylesheet at href and
        /// returning a receiver that feeds it. Data flows from the returned space-separating
        /// normalizer into a transformer receiver that runs the stylesheet, then into a serializer
        /// built from that stylesheet's own declared output properties.
        /// </summary>
        [LineNumberTable(new byte[] { 160, 126, 103, 109, 113,
        137, 151, 63, 104, 158,
        96, 226, 8, 2, 98,
        141, 109, 111, 109, 109,
        106, 169, 110, 38, 167,
        104, 137, 140, 114, 109, 169})]
        public override net.sf.saxon.@event.SequenceReceiver prepareNextStylesheet(
          net.sf.saxon.@event.PipelineConfiguration pipe,
          string href,
          string baseURI,
          Result result)
        {
            // The licence check comes first, so nothing is resolved or compiled for an unlicensed
            // configuration.
            var configuration = pipe.getConfiguration();
            configuration.checkLicensedFeature(8, "saxon:next-in-chain", -1);
            // Assumes the current executable is a PreparedStylesheet; the compiled chain target is
            // cached on it by href and base URI.
            var preparedStylesheet1 = (PreparedStylesheet)pipe.getController().getExecutable();
            // A cache hit skips resolution and compilation, so a later change to the file at href
            // is not picked up.
            var cachedStylesheet = preparedStylesheet1.getCachedStylesheet(href, baseURI);
            if (cachedStylesheet == null)
            {
                Source source1 = null;
                try
                {
                    // The pipeline's own URI resolver is tried first; if it is absent or returns
                    // null, the controller's standard resolver is used.
                    if (pipe.getURIResolver() != null)
                        source1 = pipe.getURIResolver().resolve(href, baseURI);
                    if (source1 == null)
                        source1 = pipe.getController().getStandardURIResolver().resolve(href, baseURI);
                }
                catch (TransformerException transformerException)
                {
                    // Resolver failures are rethrown as XPathException so callers see one
                    // exception type.
                    throw XPathException.makeXPathException(transformerException);
                }
                // The compiler settings copy the configuration's XSLT defaults, bytecode
                // generation, edition code and just-in-time setting, so the chained stylesheet
                // compiles like the current one.
                var compilerInfo = new CompilerInfo(configuration.getDefaultXsltCompilerInfo());
                compilerInfo.setGenerateByteCode(configuration.isGenerateByteCode(net.sf.saxon.Configuration.XSLT));
                compilerInfo.setTargetEdition(configuration.getEditionCode());
                compilerInfo.setJustInTimeCompilation(configuration.isJITEnabled());
                cachedStylesheet = Compilation.compileSingletonPackage(configuration, compilerInfo, source1);
                // Storing the result under the same href and base URI lets later calls to this
                // method reuse it.
                preparedStylesheet1.putCachedStylesheet(href, baseURI, cachedStylesheet);
            }
            // The destination serializer takes the chained stylesheet's own serialization
            // properties, not the current ones.
            var serializerReceiver = cachedStylesheet.getConfiguration().getSerializerFactory().getReceiver(result, cachedStylesheet.getDeclaredSerializationProperties(), pipe);
            // Each call gets a new controller, so only the compiled stylesheet is shared between
            // chained runs.
            var xsltController = cachedStylesheet.newController();
            var transformerReceiver = new net.sf.saxon.@event.TransformerReceiver(xsltController);
            // An empty parameter set is used, so no global parameters pass into the chained
            // stylesheet.
            xsltController.initializeController(new GlobalParameterSet());
            transformerReceiver.setSystemId(pipe.getController().getBaseOutputURI());
            ((net.sf.saxon.@event.ProxyReceiver)transformerReceiver).setPipelineConfiguration(new net.sf.saxon.@event.PipelineConfiguration(pipe));
            transformerReceiver.setDestination(serializerReceiver);
            // The normalizer puts single spaces between adjacent items before they reach the
            // chained transformation.
            return new net.sf.saxon.@event.SequenceNormalizerWithSpaceSeparator(transformerReceiver);
        }

        /// <summary>
        /// Wraps the destination in a sequence wrapper that writes to it.
        /// </summary>
        [LineNumberTable(287)]
        public override SequenceWrapper newSequenceWrapper(net.sf.saxon.@event.Receiver destination)
        {
            return new SequenceWrapperPE(destination);
        }

        /// <summary>
        /// Validates one output property and returns the value to keep; yes/no values come back as
        /// normalized by checkYesOrNo, and all others are returned as given. Keys outside the saxon
        /// namespace are checked by the base class.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 226, 103, 112, 162,
        177, 102, 102, 102, 102,
        69, 102, 103, 102, 103,
        102, 103, 103, 103, 102,
        102, 102, 102, 69, 102,
        103, 102, 69, 102, 103,
        102, 102, 99, 103, 99,
        99, 194, 191, 26, 139})]
        public override string checkOutputProperty(string key, string value)
        {
            getConfiguration();
            // The test is an ordinal prefix match on the namespace in Clark notation.
            if (!key.StartsWith("{http://saxon.sf.net/}", System.StringComparison.Ordinal))
                return base.checkOutputProperty(key, value);
            switch (key)
            {
                // These keys are accepted with any value, including null.
                case "{http://saxon.sf.net/}newline":
                case "{http://saxon.sf.net/}stylesheet-version":
                case "{http://saxon.sf.net/}next-in-chain-base-uri":
                case "{http://saxon.sf.net/}property-order":
                case "parameter-document":
                case "{http://saxon.sf.net/}parameter-document-base-uri":
                    break;
                // The value must be a list of Clark names, where star entries are allowed.
                case "{http://saxon.sf.net/}attribute-order":
                    if (value != null)
                        checkListOfClarkNamesAllowingStar(key, value);
                    break;
                // These yes/no flags are checked without a licence check, unlike the ones further
                // down.
                case "{http://saxon.sf.net/}canonical":
                case "{http://saxon.sf.net/}require-well-formed":
                case "{http://saxon.sf.net/}supply-source-locator":
                case "{http://saxon.sf.net/}unfailing":
                    if (value != null)
                        value = checkYesOrNo(key, value);
                    break;
                // Numeric settings need the extension licence and a non-negative integer value.
                case "{http://saxon.sf.net/}indent-spaces":
                case "{http://saxon.sf.net/}line-length":
                    if (value != null)
                    {
                        checkExtensions(key);
                        checkNonNegativeInteger(key, value);
                    }
                    break;
                // These two keys call the licence check even when the value is null.
                case "{http://saxon.sf.net/}character-representation":
                case "{http://saxon.sf.net/}next-in-chain":
                    checkExtensions(key);
                    break;
                // A licence check followed by yes/no normalization, run only when a value is
                // given.
                case "{http://saxon.sf.net/}recognize-binary":
                case "{http://saxon.sf.net/}wrap-result-sequence":
                case "{http://saxon.sf.net/}single-quotes":
                    if (value != null)
                    {
                        checkExtensions(key);
                        value = checkYesOrNo(key, value);
                    }
                    break;
                // The value must be a list of Clark names, with no star entries.
                case "{http://saxon.sf.net/}double-space":
                    if (value != null)
                    {
                        checkExtensions(key);
                        checkListOfClarkNames(key, value);
                    }
                    break;
                // Any other key in the saxon namespace raises XQST0109, with the key wrapped by
                // Err.wrap in the message.
                default:
                    var message = new StringBuilder().append("Unknown serialization parameter ").append(Err.wrap(CharSequence.Cast(key))).toString();
                    throw new XPathException(message, "XQST0109");
            }
            // A null value passes through unchanged for every accepted key.
            return value;
        }

        [LineNumberTable(new byte[] { 161, 44, 102, 102, 98,
        109, 104, 103, 109, 138,
        146, 130})]
        [Signature("(Ljava/lang/String;)Ljava/util/Comparator<Lnet/sf/saxon/value/AtomicValue;>;")]
        protected internal override Comparator getPropertySorter(string propertyOrder)
        {
            // Ranks come from the token list. Each "*" adds 10000001 to the running rank, and
            // every other name takes the current rank and then advances it by one. For "b a * z"
            // this gives b=0, a=1, z=10000003, and names not in the list count as 10000000. So
            // unlisted names fall between a and z, and with no star they sort after every listed
            // name. A repeated name keeps its last rank. An empty string gives an empty map, so
            // only the ordinal string comparison applies.
            var map = (Map)new HashMap();
            var rank = 0;
            // Space, tab, CR and LF are the only separators, and empty tokens never appear.
            var stringTokenizer = new StringTokenizer(propertyOrder, " \t\n\r", false);
            while (stringTokenizer.hasMoreTokens())
            {
                var str = stringTokenizer.nextToken();
                if ("*".Equals(str))
                {
                    rank += 10000000 + 1;
                }
                else
                {
                    var nameRank = rank;
                    rank = nameRank + 1;
                    map.put((object)str, (object)Integer.valueOf(nameRank));
                }
            }

            return new PropertyOrderComparator(map);
        }

        /// <summary>
        /// Adapts the rank map to the Java Comparator interface; each extra Comparator method
        /// passes through to the interface's default implementation.
        /// </summary>
        private sealed class PropertyOrderComparator : Comparator
        {
            /// <summary>
            /// The map is held by reference, so changes made to it after construction alter the
            /// ordering.
            /// </summary>
            private readonly Map propertyOrder;

            internal PropertyOrderComparator(Map propertyOrder)
            {
                this.propertyOrder = propertyOrder;
            }

            /// <summary>
            /// Both arguments are cast to AtomicValue, so any other type throws
            /// InvalidCastException.
            /// </summary>
            public int compare(object a, object b)
            {
                return compareByPropertyOrder(propertyOrder, (AtomicValue)a, (AtomicValue)b);
            }

            public bool equals(object obj)
            {
                return Equals(obj);
            }

            public Comparator reversed()
            {
                return Comparator.__DefaultMethods.reversed(this);
            }

            public Comparator thenComparing(Comparator other)
            {
                return Comparator.__DefaultMethods.thenComparing(this, other);
            }

            public Comparator thenComparing(Function keyExtractor, Comparator keyComparator)
            {
                return Comparator.__DefaultMethods.thenComparing(this, keyExtractor, keyComparator);
            }

            public Comparator thenComparing(Function keyExtractor)
            {
                return Comparator.__DefaultMethods.thenComparing(this, keyExtractor);
            }

            public Comparator thenComparingInt(ToIntFunction keyExtractor)
            {
                return Comparator.__DefaultMethods.thenComparingInt(this, keyExtractor);
            }

            public Comparator thenComparingLong(ToLongFunction keyExtractor)
            {
                return Comparator.__DefaultMethods.thenComparingLong(this, keyExtractor);
            }

            public Comparator thenComparingDouble(ToDoubleFunction keyExtractor)
            {
                return Comparator.__DefaultMethods.thenComparingDouble(this, keyExtractor);
            }
        }
    }
}
