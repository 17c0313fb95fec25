/*
 * Compiles an xsl:iterate instruction in push mode into an inline bytecode loop. The select
 * iterator and a fresh major context are kept in locals allocated here, with that context's
 * current iterator set to the select iterator and its current template rule cleared. After the
 * initial expression runs, each item that next returns runs the action and jumps back, and a null
 * from next runs the on-completion code. The loop and break labels sit on the method's xsl:iterate
 * stacks while the body is compiled, and every push and local is undone in reverse at the end.
 */
#pragma warning disable 1718
namespace com.weldelia.bytecode
{
    public class IterateInstrCompiler : ToPushCompiler
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(16)]
        public IterateInstrCompiler()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 162, 103, 103, 103, 103, 135, 107, 200, 109, 108, 232, 72, 102, 118, 109, 
            136, 104, 104, 158, 104, 102, 254, 71, 172, 137, 109, 110, 109, 110, 104, 118, 109, 
            141, 140, 136, 104, 108, 109, 136, 104, 104, 150, 136, 134, 108, 108, 104, 136 })]
        [IKVM.Attributes.Throws("com.weldelia.bytecode.util.CannotCompileException")]
        public override void compileToPush(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            net.sf.saxon.Configuration configuration = compiler.getConfiguration();
            configuration.getTypeHierarchy();
            com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            com.weldelia.xslt3.instruct.IterateInstr iterateInstr = (com.weldelia.xslt3.instruct.IterateInstr)expression;
            com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "IterateInstrCompiler-Push");
            com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            int iteratorLocal = currentMethod.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value);
            compiler.compileToIterator(iterateInstr.getSelectExpression());
            generator.storeLocal(iteratorLocal);
            compiler.generateGetContext();
            // newContext gives the loop its own context, so setting the current iterator and
            // template rule leaves the caller's context unchanged.
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "newContext", new global::java.lang.Class[0]);
            int contextLocal = currentMethod.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value);
            generator.storeLocal(contextLocal);
            generator.loadLocal(contextLocal);
            generator.loadLocal(iteratorLocal);
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", new global::java.lang.Class[1] { global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value });
            generator.loadLocal(contextLocal);
            generator.pushNull();
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContextMajor>.Value, "setCurrentTemplateRule", new global::java.lang.Class[1] { global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.trans.Rule>.Value });
            // Compiled before pushContextVariableInfo, so the initial expression sits outside the
            // scope registered for the loop body.
            compiler.compileToPush(iterateInstr.getInitialExpression());
            currentMethod.pushContextVariableInfo(contextLocal, false);
            // Placed before the next call, so each jump to loopLabel fetches the next item.
            com.weldelia.bytecode.util.LabelInfo loopLabel = currentMethod.placeNewLabel("iterLoop");
            // Both stacks are pushed before the action is compiled so that code inside it can
            // target this loop's labels; with nested loops the innermost one is on top.
            currentMethod.getXslIterateLoopLabelStack().push((object)loopLabel);
            com.weldelia.bytecode.util.LabelInfo breakLabel = currentMethod.newLabel("iterBreak");
            currentMethod.getXslIterateBreakLabelStack().push((object)breakLabel);
            generator.loadLocal(iteratorLocal);
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value, "next", new global::java.lang.Class[0]);
            com.weldelia.bytecode.util.LabelInfo completionLabel = currentMethod.newLabel("onCompletion");
            // A null from next marks the end of the sequence.
            generator.ifNull(completionLabel.label());
            compiler.compileToPush(iterateInstr.getActionExpression());
            generator.goTo(loopLabel);
            currentMethod.placeLabel(completionLabel);
            compiler.compileToPush(iterateInstr.getOnCompletionExpression());
            com.weldelia.bytecode.util.LabelInfo endLabel = currentMethod.newLabel("iterateEnd");
            generator.goTo(endLabel);
            // Reached only by jumps to breakLabel; it closes the iterator, which may still hold
            // unread items, whereas the completion path goes to the end without calling close.
            currentMethod.placeLabel(breakLabel);
            generator.loadLocal(iteratorLocal);
            generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value, "close", new global::java.lang.Class[0]);
            currentMethod.placeLabel(endLabel);
            // The pops run in reverse order of the pushes and after endLabel, so code after the
            // loop sees the outer loop's labels and context again.
            currentMethod.popContextVariableInfo();
            currentMethod.getXslIterateLoopLabelStack().pop();
            currentMethod.getXslIterateBreakLabelStack().pop();
            currentMethod.releaseLocal(contextLocal);
            currentMethod.releaseLocal(iteratorLocal);
        }
    }
}
