/*
 * Generates bytecode for a result-document instruction. Its content is compiled into a separate
 * bytecode expression, and a run-time call is emitted to the instruction's process method with
 * that compiled expression and the dynamic context. If compilation yields no expression, a
 * CannotCompileException is thrown.
 */
using System;
using instruct = net.sf.saxon.expr.instruct;
using jlException = java.lang.Exception;
using jlClass = java.lang.Class;

namespace com.weldelia.ee.bytecode
{
	public class ResultDocumentCompiler : com.weldelia.ee.bytecode.ToPushCompiler
	{
		public ResultDocumentCompiler() : 
				base()
		{
		}

		public override void compileToPush(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			instruct.ResultDocument instruction = (instruct.ResultDocument) expression;
			net.sf.saxon.expr.Expression bodyExp = instruction.getContentExpression();
			CompiledExpression ce = compiler.compileToByteCode(bodyExp, "resultDocument", 4);
			if (ce == null)
			{
				throw new com.weldelia.ee.bytecode.util.CannotCompileException(bodyExp);
			}
			// Pushes the instruction as the call target, then the compiled body as the Expression
			// argument, then the context.
			bytecode.ExpressionCompiler.allocateStatic(compiler, instruction);
			bytecode.ExpressionCompiler.allocateStatic(compiler, ce);
			compiler.generateGetContext();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.instruct.ResultDocument), "process", new jlClass[]{typeof(net.sf.saxon.expr.Expression), typeof(net.sf.saxon.expr.XPathContext)});
		}
	}
}
