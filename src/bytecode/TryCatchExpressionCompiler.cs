/*
 * Emits bytecode for a try/catch expression in two forms: compileToItem leaves a single item and
 * compileToIterator leaves a sequence iterator. Each form registers a JVM handler for
 * XPathException around eager evaluation of the try expression. In the handler, an error flagged
 * as global has that flag cleared and is rethrown without consulting any clause. Otherwise the
 * error code name is tested against each catch clause's name test in list order, and the first
 * match evaluates that clause in a new minor context holding the caught exception. If no clause
 * matches, the exception is marked as not reported and rethrown, and both normal paths meet at
 * endTryCatch.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using org.objectweb.asm.commons;


namespace com.weldelia.bytecode
{

    public class TryCatchExpressionCompiler:ToIteratorCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(23)]
        public TryCatchExpressionCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {
            159, 182, 103, 103, 139, 108, 108, 109, 237, 73, 
            102, 150, 144, 199, 113, 102, 223, 7, 126, 104, 
            172, 104, 203, 109, 104, 104, 102, 109, 109, 118, 
            104, 103, 126, 104, 104, 118, 109, 104, 109, 113, 
            112, 127, 4, 109, 104, 158, 104, 102, 118, 109, 
            104, 104, 104, 126, 105, 109, 102, 104, 108, 232, 
            44, 235, 86, 104, 104, 103, 126, 104, 102, 140, 
            103, 104, 168
        })]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "Try");
            com.weldelia.bytecode.util.LabelInfo endTryCatch = method.newLabel("endTryCatch");
            com.weldelia.bytecode.util.LabelInfo tryStart = method.newLabel("L0");
            com.weldelia.bytecode.util.LabelInfo tryEnd = method.newLabel("L1");
            com.weldelia.bytecode.util.LabelInfo handler = method.newLabel("L2");
            // The minor context is pushed before tryStart, so it is already on the stack when the
            // protected code begins.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext");

            gen.visitTryCatchBlock(tryStart, tryEnd, handler, "net/sf/saxon/trans/XPathException");

            method.placeLabel(tryStart);
            ExpressionCompiler.allocateStatic(compiler, ((com.weldelia.expr.TryCatch)expression).getTryExpr());
            // The static try expression was pushed above the context, and the swap reorders them
            // to match eagerEvaluate(Expression, XPathContext).
            gen.swap();
            gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.parser.ExpressionTool>.Value, "eagerEvaluate", ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
            // asItem turns the evaluated Sequence into the single item this form must leave on the
            // stack.
            gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "asItem", ClassLiteral<net.sf.saxon.om.Sequence>.Value);

            method.placeLabel(tryEnd);
            ((GeneratorAdapter)gen).goTo(endTryCatch.label());
            // On entry to the handler the JVM has discarded the operand stack and pushed only the
            // caught XPathException.
            method.placeLabel(handler);
            ExpressionCompiler.visitAnnotation(compiler, "Catch");
            int exPtr = method.allocateLocal(ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
            gen.storeLocal(exPtr);

            // One copy of the exception is consumed by isGlobalError. The other is consumed by
            // setIsGlobalError on the global branch or by getErrorCodeQName otherwise, so the
            // stack is empty at throwErr on both paths.
            gen.loadLocal(exPtr);
            gen.dup();
            com.weldelia.bytecode.util.LabelInfo notGlobal = method.newLabel("notGlobal_TryCatch");
            com.weldelia.bytecode.util.LabelInfo throwErr = method.newLabel("throwErrLab_TryCatch");
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "isGlobalError");
            gen.ifFalse(notGlobal);
            // A global error has its flag set to false and goes straight to the rethrow, so no
            // catch clause can handle it.
            gen.push(false);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsGlobalError", new java.lang.Class[]{java.lang.Boolean.TYPE});
            gen.goTo(throwErr);
            method.placeLabel(notGlobal);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getErrorCodeQName");
            // The error code name is kept in a local because every clause test in the loop reloads
            // it.
            int nameptr = method.allocateLocal(ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
            gen.storeLocal(nameptr);

            java.util.List clauses = ((com.weldelia.expr.TryCatch)expression).getCatchClauses();
            // Clauses are tested in list order and the first match wins. With an empty list,
            // control falls through directly to throwErr.
            for (int i = 0; i < clauses.size(); i++)
            {
                com.weldelia.expr.TryCatch.CatchClause clause = (com.weldelia.expr.TryCatch.CatchClause)clauses.get(i);
                com.weldelia.bytecode.util.LabelInfo nextClauseLabel = method.newLabel("noMatch" + i);
                // The clause's name test is loaded as the receiver of matches, with the stored
                // error name as its argument. A false result branches to this clause's noMatch
                // label.
                ExpressionCompiler.allocateStatic(compiler, clause.nameTest);
                gen.loadLocal(nameptr);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.pattern.QNameTest>.Value, "matches", ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
                gen.ifFalse(nextClauseLabel);

                // Each matching clause gets its own minor context derived from the current one,
                // and the caught exception is attached to it before the catch expression runs.
                compiler.generateGetContext();
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext");
                int minor = gen.newLocal(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
                gen.storeLocal(minor);
                gen.loadLocal(minor);
                gen.loadLocal(exPtr);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMinor>.Value, "setCurrentException", ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
                // The push and pop bracket only the compilation of this clause's catch expression,
                // pairing the minor-context local with that code alone.
                method.pushContextVariableInfo(minor, false);
                compiler.compileToItem(clause.catchExpr);
                method.popContextVariableInfo();
                method.releaseLocal(minor);
                ((GeneratorAdapter)gen).goTo(endTryCatch.label());
                // A failed name test lands here and falls into the next clause's test, or into
                // throwErr after the last clause.
                method.placeLabel(nextClauseLabel);
            }
            // This point is reached by global errors and by errors no clause matched. The
            // exception is marked as not reported and then rethrown.
            method.placeLabel(throwErr);
            gen.loadLocal(exPtr);
            gen.push(false);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setHasBeenReported", new java.lang.Class[]{java.lang.Boolean.TYPE});
            gen.loadLocal(exPtr);
            gen.throwException();
            ((GeneratorAdapter)gen).goTo(endTryCatch.label());
            method.placeLabel(endTryCatch);

            // The locals are released only after endTryCatch, once no further emitted code in this
            // construct refers to them.
            method.releaseLocal(nameptr);
            method.releaseLocal(exPtr);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        [LineNumberTable(new byte[] {
            87, 103, 107, 135, 108, 108, 109, 237, 73, 102, 
            118, 107, 102, 118, 134, 144, 199, 113, 102, 223, 
            7, 118, 102, 118, 104, 140, 200, 109, 104, 104, 
            102, 109, 109, 118, 104, 103, 126, 104, 104, 118, 
            109, 104, 109, 113, 112, 127, 4, 109, 104, 158, 
            104, 102, 118, 109, 104, 104, 104, 126, 105, 109, 
            102, 104, 140, 232, 43, 235, 87, 104, 104, 103, 
            126, 104, 134, 103, 104, 168
        })]
        public override void compileToIterator(com.weldelia.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "TryCatchExpr-Iter");
            com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            com.weldelia.bytecode.util.LabelInfo endTryCatch = method.newLabel("endTryCatch");
            com.weldelia.bytecode.util.LabelInfo tryStart = method.newLabel("L0");
            com.weldelia.bytecode.util.LabelInfo tryEnd = method.newLabel("L1");
            com.weldelia.bytecode.util.LabelInfo handler = method.newLabel("L2");
            // A major context is created here because the thread manager and the notification of
            // child threads are both methods of XPathContextMajor.
            compiler.generateGetContext();
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext");
            gen.checkClass(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
            gen.dup();
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "createThreadManager");
            // The second reference is left under the one used for evaluation, so it is still on
            // the stack after iterate and can be swapped up as the receiver of notifyChildThreads.
            gen.dup();


            gen.visitTryCatchBlock(tryStart, tryEnd, handler, "net/sf/saxon/trans/XPathException");

            method.placeLabel(tryStart);
            ExpressionCompiler.allocateStatic(compiler, ((com.weldelia.expr.TryCatch)expression).getTryExpr());
            // After the try expression is pushed, the stack holds major, major, expression, and
            // the swap puts the expression beneath one major context to give the argument order
            // eagerEvaluate expects.
            gen.swap();
            gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.expr.parser.ExpressionTool>.Value, "eagerEvaluate", ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate");
            // The iterator is now above the remaining major context. The swap brings that context
            // to the top for notifyChildThreads, leaving the iterator as the result.
            gen.swap();
            // This call sits before tryEnd, so an XPathException it throws is handled by the same
            // catch clauses as one from the evaluation.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "notifyChildThreads");

            method.placeLabel(tryEnd);
            ((GeneratorAdapter)gen).goTo(endTryCatch.label());
            method.placeLabel(handler);
            // The handler logic matches compileToItem, except that no Catch annotation is visited.
            int exPtr = method.allocateLocal(ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
            gen.storeLocal(exPtr);

            gen.loadLocal(exPtr);
            gen.dup();
            com.weldelia.bytecode.util.LabelInfo notGlobal = method.newLabel("notGlobal_TryCatch");
            com.weldelia.bytecode.util.LabelInfo throwErr = method.newLabel("throwErrLab_TryCatch");
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "isGlobalError");
            gen.ifFalse(notGlobal);
            gen.push(false);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setIsGlobalError", new java.lang.Class[]{java.lang.Boolean.TYPE});
            gen.goTo(throwErr);
            method.placeLabel(notGlobal);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "getErrorCodeQName");
            int nameptr = method.allocateLocal(ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
            gen.storeLocal(nameptr);

            java.util.List clauses = ((com.weldelia.expr.TryCatch)expression).getCatchClauses();
            for (int i = 0; i < clauses.size(); i++)
            {
                com.weldelia.expr.TryCatch.CatchClause clause = (com.weldelia.expr.TryCatch.CatchClause)clauses.get(i);
                com.weldelia.bytecode.util.LabelInfo nextClauseLabel = method.newLabel("noMatch" + i);
                ExpressionCompiler.allocateStatic(compiler, clause.nameTest);
                gen.loadLocal(nameptr);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.pattern.QNameTest>.Value, "matches", ClassLiteral<net.sf.saxon.om.StructuredQName>.Value);
                gen.ifFalse(nextClauseLabel);

                compiler.generateGetContext();
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext");
                int minor = gen.newLocal(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
                gen.storeLocal(minor);
                gen.loadLocal(minor);
                gen.loadLocal(exPtr);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMinor>.Value, "setCurrentException", ClassLiteral<net.sf.saxon.trans.XPathException>.Value);
                method.pushContextVariableInfo(minor, false);
                // The catch expression is compiled in iterator form, so every path out of this
                // construct leaves a SequenceIterator on the stack.
                compiler.compileToIterator(clause.catchExpr);
                method.popContextVariableInfo();
                method.releaseLocal(minor);
                ((GeneratorAdapter)gen).goTo(endTryCatch.label());
                method.placeLabel(nextClauseLabel);
            }
            method.placeLabel(throwErr);
            gen.loadLocal(exPtr);
            gen.push(false);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.trans.XPathException>.Value, "setHasBeenReported", new java.lang.Class[]{java.lang.Boolean.TYPE});
            gen.loadLocal(exPtr);
            gen.throwException();
            method.placeLabel(endTryCatch);

            method.releaseLocal(nameptr);
            method.releaseLocal(exPtr);
        }
    }

}
