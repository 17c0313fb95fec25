using System;

namespace com.weldelia.ee.bytecode
{
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using RootExpression = net.sf.saxon.expr.RootExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using NodeInfo = net.sf.saxon.om.NodeInfo;

	/// <summary>
	/// Bytecode compiler for a root expression rooted at a node
	/// </summary>
	public class RootExpressionCompiler : ToItemCompiler
	{
		/// <summary>
		/// Create the compiler
		/// </summary>
		public RootExpressionCompiler() : base()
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
			ExpressionCompiler.visitLineNumber(compiler, g, expression);
			ExpressionCompiler.visitAnnotation(compiler, "RootExpressionCompiler");

			// Code to get the root, starting from the context item

			compiler.generateGetContext();
			g.invokeInstanceMethod(typeof(XPathContext), "getContextItem");
			LabelInfo end = m.newLabel("endRoot");
			LabelInfo notInstanceLab = m.newLabel("notInstanceLab");
			// The null check is emitted only when static analysis says the context item might be
			// absent; otherwise the value is assumed present.
			if (((RootExpression)expression).isContextPossiblyUndefined())
			{
				LabelInfo contextNotNull = m.newLabel("contextNotNull");
				g.dup();
				g.ifNonNull(contextNotNull.label());
				compiler.generateDynamicError("Finding root of tree: the context item is absent", "XPDY0002", expression.getLocation(), false);
				m.placeLabel(contextNotNull);
			}
			// The item is duplicated so the type test consumes the copy and the original stays on
			// the stack for the cast and getRoot.
			g.dup();
			g.ifNotInstance(typeof(NodeInfo), notInstanceLab);
			g.checkClass(typeof(NodeInfo));

			g.invokeInstanceMethod(typeof(NodeInfo), "getRoot");
			g.dup();
			g.invokeInstanceMethod(typeof(NodeInfo), "getNodeKind");
			g.push((int)net.sf.saxon.type.Type.DOCUMENT);
			// A document root jumps to the end with the root still on the stack; any other root
			// kind falls through to the XPDY0050 error.
			g.ifICmp(org.objectweb.asm.Opcodes.__Fields.IFEQ, end.label());
			compiler.generateDynamicError("The root of the tree containing the context item is not a document node", "XPDY0050", expression.getLocation(), false);
			// The non-node branch lands after the XPDY0050 error, so each error path is reached
			// only by its own jump or fall-through.
			m.placeLabel(notInstanceLab);
			compiler.generateDynamicError("Finding root of tree: the context item is not a node", "XPTY0020", expression.getLocation(), true);
			m.placeLabel(end);
		}
	}
}
