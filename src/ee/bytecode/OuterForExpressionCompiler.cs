/*
 * Compiles an outer for expression, which binds its variable to each item of the input sequence
 * and, when the input has no items, evaluates the body once with the variable bound to the empty
 * sequence. Both methods wrap the input iterator in a lookahead iterator so that emptiness can be
 * tested with hasNext before any item is consumed. compileToPush runs the body inline in a loop,
 * storing each item in the expression's local slot of the XPath context. compileToIterator instead
 * builds a MappingIterator around a generated ForSequenceMappingAction class, which is generated
 * once per expression and cached in the compiler.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.type;
using net.sf.saxon.om;
using ikvm.@internal;
using org.objectweb.asm;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.map;
using com.weldelia.expr;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm.commons;
using net.sf.saxon.expr;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using net.sf.saxon.query;

namespace com.weldelia.ee.bytecode
{
    public class OuterForExpressionCompiler : ToIteratorCompiler
    {

        [LineNumberTable(17)]
        public OuterForExpressionCompiler()
            : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToPush(CompilerService compiler, Expression expression)
        {
            Expression sequence = ((OuterForExpression)expression).getSequence();
            Expression body = ((OuterForExpression)expression).getAction();
            int slotNumber = ((OuterForExpression)expression).getLocalSlotNumber();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();

            ExpressionCompiler.visitAnnotation(compiler, "OuterForExpression-push");

            int proxyInt = currentMethod.allocateLocal(java.lang.Integer.TYPE);
            generator.push(1);
            generator.storeLocal(proxyInt);

            LabelInfo noNextItem = currentMethod.newLabel("noNextItem");
            LabelInfo end = currentMethod.newLabel("end_OuterFor");
            LabelInfo itemNull = currentMethod.newLabel("itemNull_OuterFor");

            compiler.compileToIterator(sequence);

            // The lookahead wrapper lets hasNext be asked up front, so an empty input goes to the
            // noNextItem branch without consuming anything.
            generator.invokeStaticMethod(
                        ClassLiteral<LookaheadIteratorImpl>.Value,
                        "makeLookaheadIterator",
                        ClassLiteral<SequenceIterator>.Value);
            int lookahead = currentMethod.allocateLocal(ClassLiteral<LookaheadIterator>.Value);
            generator.storeLocal(lookahead);
            generator.loadLocal(lookahead);
            generator.invokeInstanceMethod(ClassLiteral<LookaheadIterator>.Value, "hasNext");
            generator.ifFalse(noNextItem);

            // Loop head: hasNext is tested only once before entry, and after that the loop ends
            // when next returns null.
            LabelInfo loopFor = currentMethod.placeNewLabel("loopFor");
            generator.loadLocal(lookahead);
            generator.invokeInstanceMethod(ClassLiteral<LookaheadIterator>.Value, "next");

            // The duplicate is consumed by the null test, leaving the item itself for the variable
            // binding.
            generator.dup();
            generator.ifNull(itemNull.label());

            // item non null case: push(context)

            compiler.generateGetContext();
            // The swap, push, swap sequence turns item and context into context, slot number,
            // item, which is the argument order of setLocalVariable.
            generator.swap();
            generator.push(slotNumber);
            generator.swap();

            generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value,
                    "setLocalVariable", java.lang.Integer.TYPE, ClassLiteral<Sequence>.Value);
            compiler.compileToPush(body);
            generator.goTo(loopFor);

            // item null case

            currentMethod.placeLabel(itemNull);
            // Discards the null copy left by the dup so the stack is balanced before leaving the
            // loop.
            generator.pop();

            generator.goTo(end);

            // no items case

            currentMethod.placeLabel(noNextItem);
            // Empty input: the slot is bound to the empty sequence and the body is pushed exactly
            // once.
            compiler.generateGetContext();
            generator.push(slotNumber);
            generator.invokeStaticMethod(
                    ClassLiteral<EmptySequence>.Value,
                    "getInstance");
            generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value,
                    "setLocalVariable", java.lang.Integer.TYPE, ClassLiteral<Sequence>.Value);
            compiler.compileToPush(body);

            currentMethod.placeLabel(end);

            // Both locals are freed only after the end label, where all branches rejoin.
            currentMethod.releaseLocal(lookahead);
            currentMethod.releaseLocal(proxyInt);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            Expression sequence = ((OuterForExpression)expression).getSequence();
            Expression body = ((OuterForExpression)expression).getAction();
            int slotNumber = ((OuterForExpression)expression).getLocalSlotNumber();
            ExpressionCompiler.visitAnnotation(compiler, "OuterForexpression-itr");
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            LabelInfo endLabel = currentMethod.newLabel("noNextItem");
            LabelInfo composed = currentMethod.newLabel("end_OuterFor");
            compiler.compileToIterator(sequence);
            generator.invokeStaticMethod(
                    ClassLiteral<LookaheadIteratorImpl>.Value,
                    "makeLookaheadIterator",
                    ClassLiteral<SequenceIterator>.Value);
            int lookahead = currentMethod.allocateLocal(ClassLiteral<LookaheadIterator>.Value);
            generator.storeLocal(lookahead);
            generator.loadLocal(lookahead);
            generator.invokeInstanceMethod(ClassLiteral<LookaheadIterator>.Value, "hasNext");
            // Empty input jumps to endLabel, where the body is compiled directly as an iterator
            // with the variable bound to the empty sequence.
            generator.ifFalse(endLabel);
            // Builds the stack for the MappingIterator constructor: the new object, its duplicate,
            // the lookahead iterator as base, then the mapping action.
            generator.newInstance(ClassLiteral<MappingIterator>.Value);
            generator.dup();
            generator.loadLocal(lookahead);
            // The mapping action class is generated the first time this expression is compiled and
            // cached through setCompiledClass, so later compilations reuse it.
            java.lang.Class theClass = compiler.getCompiledClass(expression);
            if (theClass == null)
            {
                theClass = ForExpressionCompiler.generateSequenceMappingAction(compiler, (ForExpression)expression, body, slotNumber);
                compiler.setCompiledClass(expression, theClass);
            }
            // The cached Class is pushed as a static and instantiated reflectively with
            // newInstance at run time, then cast to ForSequenceMappingAction.
            ExpressionCompiler.allocateStatic(compiler, theClass);
            generator.invokeInstanceMethod(
                    ClassLiteral<java.lang.Class>.Value,
                    "newInstance");
            generator.checkClass(ClassLiteral<ForSequenceMappingAction>.Value);
            // setContext consumes one copy of the action and gives it the current XPath context;
            // the other copy stays as the MappingFunction argument.
            generator.dup();
            compiler.generateGetContext();
            generator.invokeInstanceMethod(
                    ClassLiteral<ForSequenceMappingAction>.Value,
                    "setContext",
                    ClassLiteral<XPathContext>.Value);
            generator.invokeConstructor(
                    ClassLiteral<MappingIterator>.Value,
                    ClassLiteral<SequenceIterator>.Value,
                    ClassLiteral<MappingFunction>.Value);
            generator.goTo(composed);

            currentMethod.placeLabel(endLabel);

            compiler.generateGetContext();

            generator.push(slotNumber);
            generator.invokeStaticMethod(
                    ClassLiteral<EmptySequence>.Value,
                    "getInstance");

            generator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value,
                    "setLocalVariable", java.lang.Integer.TYPE, ClassLiteral<Sequence>.Value);

            compiler.compileToIterator(body);

            // Cast so the empty-input branch leaves a SequenceIterator, matching the
            // MappingIterator that the other branch leaves at the composed label.
            generator.checkClass(ClassLiteral<SequenceIterator>.Value);
            currentMethod.placeLabel(composed);
        }
    }
}
