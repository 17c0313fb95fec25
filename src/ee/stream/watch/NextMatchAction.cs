/*
 * Streams next-match by reusing the apply-templates action, taking from the mode the next rule
 * after the current template rule instead of the best-matching rule.
 */
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.value;
using net.sf.saxon.lib;
using net.sf.saxon;
using net.sf.saxon.style;
using net.sf.saxon.type;
using java.lang;
using com.weldelia.ee.stream.watch;
namespace com.weldelia.ee.stream.watch
{
	public class NextMatchAction:ApplyTemplatesAction
	{
		/// <summary>
		/// The local context must be major, as the cast requires, because it holds the current
		/// template rule.
		/// </summary>
		protected internal override Rule getRule(FleetingNode node)
		{
			XPathContext context = this.getContext();
			return ((Mode) this.getMode().getActor()).getNextMatchRule(node,
							((XPathContextMajor) this.getLocalContext()).getCurrentTemplateRule(), context);
		}
		
		public NextMatchAction(Expression expression, Feed result, XPathContext context):base(expression, result, context)
		{
		}
	}
}
