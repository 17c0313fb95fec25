/*
 * Reuses the streamed template-application flow but overrides rule selection, so each node is
 * matched only against rules whose precedence falls between the current template rule's minimum
 * import precedence and just below its own precedence.
 */
namespace com.weldelia.ee.stream.watch
{
    public class ApplyImportsAction : ApplyTemplatesAction
    {
        public ApplyImportsAction(net.sf.saxon.expr.Expression expression, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context)
            : base(expression, result, context)
        {
        }

        protected internal override net.sf.saxon.trans.rules.Rule getRule(com.weldelia.ee.stream.om.FleetingNode node)
        {
            net.sf.saxon.trans.rules.Rule currentRule = getLocalContext().getCurrentTemplateRule();
            int minImportPrecedence = currentRule.getMinImportPrecedence();
            // For example, a current precedence of 5 gives an upper bound of 4, which keeps the
            // current rule's own precedence level out of the search.
            int maxPrecedence = currentRule.getPrecedence() - 1;
            net.sf.saxon.trans.Mode mode = (net.sf.saxon.trans.Mode)getMode().getActor();
            // The lookup is done in the mode currently being applied, with the evaluation context
            // passed along.
            return mode.getRule(node, minImportPrecedence, maxPrecedence, getContext());
        }
    }
}
