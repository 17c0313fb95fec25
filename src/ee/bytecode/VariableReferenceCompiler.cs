/*
 * Generates JVM bytecode that reads the value of an XPath variable reference and then delivers it
 * in the form the caller asks for. That form can be the whole Sequence, an iterator, its first
 * item, items pushed one by one to the current Receiver, or an effective boolean value. Each entry
 * point tags the emitted code with an annotation and calls genEvaluateVariable, which leaves the
 * variable's Sequence on the operand stack. The entry point then appends its own instructions on
 * the same Generator taken from the CompilerService.
 */
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.bytecode {

    /// <summary>
    /// Handle compilation of a variable reference.
    /// </summary>
    public class VariableReferenceCompiler : ToIteratorCompiler
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void compileToSequence(CompilerService compiler, VariableReference expression)
        {
            // The Sequence left by genEvaluateVariable is the result here, with no further
            // conversion.
            com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Sequence");
            genEvaluateVariable(compiler, gen, expression);
        }

        /// <summary>
        /// Method to generate code to evaluate a variable
        /// </summary>
        /// <param name="compiler"></param>
        /// <param name="ga"></param>
        /// <param name="expression"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void genEvaluateVariable(CompilerService compiler, com.weldelia.ee.bytecode.util.Generator ga, VariableReference expression)
        {
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            if (expression is GlobalVariableReference)
            {
                GlobalVariableReference gvr = (GlobalVariableReference)expression;
                // A non-negative binding slot means the variable's component is looked up at run
                // time through the XPathContext rather than fixed at compile time.
                if (gvr.getBindingSlot() >= 0)
                {
                    // The stack becomes context, context, slot; getTargetComponent consumes the
                    // top two and leaves context, component, and the lower context copy is kept
                    // for the final evaluateVariable call.
                    compiler.generateGetContext();
                    ga.dup();
                    ga.push(gvr.getBindingSlot());
                    ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getTargetComponent", new java.lang.Class[] { java.lang.Integer.TYPE });
                    // The component is duplicated because isHiddenAbstractComponent consumes one
                    // copy; if it returns true, a dynamic error XTDE3052 naming the variable is
                    // thrown, otherwise control reaches notAbstract with context, component on the
                    // stack.
                    ga.dup();
                    ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Component>.Value, "isHiddenAbstractComponent", new java.lang.Class[] { });
                    com.weldelia.ee.bytecode.util.LabelInfo notAbstract = method.newLabel("notAbstract");
                    ga.ifFalse(notAbstract);
                    compiler.generateDynamicError("Cannot evaluate an abstract variable (" + gvr.getVariableName() + ") with no implementation", "XTDE3052", expression.getLocation(), false);
                    ga.throwException();
                    method.placeLabel(notAbstract);
                    ga.dup(); // dup the Component
                    ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Component>.Value, "getActor", new java.lang.Class[] { });
                    // The actor is cast to GlobalVariable, giving context, component, variable.
                    ga.checkClass(ClassLiteral<net.sf.saxon.expr.instruct.GlobalVariable>.Value);
                    // dupX2 copies the variable beneath the two values under it and pop drops the
                    // top copy, reordering the stack to variable, context, component so
                    // evaluateVariable gets its receiver first and its arguments in declared
                    // order.
                    ga.dupX2();
                    ga.pop();
                    // Leaves the variable's Sequence value on the stack.
                    ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.GlobalVariable>.Value, "evaluateVariable", new java.lang.Class[] { ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.expr.Component>.Value });
                }
                else
                {
                    GlobalVariable var = (GlobalVariable)expression.getBinding();
                    // Without a binding slot the GlobalVariable is known at compile time; the
                    // pushes must come in receiver, context, component order to match the
                    // evaluateVariable call below.
                    ExpressionCompiler.allocateStatic(compiler, var);
                    compiler.generateGetContext();
                    ExpressionCompiler.allocateStatic(compiler, var.getDeclaringComponent());
                    ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.instruct.GlobalVariable>.Value, "evaluateVariable", new java.lang.Class[] { ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.expr.Component>.Value });
                }
            }
            else
            {
                // a LocalVariableReference
                int slot = ((LocalVariableReference)expression).getSlotNumber();
                // Local variables are read as getStackFrame().getStackFrameValues()[slot] with the
                // element typed as Sequence; for example, slot 2 loads the third entry of the
                // current frame.
                compiler.generateGetContext();
                ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getStackFrame", new java.lang.Class[] { });
                ga.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.StackFrame>.Value, "getStackFrameValues", new java.lang.Class[] { });
                ga.push(slot);
                ga.arrayLoad(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.om.Sequence>.Value));
            }
        }


    /// <summary>
    /// Compile to iterator. This implements the method provided by the interface Compiler
    /// </summary>
    /// <param name="compiler"></param>
    /// <param name="expression"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Iterator");
            genEvaluateVariable(compiler, gen, (VariableReference)expression);
            // Sequence.iterate converts the value into the SequenceIterator this path must leave
            // on the stack.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[] { });
        }


        /// <summary>
        /// Compile to Item. This implements the method provided by the interface Compiler
        /// </summary>
        /// <param name="compiler"></param>
        /// <param name="expression"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Item");
            genEvaluateVariable(compiler, gen, (VariableReference)expression);
            // head yields the first item of the value, which is what the Item path leaves on the
            // stack.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "head", new java.lang.Class[] { });
        }


        /// <summary>
        /// Compile instruction to perform push processing. This implements the method
        /// provided by the interface Compiler.
        /// </summary>
        /// <param name="compiler"></param>
        /// <param name="expression"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-Push");
            genEvaluateVariable(compiler, gen, (VariableReference)expression);
            // The Sequence and its iterator are held in fresh locals so the stack is empty between
            // loop passes; both are released at the end so later code can reuse the slots.
            int sVal = method.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
            gen.storeLocal(sVal);
            com.weldelia.ee.bytecode.util.LabelInfo endLoop = method.newLabel("doneVarRef");
            gen.loadLocal(sVal);
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[] { });
            int sIter = method.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            gen.storeLocal(sIter);
            com.weldelia.ee.bytecode.util.LabelInfo startLoop = method.placeNewLabel("loopVarRef");
            gen.loadLocal(sIter);
            // Each pass calls next and duplicates the result, because ifNull consumes one copy and
            // a non-null item must stay on the stack for append.
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[] { });
            gen.dup();
            gen.ifNull(endLoop.label());
            // The Receiver is pushed above the item and swap moves it beneath, giving receiver,
            // item as Receiver.append expects.
            compiler.generateGetReceiver();
            gen.swap();
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append", new java.lang.Class[] { ClassLiteral<net.sf.saxon.om.Item>.Value });
            gen.goTo(startLoop);
            method.placeLabel(endLoop);
            // When next returns null, the jump arrives here with the leftover null copy, which is
            // popped; an empty sequence therefore appends nothing.
            gen.pop();
            method.releaseLocal(sIter);
            method.releaseLocal(sVal);
        }


        /// <summary>
        /// Compile code to evaluate the expression to produce an effective boolean value.
        /// </summary>
        /// <param name="compiler"></param>
        /// <param name="expression">the expression to be compiled</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToBoolean(CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
            ((VariableReference)expression).getBinding();

            // The type hierarchy is used to compare the expression's static item type with any
            // node.
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();

            ExpressionCompiler.visitAnnotation(compiler, "VariableReferenceCompiler-toBoolean");
            ItemType type = expression.getItemType();

            // What type relationship is needed to generate optimized code?

            int r = th.relationship(type, AnyNodeTest.getInstance());

            // SAME_TYPE or SUBSUMED_BY means every item is a node, DISJOINT means none is, and any
            // other relationship means an item may or may not be a node.
            bool isNode = (r == Affinity.SAME_TYPE || r == Affinity.SUBSUMED_BY);
            bool isDisjoint = (r == Affinity.DISJOINT);
            bool maybeNode = ! (isNode || isDisjoint);

            // Only a value of at most one item whose node-ness is statically known gets inline
            // code; for example, node()* or item()? falls back to the inherited general path.
            if ((Cardinality.allowsMany(expression.getCardinality())) || maybeNode)
            {
                base.compileToBoolean(compiler, expression);
            }
            else
            {
                genEvaluateVariable(compiler, gen, (VariableReference)expression);
                // SequenceTool.asItem reduces the value to its single item.
                gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "asItem", new java.lang.Class[] { ClassLiteral<net.sf.saxon.om.Sequence>.Value });

                LabelInfo end = method.newLabel("end");
                // When the static cardinality allows an empty value, the item may be null, and
                // that case pushes false and jumps to end; for example, an empty variable of type
                // xs:boolean? yields false.
                if (Cardinality.allowsZero(expression.getCardinality()))
                {
                    LabelInfo notNull = method.newLabel("notNull");
                    gen.dup();
                    gen.ifNonNull(notNull.label());
                    gen.pop();
                    gen.push(false);
                    gen.goTo(end);
                    method.placeLabel(notNull);
                }
                // A single node's effective boolean value is true, so no run-time inspection of
                // the item is emitted.
                if (isNode)
                {
                    gen.push(true);
                }
                else if (th.isSubType(type, BuiltInAtomicType.BOOLEAN))
                {
                    // A boolean-typed item is cast to BooleanValue and its own value is used, so
                    // false() stays false.
                    gen.checkClass(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[] { });
                }
                else
                {
                    // Other types disjoint from nodes are cast to AtomicValue and take its
                    // effectiveBooleanValue.
                    gen.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "effectiveBooleanValue", new java.lang.Class[] { });
                }
                // end is the join point where the empty case's false meets the other branches.
                method.placeLabel(end);
            }
        }
    }  // end of class VariableReferenceCompiler

} // end of namespace
