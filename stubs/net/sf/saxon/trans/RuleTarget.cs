// Stand-in for the base engine's RuleTarget: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public interface RuleTarget
	{
	}
}
