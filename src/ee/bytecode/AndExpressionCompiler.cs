namespace com.weldelia.ee.bytecode
{
	using com.weldelia.ee.bytecode.util;


    using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using Expression = net.sf.saxon.expr.Expression;

	/// <summary>
	/// Compiles 'and' so that the right operand is evaluated only when the left one is true.
	/// </summary>
	public class AndExpressionCompiler : ToBooleanCompiler {

	// Translate 'and'.

    /// <param name="compiler">the compiler</param>
    /// <param name="expression">the and-expression</param>
    /// <exception cref="CannotCompileException">if compilation fails</exception>
	public override void compileToBoolean(CompilerService compiler,
                                       Expression expression)
	{
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo info = compiler.getCurrentMethod();
    ExpressionCompiler.visitLineNumber(compiler, generator, expression);
      ExpressionCompiler.visitAnnotation(compiler, "AndExpression-Boolean");
        Expression lhs = ((net.sf.saxon.expr.AndExpression) expression).getLhsExpression();

        compiler.compileToBoolean(lhs);

		// having evaluated the first operand, we have now pushed a boolean result onto the stack

        LabelInfo op1Label = info.newLabel("op1Lab");
        LabelInfo endLabel = info.newLabel("endAnd");
        // If the left operand is false, false is pushed and the right operand is skipped. Either
        // path leaves exactly one boolean on the stack at endLabel.
        generator.ifTrue(op1Label);
		generator.push(false);
		generator.goTo(endLabel);
		// if op0 was true, evaluate op1
		info.placeLabel(op1Label);
        Expression rhs = ((net.sf.saxon.expr.AndExpression) expression).getRhsExpression();
        // Once the left operand is true, the result of the whole expression is the value of the
        // right operand.
        compiler.compileToBoolean(rhs);
		info.placeLabel(endLabel);
}
    }



}
