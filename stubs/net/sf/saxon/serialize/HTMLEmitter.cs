// Stand-in for the base engine's HTMLEmitter, which the HTML emitters extend: writes as XMLEmitter
// does, but without an XML declaration, and an element without content as its start tag alone where
// HTML has the element void, else as a start and an end tag. The head element holds first a meta
// element giving the media type and the encoding, unless include-content-type is no.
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

		private bool headStarted;

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			base.startElement(nameCode, typeCode, location, properties);
			headStarted = nameCode.getURI().Length == 0 && "head".Equals(nameCode.getLocalPart(), global::System.StringComparison.OrdinalIgnoreCase);
		}

		public override void startContent()
		{
			base.startContent();
			if (headStarted && (outputProperties == null || !"no".Equals(outputProperties.getProperty("include-content-type"))))
			{
				net.sf.saxon.expr.parser.Location loc = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
				string mediaType = outputProperties == null ? "text/html" : outputProperties.getProperty("media-type", "text/html");
				startElement(new net.sf.saxon.om.FingerprintedQName("", "", "meta"), null, loc, 0);
				attribute(new net.sf.saxon.om.FingerprintedQName("", "", "http-equiv"), null, global::java.lang.CharSequence.Cast("Content-Type"), loc, 0);
				attribute(new net.sf.saxon.om.FingerprintedQName("", "", "content"), null, global::java.lang.CharSequence.Cast(mediaType + "; charset=" + getEncodingName()), loc, 0);
				endElement();
			}
			headStarted = false;
		}

		protected internal override string declaration()
		{
			return "";
		}
	}
}
