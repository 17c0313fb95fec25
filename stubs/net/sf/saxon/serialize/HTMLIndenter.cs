// Stand-in for the base engine's HTMLIndenter: indents as XMLIndenter does, taking HTML's inline
// elements as text, since whitespace beside them would show.
namespace net.sf.saxon.serialize
{
	public class HTMLIndenter : XMLIndenter
	{
		private static readonly global::System.Collections.Generic.HashSet<string> inlineElements = new global::System.Collections.Generic.HashSet<string>(global::System.StringComparer.OrdinalIgnoreCase)
		{
			"a", "abbr", "acronym", "b", "bdo", "big", "br", "button", "cite", "code", "dfn", "em", "font", "i", "img", "input", "kbd", "label", "q", "s", "samp", "select", "small", "span", "strike", "strong", "sub", "sup", "textarea", "tt", "u", "var"
		};

		public HTMLIndenter()
		{
		}

		public HTMLIndenter(net.sf.saxon.@event.Receiver receiver0, string arg1)
		{
			setUnderlyingReceiver(receiver0);
			this.method = arg1;
		}

		private string method;

		protected internal override bool isInline(net.sf.saxon.om.NodeName name)
		{
			return inlineElements.Contains(name.getLocalPart());
		}
	}
}
