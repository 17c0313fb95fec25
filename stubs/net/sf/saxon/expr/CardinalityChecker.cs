// Stand-in for the base engine's CardinalityChecker: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class CardinalityChecker : net.sf.saxon.expr.Expression
	{
		public static string depictSequenceStart(net.sf.saxon.om.SequenceIterator sequenceIterator0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("CardinalityChecker.depictSequenceStart is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("CardinalityChecker.getBaseExpression is not available in the engine stand-in");
		}

		public virtual int getRequiredCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("CardinalityChecker.getRequiredCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RoleDiagnostic getRoleLocator()
		{
			throw new net.sf.saxon.trans.XPathException("CardinalityChecker.getRoleLocator is not available in the engine stand-in");
		}

		/// <summary>
		/// This always throws here, where Saxon builds and returns the checker.
		/// </summary>
		public static net.sf.saxon.expr.Expression makeCardinalityChecker(object arg0, int arg1, net.sf.saxon.expr.parser.RoleDiagnostic roleDiagnostic2)
		{
			throw new net.sf.saxon.trans.XPathException("CardinalityChecker.makeCardinalityChecker is not available in the engine stand-in");
		}
	}
}
