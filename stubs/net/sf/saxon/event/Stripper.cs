// Stand-in for the base engine's Stripper: drops whitespace-only text as its space-stripping rule
// directs (the rule for all elements strips it everywhere, the ignorable rule in elements whose type
// allows element content only; other rules strip nothing here).
namespace net.sf.saxon.@event
{
	public class Stripper : ProxyReceiver
	{
		private readonly net.sf.saxon.om.SpaceStrippingRule rule;

		private readonly global::System.Collections.Generic.Stack<bool> stripping = new global::System.Collections.Generic.Stack<bool>();

		public Stripper(net.sf.saxon.om.SpaceStrippingRule rule, Receiver next) : base(next)
		{
			this.rule = rule;
		}

		public override void startElement(global::net.sf.saxon.om.NodeName nameCode, global::net.sf.saxon.type.SchemaType typeCode, global::net.sf.saxon.expr.parser.Location location, int properties)
		{
			net.sf.saxon.type.ComplexType type = typeCode as net.sf.saxon.type.ComplexType;
			stripping.Push(rule is net.sf.saxon.om.AllElementsSpaceStrippingRule
				|| rule is net.sf.saxon.om.IgnorableSpaceStrippingRule && type != null && !type.isSimpleContent() && !type.isMixedContent());
			base.startElement(nameCode, typeCode, location, properties);
		}

		public override void endElement()
		{
			stripping.Pop();
			base.endElement();
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (stripping.Count > 0 && stripping.Peek() && chars.toString().Trim(' ', '\t', '\r', '\n').Length == 0)
			{
				return;
			}
			base.characters(chars, location, properties);
		}
	}
}
