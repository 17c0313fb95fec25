/*
 * Builds a Facet from a facet element's attributes through Facet.makeFacet, using the element's
 * local name as the facet kind. prepareAttributes must run first: it sets the facet that validate
 * inspects and getFacet returns. After the facet is built, optional attributes in the saxon
 * namespace set its message and, for patterns, its flags.
 */
namespace com.weldelia.schema.sdoc {
    using com.weldelia.schema;
    
    public class XSDFacet : AnnotationParent {
        
        private Facet facet;
        
        public static void InitializeFacet() {
        }
        
        public XSDFacet() {
            this.facet = null;
        }
        
        public override void prepareAttributes() {
            global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
            string[] allowed;
            // enumeration and pattern facets do not accept fixed, so it is left out of their
            // allowed list.
            if ((global::java.lang.String.instancehelper_equals(this.getLocalPart(), "enumeration") 
                        || global::java.lang.String.instancehelper_equals(this.getLocalPart(), "pattern"))) {
                allowed = new string[] {
                        "id",
                        "value"};
                this.allowAttributes(atts, allowed);
            }
            else {
                allowed = new string[] {
                        "fixed",
                        "id",
                        "value"};
                this.allowAttributes(atts, allowed);
            }
            string value = atts.getValue("", "value");
            if ((value == null)) {
                // After the missing value is reported, an empty string is used so that makeFacet
                // is still attempted and can report its own errors.
                this.missingAttribute("value");
                value = "";
            }
            try {
                this.facet = Facet.makeFacet(this.getLocalPart(), value, ((global::com.weldelia.schema.sdoc.PreparedSchema)this.getSchema()).getConfiguration(), this.makeNamespaceContext(), this.getXSDSchema().getSchemaCompiler());
            } catch (global::net.sf.saxon.type.SchemaException e) {
                // The facet stays null and the method returns early, so message, flags, fixed and
                // processId are all skipped.
                this.error(global::java.lang.Throwable.instancehelper_getMessage(e));
                return;
            }
            string message = atts.getValue("http://saxon.sf.net/", "message");
            if ((message != null)) {
                this.facet.setMessage(message);
            }
            if ((this.facet is PatternFacet)) {
                string flags = atts.getValue("http://saxon.sf.net/", "flags");
                if ((flags != null)) {
                    ((PatternFacet)this.facet).setFlags(flags);
                }
                // compile collects warning strings in this list, and each one is passed to
                // warning, not error.
                global::java.util.ArrayList warnings = new global::java.util.ArrayList();
                ((PatternFacet)this.facet).compile(warnings);
                global::java.util.Iterator iter = warnings.iterator();
                while (iter.hasNext()) {
                    string str = (string)iter.next();
                    this.warning(str);
                }
            }
            string fixedValue = atts.getValue("", "fixed");
            // fixed defaults to false. setFixed is called whenever a facet was built, so an absent
            // fixed attribute clears the flag.
            bool isFixed = false;
            if ((fixedValue != null)) {
                isFixed = this.parseBooleanAttribute("fixed", fixedValue);
            }
            this.facet.setFixed(isFixed);
            this.processId();
        }
        
        public override void validate(SchemaCompiler compiler) {
            base.validate(compiler);
            // base.validate runs first, and then an explicit-timezone facet is rejected when the
            // compiler's language version is 10.
            if (((compiler.getLanguageVersion() == 10) 
                        && (this.facet is ExplicitTimezoneFacet))) {
                this.error("Timezone facet requires XSD 1.1 to be enabled");
            }
        }
        
        /// <summary>
        /// Returns null if prepareAttributes has not run or if makeFacet threw.
        /// </summary>
        public virtual Facet getFacet() {
            return this.facet;
        }
    }
}
