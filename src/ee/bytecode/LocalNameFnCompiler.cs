/*
 * Compiles local-name() by evaluating the argument to a single item. A null item is passed to
 * returnZeroLengthStringIfNull, which can branch to localNameReturn and skip the name lookup. Any
 * other item is cast to NodeInfo and its getLocalPart result becomes the string value.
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
    public class LocalNameFnCompiler : ToStringCompiler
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
            LabelInfo localNameReturn = currentMethod.newLabel("localNameReturn");
            Expression[] arguments = ((net.sf.saxon.functions.LocalNameFn)expression).getArguments();
            compiler.compileToItem(arguments[0]);
            // The helper gets the label, so a null item takes the branch to localNameReturn and
            // never reaches the NodeInfo cast.
            returnZeroLengthStringIfNull(arguments[0], currentGenerator, currentMethod, localNameReturn, 0);
            currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
            currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getLocalPart");
            // The label comes after getLocalPart, so the null path and the node path join with a
            // single value on the stack.
            currentMethod.placeLabel(localNameReturn);
        }

        [LineNumberTable(11)]
        public LocalNameFnCompiler()
        {
        }
    }
}
