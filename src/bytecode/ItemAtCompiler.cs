/*
 * Compiles the item-at function call, which picks one item from a sequence by a 1-based position,
 * into bytecode that leaves that item, or null, on the operand stack. When the subscript is a
 * literal whole number, the position is fixed at compile time. The emitted code then tests the
 * iterator's properties at run time: it either materializes a grounded iterator and indexes it
 * directly, or skips ahead with a TailIterator. Any other subscript is evaluated first at run time
 * and checked before the sequence is compiled and walked the same way.
 */
namespace com.weldelia.bytecode
{
    using com.weldelia.bytecode.util;
    using IKVM.Attributes;
    using ikvm.@internal;
    using net.sf.saxon.expr;
    using net.sf.saxon.functions;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.tree.iter;
    using net.sf.saxon.value;
    using org.objectweb.asm;
    using System.Runtime.CompilerServices;

    public class ItemAtCompiler : ToItemCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(20)]
        public ItemAtCompiler() : base()
        {
        }

        [LineNumberTable(new byte[] { 
            159, 167, 110, 142, 103, 103, 107, 136, 107, 109, 
            125, 109, 173, 186, 2, 97, 139, 103, 102, 118, 103, 109, 
            114, 104, 127, 7, 102, 118, 102, 118, 136, 104, 
            107, 118, 106, 158, 104, 193, 109, 109, 141, 103, 107, 102, 
            118, 104, 102, 102, 104, 104, 102, 118, 112, 114, 102, 102, 
            104, 104, 103, 102, 118, 112, 127, 7, 102, 118, 102, 118, 
            136
         }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            // The cast expects an IntegratedFunctionCall whose first argument is the sequence and
            // whose second is the position.
            Expression[] arguments = ((IntegratedFunctionCall) expression).getArguments();
            Expression sequence = arguments[0];
            Expression subscript = arguments[1];
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "itemAt");
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            // Only a literal whole number takes the fixed-position path; a fractional or
            // non-numeric literal falls through to the run-time checks below.
            if (subscript is Literal)
            {
                Value value = ((Literal) subscript).getValue();
                if ((value is NumericValue) && ((NumericValue) value).isWholeNumber())
                {
                    LabelInfo groundedLabel = currentMethod.newLabel("grounded");
                    LabelInfo endLabel = currentMethod.newLabel("end");
                    int ix = 0;
                    // isWholeNumber was already checked, so the XPathException that longValue
                    // declares is treated as unreachable.
                    try
                    {
                        ix = (int) ((NumericValue) value).longValue();
                    }
                    catch (XPathException)
                    {
                        throw new java.lang.AssertionError();
                    }
                    compiler.compileToIterator(sequence);
                    // The iterator is duplicated so a copy survives the properties test; the
                    // branch consumes the masked int and leaves one iterator on the stack.
                    currentGenerator.dup();
                    currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "getProperties", new java.lang.Class[0]);
                    currentGenerator.push(1);
                    currentGenerator.math(0x7e, Type.INT_TYPE);
                    currentGenerator.ifZCmp(0x9a, groundedLabel.label());
                    // Fall-through path: TailIterator.make takes the 1-based position, so with ix
                    // = 3 it starts at the third item and next returns it.
                    currentGenerator.push(ix);
                    currentGenerator.invokeStaticMethod(ClassLiteral<TailIterator>.Value, "make", new java.lang.Class[] { ClassLiteral<SequenceIterator>.Value, java.lang.Integer.TYPE });
                    // dup, next, swap and close leave just the fetched item, which is null when
                    // the sequence is too short, and the tail iterator is closed.
                    currentGenerator.dup();
                    currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
                    currentGenerator.swap();
                    currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "close", new java.lang.Class[0]);
                    currentGenerator.goTo(endLabel);
                    // Grounded path: the iterator is materialized and indexed from zero, so ix = 3
                    // reads itemAt(2), the same item the tail path yields.
                    currentMethod.placeLabel(groundedLabel);
                    currentGenerator.checkClass(ClassLiteral<GroundedIterator>.Value);
                    currentGenerator.invokeInstanceMethod(ClassLiteral<GroundedIterator>.Value, "materialize", new java.lang.Class[0]);
                    currentGenerator.push(ix - 1);
                    currentGenerator.invokeInstanceMethod(ClassLiteral<GroundedValue>.Value, "itemAt", new java.lang.Class[] { java.lang.Integer.TYPE });
                    currentMethod.placeLabel(endLabel);
                    return;
                }
            }
            // Run-time path: the subscript is compiled first, and the sequence is compiled only
            // once the position has passed both checks.
            LabelInfo isWhole = currentMethod.newLabel("isWhole");
            LabelInfo end = currentMethod.newLabel("end");
            LabelInfo gtZero = currentMethod.newLabel("GTZero");
            compiler.compileToItem(subscript);
            currentGenerator.checkClass(ClassLiteral<NumericValue>.Value);
            currentGenerator.dup();
            currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isWholeNumber", new java.lang.Class[0]);
            currentGenerator.ifTrue(isWhole);
            // A non-whole number drops the NumericValue and yields null without evaluating the
            // sequence at all.
            currentGenerator.pop();
            currentGenerator.pushNull();
            currentGenerator.goTo(end);
            currentMethod.placeLabel(isWhole);
            currentGenerator.dup();
            currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue", new java.lang.Class[0]);
            currentGenerator.cast(Type.LONG_TYPE, Type.INT_TYPE);
            // The position, narrowed to int, decides between GTZero and a null result; the
            // NumericValue kept by dup stays below it for either outcome.
            currentGenerator.ifZCmp(0x9d, gtZero.label());
            currentGenerator.pop();
            currentGenerator.pushNull();
            currentGenerator.goTo(end);
            currentMethod.placeLabel(gtZero);
            // The iterator lands above the saved NumericValue, and swap puts the number back on
            // top so it can be converted again as the make argument.
            compiler.compileToIterator(sequence);
            currentGenerator.swap();
            currentGenerator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue", new java.lang.Class[0]);
            currentGenerator.cast(Type.LONG_TYPE, Type.INT_TYPE);
            currentGenerator.invokeStaticMethod(ClassLiteral<TailIterator>.Value, "make", new java.lang.Class[] { ClassLiteral<SequenceIterator>.Value, java.lang.Integer.TYPE });
            currentGenerator.dup();
            currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
            currentGenerator.swap();
            currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "close", new java.lang.Class[0]);
            // Every branch joins here with exactly one reference on the stack: the item, or null.
            currentMethod.placeLabel(end);
        }
    }
}
