namespace com.weldelia.ee.bytecode
{
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using SlashExpression = net.sf.saxon.expr.SlashExpression;
	using AxisExpression = net.sf.saxon.expr.AxisExpression;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using EmptyIterator = net.sf.saxon.tree.iter.EmptyIterator;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Cardinality = net.sf.saxon.value.Cardinality;

	/*
	 * Supports the bytecode code generation for an expression of the form A/B
	 * where B is an AxisExpression.
	 */

	/// <summary>
	/// Bytecode compiler for a step expression such as child::section
	/// </summary>
	public class SimpleStepExpressionCompiler : ToIteratorCompiler
	{
		/// <summary>
		/// Create the compiler
		/// </summary>
		public SimpleStepExpressionCompiler() : base()
		{
		}
		/// <summary>
		/// Compile instructions to evaluate an expression to produce a sequence value </summary>
		/// <param name="compiler"> the compiler service object </param>
		/// <param name="expression"> the expression in question </param>
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Expression primary = ((SlashExpression)expression).getSelectExpression();
			Expression secondary = ((SlashExpression)expression).getActionExpression();
			byte myAxis = (byte)((AxisExpression)secondary).getAxis();
			NodeTest test = ((AxisExpression)secondary).getNodeTest();

			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo m = compiler.getCurrentMethod();

			ExpressionCompiler.visitAnnotation(compiler, "SimpleStepExpression-Itr");
			ExpressionCompiler.visitLineNumber(compiler, g, expression);

			compiler.compileToItem(primary);
			// The empty-primary branch is emitted only when the cardinality of the primary allows
			// zero items.
			if (Cardinality.allowsZero(primary.getCardinality()))
			{
				LabelInfo end = m.newLabel("endStep");
				LabelInfo notnull = m.newLabel("notnull");
				g.dup();
				g.ifNonNull(notnull.label());
				g.pop();
				// An empty primary yields the empty iterator in place of a null, so callers always
				// receive an iterator.
				g.invokeStaticMethod(typeof(EmptyIterator), "getInstance");
				g.goTo(end);
				m.placeLabel(notnull);
				// A non-null primary is cast to NodeInfo before iterating the axis, since the step
				// applies only to nodes.
				g.checkClass(typeof(NodeInfo));
				AxisExpressionCompiler.iterate(compiler, myAxis, test);
				m.placeLabel(end);
			}
			else
			{
				// With a primary known to be non-empty, the null test is omitted and the item is
				// cast directly.
				g.checkClass(typeof(NodeInfo));
				AxisExpressionCompiler.iterate(compiler, myAxis, test);
			}
		}
	}
}
