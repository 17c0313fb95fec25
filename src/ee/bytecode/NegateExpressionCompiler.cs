/*
 * Emits bytecode for unary minus: the operand is evaluated as an item, cast to NumericValue and
 * negated.
 */
namespace com.weldelia.ee.bytecode
{
	public class NegateExpressionCompiler : ToItemCompiler
	{
		public NegateExpressionCompiler() : base()
		{
		}

		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			com.weldelia.ee.bytecode.util.Generator gen;
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo;
			ExpressionCompiler.visitAnnotation(compiler, "NegateExpression-Item");
			gen = compiler.getCurrentGenerator();
			methodInfo = compiler.getCurrentMethod();
			net.sf.saxon.expr.NegateExpression ne = (net.sf.saxon.expr.NegateExpression) expression;
			compiler.compileToItem(ne.getBaseExpression());
			com.weldelia.ee.bytecode.util.LabelInfo endNeg;
			endNeg = methodInfo.newLabel("negateReturn");
			// A null check is emitted only when the operand may be empty; an empty operand gives
			// DoubleValue.NaN in backwards-compatible mode and null otherwise, and both cases jump
			// past the negate call.
			if (net.sf.saxon.value.Cardinality.allowsZero(ne.getBaseExpression().getCardinality()))
			{
				com.weldelia.ee.bytecode.util.LabelInfo notNull;
				notNull = methodInfo.newLabel("negateNotNull");
				gen.dup();
				gen.ifNonNull(notNull.label());
				gen.pop();
				if (ne.isBackwardsCompatible())
				{
					gen.getStaticField(typeof(net.sf.saxon.value.DoubleValue), "NaN", typeof(net.sf.saxon.value.DoubleValue));
				}
				else
				{
					gen.pushNull();
				}
				gen.goTo(endNeg);
				methodInfo.placeLabel(notNull);
			}
			// When no null check was emitted, the operand is assumed present and goes straight to
			// the cast.
			gen.checkClass(typeof(net.sf.saxon.value.NumericValue));
			gen.invokeInstanceMethod(typeof(net.sf.saxon.value.NumericValue), "negate");
			methodInfo.placeLabel(endNeg);
		}
	}

}
