/*
 * Compiles a ProcessRegexMatchInstruction by emitting a call to the instruction object's own
 * processLeavingTail. The instruction is embedded as a static constant and invoked with the
 * current dynamic context. Its work happens in the called method rather than in generated
 * bytecode.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;

namespace com.weldelia.ee.bytecode
{
    public class ProcessRegexMatchInstructionCompiler : ToPushCompiler
    {
        [LineNumberTable(new byte[] { 159, 156, 103, 108, 102, 127, 1 })]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            Generator currentGenerator = compiler.getCurrentGenerator();
            // The instruction object is pushed first as the call's target, then the context as its
            // single argument.
            ExpressionCompiler.allocateStatic(compiler, (ProcessRegexMatchInstruction)expression);
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<ProcessRegexMatchInstruction>.Value, "processLeavingTail", new Class[]
            {
                ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
            });
        }

        [LineNumberTable(10)]
        public ProcessRegexMatchInstructionCompiler()
        {
        }
    }
}
