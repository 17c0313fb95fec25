namespace com.weldelia.ee.bytecode
{
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using NodeInfo = net.sf.saxon.om.NodeInfo;

	/// <summary>
	/// Bytecode compiler for the fn:root() function with one argument
	/// </summary>
	public class RootFunctionCompiler : ToItemCompiler
	{
		/// <summary>
		/// Create the compiler
		/// </summary>
		public RootFunctionCompiler() : base()
		{
		}
		/// <summary>
		/// Compile instructions to evaluate an expression to produce a single result </summary>
		/// <param name="compiler"> the compiler service object </param>
		/// <param name="expression"> the expression in question </param>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo m = compiler.getCurrentMethod();

			// Code to evaluate the argument

			Expression arg = ((SystemFunctionCall)expression).getArg(0);
			compiler.compileToItem(arg);
			ExpressionCompiler.visitLineNumber(compiler, g, expression);

			// Code to get the root

			LabelInfo end = m.newLabel("endRootF");
			// An empty argument is represented as null; the null is replaced by a fresh null so
			// the stack shape matches the node branch at the end label.
			LabelInfo notNull = m.newLabel("rootNotNull");
			g.dup();
			g.ifNonNull(notNull.label());
			g.pop();
			g.pushNull();
			g.goTo(end);
			m.placeLabel(notNull);
			// Only non-null values reach the cast, so an empty argument never triggers a
			// class-cast failure.
			g.checkClass(typeof(NodeInfo));
			g.invokeInstanceMethod(typeof(NodeInfo), "getRoot");
			m.placeLabel(end);
		}

	}
}
