/*
 * Emits a call to isAtLast on the dynamic context and inverts the boolean result when the
 * expression's getCondition() is false, so one compiler serves both the test and its negation.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using ikvm.@internal;

namespace com.weldelia.bytecode
{
    public class IsLastExpressionCompiler : ToBooleanCompiler
    {

        [LineNumberTable(13)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IsLastExpressionCompiler()
        {
        }

        [LineNumberTable(new byte[] { 159, 159, 103, 102, 118, 109, 134 })]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToBoolean(CompilerService compiler, Expression expression)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            // The context must be pushed first because it is the receiver of isAtLast.
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "isAtLast", new java.lang.Class[0]);
            if (!((IsLastExpression)expression).getCondition())
            {
                currentGenerator.not();
            }
        }
    }
}
