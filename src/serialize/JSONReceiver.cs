/*
 * Turns tree events for elements in the XSLT JSON namespace into JSON text gathered in a buffer,
 * which getJsonString returns. startElement writes separators, map keys and openings, characters
 * supplies the contents of values, and endElement writes the closings. The stack of open names and
 * the atStart flag steer all three. Keys are read through the pipeline's StartTagBuffer, since
 * attribute events are ignored. open or startDocument must run first so the buffer exists.
 */
namespace com.weldelia.serialize {
[IKVM.Attributes.Implements(new string[]{"net.sf.saxon.event.Receiver"})]
public class JSONReceiver : java.lang.Object, net.sf.saxon.@event.Receiver{
private net.sf.saxon.@event.PipelineConfiguration pipe;
private net.sf.saxon.tree.util.FastStringBuffer buffer;
// Open element names; the top is the value being written and the one below it is its container.
private java.util.Stack stack;
// True when the next value is the first in its container, so no comma goes before it.
private bool atStart;
private net.sf.saxon.@event.StartTagBuffer startTagBuffer;
private bool indenting;

public JSONReceiver(net.sf.saxon.@event.PipelineConfiguration pipe) {
this.stack = new java.util.Stack();
this.atStart = true;
this.indenting = false;
this.setPipelineConfiguration(pipe);
}
public virtual void setIndenting(bool indenting)
{
this.indenting = indenting;
}
public virtual string getJsonString()
{
return this.buffer.toString();
}

public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
{
this.pipe = pipe;
// Looked up by class name and may be absent here; startElement tries again when a key is needed.
this.startTagBuffer = (net.sf.saxon.@event.StartTagBuffer)pipe.getComponent(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.StartTagBuffer>.Value.getName());
}

// Starts a new line with two spaces per level; for example, depth 3 gives six spaces.
private void indent(int depth)
{
this.buffer.append('\n');
int  i;
for (i = 0; i < depth; i++) {
this.buffer.append("  ");
}
}

public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
{
return this.pipe;
}

public virtual void setSystemId(string systemId)
{
}

public virtual bool isIndenting()
{
return this.indenting;
}

public virtual void open()
{
// open always replaces the buffer, discarding earlier output, while startDocument only creates one
// if none exists.
this.buffer = new net.sf.saxon.tree.util.FastStringBuffer(1024);
}

public virtual void startDocument(int properties)
{
if (this.buffer == null) {
this.buffer = new net.sf.saxon.tree.util.FastStringBuffer(1024);
}
}

public virtual void endDocument()
{
}

public virtual void setUnparsedEntity(string name, string systemID, string publicID)
{
}

public virtual void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location locationId, int properties)
{
// Computed before the push so it tests the parent: members of a map need a key.
bool afterMap = !this.stack.empty() &&
 global::java.lang.String.instancehelper_equals(((net.sf.saxon.om.NodeName) this.stack.peek()).getLocalPart(), "map");
this.stack.push(elemName);
if (!elemName.hasURI("http://www.w3.org/2013/XSL/json")) {
throw new net.sf.saxon.trans.XPathException("xml-to-json: element found in wrong namespace: " +
 elemName.getStructuredQName().getEQName());
}
// For example, unindented, take a map holding a string with key a and text x. The map writes {.
// The string sees atStart true, so it writes no comma, then "a": and a quote. characters adds x,
// and the two end tags give {"a":"x"}.
if (!this.atStart) {
this.buffer.append(',');
if (this.indenting) {
this.indent(this.stack.size());
}
}
if (afterMap) {
if (this.startTagBuffer == null) {
this.startTagBuffer = (net.sf.saxon.@event.StartTagBuffer)this.pipe.getComponent(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.StartTagBuffer>.Value.getName());
}
string key = this.startTagBuffer.getAttribute("", "key");
this.buffer.append('\"');
this.appendJsonEscaped(key);
this.buffer.append('\"');
this.buffer.append(this.indenting ? " : " : ":");
}
string local = elemName.getLocalPart();
if (global::java.lang.String.instancehelper_equals(local, "array")) {
if (this.indenting) {
this.indent(this.stack.size());
this.buffer.append("[ ");
} else {
this.buffer.append('[');
}
// Containers reset atStart so their first member gets no comma.
this.atStart = true;
} else if (global::java.lang.String.instancehelper_equals(local, "map")) {
if (this.indenting) {
this.indent(this.stack.size());
this.buffer.append("{ ");
} else {
this.buffer.append('{');
}
this.atStart = true;
} else if (global::java.lang.String.instancehelper_equals(local, "null")) {
this.buffer.append("null");
this.atStart = false;
} else if (global::java.lang.String.instancehelper_equals(local, "string")) {
this.buffer.append('"');
this.atStart = false;
} else {
this.atStart = false;
}
}

public virtual void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBinding, int properties)
{
}

public virtual void attribute(net.sf.saxon.om.NodeName attName, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
{
}

public virtual void startContent()
{
}

public virtual void endElement()
{
net.sf.saxon.om.NodeName name = (net.sf.saxon.om.NodeName) this.stack.pop();
string local = name.getLocalPart();
if (global::java.lang.String.instancehelper_equals(local, "array")) {
this.buffer.append(this.indenting ? " ]" : "]");
} else if (global::java.lang.String.instancehelper_equals(local, "map")) {
this.buffer.append(this.indenting ? " }" : "}");
} else if (global::java.lang.String.instancehelper_equals(local, "string")) {
// The opening quote was written by startElement, so the closing quote is written here.
this.buffer.append('"');
}
// Whatever closed, the next sibling needs a comma.
this.atStart = false;
}

public virtual void characters(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
{
// Number and boolean text is copied as is and string text is escaped. Text under any other
// element, such as whitespace between members, is dropped.
string local = ((net.sf.saxon.om.NodeName) this.stack.peek()).getLocalPart();
if (global::java.lang.String.instancehelper_equals(local, "boolean") || global::java.lang.String.instancehelper_equals(local, "number")) {
this.buffer.append(chars);
} else if (global::java.lang.String.instancehelper_equals(local, "string")) {
this.appendJsonEscaped(chars.toString());
}
}

private void appendJsonEscaped(string value)
{
if (value == null) {
this.buffer.append(value);
return;
}
int  i;
for (i = 0; i < value.Length; i++) {
char c = value[i];
switch (c) {
case '"': this.buffer.append("\\\""); break;
case '\\': this.buffer.append("\\\\"); break;
case '\n': this.buffer.append("\\n"); break;
case '\r': this.buffer.append("\\r"); break;
case '\t': this.buffer.append("\\t"); break;
case '\b': this.buffer.append("\\b"); break;
case '\f': this.buffer.append("\\f"); break;
default:
if (c < 0x20) {
this.buffer.append("\\u" + ((int)c).ToString("x4"));
} else {
this.buffer.append(c);
}
break;
}
}
}

public virtual void processingInstruction(string name, java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
{
}

public virtual void comment(java.lang.CharSequence content, net.sf.saxon.expr.parser.Location locationId, int properties)
{
}

public virtual void close()
{
}

public virtual bool usesTypeAnnotations()
{
return false;
}

public virtual string getSystemId()
{
return null;
}
}
}
