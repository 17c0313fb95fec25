using System;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.expr;
using net.sf.saxon.tree.iter;
using com.weldelia.bytecode.map;
using net.sf.saxon.pattern;
using net.sf.saxon.om;

namespace com.weldelia.bytecode
{
    /// <summary>
    /// Compiler for the OuterForExpression.
    /// </summary>
    public class OuterForExpressionCompiler : ToIteratorCompiler
    {


        /// <summary>
        /// Generate code to evaluate the expression
        /// </summary>
        /// <param name="compiler">the compiler</param>
        /// <param name="expression">the OuterForExpression to be compiled</param>
        /// <exception cref="com.weldelia.bytecode.util.CannotCompileException">if expression could not be compiled</exception>
        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {

            // Generate the code for
            // let iterate($seq.iterate,0) return
            //            if (empty(first)) then ()
            //            else
            //                 let $x := first, context->x := $x
            //                 for $pos in 1 to last return
            //                 (
            //                   $context->pv := $pos, $action
            //                 )
            //
            // The context remains unchanged if the sequence is empty

            net.sf.saxon.expr.Expression sequence = ((OuterForExpression)expression).getSequence();
            net.sf.saxon.expr.Expression action = ((OuterForExpression)expression).getAction();
            int slot = ((OuterForExpression)expression).getLocalSlotNumber();


            com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
            GeneratedMethodInfo mi = compiler.getCurrentMethod();

            visitAnnotation(compiler, "OuterForExpression-push");

            // -1 stays unused unless a position variable exists.
            int offset = -1;

            net.sf.saxon.expr.PositionVariable position = ((OuterForExpression)expression).getPositionVariable();

            // Positions are 1-based. The counter is allocated and set even without a position
            // variable, and it is released at end.
            int positionVar = mi.allocateLocal(typeof(int));
            g.push(1);
            g.storeLocal(positionVar);

            if (position != null)
            {
                offset = position.getLocalSlotNumber();
            }

            LabelInfo noNextItem = mi.newLabel("noNextItem");
            LabelInfo end = mi.newLabel("end_OuterFor");
            LabelInfo itemNull = mi.newLabel("itemNull_OuterFor");

            //
            // Start by evaluating the input expression and creating an iterator over it
            //

            compiler.compileToIterator(sequence);
            // A lookahead iterator lets hasNext test for an empty sequence without consuming the
            // first item.
            g.invokeStaticMethod(typeof(LookaheadIteratorImpl), "makeLookaheadIterator", typeof(SequenceIterator));

            int iter = mi.allocateLocal(typeof(LookaheadIterator));
            g.storeLocal(iter);

            //
            // Test whether the input sequence is non-empty
            //
            g.loadLocal(iter);
            g.invokeInstanceMethod(typeof(LookaheadIterator), "hasNext");
            // An empty input goes straight to the branch that still runs the action once, with the
            // variable empty and the position zero.
            g.ifFalse(noNextItem);


            //
            // loop body starts here
            //

            LabelInfo loopFor = mi.placeNewLabel("loopFor");

            //
            // First set the context variable to the value of the item returned by the input iterator
            //
            g.loadLocal(iter);
            g.invokeInstanceMethod(typeof(LookaheadIterator), "next");
            // Keep a copy of the item, because ifNull consumes the value it tests. The loop has no
            // further hasNext test: it ends only when next returns null.
            g.dup();                                //  duplicate top stack entry
            g.ifNull(itemNull.label());

            compiler.generateGetContext();          //  Put context for set.. call on stack
            // Stack is now context, item. After the push and second swap it becomes context, slot,
            // item, which matches setLocalVariable(int, Sequence).
            g.swap();                               //  move context to below of the two top stack entries
            g.push(slot);                           //  v-slot
            g.swap();
            g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));

