/*
 * Emits bytecode that wraps the iterator of an adjacent-text-node merger's base expression in an
 * AdjacentTextNodeMergingIterator. The new object reference is created and duplicated first, and
 * then the base iterator is compiled on top of the two copies. The constructor call consumes one
 * reference and the iterator argument, which leaves the initialized iterator as the result.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
namespace com.weldelia.ee.bytecode
{
    public class AdjacentTextNodeMergerCompiler : com.weldelia.ee.bytecode.ToIteratorCompiler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(15)]
        public AdjacentTextNodeMergerCompiler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [LineNumberTable(new byte[] { 159, 169, 103, 108, 112, 102, 103, 123 })]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            Generator generator = compiler.getCurrentGenerator();
            Expression baseExpression = ((AdjacentTextNodeMerger)expression).getBaseExpression();
            generator.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<AdjacentTextNodeMergingIterator>.Value));
            // The constructor call consumes one reference. Without this copy, nothing would remain
            // on the stack as the result.
            generator.dup();
            // This must come after new and dup, so that the iterator sits above the two references
            // where the constructor call expects its argument.
            compiler.compileToIterator(baseExpression);
            generator.invokeConstructor(ClassLiteral<AdjacentTextNodeMergingIterator>.Value, new Class[] { ClassLiteral<SequenceIterator>.Value });
        }
    }
}
