/*
 * Forwards a stream of XML receiver events to the next receiver, but stops at the first
 * XPathException that any forwarded event throws. Every event method uses the same pattern: it
 * forwards only while no failure has been recorded, and on an XPathException it records the
 * failure and passes the exception to the error listener instead of rethrowing it. After that,
 * every later event is silently dropped, including close, so the caller never sees the exception
 * and must ask the listener whether anything went wrong.
 */
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.trans;
using net.sf.saxon.@event;

namespace com.weldelia.ee.validate
{
	public class CatchingReceiver : ProxyReceiver
	{
		/// <summary>
		/// Receives each caught exception. Because the failure flag is never cleared and all
		/// forwarding stops once it is set, this is called at most once per instance.
		/// </summary>
		private UnfailingErrorListener listener;

		/// <summary>
		/// Latch shared by every event method: once true it stays true, and each override returns
		/// without touching the next receiver.
		/// </summary>
		private bool failed;

		public CatchingReceiver(Receiver next, UnfailingErrorListener listener) : base(next)
		{
			failed = false;
			this.listener = listener;
		}

		public override void open()
		{
			if (!failed)
			{
				try
				{
					base.open();
				}
				catch (XPathException xe)
				{
					// The flag is set before the listener is called, so any event that arrives
					// after this point is ignored.
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void close()
		{
			if (!failed)
			{
				try
				{
					// After an earlier failure the downstream receiver is never closed, because
					// this guard skips close along with every other event.
					base.close();
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void startDocument(int properties)
		{
			if (!failed)
			{
				try
				{
					base.startDocument(properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void endDocument()
		{
			if (!failed)
			{
				try
				{
					base.endDocument();
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
		{
			if (!failed)
			{
				try
				{
					// A failure here also drops the matching endElement and every nested event, so
					// the next receiver sees a stream cut off partway through an element.
					base.startElement(elemName, typeCode, location, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void @namespace(NamespaceBindingSet namespaceBindings, int properties)
		{
			if (!failed)
			{
				try
				{
					base.@namespace(namespaceBindings, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void attribute(NodeName nameCode, SimpleType typeCode, java.lang.CharSequence value, Location locationId, int properties)
		{
			if (!failed)
			{
				try
				{
					base.attribute(nameCode, typeCode, value, locationId, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void startContent()
		{
			if (!failed)
			{
				try
				{
					base.startContent();
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void endElement()
		{
			if (!failed)
			{
				try
				{
					base.endElement();
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
		{
			if (!failed)
			{
				try
				{
					base.characters(chars, locationId, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void processingInstruction(string target, java.lang.CharSequence data, Location locationId, int properties)
		{
			if (!failed)
			{
				try
				{
					base.processingInstruction(target, data, locationId, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void comment(java.lang.CharSequence chars, Location locationId, int properties)
		{
			if (!failed)
			{
				try
				{
					base.comment(chars, locationId, properties);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}

		public override void append(Item item, Location locationId, int copyNamespaces)
		{
			if (!failed)
			{
				try
				{
					// Only XPathException is caught; any other exception type propagates to the
					// caller and leaves the failure flag unset.
					base.append(item, locationId, copyNamespaces);
				}
				catch (XPathException xe)
				{
					failed = true;
					listener.error(xe);
				}
			}
		}
	}
}
