// Stand-in for the base engine's ApplyImports: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ApplyImports : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.WithParam[] getActualParams()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyImports.getActualParams is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.PreparedStylesheet getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyImports.getExecutable is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getTunnelParams()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyImports.getTunnelParams is not available in the engine stand-in");
		}

		public virtual bool isAllowAnyItem()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyImports.isAllowAnyItem is not available in the engine stand-in");
		}
	}
}
