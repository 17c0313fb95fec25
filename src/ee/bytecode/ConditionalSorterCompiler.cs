/*
 * Generates bytecode that sorts a sequence into document order only when a run-time condition
 * holds. The document sorter's base expression is compiled to an iterator first, and then the
 * condition is compiled. If the condition is false, the unsorted iterator is returned unchanged;
 * otherwise it is wrapped in a DocumentOrderIterator that uses the sorter's comparer.
 */
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
namespace com.weldelia.ee.bytecode
{
	public class ConditionalSorterCompiler:ToIteratorCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ConditionalSorterCompiler():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void  compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			ConditionalSorter conditionalSorter = (ConditionalSorter) expression;
			DocumentSorter docSorter = conditionalSorter.getDocumentSorter();
			Expression condition = conditionalSorter.getCondition();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ConditionalSorterCompiler");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			com.weldelia.ee.bytecode.util.LabelInfo endCondSort = methodInfo.newLabel("endCondSort");
			compiler.compileToIterator(docSorter.getBaseExpression());
			compiler.compileToBoolean(condition);
			generator.ifFalse(endCondSort);
			// The stack goes [iter] to [iter,new], then [iter,new,new] after dup,
			// [new,iter,new,new] after dupX2, [new,iter,new] after pop and [new,new,iter] after
			// swap. The comparer is pushed next, and the constructor consumes the top three,
			// leaving the new iterator where the base iterator was.
			generator.newInstance(ClassLiteral<DocumentOrderIterator>.Value);
			generator.dup();
			generator.dupX2();
			generator.pop();
			generator.swap();
			ExpressionCompiler.allocateStatic(compiler, docSorter.getComparer());
			generator.invokeConstructor(ClassLiteral<DocumentOrderIterator>.Value, new java.lang.Class[]{ClassLiteral<SequenceIterator>.Value, ClassLiteral<ItemOrderComparer>.Value});
			
			// Both branches meet here with exactly one iterator on the stack.
			methodInfo.placeLabel(endCondSort);
			generator.checkClass(ClassLiteral<SequenceIterator>.Value);
		}
	}
}
