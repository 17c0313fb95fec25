/*
 * Generates short-circuit bytecode for an and-expression that leaves a primitive boolean on the
 * stack.
 */
namespace com.weldelia.bytecode
{
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using Expression = net.sf.saxon.expr.Expression;
	using AndExpression = net.sf.saxon.expr.AndExpression;
	using IKVM.Attributes;
	using System;
	using System.Runtime.CompilerServices;

	public class AndExpressionCompiler : ToBooleanCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AndExpressionCompiler() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Generator code = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			Expression[] operands = ((AndExpression)expression).getOperands();
			Expression op0 = operands[0];
			visitLineNumber(compiler, code, expression);
			visitAnnotation(compiler, "AndExpression-Boolean");
			compiler.compileToBoolean(op0);
			LabelInfo op1Lab = method.newLabel("op1Lab");
			LabelInfo endAnd = method.newLabel("endAnd");
			// If the first operand is false, false is pushed and control jumps past the second
			// operand, so the second operand is not evaluated. For example, false and X leaves
			// false without running X, while true and X leaves X's result.
			code.ifTrue(op1Lab);
			code.push(false);
			code.goTo(endAnd);
			method.placeLabel(op1Lab);
			// Only the first two operands are compiled.
			Expression op1 = operands[1];
			compiler.compileToBoolean(op1);
			method.placeLabel(endAnd);
		}
	}
}
