// Stand-in for the base engine's SingletonAtomizer: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SingletonAtomizer : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("SingletonAtomizer.getBaseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RoleDiagnostic getRole()
		{
			throw new net.sf.saxon.trans.XPathException("SingletonAtomizer.getRole is not available in the engine stand-in");
		}

		public virtual bool isAllowEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("SingletonAtomizer.isAllowEmpty is not available in the engine stand-in");
		}
	}
}
