// Stand-in for the base engine's rules.RuleTarget: what a template rule in a mode points to.
namespace net.sf.saxon.trans.rules
{
	public interface RuleTarget
	{
		void registerRule(Rule rule)
		{
		}
	}
}
