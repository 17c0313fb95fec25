/*
 * Generates bytecode that wraps the base expression's iterator in an ItemMappingIterator. The
 * EmptyTextNodeRemover expression itself serves as that iterator's mapping function.
 */
namespace com.weldelia.ee.bytecode
{
	using Expression = net.sf.saxon.expr.Expression;
	using EmptyTextNodeRemover = net.sf.saxon.expr.EmptyTextNodeRemover;
	using ItemMappingIterator = net.sf.saxon.expr.ItemMappingIterator;
	using ItemMappingFunction = net.sf.saxon.expr.ItemMappingFunction;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;

	/// <summary>
	/// Compiles an expression that removes empty text nodes from a sequence.
	/// </summary>
	public class EmptyTextNodeRemoverCompiler : ToIteratorCompiler
	{
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
						Expression baseExpr = ((EmptyTextNodeRemover)expression).getBaseExpression();
			Generator g = compiler.getCurrentGenerator();
			visitAnnotation(compiler, "EmptyTextNodeRemoverCompiler-Itr");
			// new and dup leave two references. One is consumed by the constructor, together with
			// the base iterator and mapping function, and the other remains as the result.
			g.newInstance(typeof(ItemMappingIterator));
			g.dup();

			compiler.compileToIterator(baseExpr);

			// The expression object, stored as a static, becomes the ItemMappingFunction argument.
			allocateStatic(compiler, expression);

			g.invokeConstructor(typeof(ItemMappingIterator), typeof(SequenceIterator), typeof(ItemMappingFunction));
		}
	}
}
