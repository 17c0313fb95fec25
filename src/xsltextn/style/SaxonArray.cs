/*
 * Compiles an instruction whose select expression, or its compiled sequence constructor when
 * select is absent, becomes the one argument of the array function _from-sequence, so the result
 * is an array built from that sequence.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class SaxonArray : XSLSequence
	{
		public override Expression compile(Compilation exec, ComponentDeclaration decl)
		{
			if (getSelectExpression() == null)
			{
				setSelectExpression(compileSequenceConstructor(exec, decl, false));
			}
			SystemFunction systemFunction = ArrayFunctionSet.getInstance().makeFunction("_from-sequence", 1);
			Expression expression = systemFunction.makeFunctionCall(new Expression[]
			{
				getSelectExpression()
			});
			// The new call takes the select expression's location, so errors raised by the call
			// point to the instruction's content.
			ExpressionTool.copyLocationInfo(getSelectExpression(), expression);
			return expression;
		}

		public SaxonArray()
		{
		}
	}
}
