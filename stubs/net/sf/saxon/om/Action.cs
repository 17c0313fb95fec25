// Stand-in for the base engine's Action: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface Action
	{
		void doAction();

		net.sf.saxon.expr.Expression copy()
		{
			throw new net.sf.saxon.trans.XPathException("Action.copy is not available in the engine stand-in");
		}

		net.sf.saxon.expr.Expression copy(net.sf.saxon.expr.parser.RebindingMap rebindingMap0)
		{
			throw new net.sf.saxon.trans.XPathException("Action.copy is not available in the engine stand-in");
		}

		net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("Action.iterate is not available in the engine stand-in");
		}
	}
}
