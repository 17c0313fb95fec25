/*
 * Compiles a break instruction in push mode as an unconditional jump to the label on top of the
 * current method's break-label stack, so control leaves the loop that pushed that label.
 */
using net.sf.saxon;
using net.sf.saxon.expr.instruct;
using com.weldelia.xslt3.instruct;
using net.sf.saxon.type;
using Configuration = net.sf.saxon.Configuration;
using Expression = net.sf.saxon.expr.Expression;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;

namespace com.weldelia.ee.bytecode
{
	public class BreakInstrCompiler : ToPushCompiler
	{
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			BreakInstr s = (BreakInstr)expression;
			Configuration config = compiler.getConfiguration();
			TypeHierarchy th = config.getTypeHierarchy();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			// An empty stack means no loop label exists in this generated method, so compilation
			// is refused with CannotCompileException rather than emitting a jump with no target.
			if (methodInfo.getXslIterateBreakLabelStack().isEmpty()) {
				throw new CannotCompileException("Nested xsl:break", true);
			}
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			ExpressionCompiler.visitAnnotation(compiler, "BreakInstr-push");
			generator.goTo((LabelInfo) methodInfo.getXslIterateBreakLabelStack().peek());
		}
	}
}
