/*
 * Compiles a tail-call loop expression in item, iterator or push form. Each method creates a new
 * label on the current method and places it at the current code position. It then records the
 * label through setTailCallLabel and compiles the base expression in the matching form. As a
 * result, the label sits at the first instruction of the base expression's code.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;

namespace com.weldelia.bytecode {
	public class TailCallLoopCompiler : ToIteratorCompiler
	{

        [LineNumberTable(13), MethodImpl(MethodImplOptions.NoInlining)]
        public TailCallLoopCompiler() {
        }

        [LineNumberTable(new byte[] {
	159, 159, 103, 108, 103, 103, 113
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            LabelInfo label = methodInfo.newLabel("tailCallLabel");
            // The label must be placed before the base expression is compiled; placed afterwards,
            // it would mark the code following the loop body instead of its start.
            methodInfo.placeLabel(label);
            // The label is stored on the current method info rather than returned, so later
            // compilation within the same generated method can read it from there.
            methodInfo.setTailCallLabel(label);
            compiler.compileToIterator(((TailCallLoop)expression).getBaseExpression());
        }

        [LineNumberTable(new byte[] {
	159, 168, 103, 108, 103, 103, 113
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
                LabelInfo label = methodInfo.newLabel("tailCallLabel");
            methodInfo.placeLabel(label);
            methodInfo.setTailCallLabel(label);
            // Same sequence as the iterator form, with the base expression compiled for push
            // output.
            compiler.compileToPush(((TailCallLoop)expression).getBaseExpression());
        }

        [LineNumberTable(new byte[] {
	159, 177, 103, 108, 103, 103, 113
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
            public override void compileToItem(CompilerService compiler, Expression expression)
        {
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
                LabelInfo label = methodInfo.newLabel("tailCallLabel");
            methodInfo.placeLabel(label);
            methodInfo.setTailCallLabel(label);
            // Same sequence again, with the base expression compiled to a single item.
            compiler.compileToItem(((TailCallLoop)expression).getBaseExpression());
        }
    }
}
