// Stand-in for the base engine's NextMatch: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class NextMatch : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.WithParam[] getActualParams()
		{
			throw new net.sf.saxon.trans.XPathException("NextMatch.getActualParams is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.PreparedStylesheet getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("NextMatch.getExecutable is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getTunnelParams()
		{
			throw new net.sf.saxon.trans.XPathException("NextMatch.getTunnelParams is not available in the engine stand-in");
		}

		public virtual bool isAllowAnyItem()
		{
			throw new net.sf.saxon.trans.XPathException("NextMatch.isAllowAnyItem is not available in the engine stand-in");
		}
	}
}
