// Stand-in for the base engine's TEXTEmitter, the emitter of the text method: writes the character
// content alone, unescaped, without a declaration.
namespace net.sf.saxon.serialize
{
	public class TEXTEmitter : XMLEmitter
	{
		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			buffer.write(chars.toString());
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void endElement()
		{
		}

		protected internal override string declaration()
		{
			return "";
		}
	}
}
