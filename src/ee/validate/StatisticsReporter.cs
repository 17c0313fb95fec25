/*
 * Builds an XML coverage report from a map of schema components to usage counts, written as events
 * to a receiver wrapped in a stream writer. A receiver must be set, through the constructor or
 * setReceiver, before notifyValidationStatistics runs, and that call writes one whole document and
 * then closes the writer.
 */
namespace com.weldelia.ee.validate
{

public class StatisticsReporter : java.lang.Object, net.sf.saxon.lib.ValidationStatisticsRecipient
{
/// <summary>
/// Null until setReceiver runs; notifyValidationStatistics throws rather than write without it.
/// </summary>
private javax.xml.stream.XMLStreamWriter writer;

public StatisticsReporter() {}

public StatisticsReporter(net.sf.saxon.@event.Receiver receiver) {
setReceiver(receiver);
}

public virtual void setReceiver(net.sf.saxon.@event.Receiver receiver) {
writer = new net.sf.saxon.@event.StreamWriterToReceiver(receiver);
}

/// <summary>
/// Writes a schemaCoverage root with one empty component element per counted type or element
/// declaration; for example, a complex type counted 3 times gives kind="complexType" and count="3".
/// </summary>
public virtual void notifyValidationStatistics(java.util.Map statistics) {
if (writer == null) {
throw new java.lang.IllegalStateException("No writer has been set");
}
try {
writer.writeStartDocument();
writer.writeStartElement("schemaCoverage");
java.util.Iterator iter = statistics.entrySet().iterator();
while (iter.hasNext()){
java.util.Map.Entry entry = (java.util.Map.Entry)iter.next();
net.sf.saxon.type.SchemaComponent comp = (net.sf.saxon.type.SchemaComponent)entry.getKey();
// Each map value must be an Integer, otherwise this cast fails.
int count = ((java.lang.Integer)entry.getValue()).intValue();
string kind = null;
string ns = null;
string name = null;
// Only schema types and element declarations set kind, namespace and name; no component element
// is written for any other component.
if (comp is net.sf.saxon.type.SchemaType) {
kind = !((net.sf.saxon.type.SchemaType)comp).isComplexType() ? "simpleType" : "complexType";
ns = ((net.sf.saxon.type.SchemaType)comp).getTargetNamespace();
name = ((net.sf.saxon.type.SchemaType)comp).getName();
}
else
{
if (comp is com.weldelia.ee.schema.ElementDecl) {
kind = "element";
ns = ((com.weldelia.ee.schema.ElementDecl)comp).getTargetNamespace();
name = ((com.weldelia.ee.schema.ElementDecl)comp).getName();
}
}
if (kind == null) {
continue;
}

writer.writeEmptyElement("component");
writer.writeAttribute("kind", kind);
writer.writeAttribute("namespace", ns);
writer.writeAttribute("name", name);
// Appending to an empty builder turns the count into its decimal text.
writer.writeAttribute("count", new java.lang.StringBuilder().append(count).append("").toString());
}

writer.writeEndElement();
writer.writeEndDocument();
writer.close();
}
catch (javax.xml.stream.XMLStreamException e) {
javax.xml.stream.XMLStreamException xe = e;
// Stream write failures are rethrown as an XPathException, with the original kept as the cause.
throw new net.sf.saxon.trans.XPathException("Failure to write to statistics report file", xe);
}
}
}
}
