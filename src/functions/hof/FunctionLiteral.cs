using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A literal whose value is a single function item, such as a named function reference
	/// resolved at compile time.
	/// </summary>
	public class FunctionLiteral : Literal
	{
		public FunctionLiteral(Function value) : base(value)
		{
		}

		public virtual Function getFunction()
		{
			return (Function)getValue();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			FunctionLiteral literal = new FunctionLiteral(getFunction());
			ExpressionTool.copyLocationInfo(this, literal);
			return literal;
		}
	}
}
