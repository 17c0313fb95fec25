/*
 * Compiles regex-group(n) by evaluating n as a primitive int and calling the static
 * RegexGroup.getGroup with it and the dynamic context. getGroup's result is the string value.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;

namespace com.weldelia.ee.bytecode
{
    public class RegexGroupCompiler : ToStringCompiler
    {
        [LineNumberTable(new byte[] { 159, 161, 103, 125, 102, 127, 9 })]
        public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            // The group number is compiled straight to a primitive int with OnEmpty.UNREACHABLE,
            // so no item is boxed. The context is pushed next to match getGroup's parameter order.
            compiler.compileToPrimitive(((net.sf.saxon.functions.RegexGroup)expression).getArguments()[0], Integer.TYPE, OnEmpty.UNREACHABLE);
            compiler.generateGetContext();
            currentGenerator.invokeStaticMethod(ClassLiteral<net.sf.saxon.functions.RegexGroup>.Value, "getGroup", new Class[]
            {
                Integer.TYPE,
                ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
            });
        }

        [LineNumberTable(14)]
        public RegexGroupCompiler()
        {
        }
    }
}
