/*
 * Compiles XQuery source text supplied at run time and hands back the compiled expression wrapped
 * as an object value. supplyStaticContext checks the license for the feature named
 * saxon:compile-query against the package's local license id, and call then reads the source text,
 * builds a fresh static query context from the running configuration and compiles it.
 */
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using IKVM.Attributes;

namespace com.weldelia.functions.extfn {
    public partial class CompileQuery : ExtensionFunctionDefinition {
        [SourceFile("CompileQuery.java")]
        [ModifiersAttribute(Modifiers.Super)]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal sealed class CompileQueryCall : ExtensionFunctionCall {
            [LineNumberTable(99)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private CompileQueryCall() { return; }
            
            [ThrowsAttribute("net.sf.saxon.trans.XPathException")]
            [Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/ObjectValue<Lnet/sf/saxon/query/XQueryExpression;>;")]
            [LineNumberTable(new byte[] {159, 106, 162, 111, 109, 105, 105})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override Sequence call(XPathContext context, Sequence[] arguments)
            {
                // Only the first item of the first argument is read as source text.
                string src = arguments[0].head().getStringValue();
                // A new static context for each call means compiled queries share no settings
                // through it.
                StaticQueryContext sqc = context.getConfiguration().newStaticQueryContext();
                // The language version is fixed at 30, whatever the calling context uses.
                sqc.setLanguageVersion(30);
                // Compilation errors are not caught here and reach the caller as the declared
                // XPathException.
                XQueryExpression query = sqc.compileQuery(src);
                // Wrapping in ObjectValue lets the compiled expression be held and passed on as a
                // single item.
                return new ObjectValue(query);
            }
            
            [ThrowsAttribute("net.sf.saxon.trans.XPathException")]
            [LineNumberTable(new byte[] {159, 112, 130, 142, 11, 168})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
            {
                // Saxon calls this while the calling expression is compiled, so a missing license
                // is reported before call runs.
                context.getConfiguration().checkLicensedFeature(8, "saxon:compile-query", context.getPackageData().getLocalLicenseId());
            }
        }
    }
}
