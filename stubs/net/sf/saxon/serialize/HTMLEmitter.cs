// Stand-in for the base engine's HTMLEmitter, which the HTML emitters extend: writes as XMLEmitter
// does, but without an XML declaration, and an element without content as its start tag alone where
// HTML has the element void, else as a start and an end tag.
namespace net.sf.saxon.serialize
{
	public class HTMLEmitter : XMLEmitter
	{
		private static readonly global::System.Collections.Generic.HashSet<string> voidElements = new global::System.Collections.Generic.HashSet<string>(global::System.StringComparer.OrdinalIgnoreCase)
		{
			"area", "base", "basefont", "br", "col", "embed", "frame", "hr", "img", "input", "isindex", "link", "meta", "param", "source", "track", "wbr"
		};

		protected internal override string emptyElementTagCloser(string name)
		{
			return voidElements.Contains(name) ? ">" : "></" + name + ">";
		}

		protected internal override string declaration()
		{
			return "";
		}
	}
}
