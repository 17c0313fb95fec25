/*
 * Models one node of a streamed tree that keeps only its kind, name, type annotation, an optional
 * string value, a parent link and a document-order number. setParent hooks the node under a
 * parent, copies that parent's root and draws the next node number from it, and the system ID,
 * name pool, configuration and tree info are all read through that root. Navigation covers only
 * the upward and self axes, and the node reports no children, attributes or namespace
 * declarations. Equality, document order and generated IDs are worked out from the node kind, the
 * parent and, for attributes and namespaces, their index within the parent element. Most item and
 * sequence members hand off to the interface default helpers, so the node acts as a one-item
 * sequence.
 */
namespace com.weldelia.ee.stream.om;

using IKVM.Attributes;
using java.lang;
using java.util;
using java.util.function;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using org.xml.sax;
using System.Collections;
using System.Runtime.CompilerServices;

[Implements(new string[] {"net.sf.saxon.om.NodeInfo"})]
public class FleetingNode : Object, NodeInfo, Source, Item, GroundedValue, Sequence, Iterable, IEnumerable, Location, SourceLocator, Locator {
        
    // Null for a document node; getDepth and the ancestor and parent axes stop climbing at the
    // node whose parent is null.
    private FleetingNode parent;
    // Shared by every node of one document; setParent copies it from the parent, so a node's root
    // is the same object as its parent's root.
    protected internal FleetingDocumentNode root;
    private int nodeKind;
    private NodeName nodeName;
    private SchemaType typeAnnotation;
    // Null until setStringValue is called; getStringValue throws while it stays null.
    private CharSequence stringValue;
    // Taken from the root's counter in setParent and written after the "f" in generateId, so nodes
    // of one document get distinct IDs.
    private int nodeNumber;
    
        public int getNodeKind() {
            return nodeKind;
        }

