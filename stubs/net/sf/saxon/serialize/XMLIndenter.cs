// Stand-in for the base engine's XMLIndenter: starts each element, comment and processing instruction
// on a new line indented by getIndentation() spaces a level, and an end tag too after element
// content; nothing is added inside an element that holds text, and whitespace-only text elsewhere is
// dropped, as the indentation takes its place. A blank line goes before an element that
// isDoubleSpaced names, and an attribute that would take its start tag past getLineLength() starts a
// new line under the first attribute.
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

		// The column that the open start tag has reached, and that of its first attribute (-1 before it).
		private int column;

		private int attributeColumn;

		private void indent(bool doubleSpaced = false)
		{
			if (written && textLevel > level)
			{
				nextReceiver.characters(global::java.lang.CharSequence.Cast((doubleSpaced ? "\n\n" : "\n") + new string(' ', level * getIndentation())), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
			}
			written = true;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (isInline(nameCode))
			{
				textLevel = System.Math.Min(textLevel, level);
			}
			indent(isDoubleSpaced(nameCode));
			base.startElement(nameCode, typeCode, location, properties);
			column = level * getIndentation() + 1 + nameCode.getDisplayName().Length;
			attributeColumn = -1;
			level++;
			afterStartTag = true;
		}

		// Namespace declarations take their room in the start tag as attributes do.
		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			global::java.util.Iterator bindings = namespaceBindings.iterator();
			while (bindings.hasNext())
			{
				net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)bindings.next();
				attributeColumn = attributeColumn < 0 ? column + 1 : attributeColumn;
				column += (string.IsNullOrEmpty(binding.getPrefix()) ? 5 : 6 + binding.getPrefix().Length) + binding.getURI().Length + 4;
			}
			base.@namespace(namespaceBindings, properties);
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			int length = nameCode.getDisplayName().Length + value.length() + 4;
			if (attributeColumn < 0)
			{
				attributeColumn = column + 1;
			}
			else if (column + length > getLineLength() && nextReceiver is XMLEmitter emitter)
			{
				emitter.setIndentForNextAttribute(attributeColumn);
				column = attributeColumn - 1;
			}
			column += length;
			base.attribute(nameCode, typeCode, value, locationId, properties);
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
			return false;
		}

		private global::java.util.Properties outputProperties;

		public virtual void setOutputProperties(global::java.util.Properties props)
		{
			this.outputProperties = props;
		}
	}
}
