/*
 * Generates bytecode for fn:exists that leaves a boolean on the stack after reading at most one
 * item of its argument. It reads through an iterator when the argument allows several items, and
 * otherwise as a single item that may be null.
 */
namespace com.weldelia.ee.bytecode
{
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using Expression = net.sf.saxon.expr.Expression;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;

	/// <summary>
	/// Compiles a call on the XPath library function 'exists'.
	/// </summary>
	public class ExistsCompiler : ToBooleanCompiler
	{
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Generator g = compiler.getCurrentGenerator();
				GeneratedMethodInfo meth = compiler.getCurrentMethod();
				SystemFunctionCall call = (SystemFunctionCall)expression;
				Expression sequenceExpresssion = call.getArg(0);

						visitAnnotation(compiler, "ExistsCompiler");
						visitLineNumber(compiler, g, expression);

						LabelInfo returnFalse = meth.newLabel("returnFalse");
						LabelInfo end = meth.newLabel("endExists");

						if (Cardinality.allowsMany(sequenceExpresssion.getCardinality()))
						{
								compiler.compileToIterator(sequenceExpresssion);
								// After dup the iterator is on the stack twice and next consumes
								// one copy. When next yields an item, the remaining copy is closed
								// before true is pushed.
								g.dup();
				g.invokeInstanceMethod(typeof(SequenceIterator), "next");
								g.ifNull(returnFalse.label());
				g.invokeInstanceMethod(typeof(SequenceIterator), "close");
								g.push(true);
								g.goTo(end);

								// When next returns null, the leftover iterator reference is
								// popped so both paths end with only the boolean.
								meth.placeLabel(returnFalse);
								g.pop();
								g.push(false);

								meth.placeLabel(end);
						}
						else
						{
								// Single-item case: a null item means an empty argument, so null
								// gives false and any item gives true.
								compiler.compileToItem(sequenceExpresssion);
								g.ifNull(returnFalse.label());
								g.push(true);
								g.goTo(end);
								meth.placeLabel(returnFalse);
								g.push(false);
								meth.placeLabel(end);
						}
		}
	}
}
