/*
 * Compiles a function-literal expression by pushing its already-known function item as a static
 * constant, with no evaluation at run time.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode
{
    public class FunctionItemExpressionCompiler : ToItemCompiler
    {
        [LineNumberTable(new byte[]
        {
            159,
            158,
            115
        })]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            // The cast assumes the expression is a FunctionLiteral, and its value is captured when
            // the code is compiled.
            ExpressionCompiler.allocateStatic(compiler, ((com.weldelia.functions.hof.FunctionLiteral)expression).getValue());
        }

        [LineNumberTable(11)]
        public FunctionItemExpressionCompiler()
        {
        }
    }
}