    [LineNumberTable(184)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual string getBaseURI() {
            return Navigator.getBaseURI(this);
        }

    public SchemaType getSchemaType() {
            return typeAnnotation;
        }

    // Declares no namespaces: null is returned and the buffer is left untouched.
    public virtual NamespaceBinding[] getDeclaredNamespaces(NamespaceBinding[] buffer) {
            return null;
        }
        
        /**
 * Called internally when the node is opened, to set its position in the document order sequence
 * and to define its parent node.
 */

    [LineNumberTable(new byte[] {39, 103, 108, 113})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void setParent(FleetingNode parent) {
            this.parent = parent;
            // The root has to be copied before the next line runs, because the node number comes
            // from the parent's root; the parent must therefore already have a root.
            this.root = parent.root;
            this.nodeNumber = root.allocateNodeNumber();
        }

    public virtual void setStringValue(CharSequence stringValue) {
            this.stringValue = stringValue;
        }

    [LineNumberTable(447)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
    public virtual AtomicSequence atomize() {
            // Atomization depends entirely on the schema type, so setTypeAnnotation has to be
            // called before atomize is used.
            return typeAnnotation.atomize(this);
        }

    [LineNumberTable(new byte[] {159, 177, 104})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public FleetingNode()
    {
    }

    public virtual void setNodeKind(int nodeKind) {
        this.nodeKind = nodeKind;
    }

    public virtual void setNodeName(NodeName name) {
        nodeName = name;
    }

    public virtual void setTypeAnnotation(SchemaType typeAnnotation) {
        this.typeAnnotation = typeAnnotation;
    }

    [LineNumberTable(76)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual int getDepth() {
        // Counts the steps up to the parent-less node: the document gives 0, its child element 1
        // and that element's attribute 2.
        return parent == null ? 0 : parent.getDepth() + 1;
    }

    public NodeInfo getParent() {
        return parent;
    }

    [LineNumberTable(372)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string getURI() {
        // Unnamed nodes give "" instead of null, which lets equals and compareOrder call Equals on
        // the result directly.
        return nodeName != null ? nodeName.getURI() : "" ;
    }

    [LineNumberTable(358)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string getLocalPart() {
        return nodeName != null ? nodeName.getLocalPart() : "" ;
    }

    [LineNumberTable(171)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual string getSystemId() {
        // The system ID always comes from the root; setSystemId below does nothing, so it cannot
        // be changed per node.
        return root.getSystemId();
    }
        
        /**
 * Determine whether this is the same node as another node
 * @param other the node to be compared with this node
 * @return true if both objects represent the same node
 */
    [LineNumberTable(new byte[] {91, 100, 98, 107, 103, 97, 114, 127, 21, 116, 255, 5, 60, 225, 70})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public sealed override bool equals(object other) {
        // The same object is equal to itself, whatever its kind.
        if (this == other) {
            return true;
        }

        if (other is FleetingNode) {
            FleetingNode otherNode = (FleetingNode) other;
            // Because && binds tighter than ||, there are two cases: two attributes with the same
            // parent object, URI and local name, or two namespace nodes with the same parent
            // object and local name (the prefix). Distinct element, text, comment or document
            // objects are never equal.
            return
                    getNodeKind() == Type.ATTRIBUTE &&
                            otherNode.getNodeKind() == Type.ATTRIBUTE &&
                            getParent() == otherNode.getParent() &&
                            getURI().Equals(otherNode.getURI()) &&
                            getLocalPart().Equals(otherNode.getLocalPart()) ||

                            getNodeKind() == Type.NAMESPACE &&
                            otherNode.getNodeKind() == Type.NAMESPACE &&
                            getParent() == otherNode.getParent() &&
                            getLocalPart().Equals(otherNode.getLocalPart());

        } else {
            return false;
        }

    }

        /**
 * Determine the relative position of this node and another node, in document order.
 * The other node will always be in the same document.
 *
 * @param other The other node, whose position is to be compared with this node
 * @return -1 if this node precedes the other node, +1 if it follows the other
 * node, or 0 if they are the same node.
 */
    [LineNumberTable(new byte[] {160, 101, 105, 130, 159, 39, 130, 115, 110, 130, 175, 105, 130, 105, 130, 203, 130, 
        108, 179, 125, 125, 137, 148, 106, 115, 130, 148, 110, 130, 175, 106, 179, 119, 119, 137, 148, 105, 115, 130, 
        148, 110, 130, 207})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int compareOrder(NodeInfo other)
    {
        // Gives 0 only when equals holds; the switch then returns -1 or +1. For example, an
        // element against its own attribute returns -1.
        if (equals(other))
            return 0;
        switch (getNodeKind())
        {
            // A document node comes before every other node.
            case Type.DOCUMENT:
                return -1;
            case Type.ELEMENT:
                // For an attribute or namespace node: if this element owns it, the element comes
                // first; otherwise this element is compared with the owning element.
                if (other.getNodeKind() == Type.ATTRIBUTE || other.getNodeKind() == Type.NAMESPACE)
                {
                    if (equals(other.getParent()))
                        return -1;
                    return compareOrder(other.getParent());
                }
                // Between an element and any other node the result rests only on ancestry, with
                // the ancestor first; nodes that are not related this way raise
                // IllegalStateException.
                if (Navigator.isAncestorOrSelf(this, other))
                    return -1;
                if (Navigator.isAncestorOrSelf(other, this))
                    return 1;
                throw new IllegalStateException();
            // Text, processing-instruction and comment nodes are always reported as coming after
            // the other node.
            case Type.TEXT:
            case Type.PROCESSING_INSTRUCTION:
            case Type.COMMENT:
                return 1;
            case Type.ATTRIBUTE:
                if (other.getNodeKind() == Type.ATTRIBUTE)
                {
                    if (getParent().equals(other.getParent()))
                    {
                        // Two attributes of one element are ordered by their index in that
                        // element: indexes 0 and 2 give -1. Equal indexes give 1, but equals has
                        // already sent back 0 for the same attribute.
                        int thisIndex = ((FleetingElementNode) getParent()).getAttributeIndex(getURI(), getLocalPart());
                        int otherIndex = ((FleetingElementNode) getParent()).getAttributeIndex(other.getURI(), other.getLocalPart());
                        return thisIndex < otherIndex ? -1 : 1;
                    }
                    return getParent().compareOrder(other.getParent());
                }
                if (other.getNodeKind() == Type.NAMESPACE)
                {
                    // Within one element, attributes come after its namespace nodes.
                    if (getParent().equals(other.getParent()))
                        return 1;
                    return getParent().compareOrder(other.getParent());
                }
                // An attribute comes after its own element; against any other node it takes its
                // element's position.
                if (other.equals(getParent()))
                    return 1;
                return getParent().compareOrder(other);
            case Type.NAMESPACE:
                if (other.getNodeKind() == Type.NAMESPACE)
                {
                    if (getParent().equals(other.getParent()))
                    {
                        // Namespace nodes of one element are ordered by the index of their prefix
                        // in that element.
                        int thisIndex = ((FleetingElementNode) getParent()).getNamespaceNodeIndex(getLocalPart());
                        int otherIndex = ((FleetingElementNode) getParent()).getNamespaceNodeIndex(other.getLocalPart());
                        return thisIndex < otherIndex ? -1 : 1;
                    }
                    return getParent().compareOrder(other.getParent());
                }
                if (other.getNodeKind() == Type.ATTRIBUTE)
                {
                    // Within one element, namespace nodes come before its attributes.
                    if (getParent().equals(other.getParent()))
                        return -1;
                    return getParent().compareOrder(other.getParent());
                }
                // A namespace node comes after its own element; against any other node its element
                // decides the order.
                if (other.equals(getParent()))
                    return 1;
                return getParent().compareOrder(other);
            default:
                throw new IllegalStateException();
        }
    }

    [LineNumberTable(420)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual NamePool getNamePool() {
        return root.getNamePool();
    }

    [LineNumberTable(409)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual Configuration getConfiguration() {
        return root.getConfiguration();
    }
        
        /**
 * Return the TreeInfo object describing the tree containing this node
 */

    public virtual TreeInfo getTreeInfo() {
            // The root also serves as the TreeInfo, so the document number used in generateId
            // comes from it.
            return root;
        }

    public virtual NodeInfo head() {
            return this;
        }

    [LineNumberTable(56)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual UnfailingIterator iterate() {
            // A node as a sequence is a singleton, so iteration gives back exactly this node.
            return SingletonIterator.makeIterator(this);
        }

    public virtual int getNodeNumber() {
        return nodeNumber;
    }

    public virtual Location saveLocation() {
        return this;
    }
        
        /**
 * Return the character value of the node.
 * @return the string value of the node
 */

    [LineNumberTable(new byte[] {160, 190, 112, 144})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string getStringValue()
    {
        if (stringValue == null)
        {
            // Streamed nodes do not keep their content, so the string value exists only when a
            // value was set through setStringValue.
            throw new UnsupportedOperationException("The string value of a streamed node is not available");
        }
        return stringValue.toString();
    }
        
    // Reports true even for unnamed nodes, for which getFingerprint then returns -1.
    public virtual bool hasFingerprint() => true;

    [LineNumberTable(new byte[] {160, 226, 104, 130})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int getFingerprint() {
        // Named nodes get their fingerprint by registering or looking up the name in the root's
        // name pool.
        return nodeName == null ? -1 : nodeName.obtainFingerprint(getNamePool());
    }

    [LineNumberTable(386)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string getDisplayName() {
        return nodeName != null ? nodeName.getDisplayName() : "" ;
    }

    [LineNumberTable(398)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string getPrefix() {
        return nodeName != null ? nodeName.getPrefix() : "" ;
    }

    [LineNumberTable(new byte[] {159, 23, 67, 110, 134, 159, 29, 106, 134, 240, 69, 106, 138, 240, 69, 175, 170, 
        166, 166, 191, 22})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual AxisIterator iterateAxis(byte axisNumber, NodeTest nodeTest)
    {
        // Converts the byte to a signed value before it is compared with the AxisInfo constants
        // and used to index axisName.
        int axis = (sbyte)axisNumber;
        // Axes that can never hold nodes for this node kind stop here with an empty iterator.
        if (AxisInfo.isAlwaysEmpty(axis, getNodeKind()))
            return EmptyIterator.OfNodes.THE_INSTANCE;
        switch (axis)
        {
            // Only upward and self axes are served: ancestor, ancestor-or-self, parent and self.
            // The attribute and namespace axes always give nothing, and every other axis throws SXST0061.
            case AxisInfo.ANCESTOR:
                // The document node has no ancestors, and its ancestor-or-self is
                // just itself.
                if (getNodeKind() == Type.DOCUMENT)
                    return EmptyIterator.OfNodes.THE_INSTANCE;
                // false leaves this node out of the enumeration; AxisFilter then keeps only the
                // ancestors that pass nodeTest.
                return (AxisIterator) new Navigator.AxisFilter((AxisIterator) new Navigator.AncestorEnumeration(this, false), nodeTest);
            case AxisInfo.ANCESTOR_OR_SELF:
                if (getNodeKind() == Type.DOCUMENT)
                    return Navigator.filteredSingleton(this, nodeTest);
                return (AxisIterator) new Navigator.AxisFilter((AxisIterator) new Navigator.AncestorEnumeration(this, true), nodeTest);
            case AxisInfo.ATTRIBUTE:
            case AxisInfo.NAMESPACE:
                return EmptyIterator.OfNodes.THE_INSTANCE;
            case AxisInfo.PARENT:
                // Gives the parent, or nothing, depending on whether it passes nodeTest.
                return Navigator.filteredSingleton(getParent(), nodeTest);
            case AxisInfo.SELF:
                return Navigator.filteredSingleton(this, nodeTest);
            default:
                // Forward, sibling and descendant axes fail at run time with the SXST0061 error
                // code, wrapped in UnsupportedOperationException.
                throw new UnsupportedOperationException(new XPathException("Navigation using " + AxisInfo.axisName[axis] + " axis is not supported from a streamed input node", "SXST0061"));
        }
    }

    public virtual string getAttributeValue(string uri, string local) {
        // Attribute values are not kept on streamed nodes, so every lookup returns null.
        return null;
    }

    public virtual NodeInfo getRoot() {
        return root;
    }
        
        /**
 * Determine whether the node has any children.
 *
 * @return True if the node has one or more children
 */

    public virtual bool hasChildNodes() {
            // Overridden by FleetingParentNode, which returns its own flag as set by
            // setHasChildren.
            return false;
        }
        
        /**
 * Get a character string that uniquely identifies this node and that collates nodes
 * into document order
 *
 * @param buffer a buffer to which the unique identifier will be appended
 */
    [LineNumberTable(new byte[] {161, 198, 159, 7, 108, 104, 127, 28, 133, 108, 104, 127, 22, 133, 127, 16, 130, 
        127, 16, 159, 8})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void generateId(FastStringBuffer buffer) {
            // IDs sort in document order within a document: document number 7 and node number 12
            // give "s7f12", that element's attribute at index 1 gives "s7f12a1", and a namespace
            // node at index 0 gives "s7f12n0".
            switch (getNodeKind()) {
                case Type.ATTRIBUTE:
                    getParent().generateId(buffer);
                    buffer.append('a');
                    buffer.append(((FleetingElementNode) getParent()).getAttributeIndex(getURI(), getLocalPart()) + "");
                    break;
                case Type.NAMESPACE:
                    getParent().generateId(buffer);
                    buffer.append('n');
                    buffer.append(((FleetingElementNode) getParent()).getNamespaceNodeIndex(getLocalPart()) + "");
                    break;
                case Type.DOCUMENT:
                    // A document writes only its "s" part, so its ID is a prefix of every ID in
                    // that document.
                    buffer.append("s" + Math.abs(getTreeInfo().getDocumentNumber()) + "");
                    break;
                default:
                    // Math.abs turns a negative document number such as -7 into "s7".
                    buffer.append("s" + Math.abs(getTreeInfo().getDocumentNumber()) + "");
                    buffer.append("f" + nodeNumber + "");
                    break;
            }
        }

    public virtual bool isStreamed() {
            return true;
        }

    // Ignored: the system ID always comes from the root.
    public virtual void setSystemId(string systemId) {
            // no-op
        }

    [LineNumberTable(652)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual CharSequence getStringValueCS() {
            // Turns the stored sequence into a string before returning it.
            return (CharSequence) stringValue.toString();
        }

    [HideFromJava]
    public virtual Iterable asIterable() {
        // This member and the members that follow hand their work to the default helpers of the
        // item, sequence and node interfaces, with this node as the single item.
        return GroundedValue.defaultAsIterable(this);
    }

    [HideFromJava]
    public virtual GroundedValue materialize() {
        return GroundedValue.defaultMaterialize(this);
    }

    [HideFromJava]
    public virtual Sequence makeRepeatable() {
        return Sequence.defaultMakeRepeatable(this);
    }

    [HideFromJava]
    public virtual Iterator iterator() {
        return Item.defaultIterator(this);
    }

    [HideFromJava]
    public virtual void forEach(Consumer action) {
        Iterable.defaultForEach(this, action);
    }

    [HideFromJava]
    public virtual Spliterator spliterator() {
        return Iterable.defaultSpliterator(this);
    }

    [HideFromJava]
    public virtual Item itemAt(int i) {
        return Item.defaultItemAt(this, i);
    }

    [HideFromJava]
    public virtual GroundedValue subsequence(int start, int length) {
        return Item.defaultSubsequence(this, start, length);
    }

    [HideFromJava]
    public virtual int getLength() {
        return Item.defaultGetLength(this);
    }

    [HideFromJava]
    public virtual bool effectiveBooleanValue() {
        return GroundedValue.defaultEffectiveBooleanValue(this);
    }

    [HideFromJava]
    public virtual GroundedValue reduce() {
        return Item.defaultReduce(this);
    }

    [HideFromJava]
    public virtual string toShortString() {
        return NodeInfo.defaultToShortString(this);
    }

    [HideFromJava]
    public virtual Genre getGenre() {
        return NodeInfo.defaultGetGenre(this);
    }

    [HideFromJava]
    public virtual string getPublicId() {
        return NodeInfo.defaultGetPublicId(this);
    }

    [HideFromJava]
    public virtual int getLineNumber() {
        return NodeInfo.defaultGetLineNumber(this);
    }

    [HideFromJava]
    public virtual int getColumnNumber() {
        return NodeInfo.defaultGetColumnNumber(this);
    }

    [HideFromJava]
    public virtual bool isSameNodeInfo(NodeInfo other) {
        return NodeInfo.defaultIsSameNodeInfo(this, other);
    }

    [HideFromJava]
    public virtual AxisIterator iterateAxis(byte axisNumber) {
        return NodeInfo.defaultIterateAxis(this, axisNumber);
    }

    [HideFromJava]
    public virtual void copy(Receiver output, int copyOptions, Location location) {
        NodeInfo.defaultCopy(this, output, copyOptions, location);
    }

    [HideFromJava]
    public virtual bool isId() {
        return NodeInfo.defaultIsId(this);
    }

    [HideFromJava]
    public virtual bool isIdref() {
        return NodeInfo.defaultIsIdref(this);
    }

    [HideFromJava]
    public virtual bool isNilled() {
        return NodeInfo.defaultIsNilled(this);
    }

    [HideFromJava]
    IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => new ikvm.lang.IterableEnumerator(this);

    int NodeInfo.hashCode() => Object.instancehelper_hashCode(this);

    // Each interface's head and iterate are mapped to this class's own versions, which return the
    // narrower node and iterator types.
    Item Item.head() => head();

    Item GroundedValue.head() => head();

    Item Sequence.head() => head();

    SequenceIterator Sequence.iterate() => iterate();
        
}
