/*
 * Generates bytecode for a for-each-group expression in two forms. In push mode a loop walks the
 * groups and the action writes its output directly; in iterator mode a ContextMappingIterator maps
 * each group lazily through a compiled mapping function. Both start with getGroupIterator, which
 * leaves a GroupIterator on the evaluation stack, chosen by the grouping algorithm and wrapped in
 * a SortedGroupIterator when sort keys exist. Each caller stores that iterator in a local and
 * builds a new major context from it: current group iterator set, focus tracking the groups,
 * template rule cleared. Method locals are allocated as needed and released once the generated
 * code has consumed them.
 */
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.bytecode.map;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.lib;
using net.sf.saxon.trace;
using net.sf.saxon.pattern;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.type;

using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;


namespace com.weldelia.ee.bytecode
{
    public class ForEachGroupCompiler : ToPushCompiler
    {

        /// <summary>
        /// Generate bytecode to construct the GroupIterator
        /// </summary>
        /// <param name="compiler">the compiler service object</param>
        /// <param name="expression">the expression to be compiled</param>
        /// <exception cref="CannotCompileException"></exception>
        private void getGroupIterator(CompilerService compiler, Expression expression) {
            Generator gen       = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();
            visitLineNumber(compiler, gen, expression);
            ForEachGroup expr = (ForEachGroup) expression;
            // Each algorithm pushes a different iterator class with its own constructor signature,
            // so each case must push arguments in exactly that constructor's order.
            switch (expr.getAlgorithm()) {
                case ForEachGroup.GROUP_BY: {
                    compiler.generateGetContext();
                    // A fresh minor context gets the focus set below, so the caller's context
                    // keeps its own current iterator.
                    gen.invokeInstanceMethod(typeof(XPathContext), "newMinorContext");
                    int savedContext = method.allocateLocal(typeof(XPathContext));
                    int savedIterator = method.allocateLocal(typeof(SequenceIterator));
                    gen.newInstance(typeof(FocusTrackingIterator));
                    gen.dup();
                    compiler.compileToIterator(expr.getSelectExpression());
                    gen.invokeConstructor(typeof(FocusTrackingIterator), typeof(SequenceIterator));
                    gen.checkClass(typeof(SequenceIterator));
                    // After the constructor the stack holds [minor context, iterator], so the
                    // iterator is popped into its local first and the context second.
                    gen.storeLocal(savedIterator);
                    gen.storeLocal(savedContext);
                    gen.loadLocal(savedContext);
                    gen.loadLocal(savedIterator);
                    // Makes the tracked select iterator the focus of the minor context that
                    // GroupByIterator receives, alongside the same iterator as its input.
                    gen.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", typeof(FocusIterator));
                    gen.newInstance(typeof(GroupByIterator));
                    gen.dup();
                    gen.loadLocal(savedIterator);
                    allocateStatic(compiler, expr.getGroupingKey());
                    gen.loadLocal(savedContext);
                    // With no collation fixed at compile time, the collation is looked up at run
                    // time from the collation name expression.
                    if(expr.getCollation() == null) {
                        getStringCollator(compiler, expr);
                    }
                    else {
                        allocateStatic(compiler, expr.getCollation());
                    }
                    // Pushes the composite flag as a constant taken from the expression at compile
                    // time.
                    gen.push(expr.isComposite());
                    gen.invokeConstructor(typeof(GroupByIterator), typeof(SequenceIterator), typeof(Expression),
                        typeof(XPathContext), typeof(StringCollator), typeof(bool));
                    // The constructed iterator now holds both values, so the two slots can be
                    // reused by later code.
                    method.releaseLocal(savedContext);
                    method.releaseLocal(savedIterator);
                    break;
                }
                // Unlike GROUP_BY, the select expression itself and the caller's own context are
                // passed, and no iterator is built here.
                case ForEachGroup.GROUP_ADJACENT: {
                    gen.newInstance(typeof(GroupAdjacentIterator));
                    gen.dup();
                    allocateStatic(compiler, expr.getSelectExpression());
                    allocateStatic(compiler, expr.getGroupingKey());
                    compiler.generateGetContext();
                    if(expr.getCollation() == null) {
                        getStringCollator(compiler, expr);
                    }
                    else {
                        allocateStatic(compiler, expr.getCollation());
                    }
                    gen.push(expr.isComposite());
                    gen.invokeConstructor(typeof(GroupAdjacentIterator), typeof(Expression), typeof(Expression),
                        typeof(XPathContext), typeof(StringCollator), typeof(bool));
                    break;
                }
                // Starting and ending groups take the grouping key as a Pattern and have no
                // collation or composite argument.
                case ForEachGroup.GROUP_STARTING: {
                    gen.newInstance(typeof(GroupStartingIterator));
                    gen.dup();
                    allocateStatic(compiler, expr.getSelectExpression());
                    allocateStatic(compiler, expr.getGroupingKey());
                    compiler.generateGetContext();
                    gen.invokeConstructor(typeof(GroupStartingIterator), typeof(Expression), typeof(Pattern),
                        typeof(XPathContext));

                    break;
                }
                case ForEachGroup.GROUP_ENDING: {
                    gen.newInstance(typeof(GroupEndingIterator));
                    gen.dup();
                    allocateStatic(compiler, expr.getSelectExpression());
                    allocateStatic(compiler, expr.getGroupingKey());
                    compiler.generateGetContext();
                    gen.invokeConstructor(typeof(GroupEndingIterator), typeof(Expression), typeof(Pattern),
                        typeof(XPathContext));

                    break;
                }
                // Any other algorithm code fails at compile time rather than generating code.
                default: {
                    String s = "Unknown grouping algorithm";
                    throw new java.lang.AssertionError(s);
                }
            }

            if (expr.getSortKeyDefinitions() != null) {
                // The group iterator is parked in a local so the context can be pushed ahead of
                // it, matching the SortedGroupIterator constructor order.
                int groupIter = method.allocateLocal(typeof(GroupIterator));
                gen.storeLocal(groupIter);
                gen.newInstance(typeof(SortedGroupIterator));
                gen.dup();
                compiler.generateGetContext();
                gen.loadLocal(groupIter);
                // The expression itself is passed as the SortKeyEvaluator argument.
                allocateStatic(compiler, expr);
                // Without precomputed comparators, the sort key definitions are compiled into code
                // that fills a local array at run time, which is then loaded as the comparator
                // argument.
                if (expr.getSortKeyComparators() == null) {
                    int keyArray = SortExpressionCompiler.compileSortKeyDefinitions(compiler, expr.getSortKeyDefinitions());
                    gen.loadLocal(keyArray);
                }
                else {
                    allocateStatic(compiler, expr.getSortKeyComparators());
                }
                expr.getSortKeyComparators();
                gen.invokeConstructor(typeof(SortedGroupIterator), typeof(XPathContext), typeof(GroupIterator),
                    typeof(SortKeyEvaluator), typeof(AtomicComparer[]));
                method.releaseLocal(groupIter);
            }

        }

