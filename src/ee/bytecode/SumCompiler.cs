/*
 * Emits bytecode for a sum call in item mode. The first argument is compiled to an iterator and
 * passed, with the dynamic context and the call's location, to the library's static total method.
 * When total leaves null, the emitted code drops it and substitutes either the compiled second
 * argument or the integer zero, depending on the function's arity.
 */
using ikvm.@internal;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode {
using System.Runtime.CompilerServices;


public class SumCompiler : ToItemCompiler {
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(16)]
    public SumCompiler() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 164, 103, 108, 104, 103, 136, 110, 103, 102, 108, 107, 127, 15, 102, 
        109, 102, 105, 143, 149, 107})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToItem(CompilerService compiler, Expression expression) {
        SystemFunctionCall call = ((SystemFunctionCall) expression);
        Sum fn = ((Sum) call.getTargetFunction());
        Expression arg0 = call.getArg(0);
        Generator gen = compiler.getCurrentGenerator();
        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        LabelInfo fallback = methodInfo.newLabel("endSum");
        compiler.compileToIterator(arg0);
        compiler.generateGetContext();
        // The location is stored as a static and pushed, then cast to Location so the stack
        // matches total's third parameter type.
        ExpressionCompiler.allocateStatic(compiler, call.getLocation());
        gen.checkClass(ClassLiteral<net.sf.saxon.expr.parser.Location>.Value);
        gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.functions.Sum>.Value, "total", new java.lang.Class[]{ ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.expr.parser.Location>.Value});
        // The stack now holds total's result. The dup lets ifNonNull consume one copy and still
        // leave the value on the stack when it jumps to the end label.
        gen.dup();
        gen.ifNonNull(fallback.label());
        // This path runs only when the result was null. Popping it empties the stack, so exactly
        // one replacement value is pushed before both paths meet at the label.
        gen.pop();
        // With two arguments, the second one supplies the replacement value; with one argument,
        // Int64Value.ZERO is used.
        if ((fn.getArity() == 2)) {
            compiler.compileToItem(call.getArg(1));
        }
        else {
            gen.getStaticField(ClassLiteral<net.sf.saxon.value.Int64Value>.Value, "ZERO", ClassLiteral<net.sf.saxon.value.Int64Value>.Value);
        }
        methodInfo.placeLabel(fallback);
    }
}
} // end of namespace com.weldelia.ee.bytecode
