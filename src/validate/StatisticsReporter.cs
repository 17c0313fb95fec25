using com.weldelia.schema;
using java.lang;
using java.util;
using javax.xml.stream;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.validate
{
	/// <summary>
	/// Writes validation statistics as a schemaCoverage document, one empty component element per
	/// entry in the statistics map.
	/// </summary>
	public class StatisticsReporter : ValidationStatisticsRecipient
	{

		private XMLStreamWriter writer;

		public StatisticsReporter(Receiver receiver)
		{
			// Output goes through a stream writer that forwards events to the receiver, so the
			// report can be serialized or processed further.
			this.writer = new StreamWriterToReceiver(receiver);
		}

		/// <summary>
		/// Notify the statistics collected from element and attribute validation,
		/// which is called at the end of validation
		/// </summary>
		/// <param name="statistics">- a map containing counts for schema components used during validation</param>
		public virtual void notifyValidationStatistics(Map statistics)
		{
			try
			{
				writer.writeStartDocument();
				writer.writeStartElement("schemaCoverage");
				Iterator i = statistics.entrySet().iterator();
				while (i.hasNext())
				{
					Map.Entry e = (Map.Entry)i.next();
					SchemaComponent key = (SchemaComponent)e.getKey();
					int nodesByComponent = ((Integer)e.getValue()).intValue();
					string kind = null;
					string sourceNamespace = null;
					string localName = null;
					// A key that is neither a type nor an element declaration leaves kind,
					// namespace and name null, and no component element is written for it.
					if (key is SchemaType)
					{
						kind = (((SchemaType)key).isComplexType() ? "complexType" : "simpleType");
						sourceNamespace = ((SchemaType)key).getTargetNamespace();
						localName = ((SchemaType)key).getName();
					}
					else if (key is ElementDecl)
					{
						kind = "element";
						sourceNamespace = ((ElementDecl)key).getTargetNamespace();
						localName = ((ElementDecl)key).getName();
					}
					if (kind == null)
					{
						continue;
					}
					writer.writeEmptyElement("component");
					writer.writeAttribute("kind", kind);
					writer.writeAttribute("namespace", sourceNamespace);
					writer.writeAttribute("name", localName);
					// The count is written as a decimal string, so a count of 42 gives count="42".
					writer.writeAttribute("count", java.lang.String.valueOf(nodesByComponent));
				}
				writer.writeEndElement();
				writer.writeEndDocument();
				// Closing here means the writer cannot be used again; a second call would try to
				// write to a closed writer.
				writer.close();
			}
			catch (XMLStreamException e)
			{
				// Stream errors are rethrown as XPathException so callers deal with one exception
				// type.
				throw new XPathException("Failure to write to statistics report file", e);
			}
		}
	}
}
