// Stand-in for the base engine's XMLIndenter: starts each element, comment and processing instruction
// on a new line indented by getIndentation() spaces a level, and an end tag too after element
// content; nothing is added inside an element that holds text, and whitespace-only text elsewhere is
// dropped, as the indentation takes its place.
namespace net.sf.saxon.serialize
{
	public class XMLIndenter : net.sf.saxon.@event.ProxyReceiver
	{
		public XMLIndenter()
		{
		}

		public XMLIndenter(net.sf.saxon.serialize.XMLEmitter xMLEmitter0) : base(xMLEmitter0)
		{
		}

		private int level;

		// The level of the outermost open element that holds text, inside which nothing is indented.
		private int textLevel = int.MaxValue;

		private bool written;

		private bool afterStartTag;

		private void indent()
		{
			if (written && textLevel > level)
			{
				nextReceiver.characters(global::java.lang.CharSequence.Cast("\n" + new string(' ', level * getIndentation())), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
			}
			written = true;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (isInline(nameCode))
			{
				textLevel = System.Math.Min(textLevel, level);
			}
			indent();
			base.startElement(nameCode, typeCode, location, properties);
			level++;
			afterStartTag = true;
		}

		public override void endElement()
		{
			level--;
			if (!afterStartTag && textLevel > level + 1)
			{
				indent();
			}
			if (textLevel > level)
			{
				textLevel = int.MaxValue;
			}
			base.endElement();
			afterStartTag = false;
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (textLevel > level && net.sf.saxon.value.Whitespace.isWhite(chars))
			{
				return;
			}
			textLevel = System.Math.Min(textLevel, level);
			written = true;
			afterStartTag = false;
			base.characters(chars, location, properties);
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
		{
			indent();
			base.comment(content, location, properties);
			afterStartTag = false;
		}

		public override void processingInstruction(string target, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			indent();
			base.processingInstruction(target, data, locationId, properties);
			afterStartTag = false;
		}

		// An element that stands in text as text does, so its parent's content is left alone.
		protected internal virtual bool isInline(net.sf.saxon.om.NodeName name)
		{
			return false;
		}

		protected internal virtual int getIndentation()
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.getIndentation is not available in the engine stand-in");
		}

		protected internal virtual int getLineLength()
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.getLineLength is not available in the engine stand-in");
		}

		protected internal virtual bool isDoubleSpaced(net.sf.saxon.om.NodeName name)
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.isDoubleSpaced is not available in the engine stand-in");
		}

		private global::java.util.Properties outputProperties;

		public virtual void setOutputProperties(global::java.util.Properties props)
		{
			this.outputProperties = props;
		}
	}
}
