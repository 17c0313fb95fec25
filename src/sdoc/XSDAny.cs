/*
 * Parses the attributes of an xs:any element into an ElementWildcard and then checks the result
 * against the schema language version. prepareAttributes builds a new wildcard from the namespace,
 * notNamespace, notQName, minOccurs, maxOccurs and processContents attributes. The allowed
 * attribute set depends on the parent element. validate then rejects notNamespace unless XSD 1.1
 * is enabled. getElementWildcard returns null until prepareAttributes has run. The static
 * isProcessName check is also used by the xs:anyAttribute handler.
 */
using System;

using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.sdoc {
    /// <summary>
    /// Handler for xs:any elements in schema documents
    ///</summary>

    public class XSDAny : AnnotationParent {

        /// <summary>
        /// Stays null until prepareAttributes runs, and each run of prepareAttributes replaces it
        /// with a new wildcard.
        /// </summary>
        private com.weldelia.schema.ElementWildcard wildcard;


        ///<summary>
        /// Default constructor
        ///</summary>

        [LineNumberTable(new byte[] {159, 163, 232, 61, 199})]
        public XSDAny() : base() {
            wildcard = null;
        }


        ///<summary>
        /// Ask whether a String is a recognized value of the processContents enumeration
        ///</summary>

        [LineNumberTable((ushort)132)]
        protected internal static bool isProcessName(string name) {
            // The match is exact and case-sensitive, so "Strict" or " lax" returns false, and so
            // does a null name.
            return (!java.lang.String.instancehelper_equals("lax", (object) name) && !java.lang.String.instancehelper_equals("skip", (object) name) && !java.lang.String.instancehelper_equals("strict", (object) name) ? 0 : 1) != 0;
        }


        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [LineNumberTable(new byte[] {159, 172, 118, 140, 103, 112, 127, 16, 104, 101, 159, 32, 168, 208, 113, 102, 210, 113, 102, 210, 113, 102, 242, 73, 113, 102, 104, 204, 113, 102, 104, 172, 108, 120, 203, 113, 102, 107, 150, 237, 69, 134})]
        [ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
        public override void prepareAttributes() {
            // The locator is set to this element so that later errors about the wildcard point
            // back to this xs:any.
            wildcard = new com.weldelia.schema.ElementWildcard(getSchema().getConfiguration());
            wildcard.setLocator(this);
            AttributeCollection atts = getAttributeList();
            string[] allowed;
            // Under xs:defaultOpenContent the occurrence attributes are left out of the allowed
            // list, so minOccurs and maxOccurs are not permitted there.
            if ((object) getParent() is XSDDefaultOpenContent) {
                allowed = new string[] {"id", "namespace", "notNamespace", "notQName", "processContents"};
            }
            else {
                allowed = new string[] {"id", "maxOccurs", "minOccurs", "namespace", "notNamespace", "notQName", "processContents"};
            }
            allowAttributes(atts, allowed);
            // The exclusivity check runs first; namespace and notNamespace then each feed the same
            // inner wildcard.
            checkMutuallyExclusiveAttributes("namespace", "notNamespace");
            string ns = atts.getValue("", "namespace");
            if ((object) ns != null)
                this.processAllowedNamespaces(ns, wildcard.getWildcard());
            string notNS = atts.getValue("", "notNamespace");
            if ((object) notNS != null)
                this.processDisallowedNamespaces(notNS, wildcard.getWildcard());
            string notQName = atts.getValue("", "notQName");
            if ((object) notQName != null)
                this.processDisallowedQNames(notQName, wildcard.getWildcard());
            string s = atts.getValue("", "maxOccurs");
            int max;
            if ((object) s != null) {
                max = this.processMaxOccurs(s);
                this.wildcard.setMaxOccurs(max);
            }
            s = atts.getValue("", "minOccurs");
            if ((object) s != null) {
                int min = this.processMinOccurs(s);
                wildcard.setMinOccurs(min);
            }
            // Bounds are read back from the wildcard so that its defaults apply when an attribute
            // is absent.
            max = wildcard.getMaxOccurs();
            // A maximum of -1 skips the comparison, so minOccurs=5 with a -1 maximum passes.
            // minOccurs=3 with maxOccurs=2 reports an error.
            if (max != -1 && wildcard.getMinOccurs() > max)
                this.error("maxOccurs must not be less than minOccurs");
            s = atts.getValue("", "processContents");
            // An unrecognised value is reported and not stored, so the wildcard keeps its existing
            // processContents setting.
            if ((object) s != null)
                if (!isProcessName(s))
                    invalidAttributeValue("processContents", s, null);
                else
                    this.wildcard.getWildcard().setProcessContents(s);
            processId();
        }


        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [LineNumberTable(new byte[] {61, 103, 127, 6, 140})]
        [ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
        public override void validate(SchemaCompiler compiler) {
            base.validate(compiler);
            // notNamespace is accepted by prepareAttributes under any version and is rejected only
            // at this stage.
            if ((object) getAttributeValue("", "notNamespace") != null && compiler.getLanguageVersion() != net.sf.saxon.Configuration.XSD11)
                compiler.error("The notNamespace attribute requires XSD 1.1 to be enabled", this);
        }


        ///<summary>
        /// Get the wildcard defined by this XSDAny statement
        ///</summary>
        ///
        /// <returns>the wildcard definition</returns>

        public virtual com.weldelia.schema.ElementWildcard getElementWildcard() {
            return wildcard;
        }


        [HideFromJava]
        static XSDAny() {
            AnnotationParent.acb();
        }
    }
}
