/*
 * Generates bytecode for fn:empty that leaves a boolean on the stack and reads at most one item.
 * It reads through an iterator when the argument allows several items, and otherwise reads a
 * single item, which is null for an empty argument.
 */
namespace com.weldelia.ee.bytecode
{
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using Expression = net.sf.saxon.expr.Expression;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;

	/// <summary>
	/// Compiles a call on the XPath library function 'empty'.
	/// </summary>
	public class EmptyCompiler : ToBooleanCompiler
	{
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
				SystemFunctionCall call = (SystemFunctionCall)expression;
				Expression sequenceExpression = call.getArg(0);
			Generator g = compiler.getCurrentGenerator();
			GeneratedMethodInfo meth = compiler.getCurrentMethod();
			visitLineNumber(compiler, g, expression);
			visitAnnotation(compiler, "EmptyCompiler");

			LabelInfo returnTrueEmpty = meth.newLabel("returnTrueEmpty");
			LabelInfo end = meth.newLabel("endEmpty");

			// can be multiple values, so we must obtain an iterator and call next()

			if (Cardinality.allowsMany(sequenceExpression.getCardinality()))
			{
				// After dup the iterator is on the stack twice; next consumes one copy, and a null
				// item means the sequence is empty.
				compiler.compileToIterator(sequenceExpression);
				g.dup();
				g.invokeInstanceMethod(typeof(SequenceIterator), "next");
				g.ifNull(returnTrueEmpty.label());
				g.push(false);
				g.goTo(end);

				meth.placeLabel(returnTrueEmpty);
				g.push(true);

				// Both paths arrive with the iterator under the boolean. swap brings the iterator
				// to the top so close consumes it, leaving only the result.
				meth.placeLabel(end);
				g.swap();
				g.invokeInstanceMethod(typeof(SequenceIterator), "close");
			}
			else
			{
				// With at most one item, null alone decides: null gives true and any item gives
				// false.
				compiler.compileToItem(sequenceExpression);
				g.ifNull(returnTrueEmpty.label());
				g.push(false);
				g.goTo(end);

				meth.placeLabel(returnTrueEmpty);
				g.push(true);

				meth.placeLabel(end);

			}
		}
	}
}
