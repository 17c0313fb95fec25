// Stand-in for the base engine's AnchorPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AnchorPattern : net.sf.saxon.pattern.Pattern
	{
		public static net.sf.saxon.pattern.Pattern Instance;

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter presenter)
		{
		}

		public static void eyo()
		{
		}

		public static net.sf.saxon.pattern.AnchorPattern getInstance()
		{
			if (Instance == null)
			{
				Instance = new AnchorPattern();
			}
			return (AnchorPattern) Instance;
		}

		public virtual bool matchesBeneathAnchor(net.sf.saxon.om.NodeInfo node, net.sf.saxon.om.NodeInfo anchor, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("AnchorPattern.matchesBeneathAnchor is not available in the engine stand-in");
		}

		public virtual bool matchesCurrentGroup()
		{
			throw new net.sf.saxon.trans.XPathException("AnchorPattern.matchesCurrentGroup is not available in the engine stand-in");
		}
	}
}
