/*
 * Decides, while a schema document is being read, whether each element and its whole subtree are
 * passed on or dropped, based on the attributes it carries in the schema-versioning namespace.
 * startElement checks these attributes against the processor's version and the built-in types and
 * facets it knows. Once an element is excluded, it and everything under it are left out of the
 * output: attributes, namespaces, content and end tags included. open() must run before any
 * element arrives, because it assigns the name codes that startElement compares with. Bad
 * attribute values are reported as they are found and cause endDocument to throw.
 */
using System;
using com.weldelia.schema;
using IKVM.Attributes;
using java.lang;
using java.math;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Filter = net.sf.saxon.@event.ProxyReceiver;
using StartTagBuffer = net.sf.saxon.@event.StartTagBuffer;

namespace com.weldelia.sdoc
{
    /// <summary>
    /// The VersionControlFilter is a filter inserted into the pipeline that reads a schema document,
    /// to check whether each element should be included in the compiled schema, based on the
    /// schema versioning attributes
    /// </summary>
    public class VersionControlFilter : Filter
    {
        /// <summary>
        /// Zero means events are forwarded; a positive value is how many elements are open inside
        /// the excluded subtree, so each start adds one and each end takes one away.
        /// </summary>
        private int depthOfHole;
        /// <summary>
        /// Once set, every later element start is counted into the hole, while the element that set
        /// it is still forwarded.
        /// </summary>
        private bool emptySchemaElement;
        private StartTagBuffer startTag;
        private SchemaCompiler compiler;
        /// <summary>
        /// The version compared against minVersion and maxVersion: 1.1 for any language version
        /// other than XSD10, otherwise 1.0.
        /// </summary>
        private DecimalValue thisVersion;
        /// <summary>
        /// True only for exactly XSD11, so a language version that is neither constant compares as
        /// 1.1 but is still not given the XSD 1.1 extra type and facet.
        /// </summary>
        private bool isXSD11;
        /// <summary>
        /// These six codes are assigned in open(); until then they are zero.
        /// </summary>
        private int minVersionCode;
        private int maxVersionCode;
        private int typeAvailableCode;
        private int typeUnavailableCode;
        private int facetAvailableCode;
        private int facetUnavailableCode;
        private NameChecker nameChecker;
        /// <summary>
        /// Set when an invalid versioning attribute value has been reported; endDocument throws if
        /// it is true.
        /// </summary>
        private bool foundErrors;

