/*
 * Wraps the code compiled for a traced expression in trace listener notifications, in three
 * compile modes: iterator, item and push. Each mode reads the Controller from the dynamic context
 * into a local and emits an enter notification. It then compiles the child expression in the same
 * mode and emits a leave notification. enterTrace and leaveTrace test isTracing at run time and
 * skip the listener calls when it returns false. In iterator and item modes the child's result is
 * held in a local across the leave notification and reloaded, so the traced expression yields the
 * child's value unchanged.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;


namespace com.weldelia.ee.bytecode
{
    public class TraceExpressionCompiler:ToIteratorCompiler
    {
        /// <summary>
        /// Requires that controllerVar already holds the Controller. When isTracing returns false,
        /// the branch jumps past every listener call, so the emitted code leaves the operand stack
        /// as it found it on both paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            45, 103, 108, 103, 118, 113, 103, 118, 104, 102, 159, 7, 103
        })]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        public virtual void enterTrace(com.weldelia.ee.bytecode.util.CompilerService compiler, com.weldelia.ee.bytecode.util.Generator ga, int controllerVar, net.sf.saxon.trace.InstructionInfo instrInfo)
        {
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            com.weldelia.ee.bytecode.util.LabelInfo notTracing1 = currentMethod.newLabel("notTracing1");
            ga.loadLocal(controllerVar);
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "isTracing");
            // ifZCmp with EQ branches when isTracing yields zero, meaning false.
            ga.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTracing1.label());
            ga.loadLocal(controllerVar);
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "getTraceListener");
            ExpressionCompiler.allocateStatic(compiler, instrInfo);
            // The enter call takes the instruction info and the current dynamic context, so the
            // context is pushed after the static instruction info.
            compiler.generateGetContext();
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.lib.TraceListener>.Value, "enter", new java.lang.Class[]{
                ClassLiteral<net.sf.saxon.trace.InstructionInfo>.Value, 
                ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
            });
            currentMethod.placeLabel(notTracing1);
        }


        /// <summary>
        /// Mirrors enterTrace, but TraceListener.leave takes only the instruction info, so no
        /// context is pushed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            61, 103, 108, 103, 118, 113, 103, 118, 104, 158, 
            103
        })]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        public virtual void leaveTrace(com.weldelia.ee.bytecode.util.CompilerService compiler, com.weldelia.ee.bytecode.util.Generator ga, int controllerVar, net.sf.saxon.trace.InstructionInfo instrInfo)
        {
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            com.weldelia.ee.bytecode.util.LabelInfo notTracing2 = currentMethod.newLabel("notTracing2");
            ga.loadLocal(controllerVar);
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "isTracing");
            ga.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notTracing2.label());
            ga.loadLocal(controllerVar);
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "getTraceListener");
            ExpressionCompiler.allocateStatic(compiler, instrInfo);
            ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.lib.TraceListener>.Value, "leave", ClassLiteral<net.sf.saxon.trace.InstructionInfo>.Value);
            currentMethod.placeLabel(notTracing2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(14)]
        public TraceExpressionCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            159, 162, 103, 103, 104, 102, 118, 108, 103, 145, 
            106, 109, 104, 109, 104, 104, 138, 136, 103, 136
        })]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            // The line number is recorded before any emitted code, so the controller lookup and
            // the enter notification are attributed to the traced expression.
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController");
            // The controller is kept in a local because enterTrace and leaveTrace each reload it
            // twice, once for isTracing and once for getTraceListener.
            int varindex = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.Controller>.Value);
            currentGenerator.storeLocal(varindex);
            net.sf.saxon.trace.InstructionInfo traceInfo = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getInstructionInfo();
            // Enter is emitted before the child is compiled, so at run time it fires before the
            // child's code runs.
            enterTrace(compiler, currentGenerator, varindex, traceInfo);
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getChildExpression();
            compiler.compileToIterator(child);
            // The child's iterator is moved to a local across leaveTrace and reloaded afterwards.
            // Leave is therefore reported once the iterator has been obtained, before any item is
            // read from it.
            int varsaved = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            currentGenerator.storeLocal(varsaved);
            // The line number is recorded again because the child's code may have recorded its own
            // line numbers, and the leave notification belongs to the traced expression.
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            leaveTrace(compiler, currentGenerator, varindex, traceInfo);
            currentGenerator.loadLocal(varsaved);
            currentMethod.releaseLocal(varindex);
            currentMethod.releaseLocal(varsaved);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            159, 190, 103, 103, 104, 102, 118, 108, 103, 145, 
            106, 109, 104, 109, 104, 104, 138, 136, 104, 103
        })]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController");
            int varindex = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.Controller>.Value);
            currentGenerator.storeLocal(varindex);
            net.sf.saxon.trace.InstructionInfo traceInfo = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getInstructionInfo();
            enterTrace(compiler, currentGenerator, varindex, traceInfo);
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getChildExpression();
            compiler.compileToItem(child);
            // Same pattern as the iterator form, with the single item produced by the child held
            // in a local of type Item.
            int varsaved = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.om.Item>.Value);
            currentGenerator.storeLocal(varsaved);
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            leaveTrace(compiler, currentGenerator, varindex, traceInfo);
            // Reloading the saved item after leaveTrace leaves it on top of the stack as the value
            // of the whole expression.
            currentGenerator.loadLocal(varsaved);
            currentMethod.releaseLocal(varsaved);
            currentMethod.releaseLocal(varindex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            25, 103, 103, 104, 102, 118, 108, 103, 145, 106, 
            109, 104, 104, 138, 103
        })]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        public override void compileToPush(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            // The push form follows the same enter, child and leave sequence, but it saves and
            // reloads nothing, so only the controller local is allocated and released.
            com.weldelia.ee.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            compiler.generateGetContext();
            currentGenerator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController");
            int varindex = currentMethod.allocateLocal(ClassLiteral<net.sf.saxon.Controller>.Value);
            currentGenerator.storeLocal(varindex);
            net.sf.saxon.trace.InstructionInfo traceInfo = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getInstructionInfo();
            enterTrace(compiler, currentGenerator, varindex, traceInfo);
            net.sf.saxon.expr.Expression child = ((net.sf.saxon.expr.instruct.TraceExpression)expression).getChildExpression();
            // The child is compiled in push mode, and no value is taken from the stack before the
            // leave notification is emitted.
            compiler.compileToPush(child);
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            leaveTrace(compiler, currentGenerator, varindex, traceInfo);
            currentMethod.releaseLocal(varindex);
        }
    }

}
