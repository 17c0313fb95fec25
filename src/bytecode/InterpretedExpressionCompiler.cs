/*
 * Compiles an expression by handing it to the interpreter at run time. Each method stores the
 * expression object itself as a static, pushes the dynamic context, and emits a call to that
 * expression's evaluateItem, iterate or process. The generated code therefore gets the same single
 * item, iterator or pushed output that interpreted evaluation produces, with the expression's own
 * logic running unchanged.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using ikvm.@internal;

namespace com.weldelia.bytecode
{
    public class InterpretedExpressionCompiler : ToIteratorCompiler
    {

        [LineNumberTable(12)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InterpretedExpressionCompiler()
        {
        }

        [LineNumberTable(new byte[] { 159, 167, 103, 102, 127, 4 })]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            // allocateStatic leaves the expression object on the stack as the receiver, and
            // generateGetContext then supplies the XPathContext argument; this order matches
            // evaluateItem(XPathContext).
            ExpressionCompiler.allocateStatic(compiler, expression);
            compiler.generateGetContext();
            compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value, "evaluateItem", new java.lang.Class[]
            {
                ClassLiteral<XPathContext>.Value
            });
        }

        [LineNumberTable(new byte[] { 159, 182, 103, 102, 127, 4 })]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            // Same sequence as compileToItem, but iterate leaves a SequenceIterator so callers can
            // walk a multi-item result.
            ExpressionCompiler.allocateStatic(compiler, expression);
            compiler.generateGetContext();
            compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value, "iterate", new java.lang.Class[]
            {
                ClassLiteral<XPathContext>.Value
            });
        }

        [LineNumberTable(new byte[] { 5, 103, 102, 127, 4 })]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            // Used when output is pushed rather than returned; the call shape matches the two
            // methods above.
            ExpressionCompiler.allocateStatic(compiler, expression);
            compiler.generateGetContext();
            compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value,
                "process", new java.lang.Class[]
            {
                ClassLiteral<XPathContext>.Value
            });
        }
    }
}
