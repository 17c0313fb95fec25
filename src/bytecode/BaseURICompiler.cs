/*
 * Emits bytecode for a base-uri call on one argument: the argument item is compiled, cast to
 * NodeInfo, and its getBaseURI result is wrapped in an AnyURIValue, with null standing for an
 * empty result.
 */
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using System.Runtime.CompilerServices;

namespace com.weldelia.bytecode
{
    public class BaseURICompiler : ToItemCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(12)]
        public BaseURICompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
			{
				159, 158, 110, 103, 103, 103, 108, 109, 107, 102, 
				108, 118, 102, 108, 107, 102, 102, 121, 136, 103, 102, 
				108, 104
			})]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToItem(
            com.weldelia.bytecode.util.CompilerService compiler,
            net.sf.saxon.expr.Expression expression)
        {
            Expression argument = ((net.sf.saxon.functions.BaseURI)expression).getArguments()[0];
            compiler.compileToItem(argument);
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
            com.weldelia.bytecode.util.LabelInfo notNull = generatedMethodInfo.newLabel("notnull_BaseURI");
            com.weldelia.bytecode.util.LabelInfo endLabel = generatedMethodInfo.newLabel("end_BaseURI");
            // Both a null node and a null base URI branch to notNull, where the null left behind
            // by dup is popped and a null result is pushed.
            generator.checkClass(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value);
            generator.dup();
            generator.ifNull(notNull.label());
            generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value, "getBaseURI", new Class[0]);
            generator.dup();
            generator.ifNull(notNull.label());
            // Stack trace: [uri] becomes [uri, obj] after newInstance, then [obj, uri, obj] after
            // dupX1, then [obj, obj, uri] after swap. The constructor consumes obj and uri,
            // leaving one initialized AnyURIValue.
            generator.newInstance(ClassLiteral<net.sf.saxon.value.AnyURIValue>.Value);
            generator.dupX1();
            generator.swap();
            generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.AnyURIValue>.Value, new Class[] { ClassLiteral<CharSequence>.Value });
            generator.goTo(endLabel);
            generatedMethodInfo.placeLabel(notNull);
            generator.pop();
            generator.push((string)null);
            generatedMethodInfo.placeLabel(endLabel);
        }
    }
}
