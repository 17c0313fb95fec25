/*
 * Emits bytecode that, at run time, sorts the items delivered by a sort expression's base
 * expression and leaves a SortedIterator on the operand stack. compileToIterator first compiles
 * the base expression to an iterator and parks it in a local. It then gets the comparers, either
 * from an array fixed at compile time or from code that compileSortKeyDefinitions generates.
 * Finally it builds the SortedIterator from a fresh minor context, the parked iterator, the sort
 * expression itself and the comparers. Every local slot allocated here is handed back once the
 * constructor call has been emitted.
 */
using System;
using Class = java.lang.Class;
using ikvm.@internal;

using IKVM.Attributes;
using Attribute = System.Attribute;

namespace com.weldelia.ee.bytecode{
using com.weldelia.ee.bytecode.util;
using SortExpression = net.sf.saxon.expr.sort.SortExpression;


/// <summary>
/// Compile a sort expression.
/// </summary>

public class SortExpressionCompiler : ToIteratorCompiler {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {
        20, 103, 231, 73, 108, 112, 108, 103, 110, 135, 135, 105, 104, 118, 134, 109,
        109, 134, 104, 134, 126, 136, 240, 44, 233, 86
    })]
    public static int compileSortKeyDefinitions(CompilerService compiler, net.sf.saxon.expr.sort.SortKeyDefinitionList definitions)
    {
        com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
        com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        // Builds an AtomicComparer array with one slot per key. For two sort keys the array has
        // length 2, and slots 0 and 1 are filled by the loop.
        gen.push(definitions.size());
        gen.newArray(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value));
        // The value returned is this local's slot index, so the caller can load the finished array
        // later and release the slot.
        int comparers = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer[]>.Value);
        gen.storeLocal(comparers);
        int i = 0;
        while (true) {
            if ((i < definitions.size()))
            {
                // Array reference and index are pushed first and stay under the comparer until
                // arrayStore consumes all three values.
                gen.loadLocal(comparers);
                gen.push(i);
                net.sf.saxon.expr.sort.SortKeyDefinition def = definitions.getSortKeyDefinition(i);
                allocateStatic(compiler, def);
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.sort.SortKeyDefinition>.Value, "getFinalComparator", new Class[0]);
                // One copy of the comparer is consumed by the null test and the other stays on the
                // stack. So both branches reach the label with exactly one comparer above the
                // index.
                gen.dup();
                com.weldelia.ee.bytecode.util.LabelInfo nonNullComparator = methodInfo.newLabel("nonNullComparator");
                gen.ifNonNull(nonNullComparator.label());
                // Null case: the null copy is discarded and a comparer is built at run time from
                // the definition and the current dynamic context.
                gen.pop();
                allocateStatic(compiler, def);
                compiler.generateGetContext();
                gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.sort.SortKeyDefinition>.Value, "makeComparator", new Class[] {ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
                methodInfo.placeLabel(nonNullComparator);
                gen.arrayStore(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value));
                i++;
                continue;
            }
            return comparers;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(10)]
    public SortExpressionCompiler() {
    }

    /**
     * Compile an expression so that its value is made available as an Iterator.
     */
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "com.weldelia.ee.bytecode.util.CannotCompileException"
    })]
    [LineNumberTable(new byte[] {
        159, 157, 103, 103, 135, 107, 136, 103, 103, 109, 136, 104, 99, 100, 104, 202,
        102, 118, 109, 168, 112, 102, 104, 104, 103, 101, 138, 136, 114, 191, 26, 104,
        104, 138
    })]
    public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
        // The cast assumes the dispatcher only routes SortExpression instances here.
        SortExpression sortExpression = (SortExpression) expression;
        com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
        com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        // Run-time code generation

        visitAnnotation(compiler, "SortExpressionCompiler");
        visitLineNumber(compiler, gen, expression);
        net.sf.saxon.expr.Expression baseExp = sortExpression.getBaseExpression();
        compiler.compileToIterator(baseExp); // iter


        // Create a new SequenceIterator to do the sorting
        int iter = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
        // The base iterator is parked in a local because the SortedIterator instance and its
        // duplicate must be pushed before the constructor arguments.
        gen.storeLocal(iter);
        net.sf.saxon.expr.sort.AtomicComparer[] comparers = sortExpression.getComparators();
        // -1 marks that no run-time comparer array exists; the branch below uses it to choose
        // between a static array and the generated local.
        int comparerVariable = -1;
        if (comparers == null) {
            net.sf.saxon.expr.sort.SortKeyDefinitionList definitions = sortExpression.getSortKeyDefinitionList();
            comparerVariable = (compileSortKeyDefinitions(compiler, definitions));
        }
        compiler.generateGetContext();
        // A minor context is created for the sort, so the caller's context is passed in only as
        // the source of this copy.
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext", new Class[0]);
        int tempContext = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
        gen.storeLocal(tempContext);
        gen.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<net.sf.saxon.expr.sort.SortedIterator>.Value));
        // The duplicate is consumed by the constructor call, leaving one initialised
        // SortedIterator as this method's result on the stack.
        gen.dup();

        // Push arguments for constructor:

        // context;
        gen.loadLocal(tempContext);

        // original iterator;
        gen.loadLocal(iter);
        // sort key evaluator;
        allocateStatic(compiler, sortExpression);
        // comparers;
        if (comparerVariable==-1) {
            allocateStatic(compiler, comparers);
        } else {
            gen.loadLocal(comparerVariable);
        }

        // whether to set the context for the sort key
        gen.push(sortExpression.getSortKeyDefinition(0).isSetContextForSortKey());
        gen.invokeConstructor(ClassLiteral<net.sf.saxon.expr.sort.SortedIterator>.Value, new Class[] {
            ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value,
            ClassLiteral<net.sf.saxon.expr.sort.SortKeyEvaluator>.Value,
            ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer[]>.Value,
            java.lang.Boolean.TYPE
        });

        methodInfo.releaseLocal(iter);
        methodInfo.releaseLocal(tempContext);
        methodInfo.releaseLocal(comparerVariable);
    }
}
}
