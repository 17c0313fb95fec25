// Stand-in for the base engine's CheckSumFilter: passes events on and keeps a checksum of the
// elements, attributes and text; reading back, it compares the checksum held in a "Σ"
// processing instruction with its own.
namespace net.sf.saxon.@event
{
	public class CheckSumFilter : net.sf.saxon.@event.ProxyReceiver
	{
		private const string SIGMA = "Σ";

		private int checksum;

		private bool checksumFound;

		private bool checksumCorrect;

		private bool checkExistingChecksum;

		public CheckSumFilter()
		{
		}

		public CheckSumFilter(net.sf.saxon.@event.NamespaceReducer namespaceReducer0) : base(namespaceReducer0)
		{
		}

		private void update(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				checksum = ((checksum << 5) | (int)((uint)checksum >> 27)) ^ s[i];
			}
			checksum = checksum * 31 + s.Length;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			update("<" + nameCode.getURI() + "}" + nameCode.getLocalPart());
			base.startElement(nameCode, typeCode, location, properties);
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			update("@" + nameCode.getURI() + "}" + nameCode.getLocalPart() + "=" + value.toString());
			base.attribute(nameCode, typeCode, value, locationId, properties);
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			update(chars.toString());
			base.characters(chars, location, properties);
		}

		public override void endElement()
		{
			update(">");
			base.endElement();
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			if (target == SIGMA && checkExistingChecksum)
			{
				checksumFound = true;
				checksumCorrect = java.lang.Integer.toHexString(checksum) == data.toString().Trim();
				return;
			}
			base.processingInstruction(target, data, locationId, properties);
		}

		public virtual int getChecksum()
		{
			return checksum;
		}

		public virtual bool isChecksumCorrect()
		{
			return checksumCorrect;
		}

		public virtual bool isChecksumFound()
		{
			return checksumFound;
		}

		public virtual void setCheckExistingChecksum(bool arg0)
		{
			this.checkExistingChecksum = arg0;
		}
	}
}
