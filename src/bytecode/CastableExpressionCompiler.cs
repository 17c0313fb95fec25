/*
 * Emits JVM bytecode for an XPath "castable as" test, so the generated method leaves one boolean
 * on the operand stack. compileToBoolean walks the base expression's items with an iterator. It
 * atomizes nodes, keeps a running count of atomic values, and yields false as soon as the count
 * exceeds one or a value fails its check. For each candidate value it calls compileIsCastable.
 * That method emits either a call on a converter known at compile time, or code that looks up a
 * converter at run time from the configuration's conversion rules. Both methods share the
 * CompilerService's current generator and method info, so they must run while the caller's method
 * is being generated.
 */
using System;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;
using Type = org.objectweb.asm.Type;
namespace com.weldelia.bytecode{
public class CastableExpressionCompiler : ToBooleanCompiler
{
    /// <summary>
    /// Emits code that leaves one boolean: true when the AtomicValue in local atomicVar can be
    /// converted to the expression's target type. If no converter exists the result is false. An
    /// always-successful converter gives true without converting. Otherwise the result is true when
    /// convert returns anything other than a ValidationFailure.
    /// </summary>
    [LineNumberTable(new byte[]
    {
        106, 103, 103, 103, 108, 109, 102, 109, 104, 103, 
        118, 108, 127, 7, 109, 104, 104, 109, 109, 109, 
        103, 135, 104, 104, 118, 114, 103, 135, 104, 112, 
        109, 104, 118, 104, 108, 104, 112, 109, 146, 104, 
        103, 103, 168, 104, 104, 108, 158, 104, 104, 98, 
        135, 103, 126, 112, 134, 103
    })]
    public virtual void compileIsCastable(CompilerService compiler, CastableExpression castableExpr, int atomicVar)
    {
        GeneratedMethodInfo method = compiler.getCurrentMethod();
        Generator generator = compiler.getCurrentGenerator();
        Converter converter = castableExpr.getConverter();
        // Every emitted path jumps to or falls into endLabel with exactly one boolean on the
        // stack, which the caller then tests.
        LabelInfo endLabel = method.newLabel("endCastable");
        LabelInfo notsuccessful = method.newLabel("notSuccessful");
        // With no converter fixed at compile time, the generated code gets one from
        // ConversionRules.getConverter, using the value's run-time primitive type and the static
        // target type.
        if (converter == null)
        {
            ConversionRules rules = compiler.getConfiguration().getConversionRules();
            ExpressionCompiler.allocateStatic(compiler, rules);
            generator.loadLocal(atomicVar);
            generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType");
            ExpressionCompiler.allocateStatic(compiler, castableExpr.getTargetType());
            generator.invokeInstanceMethod(ClassLiteral<ConversionRules>.Value, "getConverter", ClassLiteral<AtomicType>.Value, 
                ClassLiteral<AtomicType>.Value);
            // The converter is kept in a temporary local because it is tested for null, queried
            // more than once and finally used as the receiver of convert.
            int c = method.allocateLocal(ClassLiteral<Converter>.Value);
            generator.storeLocal(c);
            generator.loadLocal(c);
            LabelInfo @null = method.newLabel("notNull1");
            LabelInfo label1 = method.newLabel("notLabel");
            // A null converter means no cast from that primitive type exists, so the result is
            // false.
            generator.ifNonNull(@null.label());
            generator.push(false);
            generator.goTo(endLabel);
            method.placeLabel(@null);
            generator.loadLocal(c);
            generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "isAlwaysSuccessful");
            // Opcode 153 is IFEQ: when isAlwaysSuccessful returns false, control skips to the real
            // conversion attempt instead of pushing true.
            generator.ifZCmp(153, notsuccessful.label());
            generator.push(true);
            generator.goTo(endLabel);
            method.placeLabel(notsuccessful);
            // When XPath 3.0 is not enabled, a converter flagged as an XPath 3.0 conversion makes
            // the emitted code yield false.
            if (!castableExpr.getExecutable().isAllowXPath30())
            {
                LabelInfo notXPath = method.newLabel("notXPathLab");
                generator.loadLocal(c);
                generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "isXPath30Conversion");
                generator.ifFalse(notXPath);
                generator.push(castableExpr.isOperandIsStringLiteral());
                generator.loadLocal(c);
                generator.instanceOf(Type.getType(ClassLiteral<StringConverter.StringToQName>.Value));
                generator.math(126, Type.BOOLEAN_TYPE);
                generator.ifZCmp(153, label1.label());
                method.placeLabel(label1);
                generator.push(false);
                generator.goTo(endLabel);
                method.placeLabel(notXPath);
            }
            // When the expression has a namespace resolver, it is attached to the run-time
            // converter before convert is called.
            if (castableExpr.getNamespaceResolver() != null)
            {
                generator.loadLocal(c);
                ExpressionCompiler.allocateStatic(compiler, castableExpr.getNamespaceResolver());
                generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "setNamespaceResolver", 
                    ClassLiteral<NamespaceResolver>.Value);
            }
            // The converter is left on the stack as the receiver for convert below, so its local
            // can be released here.
            generator.loadLocal(c);
            method.releaseLocal(c);
        }
        else
        {
            // A converter known at compile time is embedded as a static value and loaded directly,
            // so the null, always-successful and XPath 3.0 checks are not emitted.
            ExpressionCompiler.allocateStatic(compiler, converter);
        }
        // convert returns either a value or a ValidationFailure; instanceof followed by not turns
        // that into true for success and false for failure.
        generator.loadLocal(atomicVar);
        generator.invokeInstanceMethod(ClassLiteral<Converter>.Value, "convert", ClassLiteral<AtomicValue>.Value);
        generator.instanceOf(Type.getType(ClassLiteral<ValidationFailure>.Value));
        generator.not();
        method.placeLabel(endLabel);
    }
    [LineNumberTable(21)]
    public CastableExpressionCompiler()
    {
    }
    /// <summary>
    /// Emits code that is true only when the base sequence yields at most one atomic value, that
    /// value is castable, and empty input is allowed whenever none is found. Example: with two
    /// atomic items, the second pass pushes the count to 2 and 2 &lt;= 1 fails, so false results
    /// without checking the second value. With one node whose typed value has one item, the count
    /// becomes 1 and that item passes the cast check. The iterator then ends, and the nonzero count
    /// gives true.
    /// </summary>
    [Throws("com.weldelia.bytecode.util.CannotCompileException")]
    [LineNumberTable(new byte[]
    {
        159, 168, 103, 103, 103, 103, 105, 117, 149, 104, 
        104, 139, 110, 110, 110, 110, 110, 110, 110, 103, 
        110, 105, 104, 110, 105, 174, 110, 105, 119, 103, 
        110, 103, 105, 137, 103, 103, 113, 115, 108, 119, 
        110, 105, 105, 119, 110, 105, 105, 105, 110, 105, 
        105, 104, 115, 104, 137, 105, 105, 115, 105, 104, 
        127, 0, 108, 105, 106, 115, 104, 137, 137, 137, 
        231, 75, 108, 105, 105, 104, 110, 105, 105, 104, 
        115, 104, 105, 105, 106, 115, 104, 203, 135, 105, 
        137, 104, 104, 105, 131, 105, 115, 104, 105, 105, 
        136, 105, 105, 105
    })]
    public override void compileToBoolean(CompilerService compiler, Expression expression)
    {
        CastableExpression castableExpr = (CastableExpression)expression;
        Expression baseExpr = castableExpr.getBaseExpression();
        Configuration config = compiler.getConfiguration();
        TypeHierarchy th = config.getTypeHierarchy();
        ItemType itemType = baseExpr.getItemType(th);
        // Each flag compares the type-hierarchy relationship result with 4. The flags decide at
        // compile time whether the node branch and the atomic branch are emitted.
        bool maybeNode = th.relationship(itemType, AnyNodeTest.getInstance()) != 4;
        bool maybeAtomic = th.relationship(itemType, BuiltInAtomicType.ANY_ATOMIC) != 4;
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo method = compiler.getCurrentMethod();
        ExpressionCompiler.visitAnnotation(compiler, "CastableExpression-boolean");
        LabelInfo endLabel = method.newLabel("endCastable");
        LabelInfo doneLabel = method.newLabel("doneCastable");
        LabelInfo zeroLabel = method.newLabel("zeroLab");
        LabelInfo notNullLabel = method.newLabel("notNullCastable");
        LabelInfo notInstanceLabel = method.newLabel("notInstanceCastable");
        LabelInfo gtLabel = method.newLabel("GTLab");
        LabelInfo gtLabel2 = method.newLabel("GTLab2");
        // The base sequence is read through an iterator kept in iterVar, and countVar counts
        // atomic values seen so far, starting at zero.
        compiler.compileToIterator(baseExpr);
        int iterVar = method.allocateLocal(ClassLiteral<SequenceIterator>.Value);
        generator.storeLocal(iterVar);
        generator.push(0);
        int countVar = ((LocalVariablesSorter)generator).newLocal(Type.INT_TYPE);
        generator.storeLocal(countVar);
        int atomicVar = method.allocateLocal(ClassLiteral<AtomicValue>.Value);
        LabelInfo loopLabel = method.placeNewLabel("loop");
        generator.loadLocal(iterVar);
        generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next");
        // The result of next is duplicated so the null test keeps the item. A null marks the end
        // of the sequence, and the remaining copy is popped before jumping to doneLabel.
        generator.dup();
        generator.ifNonNull(notNullLabel.label());
        generator.pop();
        generator.goTo(doneLabel);
        method.placeLabel(notNullLabel);
        if (maybeNode)
        {
            // Nodes are atomized and their typed-value length is added to countVar, so a node with
            // several typed values counts as several atomic items.
            generator.dup();
            generator.instanceOf(Type.getType(ClassLiteral<NodeInfo>.Value));
            generator.ifZCmp(153, notInstanceLabel.label());
            generator.checkClass(ClassLiteral<NodeInfo>.Value);
            generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize");
            int atomizedVar = method.allocateLocal(ClassLiteral<AtomicSequence>.Value);
            generator.storeLocal(atomizedVar);
            generator.loadLocal(atomizedVar);
            generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "getLength");
            int lengthVar = ((LocalVariablesSorter)generator).newLocal(Type.INT_TYPE);
            generator.storeLocal(lengthVar);
            generator.loadLocal(countVar);
            generator.loadLocal(lengthVar);
            generator.math(96, Type.INT_TYPE);
            generator.storeLocal(countVar);
            generator.loadLocal(countVar);
            generator.push(1);
            // Opcode 158 with ifICmp jumps while count <= 1; any larger count means the input is
            // not a single value, so false is produced.
            generator.ifICmp(158, gtLabel.label());
            generator.push(false);
            generator.goTo(endLabel);
            method.placeLabel(gtLabel);
            generator.loadLocal(lengthVar);
            // A node with an empty typed value adds nothing and goes straight to the next item.
            generator.ifZCmp(153, loopLabel.label());
            generator.loadLocal(atomizedVar);
            generator.push(0);
            generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "itemAt", java.lang.Integer.TYPE);
            generator.checkClass(ClassLiteral<AtomicValue>.Value);
            generator.storeLocal(atomicVar);
            this.compileIsCastable(compiler, castableExpr, atomicVar);
            // Opcode 154 jumps back to the loop when the cast check left true; otherwise the whole
            // test is false.
            generator.ifZCmp(154, loopLabel.label());
            generator.push(false);
            generator.goTo(endLabel);
            // A non-node item arrives here with the item still on the stack, because the
            // instanceof consumed only the duplicate.
            method.placeLabel(notInstanceLabel);
            method.releaseLocal(atomizedVar);
        }
        if (maybeAtomic)
        {
            // An atomic item adds exactly one to the count and faces the same more-than-one check
            // and cast check as an atomized node.
            generator.checkClass(ClassLiteral<AtomicValue>.Value);
            generator.storeLocal(atomicVar);
            generator.loadLocal(countVar);
            generator.push(1);
            generator.math(96, Type.INT_TYPE);
            generator.storeLocal(countVar);
            generator.loadLocal(countVar);
            generator.push(1);
            generator.ifICmp(158, gtLabel2.label());
            generator.push(false);
            generator.goTo(endLabel);
            method.placeLabel(gtLabel2);
            this.compileIsCastable(compiler, castableExpr, atomicVar);
            generator.ifZCmp(154, loopLabel.label());
            generator.push(false);
            generator.goTo(endLabel);
        }
        else
        {
            // When no atomic branch is emitted, a non-node item is discarded so the stack stays
            // balanced before looping.
            generator.pop();
        }
        generator.goTo(loopLabel);
        method.placeLabel(doneLabel);
        // Reaching doneLabel means every checked value was castable and the count stayed at most
        // one, so with empty input allowed the answer is true.
        if (castableExpr.allowsEmpty())
        {
            generator.push(true);
            method.placeLabel(endLabel);
            return;
        }
        // Otherwise a count of zero, meaning no atomic value was found, gives false, and any other
        // count gives true.
        generator.loadLocal(countVar);
        generator.ifZCmp(153, zeroLabel.label());
        generator.push(true);
        generator.goTo(endLabel);
        method.placeLabel(zeroLabel);
        generator.push(false);
        method.placeLabel(endLabel);
        method.releaseLocal(iterVar);
        method.releaseLocal(atomicVar);
    }
}
}
