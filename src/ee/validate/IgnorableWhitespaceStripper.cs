/*
 * Passes events on unchanged except character data: text that is entirely whitespace is dropped
 * when the enclosing element's type has element-only content, meaning complex and neither simple
 * nor mixed. A stack of flags, one per open element, records this decision at startElement and is
 * popped at endElement.
 */
using java.lang;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.@event;


namespace com.weldelia.ee.validate
{
	public class IgnorableWhitespaceStripper : ProxyReceiver
	{
		private bool[] stripStack;

		private int top;

		public IgnorableWhitespaceStripper(Receiver next) : base(next)
		{
			stripStack = new bool[100];
			top = 0;
		}

		public override void startElement(NodeName nameCode, SchemaType type, Location location, int properties)
		{
			nextReceiver.startElement(nameCode, type, location, properties);
			int strip = 0;
			if (!object.ReferenceEquals(type, Untyped.getInstance()))
			{
				if (type.isComplexType())
				{
					if (!((ComplexType)type).isSimpleContent())
					{
						if (!((ComplexType)type).isMixedContent())
						{
							strip = 1;
						}
					}
				}
			}
			top++;
			// Grows by doubling: when top reaches 100, a 200-slot array receives entries 0 to 99
			// before slot 100 is written. Slot 0 stays false, so text outside any element is kept.
			if (top >= stripStack.Length)
			{
				bool[] grown = new bool[top * 2];
				System.Array.Copy(stripStack, 0, grown, 0, top);
				stripStack = grown;
			}
			stripStack[top] = strip != 0;
		}

		public override void endElement()
		{
			nextReceiver.endElement();
			top--;
		}

		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			CharSequence charSequence = chars;
			// Empty character chunks are never forwarded.
			if (charSequence.length() > 0)
			{
				if (!stripStack[top] || !Whitespace.isWhite(charSequence))
				{
					Receiver receiver = nextReceiver;
					receiver.characters(charSequence, locationId, properties);
				}
			}
		}

		public override bool usesTypeAnnotations()
		{
			return true;
		}
	}
}
