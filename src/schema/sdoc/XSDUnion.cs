/*
 * Fills in the containing simple type as a union. prepareAttributes marks the derivation as union
 * and adds a TypeReference for each name in memberTypes. validate checks the child elements and
 * counts inline member types. postValidate then adds those inline types as references bound
 * directly to their definitions. The type definition is set in prepareAttributes, so that method
 * must run before either of the other two.
 */
namespace com.weldelia.schema.sdoc {
    using com.weldelia.schema;
    
    public class XSDUnion : SchemaElement {
        
        private SimpleTypeDefinition typeDefinition;
        
        /// <summary>
        /// Counts the named member types from prepareAttributes and the inline children counted in
        /// validate. validate reports an error when this count is zero.
        /// </summary>
        private int numberOfMemberTypes;
        
        public static void InitializeUnion() {
        }
        
        public XSDUnion() {
            this.numberOfMemberTypes = 0;
        }
        
        private void processMemberTypes(string memberTypes) {
            // A null or empty memberTypes adds nothing. The union then depends on inline children
            // to pass the count check.
            if (((memberTypes == null) || global::java.lang.String.instancehelper_length(memberTypes) == 0)) {
                return;
            }
            // Tokens are split on space, tab, newline and carriage return. For example, "a b"
            // gives two references and a count of 2.
            global::java.util.StringTokenizer tokenizer = new global::java.util.StringTokenizer(memberTypes, " \t\n\r", false);
            while (tokenizer.hasMoreTokens()) {
                string qname = tokenizer.nextToken();
                int fp;
                try {
                    fp = getFingerprint(qname, 0);
                } catch (global::net.sf.saxon.type.SchemaException e) {
                    // The first name that cannot be resolved stops processing, and references
                    // already added stay in the type definition.
                    error(global::java.lang.Throwable.instancehelper_getMessage(e));
                    return;
                }
                // In both of the special groups below, the reference is still added after the
                // diagnostic. The first group only warns, and only at XSD version 10. The second
                // group warns at version 10 and is an error at any other version.
                if (((fp == 634) 
                            || (fp == 633))) {
                    if ((this.getConfiguration().getXsdVersion() == 10)) {
                        this.warning(new global::java.lang.StringBuilder().append("Type ").append(qname).append(" is recognized by Saxon but is not interoperable").toString());
                    }
                }
                else if (((fp == 573) 
                            || (fp == 632) 
                            || (fp == 631) 
                            || (fp == 630))) {
                    if ((this.getConfiguration().getXsdVersion() == 10)) {
                        this.warning(new global::java.lang.StringBuilder().append("In XSD 1.1, type ").append(qname).append(" cannot be used as a member type of a union").toString());
                    }
                    else {
                        this.error(new global::java.lang.StringBuilder().append("In XSD 1.1, type ").append(qname).append(" cannot be used as a member type of a union").toString());
                    }
                }
                TypeReference itemTypeRef = new TypeReference(fp, this.typeDefinition.getConfiguration(), this);
                this.typeDefinition.addMemberType(itemTypeRef);
                numberOfMemberTypes++;
            }
        }
        
        public override void prepareAttributes() {
            // typeDefinition has to be set before processMemberTypes, which adds references to it.
            this.typeDefinition = this.getContainingSimpleType();
            global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
            string[] allowed = new string[] {
                    "id",
                    "memberTypes"};
            this.allowAttributes(atts, allowed);
            this.processId();
            this.typeDefinition.setDerivationMethodName("union");
            string memberTypes = atts.getValue("", "memberTypes");
            this.processMemberTypes(memberTypes);
        }
        
        public override void validate(SchemaCompiler compiler) {
            // These act as flags. The annotation child has to appear at most once and before any
            // child with fingerprint 621. Any other child is illegal.
            int annCount = 0;
            int simpleTypeCount = 0;
            global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis(global::net.sf.saxon.om.AxisInfo.CHILD);
            while (true) {
                global::net.sf.saxon.om.NodeInfo child = kids.next();
                if ((child == null)) {
                    break;
                }
                int fp = child.getFingerprint();
                if ((fp == 578)) {
                    if ((annCount != 0)) {
                        this.duplicateElement("annotation");
                    }
                    if ((simpleTypeCount != 0)) {
                        this.mustBeFirstElement("annotation");
                    }
                    annCount = 1;
                }
                else if ((fp == 621)) {
                    simpleTypeCount = 1;
                    // Each inline child adds to the count of named types, so the zero check covers
                    // both sources.
                    numberOfMemberTypes++;
                }
                else {
                    this.illegalElement(child);
                }
            }
            // For example, a union with no memberTypes and only an annotation child leaves the
            // count at 0 and is reported.
            if ((numberOfMemberTypes == 0)) {
                string msg = "A union type must have at least one member type";
                this.error(msg);
            }
        }
        
        public override void postValidate(SchemaCompiler compiler) {
            global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis(global::net.sf.saxon.om.AxisInfo.CHILD);
            while (true) {
                global::net.sf.saxon.om.NodeInfo child = kids.next();
                if ((child == null)) {
                    break;
                }
                // Each inline child is cast to XSDSimpleType. Its definition's fingerprint builds
                // the reference, and setTarget binds the reference to that definition. Inline
                // members are added after all named ones.
                if ((child.getFingerprint() == 621)) {
                    SimpleTypeDefinition ret = ((global::com.weldelia.schema.sdoc.XSDSimpleType)child).getSimpleTypeDefinition();
                    int fp = ((global::com.weldelia.schema.sdoc.XSDSimpleType)child).getSimpleTypeDefinition().getFingerprint();
                    TypeReference itemTypeRef = new TypeReference(fp, compiler.getConfiguration(), (global::com.weldelia.schema.sdoc.SchemaElement)child);
                    itemTypeRef.setTarget(ret);
                    this.typeDefinition.addMemberType(itemTypeRef);
                }
            }
        }
    }
}
