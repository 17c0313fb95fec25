/*
 * Emits bytecode that reads a supplied parameter from its local-variable slot in the dynamic
 * context and turns the value into an iterator.
 */
using ikvm.@internal;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.bytecode {
using System.Runtime.CompilerServices;


public class SuppliedParameterReferenceCompiler : ToIteratorCompiler {
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(14)]
    public SuppliedParameterReferenceCompiler() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 160, 135, 137, 140, 103, 104, 203, 102, 108, 126, 152})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToIterator(CompilerService compiler, Expression expression) {
        SuppliedParameterReference @ref = ((SuppliedParameterReference) expression);
        // Slot -1 cannot be loaded, so the expression is rejected with CannotCompileException
        // before any instructions are emitted for it.
        if ((@ref.getSlotNumber() == -1)) {
            throw new com.weldelia.ee.bytecode.util.CannotCompileException(@ref);
        }
        Generator gen = compiler.getCurrentGenerator();
        ExpressionCompiler.visitLineNumber(compiler, gen, expression);
        ExpressionCompiler.visitAnnotation(compiler, "SuppliedParameterReference-Itr");
        compiler.generateGetContext();
        // The stack holds the context and then the slot, and evaluateLocalVariable(int) consumes
        // both. Its result is then called as a Sequence, whose iterate() leaves the iterator as
        // this expression's value.
        gen.push(@ref.getSlotNumber());
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "evaluateLocalVariable", new java.lang.Class[]{java.lang.Integer.TYPE});
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[0]);
    }
}
} // end of namespace com.weldelia.ee.bytecode
