/*
 * Emits bytecode that skips the leading items of a sequence. The base expression is compiled to an
 * iterator and wrapped by TailIterator.make with the expression's start position.
 */
using ikvm.@internal;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using net.sf.saxon.expr;

namespace com.weldelia.ee.bytecode {
using System.Runtime.CompilerServices;


public class TailExpressionCompiler : ToIteratorCompiler {
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(14)]
    public TailExpressionCompiler() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 160, 103, 103, 108, 104, 108, 127, 9})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToIterator(CompilerService compiler, Expression expression) {
        TailExpression tail = ((TailExpression) expression);
        Generator gen = compiler.getCurrentGenerator();
        compiler.compileToIterator(tail.getBaseExpression());
        // The line number is recorded after the base expression's code, so only the start push and
        // the make call are attributed to this expression. At the call, the stack holds the base
        // iterator and then the start as an int.
        ExpressionCompiler.visitLineNumber(compiler, gen, expression);
        gen.push(tail.getStart());
        gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.TailIterator>.Value, "make", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, java.lang.Integer.TYPE});
    }
}
} // end of namespace com.weldelia.ee.bytecode
