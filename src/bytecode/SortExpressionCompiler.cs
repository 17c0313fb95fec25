/*
 * Emits bytecode that sorts a sequence at runtime and leaves a new SortedIterator on the operand
 * stack. compileToIterator compiles the base expression into an iterator and stores it in a local.
 * It then takes the comparers the expression already holds, or calls compileSortKeyDefinitions to
 * emit code that builds a comparer array in another local. It creates a minor context and passes
 * all of these to the SortedIterator constructor. The locals it allocates are released at the end.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using org.objectweb.asm;

namespace com.weldelia.bytecode
{
    public class SortExpressionCompiler : ToIteratorCompiler
    {
        /// <summary>
        /// Returns the slot of the local that holds the new AtomicComparer array. The generated
        /// code leaves nothing on the operand stack.
        /// </summary>
        [LineNumberTable(new byte[] {21, 103, 231, 73, 104, 112, 108, 103, 106, 135, 135, 101, 104, 
    118, 134, 109, 109, 134, 104, 134, 126, 136, 240, 44, 233, 86})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int compileSortKeyDefinitions(util.CompilerService compiler, net.sf.saxon.expr.sort.SortKeyDefinition[] definitions)
        {
            util.Generator generator = compiler.getCurrentGenerator();
            util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            // The array length is fixed at compile time, so two sort keys give an
            // AtomicComparer[2] and an empty definitions array gives an empty array.
            generator.push(definitions.Length);
            generator.newArray(Type.getType(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value));
            int arrayLocal = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer[]>.Value);
            generator.storeLocal(arrayLocal);
            int index = 0;
            while (index < definitions.Length)
            {
                // The array and index are pushed before the comparer is computed, so the stack
                // ends up as array, index, value, which is the operand order arrayStore needs.
                generator.loadLocal(arrayLocal);
                generator.push(index);
                net.sf.saxon.expr.sort.SortKeyDefinition definition = definitions[index];
                // The definition object itself is embedded in the generated code as a static, and
                // the comparator call is made on it.
                ExpressionCompiler.allocateStatic(compiler, definition);
                generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.sort.SortKeyDefinition>.Value, "getFinalComparator", new java.lang.Class[0]);
                // ifNonNull consumes one copy, so the duplicate keeps the comparator on the stack
                // when the branch jumps to the label.
                generator.dup();
                util.LabelInfo label = methodInfo.newLabel("nonNullComparator");
                generator.ifNonNull(label.label());
                // On the null path the duplicate is popped, and the comparator is built from the
                // definition and the runtime context instead.
                generator.pop();
                ExpressionCompiler.allocateStatic(compiler, definition);
                compiler.generateGetContext();
                generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.sort.SortKeyDefinition>.Value, "makeComparator", new java.lang.Class[1]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
                // Both paths meet here with exactly one comparer above the array and index.
                methodInfo.placeLabel(label);
                generator.arrayStore(Type.getType(ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer>.Value));
                ++index;
            }
            return arrayLocal;
        }

        [LineNumberTable(new byte[] {159, 157, 103, 103, 135, 107, 136, 103, 103, 109, 136, 104, 99, 100, 
    104, 202, 102, 118, 109, 168, 112, 102, 104, 104, 103, 101, 138, 136, 115, 191, 26, 104, 104, 200})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public override void compileToIterator(util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
        {
            // Any expression that is not a SortExpression fails this cast.
            net.sf.saxon.expr.sort.SortExpression sortExpression = (net.sf.saxon.expr.sort.SortExpression)expression;
            util.Generator generator = compiler.getCurrentGenerator();
            util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "SortExpressionCompiler");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            net.sf.saxon.expr.Expression baseExpression = sortExpression.getBaseExpression();
            compiler.compileToIterator(baseExpression);
            int iteratorLocal = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
            generator.storeLocal(iteratorLocal);
            net.sf.saxon.expr.sort.AtomicComparer[] comparers = sortExpression.getComparators();
            // -1 marks that no array local was allocated, so the comparers the expression already
            // holds are embedded as a static at the constructor call.
            int original = -1;
            if (comparers == null)
            {
                net.sf.saxon.expr.sort.SortKeyDefinition[] sortKeyDefinitions = sortExpression.getSortKeyDefinitions();
                original = SortExpressionCompiler.compileSortKeyDefinitions(compiler, sortKeyDefinitions);
            }
            compiler.generateGetContext();
            generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newMinorContext", new java.lang.Class[0]);
            int contextLocal = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value);
            generator.storeLocal(contextLocal);
            // The dup lets the constructor consume one reference while the other stays on the
            // stack as this method's result.
            generator.newInstance(Type.getType(ClassLiteral<net.sf.saxon.expr.sort.SortedIterator>.Value));
            generator.dup();
            generator.loadLocal(contextLocal);
            generator.loadLocal(iteratorLocal);
            // The sort expression itself is passed as the SortKeyEvaluator argument.
            ExpressionCompiler.allocateStatic(compiler, sortExpression);
            if (original == -1)
                ExpressionCompiler.allocateStatic(compiler, comparers);
            else
                generator.loadLocal(original);
            // Only the first sort key's flag is read, at compile time, and it is pushed as a
            // constant boolean.
            generator.push(sortExpression.getSortKeyDefinitions()[0].isSetContextForSortKey());
            generator.invokeConstructor(ClassLiteral<net.sf.saxon.expr.sort.SortedIterator>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, ClassLiteral<net.sf.saxon.expr.sort.SortKeyEvaluator>.Value, ClassLiteral<net.sf.saxon.expr.sort.AtomicComparer[]>.Value, java.lang.Boolean.TYPE});
            methodInfo.releaseLocal(iteratorLocal);
            methodInfo.releaseLocal(contextLocal);
            methodInfo.releaseLocal(original);
        }

        [LineNumberTable(10)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortExpressionCompiler()
        {
        }
    }
}
