/*
 * Emits bytecode that wraps the iterator of a sorter's base expression in a DocumentOrderIterator
 * using the sorter's item comparer, so the resulting iterator returns the base items in the order
 * that comparer defines.
 */
using java.lang;
using java.util;
using System;
using com.weldelia.ee.bytecode.util;


namespace com.weldelia.ee.bytecode {
    public class DocumentSorterCompiler : ToIteratorCompiler {

        public DocumentSorterCompiler() : base() {
        }

        public override void compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            Generator generator = compiler.getCurrentGenerator();
            ExpressionCompiler.visitAnnotation(compiler, "DocumentSorterCompiler");
            net.sf.saxon.expr.sort.DocumentSorter sorter = (net.sf.saxon.expr.sort.DocumentSorter)expression;
            net.sf.saxon.expr.sort.ItemOrderComparer itemComparer = sorter.getComparer();
            net.sf.saxon.expr.Expression baseExpr = sorter.getBaseExpression();
            
            // New plus dup leaves one reference for the constructor call and one as the result;
            // the base iterator and the comparer are then pushed in the constructor's parameter
            // order.
            generator.newInstance(org.objectweb.asm.Type.getType(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.DocumentOrderIterator>.Value));
            generator.dup();
            compiler.compileToIterator(baseExpr);
            // The comparer is a compile-time object, made available to the generated code and
            // loaded as the second constructor argument.
            ExpressionCompiler.allocateStatic(compiler, itemComparer);
            generator.invokeConstructor(ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.DocumentOrderIterator>.Value,
                    new Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value,
                                ikvm.@internal.ClassLiteral<net.sf.saxon.expr.sort.ItemOrderComparer>.Value});

        }

    }

}
