/*
 * Compiles name() the same way as local-name(), but reads getDisplayName from the node. The
 * argument is evaluated to one item. A null item goes through returnZeroLengthStringIfNull, which
 * can branch to nameReturn, and any other item is cast to NodeInfo first.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode
{
    public class NameFnCompiler : ToStringCompiler
    {
        [LineNumberTable(new byte[]
        {
            159,
            157,
            103,
            103,
            108,
            108,
            105,
            109,
            107,
            118,
            105
        })]
        public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            LabelInfo nameReturn = currentMethod.newLabel("nameReturn");
            Expression[] arguments = ((net.sf.saxon.functions.NameFn)expression).getArguments();
            compiler.compileToItem(arguments[0]);
            // Passing nameReturn lets the null case skip the cast and the getDisplayName call
            // entirely.
            returnZeroLengthStringIfNull(arguments[0], currentGenerator, currentMethod, nameReturn, 0);
            currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
            currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getDisplayName");
            // Both paths meet here with the name string, or the helper's value, on the stack.
            currentMethod.placeLabel(nameReturn);
        }

        [LineNumberTable(11)]
        public NameFnCompiler()
        {
        }
    }
}