            //
            // Set the position attribute if required
            //
            if (position != null)
            {
                compiler.generateGetContext();              //  evaluate minor args of setLocalVariable
                g.push(offset);

                g.loadLocal(positionVar);
                // makeIntegerValue takes a double, so the int counter is widened first. For
                // example, counter 3 becomes 3.0 and then integer value 3.
                g.cast(org.objectweb.asm.Type.getType(typeof(int)), org.objectweb.asm.Type.getType(typeof(double)));
                g.invokeStaticMethod(typeof(Int64Value), "makeIntegerValue", typeof(double));
                g.checkClass(typeof(Sequence));

                // Increment after the load, so the stored position is the value before the
                // increment. The first item gets 1, the second 2, and so on.
                g.iinc(positionVar, 1);

                g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));
            }

            //
            // Now evaluate the action expression
            //

            compiler.compileToPush(action);

            //
            // Go round the loop if there is more input
            //
            g.goTo(loopFor);

            //
            // Handle a null item
            //

            mi.placeLabel(itemNull);
            // Drop the null item still on the stack. Jumping to end skips the empty-sequence
            // branch, so a non-empty input never sets the variable to empty.
            g.pop();
            g.goTo(end);

            //
            // loop body ends here, and the code for the empty sequence case begins
            //

            mi.placeLabel(noNextItem);


            //
            // First reset the context variable to an empty sequence
            //
            compiler.generateGetContext();          //  Put context for set.. call on stack
            // Only reached for empty input. The variable is bound to the empty sequence so the
            // action sees no item instead of a stale value.
            g.push(slot);                           //  v-slot
            g.invokeStaticMethod(typeof(EmptySequence), "getInstance");
            g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));

            //
            // Set the position attribute if required
            //
            if (position != null)
            {
                compiler.generateGetContext();              //  evaluate minor args of setLocalVariable
                g.push(position.getLocalSlotNumber());

                // Position zero marks that no item was bound.
                allocateStatic(compiler, IntegerValue.ZERO);
                g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));
            }


            //
            // Now evaluate the action expression
            //
            compiler.compileToPush(action);

            // Both the null-item exit and the empty branch arrive here, so both locals are
            // released on every path.
            mi.placeLabel(end);

            mi.releaseLocal(iter);
            mi.releaseLocal(positionVar);
        }

        /// <summary>
        /// Generate code to evaluate the expression
        /// </summary>
        /// <param name="compiler">the compiler</param>
        /// <param name="expression">the OuterForExpression to be compiled</param>
        /// <exception cref="com.weldelia.bytecode.util.CannotCompileException">if expression could not be compiled</exception>
        public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            net.sf.saxon.expr.Expression select = ((OuterForExpression)expression).getSequence();
            net.sf.saxon.expr.Expression action = ((OuterForExpression)expression).getAction();
            PositionVariable position = ((OuterForExpression)expression).getPositionVariable();
            int slot = ((OuterForExpression)expression).getLocalSlotNumber();

            visitAnnotation(compiler, "OuterForexpression-itr");

            com.weldelia.bytecode.util.Generator g = compiler.getCurrentGenerator();
            GeneratedMethodInfo mi = compiler.getCurrentMethod();

            LabelInfo noNextItem = mi.newLabel("noNextItem");
            LabelInfo end = mi.newLabel("end_OuterFor");

            //
            // Start by evaluating the input expression and creating an iterator over it
            //
            
            compiler.compileToIterator(select);
            g.invokeStaticMethod(typeof(LookaheadIteratorImpl), "makeLookaheadIterator", typeof(SequenceIterator));

            int iter = mi.allocateLocal(typeof(LookaheadIterator));
            g.storeLocal(iter);

            //
            // Test whether the input sequence is non-empty
            //
            g.loadLocal(iter);
            g.invokeInstanceMethod(typeof(LookaheadIterator), "hasNext");
            g.ifFalse(noNextItem);


            //
            // loop body starts here
            //

            int offset;
            if (position == null)
            {
                offset = -1;
            }
            else
            {
                offset = position.getLocalSlotNumber();
            }

            g.newInstance(typeof(MappingIterator));

            // One MappingIterator reference goes to the constructor. The other remains as the
            // result of the whole expression.
            g.dup();
            g.loadLocal(iter);

            Type compiledClass = compiler.getCompiledClass(expression);

            // The mapping class is generated once per expression and cached, so later compilations
            // of the same expression reuse it.
            if (compiledClass == null)
            {
                compiledClass = ForExpressionCompiler.generateSequenceMappingAction(compiler, (ForExpression)expression, action, slot);
                compiler.setCompiledClass(expression, compiledClass);
            }

            // A fresh instance is created each time this code runs, so each iteration has its own
            // context.
            allocateStatic(compiler, compiledClass);
            g.invokeInstanceMethod(typeof(Type), "newInstance");
            g.checkClass(typeof(ForSequenceMappingAction));
            // setContext consumes one reference. The duplicate is the MappingFunction argument to
            // the MappingIterator constructor.
            g.dup();
            compiler.generateGetContext();
            g.invokeInstanceMethod(typeof(ForSequenceMappingAction), "setContext", typeof(XPathContext));

            g.invokeConstructor(typeof(MappingIterator), typeof(SequenceIterator), typeof(MappingFunction));

            // Skips the empty-sequence branch, so exactly one iterator is left on the stack at
            // end.
            g.goTo(end);

            //
            // loop body ends here, and the code for the empty sequence case begins
            //

            mi.placeLabel(noNextItem);


            //
            // First reset the context variable to an empty sequence
            //
            compiler.generateGetContext();         // Put context for set.. call on stack
            // The empty input is handled eagerly. The variable and position are set before the
            // action's iterator is built.
            g.push(slot);                          //  v-slot
            g.invokeStaticMethod(typeof(EmptySequence), "getInstance");
            g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));

            //
            // Set the position attribute if required
            //

            if (position != null)
            {
                compiler.generateGetContext();              //  evaluate minor args of setLocalVariable
                g.push(position.getLocalSlotNumber());

                g.getStaticField(typeof(Int64Value), "ZERO", typeof(Int64Value));
                g.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setLocalVariable", typeof(int), typeof(net.sf.saxon.om.Sequence));
            }


            //
            // Now evaluate the return expression
            //
            compiler.compileToIterator(action);
            // Both branches reach end with a value typed as SequenceIterator on the stack.
            g.checkClass(typeof(SequenceIterator));

            mi.placeLabel(end);
        }


    }
}
