// Stand-in for the base engine's RuleSetWithWarnings: a built-in rule set that reports each node it handles before handing it to another rule set.
namespace net.sf.saxon.trans
{
	public class RuleSetWithWarnings : java.lang.Object, net.sf.saxon.trans.BuiltInRuleSet
	{
		private readonly net.sf.saxon.trans.BuiltInRuleSet baseRuleSet;

		public RuleSetWithWarnings(net.sf.saxon.trans.BuiltInRuleSet baseRuleSet)
		{
			this.baseRuleSet = baseRuleSet;
		}

		public virtual void process(net.sf.saxon.om.Item item, net.sf.saxon.expr.instruct.ParameterSet parameters, net.sf.saxon.expr.instruct.ParameterSet tunnelParams, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.parser.Location locationId)
		{
			outputWarning(item, context);
			baseRuleSet.process(item, parameters, tunnelParams, context, locationId);
		}

		public virtual int[] getActionForParentNodes(int nodeKind)
		{
			return baseRuleSet.getActionForParentNodes(nodeKind);
		}

		public virtual void outputWarning(net.sf.saxon.om.Item item, net.sf.saxon.expr.XPathContext context)
		{
			context.getController().warning("No user-defined template rule matches the item " + item, "XTDE0555", null);
		}
	}
}
