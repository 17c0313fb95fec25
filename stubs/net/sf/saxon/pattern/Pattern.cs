// Stand-in for the base engine's Pattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	/// <summary>
	/// Unlike Saxon's abstract Pattern, this class can be instantiated, and its matching members
	/// throw instead of testing.
	/// </summary>
	public class Pattern : net.sf.saxon.expr.Expression
	{
		public virtual void analyze(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0, object arg1)
		{
		}

		public virtual object getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.getUType is not available in the engine stand-in");
		}

		public virtual bool isMotionless(bool arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.isMotionless is not available in the engine stand-in");
		}

		public virtual bool isMotionless()
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.isMotionless is not available in the engine stand-in");
		}

		public static net.sf.saxon.pattern.Pattern make(string arg0, object arg1, net.sf.saxon.expr.PackageData packageData2)
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.make is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.om.Item item0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.matches is not available in the engine stand-in");
		}

		public virtual bool matchesBeneathAnchor(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.om.NodeInfo nodeInfo1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("Pattern.matchesBeneathAnchor is not available in the engine stand-in");
		}

		public virtual bool matchesCurrentGroup()
		{
			return false;
		}

		public virtual void setLocation(object arg0)
		{
			base.setLocation((net.sf.saxon.expr.parser.Location)arg0);
		}

		private bool recoverable;

		public virtual void setRecoverable(bool arg0)
		{
			this.recoverable = arg0;
		}

		public virtual void setRetainedStaticContext(object arg0)
		{
			base.setRetainedStaticContext((net.sf.saxon.expr.parser.RetainedStaticContext)arg0);
		}
	}
}
