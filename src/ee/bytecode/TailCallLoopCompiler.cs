/*
 * Compiles a tail-call loop in iterator, push or item mode. It marks the point where the base
 * expression's code begins, records that label on the current method, and then compiles the base
 * expression in the same mode. The three methods differ only in the mode they use.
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


public class TailCallLoopCompiler : ToIteratorCompiler {
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(13)]
    public TailCallLoopCompiler() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 159, 103, 108, 103, 103, 115})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToIterator(CompilerService compiler, Expression expression) {
        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        // A fresh label is made on each call, so every compiled loop gets its own target. Placing
        // it before the base expression puts it at that expression's first instruction, so a jump
        // to it restarts the body.
        LabelInfo tailCallLabel = methodInfo.newLabel("tailCallLabel");
        methodInfo.placeLabel(tailCallLabel);
        // Because the label is recorded before the base expression is compiled, it is already set
        // on the method while that expression's code is generated.
        methodInfo.setTailCallLabel(tailCallLabel);
        compiler.compileToIterator(((TailCallLoop) expression).getBaseExpression());
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 168, 103, 108, 103, 103, 115})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToPush(CompilerService compiler, Expression expression) {
        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        LabelInfo tailCallLabel = methodInfo.newLabel("tailCallLabel");
        methodInfo.placeLabel(tailCallLabel);
        methodInfo.setTailCallLabel(tailCallLabel);
        compiler.compileToPush(((TailCallLoop) expression).getBaseExpression());
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 177, 103, 108, 103, 103, 115})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToItem(CompilerService compiler, Expression expression) {
        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        LabelInfo tailCallLabel = methodInfo.newLabel("tailCallLabel");
        methodInfo.placeLabel(tailCallLabel);
        methodInfo.setTailCallLabel(tailCallLabel);
        compiler.compileToItem(((TailCallLoop) expression).getBaseExpression());
    }
}
} // end of namespace com.weldelia.ee.bytecode
