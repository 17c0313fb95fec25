/*
 * Generates bytecode for every evaluation mode by first calling the subclass's compileToItem,
 * which leaves one item on the operand stack, with null standing for an empty sequence, and then
 * adapting that item. compileToIterator wraps the item in a singleton iterator. compileToPush
 * appends it to the current receiver. compileToBoolean stores the item in a local and computes its
 * effective boolean value by testing its runtime class. returnZeroLengthStringIfNull is a helper
 * for subclasses: it replaces a null on the stack with a zero-length string and jumps to a label
 * the caller supplies.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode.util;
using Type = org.objectweb.asm.Type;


namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// A ToItemCompiler is an ExpressionCompiler for converting expressions into singleton items
	/// </summary>

	public abstract class ToItemCompiler : ExpressionCompiler
	{
            /// <summary>
            /// The item from compileToItem becomes the argument of SingletonIterator.makeIterator,
            /// so the stack ends up holding an iterator where it held the item.
            /// </summary>
            public override void compileToIterator(CompilerService compiler, Expression expression)
            {
                compileToItem(compiler, expression);
                Generator ga = compiler.getCurrentGenerator();
                ga.invokeStaticMethod(
                    ikvm.@internal.ClassLiteral<SingletonIterator>.Value, "makeIterator",
                    new java.lang.Class[] { ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value });
            }

            /// <summary>
            /// The generated tests run in a fixed order: boolean, numeric, string-like, then node.
            /// A test is emitted only when the expression's static item type is not disjoint from
            /// that type. Each matching branch leaves one boolean and jumps to the end label. An
            /// item that no emitted test accepts falls through to the FORG0006 error.
            /// </summary>
            public override void compileToBoolean(CompilerService compiler, Expression expression)
            {
                visitAnnotation(compiler, "ToItemCompiler-Boolean");
                compileToItem(compiler, expression);
                Generator ga = compiler.getCurrentGenerator();
                GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
                // The item is kept in a local because each type test reloads it. The slot is
                // released only after the end label, once every path has finished with it.
                int item = methodInfo.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value);
                TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
                ga.storeLocal(item);
                LabelInfo labNotEmpty = methodInfo.newLabel("lab");
                LabelInfo after = methodInfo.newLabel("endToitem");
                // The null check is emitted only when the static cardinality allows an empty
                // result. Then a null item pushes false. For example, an optional expression that
                // yields nothing gives false without reaching any type test.
                if (Cardinality.allowsZero(expression.getCardinality()))
                {
                    ga.loadLocal(item);
                    ga.ifNonNull(labNotEmpty.label());
                    ga.push(false);
                    ga.goTo(after);
                    methodInfo.placeLabel(labNotEmpty);
                }
                LabelInfo labElseIf;
                if (th.relationship(expression.getItemType(), BuiltInAtomicType.BOOLEAN) != Affinity.DISJOINT)
                {
                    ga.loadLocal(item);
                    ga.instanceOf(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value));
                    labElseIf = methodInfo.newLabel("notBoolean");
                    // instanceof left 0 or 1, and EQ jumps when it is 0, so a non-boolean item
                    // skips to the next test.
                    ga.ifZCmp(GeneratorAdapter.EQ, labElseIf.label());
                    ga.loadLocal(item);
                    ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
                    ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[] { }
                    );
                    ga.goTo(after);
                    methodInfo.placeLabel(labElseIf);
                }
                // A numeric item's result comes from the value's own effectiveBooleanValue call
                // instead of an inline comparison.
                if (th.relationship(expression.getItemType(), NumericType.getInstance()) != Affinity.DISJOINT)
                {
                    ga.loadLocal(item);
                    ga.instanceOf(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value));
                    labElseIf = methodInfo.newLabel("notNumeric");
                    ga.ifFalse(labElseIf);
                    ga.loadLocal(item);
                    ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
                    ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "effectiveBooleanValue", new java.lang.Class[] { }
                    );
                    ga.goTo(after);
                    methodInfo.placeLabel(labElseIf);
                }
                // The string, anyURI and untypedAtomic types share one runtime test against
                // StringValue. The result is the negation of isZeroLength, so "" gives false and
                // "a" gives true.
                if (th.relationship(expression.getItemType(), BuiltInAtomicType.STRING) != Affinity.DISJOINT ||
                    th.relationship(expression.getItemType(), BuiltInAtomicType.ANY_URI) != Affinity.DISJOINT ||
                    th.relationship(expression.getItemType(), BuiltInAtomicType.UNTYPED_ATOMIC) != Affinity.DISJOINT)
                {
                    ga.loadLocal(item);
                    ga.instanceOf(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value));
                    labElseIf = methodInfo.newLabel("notString");
                    ga.ifZCmp(GeneratorAdapter.EQ, labElseIf.label());
                    ga.loadLocal(item);
                    ga.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
                    ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "isZeroLength", new java.lang.Class[] { }
                    );
                    ga.not();
                    ga.goTo(after);
                    methodInfo.placeLabel(labElseIf);
                }
                // Any node gives true, and its content is never examined.
                if (th.relationship(expression.getItemType(), AnyNodeTest.getInstance()) != Affinity.DISJOINT)
                {
                    ga.loadLocal(item);
                    ga.instanceOf(Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.om.NodeInfo>.Value));
                    labElseIf = methodInfo.newLabel("notNode");
                    ga.ifZCmp(GeneratorAdapter.EQ, labElseIf.label());
                    ga.push(true);
                    ga.goTo(after);
                    methodInfo.placeLabel(labElseIf);
                }
                // Control reaches this only when no emitted test jumped to the end label.
                compiler.generateDynamicError(
                    "Effective boolean value is not defined for an item other than a boolean, number, string, or URI",
                    "FORG0006", expression.getLocation(), false);
                // All successful branches meet here with exactly one boolean on the stack.
                methodInfo.placeLabel(after);
                methodInfo.releaseLocal(item);
            }

            /// <summary>
            /// The receiver is pushed before the item is computed, so the stack holds the receiver
            /// under the item, which is the order the append call needs.
            /// </summary>
            public override void compileToPush(CompilerService compiler, Expression expression)
            {
                Generator ga = compiler.getCurrentGenerator();
                visitAnnotation(compiler, "ToItemCompilerPush");
                // push the receiver in preparation:
                compiler.generateGetReceiver();
                // calculate the value
                compileToItem(compiler, expression);
                ga.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append", new java.lang.Class[] { ikvm.@internal.ClassLiteral<net.sf.saxon.om.Item>.Value });
            }

            /**
             * Generate code that, if the value on top of the stack is null, pops it together
             * with the given number of extra values, pushes a zero-length string and jumps
             * to the return label.
             * @param arg the expression whose value is on the stack
             * @param ga generator
             * @param methodInfo method info
             * @param returnLabel label
             * @param extraPops number of extra values to pop from the stack
             */
            protected internal virtual void returnZeroLengthStringIfNull(Expression arg, Generator ga, GeneratedMethodInfo methodInfo, LabelInfo returnLabel, int extraPops)
            {
                // when an empty sequence is valid
                if (Cardinality.allowsZero(arg.getCardinality()))
                {
                    // If the argument's cardinality excludes empty, nothing is emitted and the
                    // stack is left as it was.
                    LabelInfo labelNotFalse = methodInfo.newLabel("stringArgNonNull");

                    // The value is duplicated so the null test consumes only the copy, and the
                    // non-null path keeps the original.
                    ga.dup();
                    ga.ifNonNull(labelNotFalse.label());
                    // The loop pops extraPops + 1 values: the null itself plus the extra values
                    // beneath it. For example, extraPops = 2 emits three pops.
                    int itemp = 0;
                    while (itemp < (extraPops + 1))
                    {
                        ga.pop();
                        itemp++;
                    }
                    // push the zero-length string on the stack
                    ga.push("");
                    // Code at returnLabel must expect the zero-length string in place of the
                    // popped values.
                    ga.goTo(returnLabel);
                    // The non-null path continues with the stack exactly as it was on entry.
                    methodInfo.placeLabel(labelNotFalse);
                }
            }
        }
}
