/*
 * Holds back each startContent event until the next event shows whether the element has content,
 * then tells the downstream StartTagBuffer through setHasChildren before passing startContent on.
 * The pending flag is the only state. startContent sets it, and flush clears it once it has sent
 * the flag and the delayed startContent. A child element, text, processing instruction or comment
 * counts as content. An endElement that comes straight after startContent marks the element as
 * empty. For example, the events for <a/> arrive as startElement, startContent, endElement and
 * leave as startElement, setHasChildren(false), startContent, endElement.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using wrapper = com.weldelia.ee.stream.ContentDetector;
using CharSequence = java.lang.CharSequence;
using Configuration = net.sf.saxon.Configuration;
using ProxyReceiver = net.sf.saxon.@event.ProxyReceiver;
using Receiver = net.sf.saxon.@event.Receiver;
using StartTagBuffer = net.sf.saxon.@event.StartTagBuffer;
using NodeName = net.sf.saxon.om.NodeName;
using Location = net.sf.saxon.expr.parser.Location;
using XPathException = net.sf.saxon.trans.XPathException;
using SchemaType = net.sf.saxon.type.SchemaType;

namespace com.weldelia.ee.stream {
[IKVM.Attributes.SourceFile("ContentDetector.java")]
public class ContentDetector : ProxyReceiver {
    
    /// <summary>
    /// True from a held-back startContent until the next event settles whether the open element has
    /// children.
    /// </summary>
    private bool pending;
    
    /// <summary>
    /// The receiver must be a StartTagBuffer, because flush casts nextReceiver to that type.
    /// </summary>
    [LineNumberTable(new byte[] { 159, 163, 233, 61, 199 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ContentDetector(StartTagBuffer nextReceiver) : 
            base(nextReceiver) {
        this.pending = false;
    }
    
    /// <summary>
    /// Does nothing unless a startContent is pending. Otherwise it records the child flag on the
    /// buffer, clears pending and only then sends the delayed startContent.
    /// </summary>
    [LineNumberTable(new byte[] { 159, 119, 130, 104, 113, 103, 141 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    private void flush(bool hasChildren) {
        if (this.pending) {
            ((StartTagBuffer)(object)this.nextReceiver).setHasChildren(hasChildren);
            this.pending = false;
            // Sent after setHasChildren, so the buffer already knows about children when content
            // starts.
            this.nextReceiver.startContent();
        }
    }
    
    [LineNumberTable(new byte[] { 159, 175, 103, 103, 114 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void startElement(NodeName elemName, SchemaType typeCode, Location location, 
            int properties) {
        // A nested element means the pending parent has children. The new element stays not
        // pending until its own startContent arrives.
        this.flush(true);
        this.pending = false;
        this.nextReceiver.startElement(elemName, typeCode, location, properties);
    }
    
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void startContent() {
        // Not passed on here. flush sends it once the next event is known.
        this.pending = true;
    }
    
    [LineNumberTable(new byte[] { 5, 103, 109 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void endElement() {
        // Reaching the end with startContent still pending means nothing came in between, so the
        // element is reported as having no children.
        this.flush(false);
        this.nextReceiver.endElement();
    }
    
    [LineNumberTable(new byte[] { 159, 126, 74, 103, 127, 7 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void characters(CharSequence chars, Location locationId, int properties) {
        // Text counts as a child, so the open element is flagged as having children before the
        // text is passed on.
        this.flush(true);
        this.nextReceiver.characters(chars, locationId, properties);
    }
    
    [LineNumberTable(new byte[] { 159, 124, 138, 103, 127, 9 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void processingInstruction(string target, CharSequence data, Location locationId, 
            int properties) {
        // A processing instruction also counts as a child of the pending element.
        this.flush(true);
        this.nextReceiver.processingInstruction(target, data, locationId, properties);
    }
    
    [LineNumberTable(new byte[] { 159, 122, 170, 103, 127, 7 })]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void comment(CharSequence chars, Location locationId, int properties) {
        // A comment also marks the pending element as having children.
        this.flush(true);
        this.nextReceiver.comment(chars, locationId, properties);
    }
}

} // namespace com.weldelia.ee.stream
