// Stand-in for the base engine's EarlyEvaluationContext: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class EarlyEvaluationContext : net.sf.saxon.expr.XPathContext
	{
		public EarlyEvaluationContext()
		{
		}

		public EarlyEvaluationContext(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private net.sf.saxon.Configuration configuration;

		public override net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}
	}
}
