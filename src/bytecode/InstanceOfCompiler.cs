/*
 * Emits JVM bytecode that evaluates an XPath "instance of" test and leaves a boolean on the
 * operand stack. At compile time, compileToBoolean first decides whether the item-type check can
 * be skipped because the base's static type is already a subtype. Otherwise it decides whether the
 * check can become a plain JVM instanceof (any node, atomic value or function) or must call
 * matchesItem, and whether a cardinality check is needed. A base that may yield several items is
 * walked with an iterator and a running counter; any other base is evaluated to a single item,
 * with null standing for the empty sequence. Both paths end at a shared done label holding true or
 * false.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode
{
    public class InstanceOfCompiler : ToBooleanCompiler
    {

        [LineNumberTable(23)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceOfCompiler()
        {
        }

        /// <summary>
        /// Requires the expression to be an InstanceOfExpression, since the cast throws otherwise.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 169, 108, 103, 103, 103, 200, 104,
            104, 139, 107, 107, 107, 107, 150, 113, 142, 99, 99, 136, 104, 110,
            137, 102, 119, 110, 169, 110, 110, 110, 142, 144, 206, 103, 110,
            105, 201, 99, 100, 110, 104, 233, 79, 110, 105, 119, 100, 135, 142,
            135, 100, 113, 120, 100, 113, 120, 100, 113, 120, 100, 105, 103,
            104, 105, 127, 16, 211, 100, 106, 104, 137, 179, 137, 105, 100,
            135, 108, 137, 179, 105, 104, 105, 105, 105, 119, 105, 104, 137,
            137, 197, 103, 201, 109, 110, 103, 110, 103, 127, 0, 233, 69, 100,
            140, 100, 113, 120, 100, 113, 120, 100, 113, 120, 100, 105, 103,
            104, 105, 127, 16, 179, 105, 104, 105, 105, 104, 137, 105, 105 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute("com.weldelia.bytecode.util.CannotCompileException")]
        public override void compileToBoolean(CompilerService compiler, Expression expression)
        {
            TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
            InstanceOfExpression instanceOfExpression = (InstanceOfExpression)expression;
            Expression baseExpression = instanceOfExpression.getBaseExpression();
            int requiredCardinality = instanceOfExpression.getRequiredCardinality();
            ItemType requiredItemType = instanceOfExpression.getRequiredItemType();
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "compileToBoolean(instanceOf())");
            // These four reference checks compare against the shared singleton types; for them the
            // generic matchesItem call is replaced by a cheaper instanceof test or skipped.
            bool isAnyItem = requiredItemType == AnyItemType.getInstance();
            bool isAnyNode = requiredItemType == AnyNodeTest.getInstance();
            bool isAnyAtomic = requiredItemType == BuiltInAtomicType.ANY_ATOMIC;
            bool isAnyFunction = requiredItemType == AnyFunctionType.getInstance();
            bool needsMatch = !(isAnyItem || isAnyNode || isAnyAtomic || isAnyFunction);
            // When the base's static item type is already a subtype of the required one, no
            // per-item test is emitted and items are only consumed.
            bool isStaticSubtype = typeHierarchy.isSubType(baseExpression.getItemType(typeHierarchy), requiredItemType);
            // When the required cardinality subsumes the base's, for example zero-or-more required
            // against a base of exactly one, no counter is kept.
            bool cardinalityOk = Cardinality.subsumes(requiredCardinality, baseExpression.getCardinality());
            // -1 marks a local that was not allocated; both are still passed to releaseLocal at
            // the end.
            int itemTypeLocal = -1;
            int configLocal = -1;
            // Only the generic matchesItem path needs the ItemType object and the Configuration at
            // run time, so they are loaded once, before any item is evaluated, and kept in locals
            // that each per-item test reloads.
            if (needsMatch && !isStaticSubtype)
            {
                // allocateStatic leaves the required ItemType on the operand stack, where the
                // following storeLocal picks it up.
                ExpressionCompiler.allocateStatic(compiler, requiredItemType);
                itemTypeLocal = currentMethod.allocateLocal(ClassLiteral<ItemType>.Value);
                currentGenerator.storeLocal(itemTypeLocal);
                compiler.generateGetContext();
                currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getConfiguration", new java.lang.Class[0]);
                configLocal = currentMethod.allocateLocal(ClassLiteral<Configuration>.Value);
                currentGenerator.storeLocal(configLocal);
            }
            // The labels are created before either branch so both paths can jump to shared
            // returnFalse, returnTrue and done points; testEmpty is placed only in the multi-item
            // branch.
            LabelInfo returnFalseLabel = currentMethod.newLabel("returnFalse");
            LabelInfo returnTrueLabel = currentMethod.newLabel("returnTrue");
            LabelInfo testEmptyLabel = currentMethod.newLabel("testEmpty");
            LabelInfo doneLabel = currentMethod.newLabel("doneInstOf");
            if (Cardinality.allowsMany(baseExpression.getCardinality()))
            {
                LabelInfo closeAndReturnFalseLabel = currentMethod.newLabel("closeAndReturnFalse");
                compiler.compileToIterator(baseExpression);
                int iteratorLocal = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
                currentGenerator.storeLocal(iteratorLocal);
                ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
                // The counter starts at -1 and is incremented once per item, so after the loop it
                // is -1 for an empty sequence, 0 for one item and positive for more.
                int countLocal = -1;
                if (!cardinalityOk)
                {
                    countLocal = currentGenerator.newLocal(org.objectweb.asm.Type.INT_TYPE);
                    currentGenerator.push(-1);
                    currentGenerator.storeLocal(countLocal);
                }
                LabelInfo loopLabel = currentMethod.placeNewLabel("loop");
                currentGenerator.loadLocal(iteratorLocal);
                currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                // The duplicate is needed because ifNull consumes one copy, and the surviving copy
                // is what the type test consumes. For a static subtype there is no test, so ifNull
                // consumes the only copy.
                if (!isStaticSubtype)
                {
                    currentGenerator.dup();
                }
                currentGenerator.ifNull(testEmptyLabel.label());
                if (!isStaticSubtype)
                {
                    if (isAnyNode)
                    {
                        currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<NodeInfo>.Value));
                        // Jumps when instanceof yields 0, meaning the item is not a NodeInfo; this
                        // exit leaves the loop early, so it goes to closeAndReturnFalse to close
                        // the iterator.
                        currentGenerator.ifZCmp(153, closeAndReturnFalseLabel.label());
                    }
                    else
                    {
                        if (isAnyAtomic)
                        {
                            currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<AtomicValue>.Value));
                            currentGenerator.ifZCmp(153, closeAndReturnFalseLabel.label());
                        }
                        else
                        {
                            if (isAnyFunction)
                            {
                                currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<FunctionItem>.Value));
                                // 0x99 is the same value as the 153 used in the sibling branches,
                                // so this is the same jump-if-zero test.
                                currentGenerator.ifZCmp(0x99, closeAndReturnFalseLabel.label());
                            }
                            else
                            {
                                // The stack holds the item here; loading the ItemType and swapping
                                // puts the receiver below the item, then the false flag and the
                                // configuration complete the matchesItem arguments.
                                if (needsMatch)
                                {
                                    currentGenerator.loadLocal(itemTypeLocal);
                                    currentGenerator.swap();
                                    currentGenerator.push(false);
                                    currentGenerator.loadLocal(configLocal);
                                    currentGenerator.invokeInstanceMethod(ClassLiteral<ItemType>.Value, "matchesItem", new java.lang.Class[]
                                    {
                                        ClassLiteral<Item>.Value,
                                        java.lang.Boolean.TYPE,
                                        ClassLiteral<Configuration>.Value
                                    });
                                    currentGenerator.ifZCmp(153, closeAndReturnFalseLabel.label());
                                }
                            }
                        }
                    }
                }
                if (!cardinalityOk)
                {
                    currentGenerator.iinc(countLocal, 1);
                    // For a required cardinality of at most one, the counter reaching 1 means a
                    // second item was read. For items a and b the counter goes -1, 0, 1, and the
                    // greater-than-zero jump fires on b without reading further.
                    if (!Cardinality.allowsMany(requiredCardinality))
                    {
                        currentGenerator.loadLocal(countLocal);
                        currentGenerator.ifZCmp(157, closeAndReturnFalseLabel.label());
                    }
                }
                currentGenerator.goTo(loopLabel);
                currentMethod.placeLabel(testEmptyLabel);
                // Arriving through ifNull leaves the duplicated null on the stack whenever a dup
                // was emitted, so it is popped to keep the stack balanced with the other paths.
                if (!isStaticSubtype)
                {
                    currentGenerator.pop();
                }
                // A counter still below zero means the iterator produced nothing, which fails a
                // cardinality that demands an item; the iterator is already exhausted, so this
                // jumps past the close.
                if (!cardinalityOk && !Cardinality.allowsZero(requiredCardinality))
                {
                    currentGenerator.loadLocal(countLocal);
                    currentGenerator.ifZCmp(155, returnFalseLabel.label());
                }
                currentMethod.placeLabel(returnTrueLabel);
                currentGenerator.push(true);
                currentGenerator.goTo(doneLabel);
                // Only early exits from inside the loop land here; the iterator is closed before
                // falling through to push false.
                currentMethod.placeLabel(closeAndReturnFalseLabel);
                currentGenerator.loadLocal(iteratorLocal);
                currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "close", new java.lang.Class[0]);
                currentMethod.placeLabel(returnFalseLabel);
                currentGenerator.push(false);
                currentMethod.placeLabel(doneLabel);
                currentMethod.releaseLocal(iteratorLocal);
            }
            else
            {
                // With at most one item, the base is evaluated straight to an item or null.
                compiler.compileToItem(baseExpression);
                ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
                if (Cardinality.allowsZero(baseExpression.getCardinality()))
                {
                    LabelInfo notNullLabel = currentMethod.newLabel("notNullIO");
                    currentGenerator.dup();
                    // An empty base passes only if the required cardinality allows zero; the
                    // duplicate null is popped first so both targets are reached with the same
                    // stack as the other paths.
                    currentGenerator.ifNonNull(notNullLabel.label());
                    currentGenerator.pop();
                    ((GeneratorAdapter)currentGenerator).goTo(Cardinality.allowsZero(requiredCardinality) ? returnTrueLabel.label() : returnFalseLabel.label());
                    currentMethod.placeLabel(notNullLabel);
                }
                // The item is still on the stack; a static subtype needs no test, so it is
                // discarded before true is pushed.
                if (isStaticSubtype)
                {
                    currentGenerator.pop();
                }
                else
                {
                    if (isAnyNode)
                    {
                        currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<NodeInfo>.Value));
                        currentGenerator.ifZCmp(153, returnFalseLabel.label());
                    }
                    else
                    {
                        if (isAnyAtomic)
                        {
                            currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<AtomicValue>.Value));
                            currentGenerator.ifZCmp(153, returnFalseLabel.label());
                        }
                        else
                        {
                            if (isAnyFunction)
                            {
                                currentGenerator.instanceOf(org.objectweb.asm.Type.getType(ClassLiteral<FunctionItem>.Value));
                                currentGenerator.ifZCmp(0x99, returnFalseLabel.label());
                            }
                            else
                            {
                                // Same argument arrangement as the loop version, but failures go
                                // straight to returnFalse because no iterator is open.
                                if (needsMatch)
                                {
                                    currentGenerator.loadLocal(itemTypeLocal);
                                    currentGenerator.swap();
                                    currentGenerator.push(false);
                                    currentGenerator.loadLocal(configLocal);
                                    currentGenerator.invokeInstanceMethod(ClassLiteral<ItemType>.Value, "matchesItem", new java.lang.Class[]
                                    {
                                        ClassLiteral<Item>.Value,
                                        java.lang.Boolean.TYPE,
                                        ClassLiteral<Configuration>.Value
                                    });
                                    currentGenerator.ifZCmp(153, returnFalseLabel.label());
                                }
                            }
                        }
                    }
                }
                currentMethod.placeLabel(returnTrueLabel);
                currentGenerator.push(true);
                currentGenerator.goTo(doneLabel);
                currentMethod.placeLabel(returnFalseLabel);
                currentGenerator.push(false);
                currentMethod.placeLabel(doneLabel);
            }
            // Both locals are released on every path, including when they still hold -1.
            currentMethod.releaseLocal(itemTypeLocal);
            currentMethod.releaseLocal(configLocal);
        }
    }
}
