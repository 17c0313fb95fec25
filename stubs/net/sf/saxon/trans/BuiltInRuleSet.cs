// Stand-in for the base engine's BuiltInRuleSet: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public interface BuiltInRuleSet
	{
		const int DEEP_COPY = 1;

		const int DEEP_SKIP = 2;

		const int FAIL = 3;

		const int SHALLOW_COPY = 4;

		const int APPLY_TEMPLATES_TO_ATTRIBUTES = 5;

		const int APPLY_TEMPLATES_TO_CHILDREN = 6;

		int[] getActionForParentNodes(int nodeKind);

		void process(net.sf.saxon.om.Item item0, net.sf.saxon.expr.instruct.ParameterSet parameterSet1, net.sf.saxon.expr.instruct.ParameterSet parameterSet2, net.sf.saxon.expr.XPathContext xPathContext3, net.sf.saxon.expr.parser.Location locationId);
	}
}