        /// <summary>
        /// Leaves a StringCollator on the stack: it pushes the Configuration, the collation name
        /// evaluated to a string, the static base URI as a string and an error code, then calls
        /// getCollation with these as receiver and arguments.
        /// </summary>
        private void getStringCollator(CompilerService compiler, ForEachGroup e) {
            Generator gen = compiler.getCurrentGenerator();
            allocateStatic(compiler, compiler.getConfiguration());
            // OnEmpty.UNREACHABLE tells the primitive compiler to assume the name expression never
            // yields an empty result.
            compiler.compileToPrimitive(e.getCollationNameExpression(), typeof(String), OnEmpty.UNREACHABLE);
            allocateStatic(compiler, e.getBaseURI().toString());
            gen.push("FOCH0002");
            gen.invokeInstanceMethod(typeof(Configuration), "getCollation",
                typeof(String), typeof(String), typeof(String));
        }

        /// <summary>
        /// compile an expression to an instruction sequence that computes the same value
        /// </summary>
        /// <param name="compiler">the compiler service object</param>
        /// <param name="expression">the expression to be compiled</param>
        /// <exception cref="CannotCompileException">if the expression cannot be compiled for any reason</exception>
        public override void compileToPush(CompilerService compiler, Expression expression) {
            Configuration config = compiler.getConfiguration();
            TypeHierarchy th = config.getTypeHierarchy();
            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();

            ForEachGroup expr = (ForEachGroup) expression;
            visitAnnotation(compiler, "ForEachGroupCompiler-Push");
            visitLineNumber(compiler, gen, expression);
            getGroupIterator(compiler, expression); // result on top of stack

            int groupIteratorLocal = method.allocateLocal(typeof(GroupIterator));
            gen.storeLocal(groupIteratorLocal);

            compiler.generateGetContext();
            // newContext produces the major context required by the setCurrentGroupIterator and
            // setCurrentTemplateRule calls below.
            gen.invokeInstanceMethod(typeof(XPathContext), "newContext");   // --> ctx'
            int savedContext = method.allocateLocal(typeof(XPathContextMajor));
            gen.storeLocal(savedContext);

            // Registers the new context local so that code compiled for the action body uses it as
            // its context; it is popped after the loop.
            method.pushContextVariableInfo(savedContext, false);

            gen.loadLocal(savedContext);
            gen.loadLocal(groupIteratorLocal);
            gen.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentGroupIterator", typeof(GroupIterator));

            // The focus is a FocusTrackingIterator over the group iterator, so advancing it also
            // updates the position seen by the action body.
            gen.loadLocal(savedContext);
            gen.newInstance(typeof(FocusTrackingIterator));
            gen.dup();
            gen.loadLocal(groupIteratorLocal);
            gen.invokeConstructor(typeof(FocusTrackingIterator), typeof(SequenceIterator));
            		gen.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", typeof(FocusIterator));

            gen.loadLocal(savedContext);
            gen.pushNull();
            gen.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentTemplateRule", typeof(Rule)); // erase the memory of a previous match

            // The label is placed before the next() call, so each pass fetches the context's
            // current iterator afresh and advances it.
            LabelInfo groupLoop = method.placeNewLabel("groupLoop");
            LabelInfo groupBreak = method.newLabel("groupBreak");

            // loop round the group population

            gen.loadLocal(savedContext);
            gen.invokeInstanceMethod(typeof(XPathContext), "getCurrentIterator");
            gen.invokeInstanceMethod(typeof(SequenceIterator), "next");                      // --> value
            // A null item means the groups are exhausted and control leaves the loop; otherwise
            // the item is discarded and the body reads the group through the context.
            gen.ifNull(groupBreak.label());

            // compile the instructions for the body of the for-each-group

            compiler.compileToPush(expr.getActionExpression());  // --> value*

            // Jumps back to fetch the next group after the body's output has been pushed.
            gen.goTo(groupLoop);

            method.placeLabel(groupBreak);

            // Restores the context registration to its state before the loop, so code compiled
            // after this expression sees the outer context.
            method.popContextVariableInfo();


            method.releaseLocal(savedContext);
            method.releaseLocal(groupIteratorLocal);
       }