        public VersionControlFilter(StartTagBuffer startTag, SchemaCompiler compiler)
        {
            DecimalValue decimalValue;
            this.depthOfHole = 0;
            this.emptySchemaElement = false;
            this.startTag = startTag;
            this.compiler = compiler;
            int languageVersion = compiler.getLanguageVersion();
            if (languageVersion != Configuration.XSD10)
            {
                decimalValue = new DecimalValue(new BigDecimal("1.1"));
            }
            else
            {
                decimalValue = new DecimalValue(new BigDecimal("1.0"));
            }
            this.thisVersion = decimalValue;
            this.isXSD11 = languageVersion == Configuration.XSD11;
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void startElement(int nameCode, int typeCode, int locationId, int properties)
        {
            // Inside the part after the flagged element, elements are never inspected; they only
            // deepen the hole so their end tags can be matched.
            if (this.emptySchemaElement)
            {
                this.depthOfHole++;
                return;
            }
            if (this.depthOfHole == 0)
            {
                bool exclude = false;
                bool decided = false;
                AttributeCollection all = this.startTag.getAllAttributes();
                int length = all.getLength();
                // The loop stops at the first attribute that excludes the element, so any later
                // versioning attributes are neither tested nor checked for errors.
                for (int index = 0; index < length && !decided; index++)
                {
                    if (!"http://www.w3.org/2007/XMLSchema-versioning".Equals(all.getURI(index)))
                    {
                        continue;
                    }
                    // Masking strips the prefix part of the name code, so the attribute matches
                    // whatever prefix the document binds to the namespace.
                    int attributeCode = all.getNameCode(index) & 0xfffff;
                    try
                    {
                        if (attributeCode == this.minVersionCode)
                        {
                            DecimalValue minVersion = this.parseDecimalValue(all.getValue(index));
                            // Example: a 1.0 processor with minVersion="1.1" gives 1.0 < 1.1, so
                            // the element is excluded; minVersion="1.0" keeps it.
                            if (this.thisVersion.compareTo(minVersion) < 0)
                            {
                                exclude = true;
                                decided = true;
                            }
                        }
                        else if (attributeCode == this.maxVersionCode)
                        {
                            DecimalValue maxVersion = this.parseDecimalValue(all.getValue(index));
                            // maxVersion is exclusive: a 1.1 processor with maxVersion="1.1" gives
                            // 1.1 >= 1.1, so the element is excluded, while a 1.0 processor keeps
                            // it.
                            if (this.thisVersion.compareTo(maxVersion) >= 0)
                            {
                                exclude = true;
                                decided = true;
                            }
                        }
                        else if (attributeCode == this.typeAvailableCode)
                        {
                            // Excluded as soon as any listed name is not a known built-in type; an
                            // empty list excludes nothing.
                            Iterator iterator = this.parseListOfQNames(all.getValue(index), this.nameChecker, this.startTag).iterator();
                            while (iterator.hasNext())
                            {
                                StructuredQName qname = (StructuredQName)iterator.next();
                                if (!this.isAutomaticallyKnownTypeName(qname))
                                {
                                    exclude = true;
                                    decided = true;
                                    break;
                                }
                            }
                        }
                        else if (attributeCode == this.typeUnavailableCode)
                        {
                            // Excluded only when every listed name is known; an empty list leaves
                            // allKnown true, so the element is excluded.
                            Set names = this.parseListOfQNames(all.getValue(index), this.nameChecker, this.startTag);
                            bool allKnown = true;
                            Iterator iterator = names.iterator();
                            while (iterator.hasNext())
                            {
                                StructuredQName qname = (StructuredQName)iterator.next();
                                if (!this.isAutomaticallyKnownTypeName(qname))
                                {
                                    allKnown = false;
                                    break;
                                }
                            }
                            if (allKnown)
                            {
                                exclude = true;
                                decided = true;
                            }
                        }
                        else if (attributeCode == this.facetAvailableCode)
                        {
                            // Same rule as typeAvailable, applied to facet names: one unknown
                            // facet excludes the element.
                            Iterator iterator = this.parseListOfQNames(all.getValue(index), this.nameChecker, this.startTag).iterator();
                            while (iterator.hasNext())
                            {
                                StructuredQName qname = (StructuredQName)iterator.next();
                                if (!this.isKnownFacetName(qname))
                                {
                                    exclude = true;
                                    decided = true;
                                    break;
                                }
                            }
                        }
                        else if (attributeCode == this.facetUnavailableCode)
                        {
                            // Same rule as typeUnavailable; here too an empty list excludes the
                            // element.
                            Set names = this.parseListOfQNames(all.getValue(index), this.nameChecker, this.startTag);
                            bool allKnown = true;
                            Iterator iterator = names.iterator();
                            while (iterator.hasNext())
                            {
                                StructuredQName qname = (StructuredQName)iterator.next();
                                if (!this.isKnownFacetName(qname))
                                {
                                    allKnown = false;
                                    break;
                                }
                            }
                            if (allKnown)
                            {
                                exclude = true;
                                decided = true;
                            }
                        }
                        else
                        {
                            // An unknown attribute in the versioning namespace only raises a
                            // warning and does not affect inclusion.
                            ExpressionLocation location = new ExpressionLocation(this.getPipelineConfiguration().getLocationProvider(), (long)locationId);
                            this.compiler.warning("Unrecognized attribute name " + all.getQName(index), location);
                        }
                    }
                    catch (XPathException exception)
                    {
                        // A value that cannot be parsed does not exclude the element; the error is
                        // reported and the loop moves on to the next attribute.
                        ExpressionLocation location = new ExpressionLocation(this.getPipelineConfiguration().getLocationProvider(), (long)locationId);
                        try
                        {
                            // If the compiler itself throws a SchemaException, it is swallowed and
                            // foundErrors stays unchanged.
                            this.compiler.error("Invalid value for attribute " + all.getQName(index) + ": " + exception.getMessage(), location);
                            this.foundErrors = true;
                        }
                        catch (SchemaException)
                        {
                        }
                    }
                }
                if (exclude)
                {
                    // When the excluded element has fingerprint 0x267, it is still forwarded with
                    // its attributes and content, but emptySchemaElement makes every later element
                    // start go into the hole.
                    int fingerprint = nameCode & 0xfffff;
                    if (fingerprint == 0x267)
                    {
                        this.emptySchemaElement = true;
                    }
                    else
                    {
                        // Starting at 1 means this element's own endElement brings the depth back
                        // to zero; its attributes, namespaces and content are dropped meanwhile.
                        this.depthOfHole = 1;
                        return;
                    }
                }
                this.nextReceiver.startElement(nameCode, typeCode, locationId, properties);
            }
            else
            {
                // An element nested inside an excluded one is never inspected; it only deepens the
                // hole.
                this.depthOfHole++;
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void attribute(int nameCode,
            int typeCode, CharSequence value, 
            int locationId,
            int properties)
        {
            if (this.depthOfHole == 0)
            {
                this.nextReceiver.attribute(nameCode, typeCode,
                    value, 
                    locationId, properties);
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void startContent()
        {
            if (this.depthOfHole == 0)
            {
                this.nextReceiver.startContent();
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void endElement()
        {
            // An end tag inside the hole is swallowed, and that includes the end tag of the
            // excluded element itself, which takes the depth from 1 to 0.
            if (this.depthOfHole > 0)
            {
                this.depthOfHole--;
            }
            else
            {
                this.nextReceiver.endElement();
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void open()
        {
            NamePool namePool = this.getNamePool();
            // Codes are allocated with an empty prefix so that they compare with the masked name
            // codes in startElement.
            this.minVersionCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "minVersion");
            this.maxVersionCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "maxVersion");
            this.typeAvailableCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "typeAvailable");
            this.typeUnavailableCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "typeUnavailable");
            this.facetAvailableCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "facetAvailable");
            this.facetUnavailableCode = namePool.allocate("", "http://www.w3.org/2007/XMLSchema-versioning", "facetUnavailable");
            this.nameChecker = this.getConfiguration().getNameChecker();
            this.nextReceiver.open();
        }

        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void @namespace(int namespaceCode, int properties)
        {
            if (this.depthOfHole == 0)
            {
                this.nextReceiver.@namespace(namespaceCode, properties);
            }
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void characters(CharSequence chars, int locationId, int properties)
        {
            if (this.depthOfHole == 0)
            {
                this.nextReceiver.characters(chars, locationId, properties);
            }
        }

        /// <summary>
        /// Comments are dropped at every depth, whether or not they are inside an excluded element.
        /// </summary>
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void comment(CharSequence chars, int locationId, int properties)
        {
        }

        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void endDocument()
        {
            // The end of the document is passed on first, so the exception is thrown only after
            // the downstream receiver has had all the events.
            base.endDocument();
            if (this.foundErrors)
            {
                throw new XPathException("One or more errors were found in the content of schema versioning attributes");
            }
        }

        /// <summary>
        /// Processing instructions are always dropped.
        /// </summary>
        public override void processingInstruction(string target, CharSequence data, int locationId, int properties)
        {
        }

        [Throws(new string[] { "net.sf.saxon.type.ValidationException" })]
        private DecimalValue parseDecimalValue(string s)
        {
            // asAtomic throws when the string is not a valid decimal.
            return (DecimalValue) DecimalValue.makeDecimalValue(CharSequence.Cast(s), true).asAtomic();
        }

        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        private Set parseListOfQNames(string s, NameChecker nameChecker, NamespaceResolver resolver)
        {
            // The text is split on space, tab, newline and carriage return, and prefixes are
            // resolved against the current start tag. The set removes duplicate names, and an
            // all-whitespace value gives an empty set.
            HashSet set = new HashSet(4);
            StringTokenizer tokenizer = new StringTokenizer(s, " \t\n\r", false);
            while (tokenizer.hasMoreTokens())
            {
                string token = tokenizer.nextToken();
                StructuredQName qName = StructuredQName.fromLexicalQName(CharSequence.Cast(token), true, nameChecker, resolver);
                set.add(qName);
            }
            return set;
        }

        private bool isAutomaticallyKnownTypeName(StructuredQName qname)
        {
            int fingerprint = StandardNames.getFingerprint(qname.getNamespaceURI(), qname.getLocalName());
            // A name counts as known when it is a standard name that has a built-in type.
            // Fingerprint 0x23f is accepted only in XSD 1.1 mode.
            return fingerprint != -1 && BuiltInType.getSchemaType(fingerprint) != null && (this.isXSD11 || fingerprint != 0x23f);
        }

        private bool isKnownFacetName(StructuredQName qname)
        {
            string localName = qname.getLocalName();
            // Only names in the XML Schema namespace that are facet names qualify, and "assert"
            // qualifies only in XSD 1.1 mode.
            return "http://www.w3.org/2001/XMLSchema".Equals(qname.getNamespaceURI()) && (Facet.isFacetName(localName) && (this.isXSD11 || !"assert".Equals(localName)));
        }   
    }
}
