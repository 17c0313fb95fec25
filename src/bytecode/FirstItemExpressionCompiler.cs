/*
 * Compiles a first-item expression into generated code that leaves only the first item of the base
 * sequence on the operand stack. The base expression is compiled to an iterator, and a dup/swap
 * sequence lets one iterator reference serve both next() and close().
 */
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using com.weldelia.bytecode.util;
using IKVM.Attributes;

namespace com.weldelia.bytecode
{
    public class FirstItemExpressionCompiler : ToItemCompiler
    {

        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" }), LineNumberTable(new byte[]{159,
        171, 103, 107, 108, 103, 104, 102, 118, 102,
        118})]
        public override void compileToItem(CompilerService compiler, Expression expression) {
            Generator currentGenerator = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "FirstItemExpression");
            Expression baseExpression = ((FirstItemExpression)expression).getBaseExpression();
            compiler.compileToIterator(baseExpression);
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            // Stack trace: iterator → iterator, iterator; next() → iterator, item; swap → item,
            // iterator; close() → item. The result is null when the sequence is empty, and the
            // iterator is closed after reading just one item.
            currentGenerator.dup();
            currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
            currentGenerator.swap();
            currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "close", new java.lang.Class[0]);
        }

        [LineNumberTable(14)]
        public FirstItemExpressionCompiler() {
        }
    }
}
