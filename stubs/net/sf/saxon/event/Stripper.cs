// Stand-in for the base engine's Stripper: drops whitespace-only text as its space-stripping rule
// directs (the rule for all elements strips it everywhere; other rules strip nothing here).
namespace net.sf.saxon.@event
{
	public class Stripper : ProxyReceiver
	{
		private readonly net.sf.saxon.om.SpaceStrippingRule rule;

		public Stripper(net.sf.saxon.om.SpaceStrippingRule rule, Receiver next) : base(next)
		{
			this.rule = rule;
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (rule is net.sf.saxon.om.AllElementsSpaceStrippingRule && chars.toString().Trim(' ', '\t', '\r', '\n').Length == 0)
			{
				return;
			}
			base.characters(chars, location, properties);
		}
	}
}
