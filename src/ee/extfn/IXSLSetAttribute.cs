/*
 * Compiles an extension instruction with required name and select attributes and no content into a
 * call to the two-argument function ixsl:set-attribute. prepareAttributes reads name as an
 * attribute value template and select as an XPath expression. validate type-checks both, and
 * compile passes them as the first and second arguments. The two fields carry the expressions
 * between these steps, so validate and compile depend on prepareAttributes having set them.
 */
namespace com.weldelia.ee.extfn {
    public class IXSLSetAttribute : net.sf.saxon.style.StyleElement {
        
        /// <summary>
        /// Attribute value template built from the trimmed name attribute; it stays null if the
        /// attribute is absent.
        /// </summary>
        private net.sf.saxon.expr.Expression name;
        
        /// <summary>
        /// Expression parsed from the select attribute; it stays null if the attribute is absent.
        /// </summary>
        private net.sf.saxon.expr.Expression select;
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName()]
        public static void cwe() {
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)21)]
        public IXSLSetAttribute() {
        }
        
        public override bool isInstruction() {
            return true;
        }
        
        /// <summary>
        /// Returning false declares that the element takes no sequence constructor, so the
        /// attribute's value comes only from select.
        /// </summary>
        protected internal override bool mayContainSequenceConstructor() {
            return false;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 190, 135, 110, 104, 109, 126, 111, 111, 105, 111, 98, 237, 55, 
                    233, 77, 104, 141})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        protected internal override void prepareAttributes() {
            net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
            // Walks every attribute by index so each can be matched on its name; the same index is
            // passed to the parse calls along with each value.
            for (int i = 0; i < atts.getLength(); i++) {
                string attName = atts.getQName(i);
                // The comparison uses the full QName string, so a prefixed attribute such as
                // x:name does not match and falls through to the unknown-attribute check.
                if (attName.Equals("name")) {
                    object rawValue = atts.getValue(i);
                    java.lang.CharSequence chars = java.lang.CharSequence.Cast(rawValue);
                    // Leading and trailing whitespace is trimmed before the template is built, so
                    // name="  {$n} " is parsed as {$n}.
                    string value = net.sf.saxon.value.Whitespace.trim(chars);
                    this.name = this.makeAttributeValueTemplate(value, i);
                }
                else {
                    if (attName.Equals("select")) {
                        string selectAtt = atts.getValue(i);
                        // Unlike name, the select value is parsed as it stands, without trimming.
                        this.select = this.makeExpression(selectAtt, i);
                    }
                    else {
                        // Any attribute other than name or select goes to the base class's
                        // unknown-attribute check.
                        this.checkUnknownAttribute(atts.getNodeName(i));
                    }
                }
            }
            // Both name and select are checked for absence.
            if (this.name == null) {
                this.reportAbsence("name");
            }
            if (this.select == null) {
                this.reportAbsence("select");
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {19, 119, 119})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override void validate(net.sf.saxon.style.ComponentDeclaration decl) {
            // Each field is replaced by its type-checked form, so compile works with the checked
            // expressions.
            this.name = this.typeCheck("name", this.name);
            this.select = this.typeCheck("select", this.select);
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {24, 159, 0})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override net.sf.saxon.expr.Expression compile(net.sf.saxon.style.Compilation exec, net.sf.saxon.style.ComponentDeclaration decl) {
            // The element is compiled into a call rather than evaluated here, with name as the
            // first argument and select as the second.
            net.sf.saxon.trans.SymbolicName fname = new net.sf.saxon.trans.SymbolicName(158, new net.sf.saxon.om.StructuredQName("ixsl", "http://weldelia.com/ns/interactiveXSLT", "set-attribute"));
            return this.getStaticContext().getFunctionLibrary().bind(fname, new net.sf.saxon.expr.Expression[] {
                        this.name,
                        this.select}, this.getStaticContext());
        }
        
        [IKVM.Attributes.HideFromJavaAttribute()]
        static IXSLSetAttribute() {
            net.sf.saxon.style.StyleElement.gec();
        }
    }
}