        /// <summary>
        /// compile an expression to an instruction sequence that computes the same value
        /// </summary>
        /// <param name="compiler">the compiler service object</param>
        /// <param name="expression">the expression to be compiled</param>
        /// <exception cref="CannotCompileException">if the expression cannot be compiled for any reason</exception>
        public override void compileToIterator(CompilerService compiler, Expression expression) {
            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo method = compiler.getCurrentMethod();

            ForEachGroup expr = (ForEachGroup) expression;

            visitAnnotation(compiler, "ForEachGroupCompiler-Itr");
            visitLineNumber(compiler, gen, expression);

            // The action expression is compiled as a separate mapping function, applied to each
            // group item by the ContextMappingIterator built below.
            CompiledContextMappingFunction mapFunction = SlashExpressionCompiler.generateMappingFunction(
                compiler, expr.getActionExpression());

            getGroupIterator(compiler, expression); // result on top of stack

            int groupIteratorLocal = method.allocateLocal(typeof(GroupIterator));
            gen.storeLocal(groupIteratorLocal);

            gen.newInstance(typeof(ContextMappingIterator));
            gen.dup();
            allocateStatic(compiler, mapFunction);
            compiler.generateGetContext();
            gen.invokeInstanceMethod(typeof(XPathContext), "newContext");
            // Stack after this dup is [CMI, CMI, function, ctx, ctx]; each setter consumes one
            // copy of ctx, and a dup before each keeps one copy for the next step and finally for
            // the constructor.
            gen.dup();
            gen.newInstance(typeof(FocusTrackingIterator));
            gen.dup();
            gen.loadLocal(groupIteratorLocal);
            gen.invokeConstructor(typeof(FocusTrackingIterator), typeof(SequenceIterator));
            gen.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", typeof(FocusIterator));
            gen.dup();
            gen.loadLocal(groupIteratorLocal);
            gen.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentGroupIterator", typeof(GroupIterator));

            gen.dup();
            gen.pushNull();                         // we are never in incremental mode
            gen.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentTemplateRule", typeof(Rule));

            // Consumes the function and the configured context, leaving the ContextMappingIterator
            // on the stack as this method's result.
            gen.invokeConstructor(typeof(ContextMappingIterator), typeof(ContextMappingFunction), typeof(XPathContext));

            // Only the group iterator slot is released, since the context copies were kept on the
            // stack and never stored in a local.
            method.releaseLocal(groupIteratorLocal);
        }




    }
}
