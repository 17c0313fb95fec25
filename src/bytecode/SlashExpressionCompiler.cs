/*
 * Compiles a context-switching path step (a select expression plus an action) into JVM bytecode,
 * in two modes. In iterator mode it emits code that builds a ContextMappingIterator over a minor
 * context whose current iterator is the select sequence. That iterator uses a separate class whose
 * map method runs the action, and generateMappingFunction generates, verifies, loads and
 * instantiates that class. In push mode it emits an inline loop that advances the select iterator
 * and runs the action once per item against the same minor context. Nested code is emitted into
 * whichever generator the compiler holds as current, so push and pop calls must stay paired.
 */
using com.weldelia.bytecode.map;
using com.weldelia.bytecode.util;
using IKVM.Attributes;
using net.sf.saxon.expr;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode {
    public class SlashExpressionCompiler : ToIteratorCompiler {
        /// <summary>
        /// Returns a new instance of a generated subclass whose map method evaluates step against
        /// the XPathContext passed to it. A failure while instantiating the loaded class is printed
        /// and rethrown as CannotCompileException tied to step.
        /// </summary>
        [Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public static CompiledContextMappingFunction generateMappingFunction(CompilerService compiler, Expression step) {
            ClassWriter writer = new ClassWriter(compiler.getFlags());
            ClassVisitor visitor = writer;
            string className = "gen_SlashContextMappingFunction_" + compiler.getUniqueNumber();
            java.io.PrintWriter printer = compiler.createPrintWriter(className + ".txt");
            // When display is on, the trace visitor sits in front of the writer, so every later
            // visit passes through it; writer itself still collects the class bytes.
            if (compiler.isDisplayByteCode()) {
                visitor = new AnnotatedTraceClassVisitor(writer, printer);
            }
            visitor.visitSource(step.getSystemId(), null);
            visitor.visit(49, 1, className, null, "com/weldelia/bytecode/map/CompiledContextMappingFunction", new string[0]);
            compiler.pushNewClassInfo(className, ikvm.@internal.ClassLiteral<CompiledContextMappingFunction>.Value, writer);
            // A constructor that only calls the superclass constructor, needed because the
            // instance is later created through newInstance.
            Method m = Method.getMethod("void <init> ()");
            Generator g = new Generator(1, m, null, visitor);
            g.loadThis();
            g.invokeConstructor(Type.getType(ikvm.@internal.ClassLiteral<CompiledContextMappingFunction>.Value), m);
            g.returnValue();
            g.endMethod();
            Type[] targs = new Type[] {
                Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.trans.XPathException>.Value)
            };
            m = Method.getMethod("net.sf.saxon.om.SequenceIterator map(net.sf.saxon.expr.XPathContext)");
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - map");
            g = new Generator(1, m, targs, visitor);
            // Once g is pushed it becomes the current generator, so compileToIterator(step) emits
            // into map and leaves the SequenceIterator that returnValue hands back.
            compiler.pushNewMethodInfo(g, true, 0);
            ExpressionCompiler.visitLineNumber(compiler, g, step);
            compiler.compileToIterator(step);
            g.returnValue();
            g.endMethod();
            // Restores the enclosing method so the caller's generator is current again before
            // control returns to code that keeps emitting into it.
            compiler.popCurrentMethodInfo();
            printer.flush();
            visitor.visitEnd();
            // The class is verified before makeClass loads it.
            ExpressionCompiler.verify(writer, "Step expression at line " + step.getLineNumber(), compiler.isDebugByteCode());
            java.lang.Class clazz = compiler.makeClass(writer, className);
            try {
                CompiledContextMappingFunction compiledContextMappingFunction = (CompiledContextMappingFunction)clazz.newInstance();
                return compiledContextMappingFunction;
            } catch (System.Exception e) {
                java.lang.Throwable.instancehelper_printStackTrace(e);
                throw new com.weldelia.bytecode.util.CannotCompileException(step, java.lang.Throwable.instancehelper_getMessage(e));
            }
        }

        [Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(CompilerService compiler, Expression expression) {
            // The controlling expression supplies the sequence whose items become the context; the
            // controlled expression is the action compiled into the mapping class.
            Expression select = ((net.sf.saxon.expr.ContextSwitchingExpression)expression).getControllingExpression();
            Generator generator = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler-Iterator");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            // Stack plan: two references to the new iterator, then the function, then the minor
            // context. After dup and the select iterator, setCurrentIterator consumes one context
            // copy and the iterator. This leaves the function below the context, which is what the
            // two-argument constructor takes, and the remaining iterator reference as the result.
            generator.newInstance(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingIterator>.Value);
            generator.dup();
            // The mapping class is generated and instantiated at this point, while the outer
            // method is still being emitted.
            CompiledContextMappingFunction function = generateMappingFunction(
                compiler, ((ContextSwitchingExpression)expression).getControlledExpression());
            ExpressionCompiler.allocateStatic(compiler, function);
            compiler.generateGetContext();
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext",
                new java.lang.Class[0]);
            generator.dup();
            compiler.compileToIterator(select);
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", 
                new java.lang.Class[] {ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
            generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingIterator>.Value, 
                new java.lang.Class[] {
                    ikvm.@internal.ClassLiteral<net.sf.saxon.expr.ContextMappingFunction>.Value, 
                    ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value
                });
        }

        [Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToPush(CompilerService compiler, Expression expression) {
            Expression select = ((net.sf.saxon.expr.ContextSwitchingExpression)expression).getControllingExpression();
            Expression action = ((ContextSwitchingExpression)expression).getControlledExpression();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler-Push");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            compiler.generateGetContext();
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext",
                new java.lang.Class[0]);
            // The minor context is kept in a local because the loop below reads it on every pass
            // and the action code needs it.
            int contextNum = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - newMinorContext");
            generator.storeLocal(contextNum);
            compiler.compileToIterator(select);
            int iterNum = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            generator.storeLocal(iterNum);
            generator.loadLocal(contextNum);
            generator.loadLocal(iterNum);
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - setCurrentIterator");
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", 
                new java.lang.Class[] {ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
            // Registers contextNum as the context variable for code compiled inside the loop.
            methodInfo.pushContextVariableInfo(contextNum, false);
            LabelInfo doneLabel = methodInfo.newLabel("forEachDone");
            LabelInfo startLabel = methodInfo.placeNewLabel("forEachLoop");
            generator.loadLocal(iterNum);
            generator.showObjectVariable(compiler, "forEachSelectIterator", iterNum);
            // next advances the iterator set as the context's current iterator and returns the
            // item. Only the null check on that item is used: null ends the loop, so an empty
            // select sequence jumps straight to done and never runs the action.
            generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next",
                new java.lang.Class[0]);
            generator.ifNull(doneLabel.label());
            ExpressionCompiler.visitAnnotation(compiler, "SlashExpressionCompiler - compileAction");
            compiler.compileToPush(action);
            generator.goTo(startLabel);
            // Context info is popped and locals are released only after the done label, so the
            // slots stay reserved through the whole loop body, including nested code compiled for
            // action.
            methodInfo.placeLabel(doneLabel);
            methodInfo.popContextVariableInfo();
            methodInfo.releaseLocal(contextNum);
            methodInfo.releaseLocal(iterNum);
        }

        public SlashExpressionCompiler() {
        }
    }
}
