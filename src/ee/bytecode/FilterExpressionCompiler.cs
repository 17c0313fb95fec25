using System.Runtime.CompilerServices;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.bytecode.iter;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode
{
    /// <summary>
    /// FilterExpressionCompiler is responsible for compile the Filter expression
    /// </summary>
    public class FilterExpressionCompiler : ToIteratorCompiler
    {
        /// <summary>
        /// These values must match the codes returned by TypeHierarchy.relationship. Any other
        /// result, other than DISJOINT, is handled as an overlap that needs a run-time instanceof
        /// test.
        /// </summary>
        private const int SAME_TYPE = 0;
        private const int SUBSUMED_BY = 2;
        private const int DISJOINT = 4;

        /// <summary>
        /// Do code generation for predicate of a filter expression
        /// </summary>
        /// <param name="compiler">The compilerService</param>
        /// <param name="gen">Generator</param>
        /// <param name="th">TypeHierarchy</param>
        /// <param name="ip">ItemType of actin expression</param>
        /// <param name="endLab">Label of the end of code generation of predicate</param>
        /// <param name="booleanSlot">Local slot to store predicate result</param>
        /// <param name="itemSlot">Local slot for the item to be evaluated as boolean</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileNodeCheck2(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, int booleanSlot, int itemSlot)
        {
            // The node check comes first in the caller's sequence. If the static type is always a
            // node, the effective boolean value is true without testing the item, because a
            // singleton node is always true.
            int nodestatus = th.relationship(ip, AnyNodeTest.getInstance());
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            LabelInfo nextLab = methodref.newLabel("nextcheck");
            if (nodestatus == SAME_TYPE || nodestatus == SUBSUMED_BY) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): node exists");
                gen.push(true);
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
            }
            else if (nodestatus != DISJOINT) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test node existence");
                gen.loadLocal(itemSlot);
                // If the item is not a node, control falls through to the next check with
                // booleanSlot left unchanged.
                gen.ifNotInstance(ClassLiteral<NodeInfo>.Value, nextLab);
                gen.push(true);
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
                methodref.placeLabel(nextLab);
            }
        }

        /// <summary>
        /// Generate byte code to test effective boolean value of singleton
        /// </summary>
        /// <param name="compiler">The compilerService</param>
        /// <param name="gen">Generator</param>
        /// <param name="th">TypeHierarchy</param>
        /// <param name="ip">ItemType of the actionExpression</param>
        /// <param name="endLab">The end label</param>
        /// <param name="hasNextFlag">Boolean Flag to indicate hasnext</param>
        /// <param name="booleanSlot">Local slot number for the boolean value to be tested</param>
        /// <param name="itemSlot">Local slot number for temporarily result</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileBooleanCheck2(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, bool hasNextFlag, int hasNextSlot, int booleanSlot, int itemSlot)
        {
            int hasNext = hasNextFlag ? 1 : 0;
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            int boolstaus = th.relationship(ip, BuiltInAtomicType.BOOLEAN);
            if (boolstaus != DISJOINT) {
                LabelInfo bLab = null;
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test boolean value2");
                // When the type is known to be boolean, the value is read with no instanceof
                // guard. Otherwise a non-boolean item skips to bLab, which is placed after the
                // final jump.
                if(boolstaus == SAME_TYPE || boolstaus == SUBSUMED_BY)  {
                    gen.loadLocal(itemSlot);
                    gen.checkClass(ClassLiteral<BooleanValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
                    gen.storeLocal(booleanSlot);
                }
                else
                {
                    bLab = methodref.newLabel("notBoolean_compileBooleanCheck2");
                    gen.loadLocal(itemSlot);
                    gen.ifNotInstance(ClassLiteral<BooleanValue>.Value, bLab);
                    gen.loadLocal(itemSlot);
                    gen.checkClass(ClassLiteral<BooleanValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
                    gen.storeLocal(booleanSlot);
                }
                // A boolean followed by a further item has no effective boolean value, so ebvError
                // is called. If next() returns null, control goes straight to the end with the
                // stored result.
                if (hasNext != 0) {
                    gen.loadLocal(hasNextSlot);
                    gen.checkClass(ClassLiteral<SequenceIterator>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                    // Because the iterator already delivered the first item, a null here proves
                    // that the sequence had exactly one item.
                    gen.ifNull(endLab.label());
                    gen.push("sequence of two or more items starting with a boolean value");
                    gen.invokeStaticMethod(ClassLiteral<ExpressionTool>.Value, "ebvError", ClassLiteral<java.lang.String>.Value);
                }

                gen.goTo(endLab);
                if (bLab != null) {
                    methodref.placeLabel(bLab);
                }
            }
        }

        /// <summary>
        ///  Generate byte code to test effective boolean value of string
        /// </summary>
        /// <param name="compiler">The compilerService</param>
        /// <param name="gen">Generator</param>
        /// <param name="th">TypeHierarchy</param>
        /// <param name="ip">ItemType of the actionExpression</param>
        /// <param name="endLab">The end label</param>
        /// <param name="hasNextFlag">Boolean Flag to indicate hasnext</param>
        /// <param name="booleanSlot">Local slot number for the boolean value to be tested</param>
        /// <param name="itemSlot">Local slot number for temporarily result</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileStringCheck2(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, bool hasNextFlag, int hasNextSlot, int booleanSlot, int itemSlot)
        {
            int hasNext = hasNextFlag ? 1 : 0;
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            int boolstaus = th.relationship(ip, BuiltInAtomicType.STRING);
            if (boolstaus != DISJOINT) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate: test string value");
                LabelInfo bLab = null;
                switch (boolstaus) {
                    case SAME_TYPE:
                    case SUBSUMED_BY:
                        break;
                    default:
                        bLab = methodref.newLabel("notString_compileStringCheck2");
                        gen.loadLocal(itemSlot);
                        gen.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<StringValue>.Value));
                        // With EQ a zero result from instanceof, meaning the item
                        // is not a StringValue, jumps past the string test.
                        gen.ifZCmp(GeneratorAdapter.EQ, bLab.label());
                        break;
                }
                gen.loadLocal(itemSlot);
                gen.checkClass(ClassLiteral<StringValue>.Value);
                gen.invokeInstanceMethod(ClassLiteral<StringValue>.Value, "isZeroLength", new java.lang.Class[0]);
                // The effective boolean value of a string is true exactly when it is not
                // zero-length; for example, "" gives false and "a" gives true.
                gen.not();
                gen.storeLocal(booleanSlot);
                // As in the boolean check, a leading string followed by another item raises
                // ebvError rather than using the string's value.
                if (hasNext != 0) {
                    gen.loadLocal(hasNextSlot);
                    gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                    gen.ifNull(endLab.label());
                    gen.push("sequence of two or more items starting with a string value");
                    gen.invokeStaticMethod(ClassLiteral<ExpressionTool>.Value, "ebvError", ClassLiteral<java.lang.String>.Value);
                }
                gen.goTo(endLab);
                if (bLab != null) {
                    methodref.placeLabel(bLab);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterExpressionCompiler()
        {
        }

        /// <summary>
        /// Compile a FilterExpresson - part two of the compile - most of the selection processing done in ExpressionCompiler.compileToItem
        /// </summary>
        /// <param name="compiler">CompilerService</param>
        /// <param name="expression">The comiled version of the FilterExpresssion</param>
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            FilterExpression filExp = (FilterExpression)expression;
            // Compute the select expression
            Expression selectEx = filExp.getSelectExpression();
            // Compute the action or predicate
            Expression actionEx = filExp.getActionExpression();
            // Get the generator
            Generator gen = compiler.getCurrentGenerator();
            // Get the type hierarchy
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            // Generate line number for the current expression
            ExpressionCompiler.visitLineNumber(compiler, gen, expression);
            // Get the reference to the current method
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr");
            LabelInfo endLabel = methodref.newLabel("endFilterExp");
            LabelInfo notNullLab = methodref.newLabel("notNullLab");
            LabelInfo emptyIterLab = methodref.newLabel("emptyIterLab");
            // Allocate a local variable slot for an Item
            int itemSlot = gen.newLocal(ClassLiteral<Item>.Value);
            // Allocate a local variable slot for an single Item sequence
            int sequenceSlot = gen.newLocal(ClassLiteral<SequenceIterator>.Value);
            // Allocate a local variable slot for a position, or subscript
            int posSlot = gen.newLocal(java.lang.Integer.TYPE);
            // Set when the action expression is evaluated as a sequence
            int singleItemCheck = 0;
            LabelInfo actionLab = null;
            if (filExp.isIndependentFilter()) { // Action part of filter is independent and can be hoisted
                if (actionEx is Literal) {
                    GroundedValue actionValue = ((Literal)actionEx).getValue();
                    // A single-item literal is treated as a position only if its string value
                    // parses as an int. The catch below turns any literal that does not parse into
                    // an empty result.
                    if (actionValue.getLength() == 1) {  // If literal is one integer, return empty or subsequence
                        int pos;
                        try {
                            // For example, the literal 3 gives pos = 3, while "abc" or 2.5 fail to
                            // parse and end in the catch.
                            pos = java.lang.Integer.parseInt(actionValue.getStringValue());
                        } // Check the value of actionValue
                        catch (XPathException) {
                            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                            return;
                        }
                        catch (java.lang.NumberFormatException) {
                            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                            return;
                        }

                        // Only positions from 1 up to one below Integer.MAX_VALUE get a positional
                        // fast path; zero, negatives and the maximum value all compile to an empty
                        // iterator.
                        if (pos > 0 && pos < 2147483647) {
                            gen.push(pos);
                            gen.storeLocal(posSlot);
                            if (selectEx is Literal)
                            {
                                throw new CannotCompileException();
                            }
                            if (selectEx is VariableReference)
                            {
                                VariableReferenceCompiler.genEvaluateVariable(compiler, gen, (VariableReference)selectEx);
                                gen.dup();
                                LabelInfo notMemoLab = methodref.newLabel("notMemoLab1");
                                // Only a MemoClosure goes the direct itemAt route. Any other
                                // sequence is materialized first so that itemAt can be used by
                                // index.
                                gen.ifNotInstance(ClassLiteral<MemoClosure>.Value, notMemoLab);
                                gen.checkClass(ClassLiteral<MemoClosure>.Value);
                                gen.loadLocal(posSlot);
                                gen.push(1);
                                // ISUB turns the one-based literal position into a zero-based
                                // index. For example, a literal 1 reads itemAt(0) of the memo
                                // closure.
                                gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                                gen.invokeInstanceMethod(ClassLiteral<MemoClosure>.Value, "itemAt", java.lang.Integer.TYPE);
                                gen.dup();
                                LabelInfo memoNullLab = methodref.newLabel("nullItem1_FilterExpr");
                                gen.ifNull(memoNullLab.label());
                                gen.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "iterate", new java.lang.Class[0]);
                                gen.goTo(endLabel);
                                methodref.placeLabel(memoNullLab);
                                gen.pop();
                                gen.goTo(emptyIterLab);
                                methodref.placeLabel(notMemoLab);
                                LabelInfo nullLabCheck = methodref.newLabel("nullItem2_FilterExpr");
                                gen.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "materialize", new java.lang.Class[0]);
                                gen.loadLocal(posSlot);
                                gen.push(1);
                                gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                                gen.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", java.lang.Integer.TYPE);
                                gen.dup();
                                // itemAt returns null when the position lies beyond the end of the
                                // sequence. The duplicate left on the stack is popped before the
                                // jump so that the stack depth matches at the empty-iterator
                                // label.
                                gen.ifNull(nullLabCheck.label());
                                gen.invokeStaticMethod(ClassLiteral<SingletonIterator>.Value, "makeIterator", ClassLiteral<Item>.Value);
                                gen.goTo(endLabel);
                                methodref.placeLabel(nullLabCheck);
                                // This pop drops the null duplicate so the operand stack is empty
                                // when control reaches emptyIterLab, where every incoming path
                                // must have the same stack shape.
                                gen.pop();
                                gen.goTo(emptyIterLab);
                            } else
                            {
                                compiler.compileToIterator(selectEx);
                                gen.dup();
                                LabelInfo notGroundLab = methodref.newLabel("notGroundLab");
                                gen.ifNotInstance(ClassLiteral<GroundedIterator>.Value, notGroundLab);
                                gen.checkClass(ClassLiteral<GroundedIterator>.Value);
                                gen.invokeInstanceMethod(ClassLiteral<GroundedIterator>.Value, "materialize", new java.lang.Class[0]);
                                gen.loadLocal(posSlot);
                                gen.push(1);
                                gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                                gen.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", java.lang.Integer.TYPE);
                                gen.dup();
                                LabelInfo emptyItemCheck = methodref.newLabel("gitemNullCheck_FilerExpr");
                                gen.ifNull(emptyItemCheck.label());
                                gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "iterate", new java.lang.Class[0]);
                                gen.goTo(endLabel);
                                methodref.placeLabel(emptyItemCheck);
                                // This drops the null item so that only the EmptyIterator result
                                // stays on the stack at endLabel.
                                gen.pop();
                                gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                                gen.goTo(endLabel);
                                methodref.placeLabel(notGroundLab);
                                // Generate here the call to SubSequenceIterator
                                gen.loadLocal(posSlot);
                                gen.dup();
                                // SubsequenceIterator.make receives the same value for start and
                                // end, taken from the duplicated position, so it yields at most
                                // the single item at that position. Stack order is iterator,
                                // start, end.
                                gen.invokeStaticMethod(ClassLiteral<SubsequenceIterator>.Value, "make", ClassLiteral<SequenceIterator>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE);
                                methodref.placeLabel(endLabel);
                                return;
                            }
                        }
                        else {
                            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                            return;
                        }
                    }
                    else {
                        try {
                            // A literal of any other length is reduced at compile time to its
                            // effective boolean value: true keeps the whole select sequence and
                            // false gives an empty one. If the value is not defined, the catch
                            // also yields an empty iterator rather than a runtime error.
                            int effective = actionValue.effectiveBooleanValue() ? 1 : 0;
                            if (effective != 0) { // return select-expression
                                compiler.compileToIterator(selectEx);
                            }
                            else {
                                gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                                return;
                            }
                        }
                        catch (XPathException) {
                            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                            return;
                        }
                    }
                }
                else
                {
                    FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler-Itr2");
                    if (!Cardinality.allowsMany(actionEx.getCardinality())) {
                        compiler.compileToItem(actionEx); // Make the Item
                        // A nullable singleton predicate that evaluates to null (empty) gives an
                        // empty filter result, because the effective boolean value of an empty
                        // sequence is false.
                        if (!Cardinality.allowsZero(actionEx.getCardinality())) {
                            gen.storeLocal(itemSlot); // Store the item
                        }
                        else {
                            // Check if the item is null
                            gen.dup();
                            // The item is stored before the null test because the later type
                            // checks reload it from itemSlot; the duplicate is consumed by
                            // ifNonNull.
                            gen.storeLocal(itemSlot);
                            gen.ifNonNull(notNullLab.label());
                            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                            gen.goTo(endLabel);
                            singleItemCheck = 0;
                        }
                    }
                    else {
                        // Compile the action-expression to an iterator
                        compiler.compileToIterator(actionEx);
                        gen.dup();
                        gen.storeLocal(sequenceSlot);
                        // This records that sequenceSlot holds a live iterator. The boolean and
                        // string checks use the flag to decide whether to test for a second item.
                        singleItemCheck = 1;
                        // Check the first item of the sequence != null
                        gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                        gen.dup();
                        // The first item is kept in itemSlot, and the iterator in sequenceSlot
                        // stays positioned after it. The numeric path below then calls next() once
                        // more to detect a sequence of two or more items.
                        gen.storeLocal(itemSlot);
                        gen.ifNonNull(notNullLab.label());
                        // Empty Sequence
                        gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
                        gen.goTo(endLabel);
                    }
                    methodref.placeLabel(notNullLab);
                }
                // In the numeric branch the predicate is a position. Everything after it handles
                // the remaining types as an effective boolean value, which either keeps the whole
                // select sequence or discards it.
                int tptype = th.relationship(actionEx.getItemType(), NumericType.getInstance());
                if (tptype != DISJOINT) {
                    switch (tptype) { // Check the type of action expression
                        case SAME_TYPE:
                        case SUBSUMED_BY:
                            break;
                        default:
                            actionLab = methodref.newLabel("notNumericLab");
                            gen.loadLocal(itemSlot);
                            // If the item is not numeric at run time, control goes to actionLab,
                            // where the node, boolean and string checks continue.
                            gen.ifNotInstance(ClassLiteral<NumericValue>.Value, actionLab);
                            break;
                    }
                    if (Cardinality.allowsMany(actionEx.getCardinality()))
                    {
                        // set up single compile and test
                        LabelInfo sequenceItemCheckLab = methodref.newLabel("singleSeqLab");
                        gen.loadLocal(sequenceSlot);
                        gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                        // A second item after a leading number means the effective boolean value
                        // is not defined, so ebvError is called. The pushNull keeps the stack
                        // shape expected at endLabel.
                        gen.ifNull(sequenceItemCheckLab.label());
                        gen.push("sequence of two or more items starting with a numeric value");
                        gen.invokeStaticMethod(ClassLiteral<ExpressionTool>.Value, "ebvError", ClassLiteral<java.lang.String>.Value);
                        gen.pushNull();
                        gen.goTo(endLabel);
                        methodref.placeLabel(sequenceItemCheckLab);
                    }
                    int indSubs = th.relationship(actionEx.getItemType(), BuiltInAtomicType.INTEGER);
                    if (indSubs != SAME_TYPE && indSubs != SUBSUMED_BY)
                    {
                        gen.loadLocal(itemSlot);
                        gen.checkClass(ClassLiteral<NumericValue>.Value);
                        gen.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isWholeNumber", new java.lang.Class[0]);
                        // A numeric predicate with a fraction, such as [2.5], can never equal a
                        // position, so it selects nothing. The whole-number test is skipped only
                        // when the static type already guarantees an integer.
                        gen.ifFalse(emptyIterLab);
                    }
                    gen.loadLocal(itemSlot);
                    gen.checkClass(ClassLiteral<NumericValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "asSubscript", new java.lang.Class[0]);
                    gen.storeLocal(posSlot);
                    gen.loadLocal(posSlot);
                    // With LE a subscript of zero or less goes to the empty
                    // iterator. This covers positions such as 0 and -2, and any value asSubscript
                    // reports as unusable; only positive subscripts reach itemAt.
                    gen.ifZCmp(GeneratorAdapter.LE, emptyIterLab.label());
                    if (selectEx is VariableReference)
                    {
                        VariableReferenceCompiler.genEvaluateVariable(compiler, gen, (VariableReference)selectEx);
                        gen.dup();
                        LabelInfo notMemoLab = methodref.newLabel("notMemoLab");
                        gen.ifNotInstance(ClassLiteral<MemoClosure>.Value, notMemoLab);
                        gen.checkClass(ClassLiteral<MemoClosure>.Value);
                        gen.loadLocal(posSlot);
                        gen.push(1);
                        // Position minus 1 converts the one-based
                        // filter position to the zero-based index that itemAt takes. For example,
                        // [3] reads item index 2.
                        gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                        gen.invokeStaticMethod(ClassLiteral<SequenceTool>.Value, "itemAt", ClassLiteral<Sequence>.Value, java.lang.Integer.TYPE);
                        gen.dup();
                        LabelInfo emptyItemChkLab = methodref.newLabel("itemNullCheck_FilerExpr");
                        gen.ifNull(emptyItemChkLab.label());
                        gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "iterate", new java.lang.Class[0]);
                        gen.goTo(endLabel);
                        methodref.placeLabel(emptyItemChkLab);
                        // The stack must be balanced before jumping to the shared empty-iterator
                        // label, because every path into that label must arrive with an empty
                        // stack.
                        gen.pop();
                        gen.goTo(emptyIterLab);
                        methodref.placeLabel(notMemoLab);
                        gen.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "materialize", new java.lang.Class[0]);
                        gen.loadLocal(posSlot);
                        gen.push(1);
                        gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                        gen.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", java.lang.Integer.TYPE);
                        gen.dup();
                        LabelInfo emptyItemLab = methodref.newLabel("itemIsNull");
                        gen.ifNull(emptyItemLab.label());
                        gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "iterate", new java.lang.Class[0]);
                        gen.goTo(endLabel);
                        methodref.placeLabel(emptyItemLab);
                        gen.pop();
                        gen.goTo(emptyIterLab);
                    }
                    else if (selectEx is Literal)
                    {
                        ExpressionCompiler.allocateStatic(compiler, ((Literal)selectEx).getValue());
                        gen.loadLocal(posSlot);
                        gen.push(1);
                        gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                        gen.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", java.lang.Integer.TYPE);
                        gen.dup();
                        LabelInfo emptyItemChkLab = methodref.newLabel("itemNullCheck2_FilerExpr");
                        gen.ifNull(emptyItemChkLab.label());
                        gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "iterate", new java.lang.Class[0]);
                        gen.goTo(endLabel);
                        methodref.placeLabel(emptyItemChkLab);
                        gen.pop();
                        gen.goTo(emptyIterLab);
                    }
                    else
                    {
                        compiler.compileToIterator(selectEx);
                        gen.dup();
                        gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "getProperties", new java.lang.Class[0]);
                        gen.push(1);
                        // The iterator's property bits are masked with 1,
                        // and EQ below branches to the general path when that bit
                        // is clear. The cast to GroundedIterator that follows relies on this bit
                        // being set only by grounded iterators.
                        gen.math(GeneratorAdapter.AND, org.objectweb.asm.Type.INT_TYPE);
                        LabelInfo notGroundedItemLab = methodref.newLabel("notGrounded");
                        gen.ifZCmp(GeneratorAdapter.EQ, notGroundedItemLab.label());
                        gen.checkClass(ClassLiteral<GroundedIterator>.Value);
                        gen.invokeInstanceMethod(ClassLiteral<GroundedIterator>.Value, "materialize", new java.lang.Class[0]);
                        gen.checkClass(ClassLiteral<GroundedValue>.Value);
                        gen.loadLocal(posSlot);
                        gen.push(1);
                        gen.math(GeneratorAdapter.SUB, org.objectweb.asm.Type.INT_TYPE);
                        gen.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", java.lang.Integer.TYPE);
                        gen.dup();
                        LabelInfo emptyItemChkLab = methodref.newLabel("itemNullCheck3_FilerExpr");
                        gen.ifNull(emptyItemChkLab.label());
                        gen.invokeInstanceMethod(ClassLiteral<Item>.Value, "iterate", new java.lang.Class[0]);
                        gen.goTo(endLabel);
                        methodref.placeLabel(emptyItemChkLab);
                        gen.pop();
                        gen.goTo(emptyIterLab);
                        // This jump follows an unconditional jump and is never reached; the label
                        // placed next is reached only from the properties test above.
                        gen.goTo(endLabel);
                        methodref.placeLabel(notGroundedItemLab);
                        gen.loadLocal(posSlot);
                        gen.dup();
                        gen.invokeStaticMethod(ClassLiteral<SubsequenceIterator>.Value, "make", ClassLiteral<SequenceIterator>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE);
                        gen.goTo(endLabel);
                    }
                }

                if (actionLab != null) {
                    methodref.placeLabel(actionLab);
                }
                // This flag starts as false. The node, boolean and string checks set it, and if
                // none applies, the ebvError call below is reached by falling through.
                int endofChecks = gen.newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
                gen.push(false); // allocate a local variable to store the test result
                gen.storeLocal(endofChecks);// save to the variable stack
                LabelInfo endNumCheck = methodref.newLabel("endofChecks_FilterExpr");
                ItemType ipNode = actionEx.getItemType();
                LabelInfo boolLab = methodref.newLabel("boolCheck"); // allocate a lable
                compileNodeCheck2(compiler, gen, th, ipNode, endNumCheck, endofChecks, itemSlot);
                // The iterator is passed as a sequence to test only when the predicate can have
                // many items and was compiled to an iterator. Otherwise there is no second item to
                // look for.
                compileBooleanCheck2(compiler, gen, th, ipNode, endNumCheck, !Cardinality.allowsMany(actionEx.getCardinality()) || singleItemCheck == 0 ? false : true, sequenceSlot, endofChecks, itemSlot);
                compileStringCheck2(compiler, gen, th, ipNode, endNumCheck, !Cardinality.allowsMany(actionEx.getCardinality()) || singleItemCheck == 0 ? false : true, sequenceSlot, endofChecks, itemSlot);

                // This line is reached only when none of the node, boolean or string checks
                // matched and jumped to endNumCheck.
                gen.push("sequence starting with an atomic value other than a boolean, number, or string");
                gen.invokeStaticMethod(ClassLiteral<ExpressionTool>.Value, "ebvError", ClassLiteral<java.lang.String>.Value);
                methodref.placeLabel(endNumCheck);

                gen.loadLocal(endofChecks);
                // A false effective boolean value gives an empty result; a true one returns the
                // whole select sequence unchanged.
                gen.ifFalse(emptyIterLab);
                compiler.compileToIterator(selectEx);
                gen.goTo(endLabel);

                methodref.releaseLocal(sequenceSlot);
                methodref.releaseLocal(endofChecks);

            }
            else
            {
                // Each dependent predicate gets one generated iterator class, cached per action
                // expression, so a predicate compiled again reuses its class instead of generating
                // a new one.
                java.lang.Class iteratorImpl = compiler.getCompiledClass(actionEx);
                if (iteratorImpl == null)
                {
                    iteratorImpl = makeFilterIteratorClass(compiler, actionEx);
                    compiler.setCompiledClass(actionEx, iteratorImpl);
                }
                ExpressionCompiler.allocateStatic(compiler, iteratorImpl);
                // A fresh iterator instance is created on every evaluation from the class held as
                // a static constant, because each instance carries its own sequence and context
                // state.
                gen.invokeInstanceMethod(ClassLiteral<java.lang.Class>.Value, "newInstance", new java.lang.Class[0]);
                gen.checkClass(ClassLiteral<CompiledFilterIterator>.Value);
                // The duplicate keeps the iterator reference on the stack as the result after
                // setSequence, which returns nothing, consumes the other copy.
                gen.dup();
                compiler.compileToIterator(selectEx);
                gen.checkClass(ClassLiteral<SequenceIterator>.Value);
                compiler.generateGetContext();
                gen.invokeInstanceMethod(ClassLiteral<CompiledFilterIterator>.Value, "setSequence", ClassLiteral<SequenceIterator>.Value, ClassLiteral<XPathContext>.Value);
                gen.goTo(endLabel);
            }

            // This is the shared target for every empty-result path. Falling into it from the code
            // above is prevented by the jumps to endLabel.
            methodref.placeLabel(emptyIterLab);
            gen.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "emptyIterator", new java.lang.Class[0]);
            methodref.placeLabel(endLabel);
        }


        /// <summary>
        /// Make a compiled class for the action of a FilterExpression
        /// </summary>
        /// <param name="compiler">The compilerService</param>
        /// <param name="expression">The predicate saxon expression</param>
        /// <returns>The compiled Java Class</returns>
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lcom/weldelia/ee/bytecode/util/CompilerService;Lnet/sf/saxon/expr/Expression;)Ljava/lang/Class<+Lcom/weldelia/ee/bytecode/iter/CompiledFilterIterator;>;")]
        private java.lang.Class makeFilterIteratorClass(CompilerService compiler, Expression expression)
        {
            // The class limit is checked before any class state is pushed, so a failure leaves the
            // compiler's class stack untouched.
            compiler.checkMaxClassesLimit();
            ClassWriter.__clinit();
            ClassWriter cw = new ClassWriter(compiler.getFlags());
            ClassWriter cv = cw;
            string className = "gen_CompiledFilterIterator_" + CompilerService.getUniqueNumber();
            ClassVisitor cv2 = compiler.makeAnnotatedTraceClassVisitor(cv, className);
            cv2.visitSource(expression.getLocation().getSystemId(), null);
            // Version 49 is the Java 5 class-file format, and access 1 is public. The superclass
            // named here must stay the same as the one passed to pushNewClassInfo and used in the
            // constructor call below.
            cv2.visit(org.objectweb.asm.Opcodes.V1_5, org.objectweb.asm.Opcodes.ACC_PUBLIC, className, null, "com/weldelia/ee/bytecode/iter/CompiledFilterIterator", new string[0]);
            compiler.pushNewClassInfo(className, ClassLiteral<CompiledFilterIterator>.Value, cw);
            Method method = Method.getMethod("void <init> ()");
            Generator generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, false, cv2);
            generator.loadThis();
            generator.invokeConstructor(org.objectweb.asm.Type.getType(ClassLiteral<CompiledFilterIterator>.Value), method);
            generator.returnValue();
            generator.endMethod();
            method = Method.getMethod("boolean matches()");
            generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, true, cv2);
            int ctx = generator.newLocal(ClassLiteral<XPathContext>.Value);
            compiler.pushNewMethodInfo(generator, false, ctx);
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            generator.loadThis();
            // The matches() body reads the context from the filterContext field that setSequence
            // filled in. initNewMethod takes this value from the stack as the method's context.
            generator.getField(org.objectweb.asm.Type.getType(ClassLiteral<CompiledFilterIterator>.Value), "filterContext", org.objectweb.asm.Type.getType(ClassLiteral<XPathContext>.Value));
            compiler.initNewMethod(generator, false);
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            ItemType ip = expression.getItemType();
            // A predicate that is exactly one boolean is compiled directly to a boolean. It can
            // never be a position, so no numeric comparison is needed.
            if (expression.getCardinality() == StaticProperty.EXACTLY_ONE && th.isSubType(ip, BuiltInAtomicType.BOOLEAN))
            {
                
                compiler.compileToBoolean(expression);
            }
            else if (!Cardinality.allowsMany(expression.getCardinality()))
            {
                // A predicate of at most one item can be empty, a position, or a single value with
                // an effective boolean value. Many-item predicates need the extra check for a
                // second item.
                compileSingletonPredicate(compiler, expression);
            }
            else
            {
                compileGeneralPredicate(compiler, expression);
            }
            generator.showMessage(compiler, "FilterExpression-itr-test1");
            generator.returnValue();
            try {
                generator.endMethod();
            } catch (System.Exception e) {
                if (ByteCodeHelper.MapException<java.lang.Exception>(e, ByteCodeHelper.MapFlags.Unused) == null) {
                    throw;
                }
                java.lang.System.err.println("**** endMethod failed");
            }
            compiler.popCurrentMethodInfo();
            cv2.visitEnd();
            // The class is verified before it is loaded so that faulty generated code is reported
            // against the filter's source line.
            ExpressionCompiler.verify(cw, "Filter expression at line " + expression.getLocation().getLineNumber(), compiler.isDebugByteCode());
            return compiler.makeClass(cw, className);
        }

        /// <summary>
        /// Compile the predicate when the action expression results in a single Item.
        /// Checks for Boolean, Numeric, String and Node values are produced if feasible;
        /// if none of them applies a dynamic error is raised.
        /// </summary>
        /// <param name="compiler">The CompilerService</param>
        /// <param name="expression">Action expression</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        private void compileSingletonPredicate(CompilerService compiler, Expression expression)
        {
            // Get the Generator from the CompilerService
            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            // Get the TypeHierarchy from the configuration
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            // Get the type of the action expression
            ItemType actiontype = expression.getItemType();
            LabelInfo endLab = methodref.newLabel("end");
            LabelInfo intFailLab = methodref.newLabel("error");
            FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(" + expression + ")");
            // The item is left on the stack until booleanSlot has been initialised, and is then
            // stored into itemSlot.
            compiler.compileToItem(expression); // Compile the action expression to an Item
            // Allocate a local variable slot for a boolean value
            int booleanSlot = gen.newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
            // Push false on the stack
            gen.push(false);
            // Save it on the variable stack
            gen.storeLocal(booleanSlot);
            // Allocate a local variable slot for an Item
            int itemSlot = methodref.allocateLocal(ClassLiteral<Item>.Value);
            // Save the item on the variable stack
            gen.storeLocal(itemSlot);
            // An empty predicate result leaves booleanSlot false, so the current item is not
            // selected.
            if (Cardinality.allowsZero(expression.getCardinality())) {
                // Push last check to see if the this Item is empty
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(): test if empty");
                Label notEmptylab = new Label();
                gen.loadLocal(itemSlot);
                gen.ifNonNull(notEmptylab); 
                gen.goTo(endLab);
                gen.mark(notEmptylab);
            }
            // generate Boolean test
            compileBooleanCheck(compiler, gen, th, actiontype, endLab, booleanSlot, itemSlot);
            // generate Numeric test
            compileNumericCheck(compiler, gen, th, actiontype, endLab, endLab, booleanSlot, itemSlot);
            // generate string test
            compileStringCheck(compiler, gen, th, actiontype, endLab, booleanSlot, itemSlot);
            // A non-node item that reaches the node test jumps to intFailLab. Types for which the
            // node test is known to be disjoint fall through to intFailLab directly.
            compileNodeCheck(compiler, gen, th, actiontype, endLab, intFailLab, booleanSlot, itemSlot);

            // raise exception
            methodref.placeLabel(intFailLab);
            // FORG0006 is raised when the item is none of boolean, number, string or node, because
            // its effective boolean value is not defined.
            compiler.generateDynamicError("Effective boolean value is not defined", "FORG0006", expression.getLocation(), false);
            // End exit point
            FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileSingletonPredicate(): return");
            methodref.placeLabel(endLab);
            gen.loadLocal(booleanSlot);
        }



        /// <summary>
        /// Generate code for the predicate body. The action expression is capable
        /// producing many results. That is it might be a select expression
        /// e.g. A[B[C]], or A[(B,D,E, etc)] where B is the actionEx
        /// </summary>
        /// <param name="compiler">Instance of CompilerService</param>
        /// <param name="expression">The action expression</param>
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileGeneralPredicate(CompilerService compiler, Expression expression)
        {
            // Get the Generator from the CompilerService
            Generator gen = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            // Get the TypeHierarchy from the configuration
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            // Get the type of the action expression
            ItemType actiontype = expression.getItemType();
            LabelInfo endLab = methodref.newLabel("end");
            LabelInfo nextLab = methodref.newLabel("checkNoMoreItems");
            LabelInfo intFailLab = methodref.newLabel("error");
            FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(" + expression.ToString() + ")");
            compiler.compileToIterator(expression);// Compile the action expression to an Iterator
            // Allocate a local variable slot for a sequence iterator
            int sequenceSlot = methodref.allocateLocal(ClassLiteral<SequenceIterator>.Value);
            // Save the sequence on the variable stack
            gen.storeLocal(sequenceSlot);
            // Allocate a local variable slot for a boolean
            int booleanSlot = gen.newLocal(org.objectweb.asm.Type.BOOLEAN_TYPE);
            // Push false
            gen.push(false);
            // and store it in the variable stack
            gen.storeLocal(booleanSlot);
            gen.loadLocal(sequenceSlot);
            gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
            // Allocate a local variable slot for an Item
            int itemSlot = methodref.allocateLocal(ClassLiteral<Item>.Value);
            gen.storeLocal(itemSlot);
            if (Cardinality.allowsZero(expression.getCardinality())) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(): test if empty");
                LabelInfo notEmptySeq = methodref.newLabel("notEmptySequence");
                gen.loadLocal(itemSlot);
                gen.ifNonNull(notEmptySeq.label());
                gen.goTo(endLab);
                methodref.placeLabel(notEmptySeq);
            }
            // generate the Boolean test
            compileBooleanCheck(compiler, gen, th, actiontype, nextLab, booleanSlot, itemSlot);
            // generate the Numeric test
            compileNumericCheck(compiler, gen, th, actiontype, endLab, nextLab, booleanSlot, itemSlot);
            // generate the String test
            compileStringCheck(compiler, gen, th, actiontype, nextLab, booleanSlot, itemSlot);
            // generate the Node test - failure to find node exits/throws exception - resolve transition from Sequence to EBV
            compileNodeCheck(compiler, gen, th, actiontype, endLab, intFailLab, booleanSlot, itemSlot);
            methodref.placeLabel(nextLab);
            FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compileGeneralPredicate(): check no more items");
            gen.loadLocal(sequenceSlot);
            gen.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
            // Reaching this point with a further item means the sequence is longer than the
            // leading atomic value allows, so control falls into the FORG0006 error.
            gen.ifNull(endLab.label());
            // Raise Exception
            methodref.placeLabel(intFailLab);

            compiler.generateDynamicError("Effective boolean value is not defined", "FORG0006", expression.getLocation(), false);
            // End and exit
            methodref.placeLabel(endLab);
            gen.loadLocal(booleanSlot);
            // The slots are released only after the final load, so nothing reuses them while they
            // are live.
            methodref.releaseLocal(itemSlot);
            methodref.releaseLocal(sequenceSlot);
        }

        /// <summary>
        /// Compile Boolean EBV test
        /// Code is generated if actiontype may be a BuiltInAtomicType.Boolean
        /// </summary>
        /// <param name="compiler">CompilerService</param>
        /// <param name="gen">Code Generator</param>
        /// <param name="th">Typehierarchy</param>
        /// <param name="ip">ItemType of the action expression</param>
        /// <param name="endLab">Label to the end of further testing</param>
        /// <param name="booleanSlot">Local variable slot to save return boolean value</param>
        /// <param name="itemSlot">Local variable slot of item to be tested</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileBooleanCheck(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, int booleanSlot, int itemSlot)
        {
            // Get information between action ItemType and BuiltInType.BOOLEAN
            int boolstaus = th.relationship(ip, BuiltInAtomicType.BOOLEAN);
            if (boolstaus != DISJOINT) {
                Label bLab = null;
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test boolean value");
                switch (boolstaus) {
                    case SAME_TYPE:
                    case SUBSUMED_BY:
                        break; // subsumed by or is the same type
                    default:
                        // not known to be definitely Boolean
                        bLab = new Label();
                        gen.loadLocal(itemSlot);
                        // instanceof leaves 1 or 0 on the stack. EQ jumps on 0,
                        // which means the item is not a BooleanValue.
                        gen.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<BooleanValue>.Value));// push true if instance of Booleanvalue
                        gen.ifZCmp(GeneratorAdapter.EQ, bLab);
                        break;
                }
                gen.loadLocal(itemSlot);
                gen.checkClass(ClassLiteral<BooleanValue>.Value); // cast to BooeanValue
                gen.invokeInstanceMethod(ClassLiteral<BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);// call this method
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
                if (bLab != null) {
                    gen.mark(bLab);
                }
            }
        }

        /// <summary>
        /// Compile the Numeric Check code - exit out as quickly as possible if
        /// the actionEx is definitely a Numeric.
        /// </summary>
        /// <param name="compiler">The CompilerService instance</param>
        /// <param name="gen">The byte code generator</param>
        /// <param name="th">The type hierarchy between numbers</param>
        /// <param name="ip">The ItemType of the actionEx</param>
        /// <param name="endLab">The end jumping off point</param>
        /// <param name="failLab">Failure of the test - possible exception</param>
        /// <param name="booleanSlot">Stack slot for the EBV </param>
        /// <param name="itemSlot">The stack slot for the item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileNumericCheck(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, LabelInfo failLab,
                int booleanSlot, int itemSlot)
        {
            int numstatus = th.relationship(ip, NumericType.getInstance());
            GeneratedMethodInfo methodref = compiler.getCurrentMethod();
            LabelInfo isZeroLab = methodref.newLabel("isZeroLab");
            if (numstatus != DISJOINT) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test numeric value");
                LabelInfo nLab = null;
                switch (numstatus) {
                    case SAME_TYPE:
                    case SUBSUMED_BY:
                        break;
                    default:
                        nLab = methodref.newLabel("notNumeric");
                        gen.loadLocal(itemSlot);
                        gen.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<NumericValue>.Value));
                        gen.ifFalse(nLab);
                        break;
                }

                // NaN can occur only for double or float, so this test is emitted only when either
                // type may occur. A NaN predicate never matches a position and goes to failLab
                // with the boolean still false.
                if (th.relationship(ip, BuiltInAtomicType.DOUBLE) != DISJOINT
                        || th.relationship(ip, BuiltInAtomicType.FLOAT) != DISJOINT) {
                    FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test for NaN");
                    gen.loadLocal(itemSlot);
                    gen.checkClass(ClassLiteral<AtomicValue>.Value);
                    gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "isNaN", new java.lang.Class[0]);
                    Label nan = new Label();
                    gen.ifZCmp(GeneratorAdapter.EQ, nan);
                    gen.goTo(failLab);
                    gen.mark(nan);
                }
                gen.loadLocal(itemSlot);
                gen.checkClass(ClassLiteral<NumericValue>.Value);
                compiler.generateGetContext();
                // The predicate number is compared with the context position, which is cast to
                // long for NumericValue.compareTo(long). A result of 0 means the numbers are
                // equal; for example, [2] is true only at position 2.
                gen.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getCurrentIterator", new java.lang.Class[0]);
                gen.invokeInstanceMethod(ClassLiteral<FocusIterator>.Value, "position", new java.lang.Class[0]);
                gen.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
                gen.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", java.lang.Long.TYPE);
                // compare these two
                gen.ifZCmp(GeneratorAdapter.EQ, isZeroLab.label());
                gen.push(false);
                gen.storeLocal(booleanSlot);
                gen.goTo(failLab);
                methodref.placeLabel(isZeroLab);
                gen.push(true);
                gen.storeLocal(booleanSlot);
                gen.goTo(failLab);
                if (nLab != null) {
                    methodref.placeLabel(nLab);
                }
            }
        }

        /// <summary>
        /// Compile the String EBV check. A string is true if it is not zero-length.
        /// </summary>
        /// <param name="compiler">The compilerservice</param>
        /// <param name="gen">The bytecode generator</param>
        /// <param name="th">The typehierarchy</param>
        /// <param name="ip">The itemtype used to compare with </param>
        /// <param name="endLab">Exit point of the test </param>
        /// <param name="booleanSlot">The location where the result is stored</param>
        /// <param name="itemSlot">The location of the item to be tested</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileStringCheck(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, int booleanSlot, int itemSlot)
        {
            int stringstatus = th.relationship(ip, BuiltInAtomicType.STRING);
            if (stringstatus != DISJOINT) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate: test string value");
                Label notStringLab = null;
                switch (stringstatus) {
                    case SAME_TYPE:
                    case SUBSUMED_BY:
                        break;
                    default:
                        notStringLab = new Label();
                        gen.loadLocal(itemSlot);
                        gen.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<StringValue>.Value));
                        gen.ifZCmp(GeneratorAdapter.EQ, notStringLab);
                        break;
                }
                gen.loadLocal(itemSlot);
                gen.checkClass(ClassLiteral<StringValue>.Value);
                gen.invokeInstanceMethod(ClassLiteral<StringValue>.Value, "isZeroLength", new java.lang.Class[0]);
                gen.not();
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
                if (notStringLab != null) {
                    gen.mark(notStringLab);
                }
            }
        }

        /// <summary>
        /// Compile the Node check
        /// </summary>
        /// <param name="compiler">The compilerService</param>
        /// <param name="gen">The generator</param>
        /// <param name="th">The TypeHierarchy</param>
        /// <param name="ip">The action expression ItemType</param>
        /// <param name="endLab">Label to jump to at exit</param>
        /// <param name="boolfalseLab">Label to jump to on test failure - perhaps raise exception</param>
        /// <param name="booleanSlot">Stack slot for the test result</param>
        /// <param name="itemSlot">Stack slot for the Item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void compileNodeCheck(CompilerService compiler, Generator gen, TypeHierarchy th,
                ItemType ip, LabelInfo endLab, LabelInfo boolfalseLab, int booleanSlot, int itemSlot)
        {
            int nodestatus = th.relationship(ip, AnyNodeTest.getInstance());
            // A static type that is always a node makes the predicate true at compile time, with
            // no instanceof test.
            if (nodestatus == SAME_TYPE || nodestatus == SUBSUMED_BY)
            {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): node exists");
                gen.push(true);
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
            }
            else if (nodestatus != DISJOINT) {
                FilterExpressionCompiler.visitAnnotation(compiler, "FilterExpressionCompiler.compilePredicate(): test node existence");
                gen.loadLocal(itemSlot);
                gen.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<NodeInfo>.Value));
                // IFEQ jumps when the item is not a NodeInfo. That type has no effective boolean
                // value here, so the jump goes to the caller's failure label.
                gen.ifZCmp(GeneratorAdapter.EQ, boolfalseLab.label());
                gen.push(true);
                gen.storeLocal(booleanSlot);
                gen.goTo(endLab);
            }
        }
    }

}
