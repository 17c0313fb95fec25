/*
 * Compiles a tail expression to iterator form by wrapping the base expression's iterator. The
 * generated code passes that iterator and the expression's start value to the static
 * TailIterator.make, which leaves its result on the operand stack.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode.util;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.bytecode
{
    public class TailExpressionCompiler : ToIteratorCompiler
    {
        [LineNumberTable(14), MethodImpl(MethodImplOptions.NoInlining)]
        public TailExpressionCompiler()
        {
        }

        [LineNumberTable(new byte[] {
	159, 160, 103, 103, 108, 104, 108, 127, 7
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            TailExpression tailExpression = (TailExpression) expression;
            Generator g = compiler.getCurrentGenerator();
            compiler.compileToIterator(tailExpression.getBaseExpression());
            // Emitted after the base expression's code, so this line number applies to the make
            // call alone.
            visitLineNumber(compiler, g, expression);
            // The start value is fixed when compiling and pushed as a constant, matching the int
            // parameter of make.
            g.push(tailExpression.getStart());
            g.invokeStaticMethod(ClassLiteral<TailIterator>.Value, "make", new java.lang.Class[] {
                                ClassLiteral<SequenceIterator>.Value, 
                                java.lang.Integer.TYPE
                            });
        }
    }
}
