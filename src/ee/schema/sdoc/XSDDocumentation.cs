/*
 * Checks the attributes of a documentation-style schema element, and for appinfo elements passes
 * attribute processing on to its SaxonParam children. prepareAttributes allows only source, and
 * also checks xml:lang when it is present. Both validation hooks are empty overrides, so none of
 * the element's content is validated.
 */
namespace com.weldelia.ee.schema.sdoc {
    
    public class XSDDocumentation : SchemaElement {
        
        public static void InitializeDocumentation() {
        }
        
        public XSDDocumentation() {
        }
        
        public override void prepareAttributes() {
            // The source URI check runs only when the compiler's language version is 10, and an
            // absent source is never checked. A bad URI is reported through error, and processing
            // goes on to xml:lang.
            global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
            string[] allowed = new string[] {
                    "source"};
            this.allowAttributes(atts, allowed);
            string source = atts.getValue("", "source");
            if (((this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10) 
                        && (source != null))) {
                global::net.sf.saxon.lib.StandardURIChecker checker = global::net.sf.saxon.lib.StandardURIChecker.getInstance();
                if (!checker.isValidURI(global::java.lang.CharSequence.Cast(source))) {
                    this.error("Value of source attribute must be a valid anyURI value");
                }
            }
            string language = atts.getValue("http://www.w3.org/XML/1998/namespace", "lang");
            if ((language != null)) {
                // validate returns a ValidationFailure for an invalid language code and null for a
                // valid one, so only a non-null result gives an error.
                global::net.sf.saxon.type.StringConverter.StringToLanguage converter = global::net.sf.saxon.type.StringConverter.STRING_TO_LANGUAGE;
                global::net.sf.saxon.type.ValidationFailure vf = converter.validate(global::java.lang.CharSequence.Cast(language));
                if ((vf != null)) {
                    this.error("Value of xml:lang attribute is not a valid language code");
                }
            }
        }
        
        public override void processAllAttributes() {
            this.prepareAttributes();
            // This step depends on the element's fingerprint. For appinfo, each child that is a
            // SaxonParam has its own attributes processed, and all other children are skipped.
            if ((this.getFingerprint() == net.sf.saxon.om.StandardNames.XS_APPINFO)) {
                global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis(global::net.sf.saxon.om.AxisInfo.CHILD);
                while (true) {
                    global::net.sf.saxon.om.NodeInfo p = kids.next();
                    // A null from next marks the end of the children, so the method returns
                    // instead of breaking out of the loop.
                    if ((p == null)) {
                        return;
                    }
                    if ((p is global::com.weldelia.ee.schema.sdoc.SaxonParam)) {
                        ((global::com.weldelia.ee.schema.sdoc.SchemaElement)p).processAllAttributes();
                    }
                }
            }
        }
        
        public override void validateSubtree(global::com.weldelia.ee.schema.SchemaCompiler compiler) {
        }
        
        public override void validate(global::com.weldelia.ee.schema.SchemaCompiler compiler) {
        }
    }
}
