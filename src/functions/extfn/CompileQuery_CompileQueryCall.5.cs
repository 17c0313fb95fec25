/*
 * Compiles a query string passed from XQuery into a reusable compiled expression and returns it as
 * an external object value. A fresh static query context is built from the calling context's
 * configuration for each call, so no compilation state is shared between calls.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.functions.extfn
{
    // Generated from CompileQuery.java
    
    public partial class CompileQuery : net.sf.saxon.lib.ExtensionFunctionDefinition
    {
        [SourceFile("CompileQuery.java")]
        [Modifiers(Modifiers.Super)]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal sealed partial class CompileQueryCall : net.sf.saxon.lib.ExtensionFunctionCall
        {
            /// <summary>
            /// Accepts an access token from the outer class and delegates to the private
            /// constructor; the token itself is not used.
            /// </summary>
            [Modifiers(Modifiers.Synthetic)]
            [LineNumberTable(100)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal CompileQueryCall(CompileQuery.ConstructorAccess access) : this()
            {
            }
            
            [LineNumberTable(100)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private CompileQueryCall()
            {
            }

            
            [Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/Ob" +
                "jectValue<Lnet/sf/saxon/query/XQueryExpression;>;")]
            [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"
            })]
            [LineNumberTable(new byte[] {
                159, 106, 130, 111, 109, 108, 105
            })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                // Only the first item of the first argument is read, as its string value; any
                // further items or arguments are ignored.
                string q = arguments[0].head().getStringValue();
                net.sf.saxon.query.StaticQueryContext env = context.getConfiguration().newStaticQueryContext();
                // The query is compiled with the language version set to three.
                env.setLanguageVersion(net.sf.saxon.value.DecimalValue.THREE);
                net.sf.saxon.query.XQueryExpression exp;
                // Syntax or static errors in the query text surface as an XPathException thrown to
                // the caller.
                exp = env.compileQuery(q);
                return new net.sf.saxon.value.ObjectValue(exp);
            }
            
            [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"
            })]
            [LineNumberTable(new byte[] {
                159, 112, 162, 116
            })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void supplyStaticContext(net.sf.saxon.expr.StaticContext context, int locationId, net.sf.saxon.expr.Expression[] arguments)
            {
                // Runs when the calling expression is compiled, so an unlicensed feature is
                // reported before any call executes.
                context.getConfiguration().checkLicensedFeature(8, "saxon:compile-query");
            }
        }
    }
}
