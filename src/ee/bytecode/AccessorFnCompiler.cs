/*
 * Emits bytecode for an accessor system function call, which reads one component of an atomic
 * value. The argument is compiled so it leaves an item on the stack. If that argument may be
 * empty, a null item skips straight to the end and stays on the stack as the result. Otherwise the
 * item is cast to AtomicValue and getComponent is called with the accessor's component id.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.value;
namespace com.weldelia.ee.bytecode
{
    public class AccessorFnCompiler : com.weldelia.ee.bytecode.ToItemCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(14)]
        public AccessorFnCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [LineNumberTable(new byte[] { 159, 169, 103, 103, 103, 108, 127, 11, 109, 109, 115, 102, 141, 107, 108, 126, 106 })]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();
            SystemFunctionCall call = (SystemFunctionCall)expression;
            AccessorFn accessor = (AccessorFn)call.getTargetFunction();
            ExpressionCompiler.visitAnnotation(compiler, "AccessorFn Expr:" + accessor.getFunctionName().getDisplayName());
            LabelInfo returnLabel = method.newLabel("accessorReturn");
            compiler.compileToItem(call.getArg(0));
            // The argument may be empty, so a copy is null-tested. ifNull consumes the copy, and
            // on a jump the original null is left on the stack as the call's result.
            if (Cardinality.allowsZero(call.getArg(0).getCardinality()))
            {
                generator.dup();
                generator.ifNull(returnLabel.label());
            }
            generator.checkClass(ClassLiteral<AtomicValue>.Value);
            // Per the emitted signature, the component id must be on the stack above the
            // AtomicValue before getComponent is invoked.
            ExpressionCompiler.allocateStatic(compiler, accessor.getComponentId());
            generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getComponent", new Class[] { ClassLiteral<AccessorFn.Component>.Value });
            // The label is placed after the call, so both the null path and the normal path end
            // with one item on the stack.
            method.placeLabel(returnLabel);
        }
    }
}
