/*
 * Maps the local name of an extension element to the class that compiles it, so a stylesheet
 * processor can look up which StyleElement subclass handles each element in this extension
 * namespace. Two names are recognised: schedule-action resolves to IXSLScheduleAction and
 * set-attribute to IXSLSetAttribute.
 */
namespace com.weldelia.ee.extfn {
    [IKVM.Attributes.ImplementsAttribute(new string[] { "com.weldelia.xsltextn.ExtensionElementFactory" })]
    public class IXSLElementFactory : global::java.lang.Object, global::com.weldelia.xsltextn.ExtensionElementFactory {
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)27)]
        public IXSLElementFactory() {
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 181, 109, 102, 109, 134})]
        [IKVM.Attributes.SignatureAttribute("(Ljava/lang/String;)Ljava/lang/Class<+Lnet/sf/saxon/style/StyleElement;>;")]
        public virtual global::java.lang.Class getExtensionClass(string localname) {
            // Matching is exact and case-sensitive, and localname must be non-null because Equals
            // is called on it.
            if (localname.Equals("schedule-action")) {
                return global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.extfn.IXSLScheduleAction>.Value;
            }
            else {
                if (localname.Equals("set-attribute")) {
                    return global::ikvm.@internal.ClassLiteral<global::com.weldelia.ee.extfn.IXSLSetAttribute>.Value;
                }
            }
            // Any other name, such as "Schedule-Action" or "get-attribute", yields null, meaning
            // there is no extension class for it.
            return null;
        }
    }
}
