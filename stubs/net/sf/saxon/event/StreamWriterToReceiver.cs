// Stand-in for the base engine's class net.sf.saxon.event.StreamWriterToReceiver: turns the calls of
// an XMLStreamWriter into receiver events. A start tag is held back until its attributes are in.
namespace net.sf.saxon.@event
{
    public class StreamWriterToReceiver : global::java.lang.Object, global::javax.xml.stream.XMLStreamWriter
    {
    	private readonly Receiver receiver;

    	private readonly java.util.HashMap prefixes = new java.util.HashMap();

    	private string defaultNamespace = "";

    	private net.sf.saxon.om.NodeName pendingElement;

    	private bool pendingEmpty;

    	private readonly java.util.ArrayList pendingAttributes = new java.util.ArrayList();

    	public StreamWriterToReceiver()
    	{
    	}

    	public StreamWriterToReceiver(object arg0)
    	{
    		receiver = (Receiver)arg0;
    	}

    	private static net.sf.saxon.expr.parser.Location here()
    	{
    		return net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
    	}

    	private string prefixFor(string uri)
    	{
    		if (uri == null || uri.Length == 0 || uri == defaultNamespace)
    		{
    			return "";
    		}
    		string prefix = (string)prefixes.get(uri);
    		return prefix ?? "";
    	}

    	private void flushStartTag()
    	{
    		if (pendingElement == null)
    		{
    			return;
    		}
    		net.sf.saxon.om.NodeName name = pendingElement;
    		pendingElement = null;
    		receiver.startElement(name, net.sf.saxon.type.Untyped.Instance, here(), 0);
    		if (name.getURI().Length != 0)
    		{
    			receiver.@namespace(new net.sf.saxon.om.NamespaceBinding(name.getPrefix(), name.getURI()), 0);
    		}
    		for (int i = 0; i < pendingAttributes.size(); i += 2)
    		{
    			receiver.attribute((net.sf.saxon.om.NodeName)pendingAttributes.get(i), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, global::java.lang.CharSequence.Cast(pendingAttributes.get(i + 1)), here(), 0);
    		}
    		pendingAttributes.clear();
    		receiver.startContent();
    		if (pendingEmpty)
    		{
    			receiver.endElement();
    		}
    	}

    	private void start(string prefix, string localName, string namespaceURI, bool empty)
    	{
    		flushStartTag();
    		string uri = namespaceURI ?? "";
    		pendingElement = new net.sf.saxon.om.FingerprintedQName(prefix ?? prefixFor(uri), uri, localName);
    		pendingEmpty = empty;
    	}

    	public virtual void writeStartDocument()
    	{
    		receiver.open();
    		receiver.startDocument(0);
    	}

    	public virtual void writeStartDocument(string version)
    	{
    		writeStartDocument();
    	}

    	public virtual void writeStartDocument(string encoding, string version)
    	{
    		writeStartDocument();
    	}

    	public virtual void writeEndDocument()
    	{
    		flushStartTag();
    		receiver.endDocument();
    	}

    	public virtual void writeStartElement(string localName)
    	{
    		start(null, localName, defaultNamespace, false);
    	}

    	public virtual void writeStartElement(string namespaceURI, string localName)
    	{
    		start(null, localName, namespaceURI, false);
    	}

    	public virtual void writeStartElement(string prefix, string localName, string namespaceURI)
    	{
    		start(prefix, localName, namespaceURI, false);
    	}

    	public virtual void writeEmptyElement(string localName)
    	{
    		start(null, localName, defaultNamespace, true);
    	}

    	public virtual void writeEmptyElement(string namespaceURI, string localName)
    	{
    		start(null, localName, namespaceURI, true);
    	}

    	public virtual void writeEmptyElement(string prefix, string localName, string namespaceURI)
    	{
    		start(prefix, localName, namespaceURI, true);
    	}

    	public virtual void writeEndElement()
    	{
    		bool wasEmpty = pendingElement != null && pendingEmpty;
    		flushStartTag();
    		if (!wasEmpty)
    		{
    			receiver.endElement();
    		}
    	}

    	public virtual void writeAttribute(string localName, string value)
    	{
    		writeAttribute("", "", localName, value);
    	}

    	public virtual void writeAttribute(string namespaceURI, string localName, string value)
    	{
    		writeAttribute(prefixFor(namespaceURI), namespaceURI, localName, value);
    	}

    	public virtual void writeAttribute(string prefix, string namespaceURI, string localName, string value)
    	{
    		pendingAttributes.add(new net.sf.saxon.om.FingerprintedQName(prefix ?? "", namespaceURI ?? "", localName));
    		pendingAttributes.add(value);
    	}

    	/// <summary>
    	/// StAX writes a namespace declaration on the current start tag. This stub emits none and
    	/// only records the prefix for later names.
    	/// </summary>
    	public virtual void writeNamespace(string prefix, string namespaceURI)
    	{
    		prefixes.put(namespaceURI, prefix);
    	}

    	/// <summary>
    	/// Emits no declaration here, unlike StAX. It only changes the namespace given to later
    	/// unprefixed elements.
    	/// </summary>
    	public virtual void writeDefaultNamespace(string namespaceURI)
    	{
    		defaultNamespace = namespaceURI ?? "";
    	}

    	public virtual void writeCharacters(string text)
    	{
    		flushStartTag();
    		receiver.characters(global::java.lang.CharSequence.Cast(text), here(), 0);
    	}

    	public virtual void writeComment(string data)
    	{
    		flushStartTag();
    		receiver.comment(global::java.lang.CharSequence.Cast(data), here(), 0);
    	}

    	public virtual void writeProcessingInstruction(string target, string data)
    	{
    		flushStartTag();
    		receiver.processingInstruction(target, global::java.lang.CharSequence.Cast(data), here(), 0);
    	}

    	public virtual void setDefaultNamespace(string uri)
    	{
    		defaultNamespace = uri ?? "";
    	}

    	/// <summary>
    	/// StAX scopes this binding to the current element. Here it stays in force until it is
    	/// overwritten.
    	/// </summary>
    	public virtual void setPrefix(string prefix, string uri)
    	{
    		prefixes.put(uri, prefix);
    	}

    	public virtual void flush()
    	{
    	}

    	public virtual void close()
    	{
    		flushStartTag();
    		receiver.close();
    	}
    }
}
