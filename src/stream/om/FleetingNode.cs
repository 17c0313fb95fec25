using System;
namespace com.weldelia.stream.om
{
	
	using IKVM.Attributes;
	
	using IllegalStateException = java.lang.IllegalStateException;
	using UnsupportedOperationException = java.lang.UnsupportedOperationException;
	using Sequence = net.sf.saxon.om.Sequence;
	using AxisInfo = net.sf.saxon.om.AxisInfo;
	using DocumentInfo = net.sf.saxon.om.DocumentInfo;
	using Item = net.sf.saxon.om.Item;
	using NamePool = net.sf.saxon.om.NamePool;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
	using PullEvent = net.sf.saxon.evpull.PullEvent;
	using Receiver = net.sf.saxon.@event.Receiver;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using AnyChildNodeTest = net.sf.saxon.pattern.AnyChildNodeTest;
	using AnyNodeTest = net.sf.saxon.pattern.AnyNodeTest;
	using LocalNameTest = net.sf.saxon.pattern.LocalNameTest;
	using NameTest = net.sf.saxon.pattern.NameTest;
	using NamespaceTest = net.sf.saxon.pattern.NamespaceTest;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Configuration = net.sf.saxon.Configuration;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using Type = net.sf.saxon.type.Type;
	using XPathException = net.sf.saxon.trans.XPathException;
	using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
	using AncestorEnumeration = net.sf.saxon.tree.util.Navigator.AncestorEnumeration;
	using AxisFilter = net.sf.saxon.tree.util.Navigator.AxisFilter;
	using EmptyAxisIterator = net.sf.saxon.tree.iter.EmptyAxisIterator;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	using Navigator = net.sf.saxon.tree.util.Navigator;
	using SingletonIterator = net.sf.saxon.tree.iter.SingletonIterator;
	
	/// <summary> A streamed node in the fleeting view of the streamed document. The term "fleeting node" refers to a node that exists
	/// only as long as it is current during the processing of a stream.<p>
	/// These nodes differ from the transient nodes created during the tree-building phase when lazy construction is used,
	/// in that the construction functions are disabled; we live in a push environment.</p>
	/// </summary>
	[Implements(new System.String[]{"net.sf.saxon.om.NodeInfo"})]
	public class FleetingNode:java.lang.Object, Sequence, PullEvent, Item, javax.xml.transform.Source, NodeInfo
	{

        public virtual DocumentInfo getDocumentRoot()
		{
			return root;
		}
		
		public virtual int getNodeKind()
		{
			return nodeKind;
		}
		// The node is configured through the setters after construction and cannot answer
		// document-level questions until it has a root.
		[LineNumberTable(34)]
		public FleetingNode()
		{
		}
		// The parent must be non-null and already attached to a document. The root is copied from
		// the parent and must be set before allocateNodeNumber is called on it, so the order of
		// these two steps matters.
		[LineNumberTable(new byte[]{6, 103, 108, 113})]
		public virtual void  setParent(FleetingNode parent)
		{
			this.parent = parent;
			root = parent.root;
			nodeNumber = root.allocateNodeNumber();
		}
		
		public virtual void  setNodeKind(int nodeKind)
		{
			this.nodeKind = nodeKind;
		}
		
		public virtual void  setNodeName(NodeName name)
		{
			nodeName = name;
		}
		
		public virtual void  setTypeAnnotation(SchemaType typeAnnotation)
		{
			this.typeAnnotation = typeAnnotation;
		}
		
		public virtual void  setStringValue(java.lang.CharSequence stringValue)
		{
			this.stringValue = stringValue;
		}
		
		/// <summary> Get the System ID for the document node of the document containing this node.
		/// Note this method is part of the JAXP 1.3 Source interface
		/// </summary>
		/// <returns> The system identifier, or null if not defined
		/// </returns>
        [LineNumberTable(127)]
		public virtual System.String getSystemId()
		{
			return root.getSystemId();
		}
		
		/// <summary>Get the name pool used for the names in this document </summary>
		/// <returns> the name pool
		/// </returns>
        [LineNumberTable(365)]
		public virtual NamePool getNamePool()
		{
			return root.getNamePool();
		}
		
		/// <summary> Get the nameCode of the node. This is used to locate the name in the NamePool.
		/// For unnamed nodes (text nodes and comments) return -1.
		/// </summary>
		/// <returns> an integer identifying the name of the node
		/// </returns>
        [LineNumberTable(276)]
		public virtual int getNameCode()
		{
			// -1 marks an unnamed node, such as text or a comment. getFingerprint relies on this
			// value.
			return nodeName != null?nodeName.allocateNameCode(getNamePool()):- 1;
		}

		/// <summary>Get the configuration used for this document </summary>
		/// <returns> the configuration
		/// </returns>
        [LineNumberTable(355)]
		public virtual Configuration getConfiguration()
		{
			return root.getConfiguration();
		}
		
		/// <summary> Return an iteration over the nodes reached by the given axis from this node</summary>
		/// <param name="axisNumber">the axis to be iterated over, for example
		///                   <see cref="AxisInfo.ANCESTOR"/>, <see cref="AxisInfo.NAMESPACE"/>
		/// </param>
		/// <param name="nodeTest">A pattern to be matched by the returned nodes (often AnyNodeTest)
		/// </param>
		/// <returns> an iterator over the selected nodes. Note that the return type is SequenceIterator, which
		/// is a subtype of Sequence; this means that the result of this method can be used wherever a sequence
		/// is required
		/// </returns>
		/// <seealso cref="AxisInfo">
		/// </seealso>
		[LineNumberTable(new byte[]{159, 28, 68, 110, 136, 159, 29, 106, 136, 240, 69, 106, 138, 240, 69, 175, 170, 168, 168, 159, 22})]
        public virtual AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			
			int axisNo = (int) axisNumber;
			
			if (AxisInfo.isAlwaysEmpty(axisNo, nodeKind))
			{
				return EmptyAxisIterator.emptyAxisIterator();
			}
			switch (axisNo)
			{
				
				case AxisInfo.ANCESTOR: 
					// A document node has no ancestors. For any other node the ancestor chain is
					// walked from getParent, so ancestors must still be linked through setParent.
					return nodeKind == Type.DOCUMENT?EmptyAxisIterator.emptyAxisIterator():new AxisFilter(new AncestorEnumeration(this, false), nodeTest);
				
				case AxisInfo.ANCESTOR_OR_SELF: 
					// For a document node, ancestor-or-self contains only the node itself,
					// filtered by the node test.
					return nodeKind == Type.DOCUMENT?Navigator.filteredSingleton(this, nodeTest):new AxisFilter(new AncestorEnumeration(this, true), nodeTest);
				
				case AxisInfo.PARENT: 
					return Navigator.filteredSingleton(this.getParent(), nodeTest);
				
				// The self axis yields this node alone, filtered by the node test.
				case AxisInfo.SELF: 
					return Navigator.filteredSingleton(this, nodeTest);
				
				// Streamed nodes keep no attributes or namespace bindings, which matches
				// getAttributeValue and getDeclaredNamespaces returning null.
				case AxisInfo.ATTRIBUTE: 
					return EmptyAxisIterator.emptyAxisIterator();
				
				case AxisInfo.NAMESPACE: 
					return EmptyAxisIterator.emptyAxisIterator();
				
				// Every other axis (child, descendant, sibling, following, preceding) would need
				// nodes other than the current one and its ancestors. It fails with
				// UnsupportedOperationException wrapping an XPathException with code SXST0061.
				default: 
					XPathException err = new XPathException("Navigation using " + AxisInfo.axisName[axisNo] + " axis is not supported from a streamed input mode", "SXST0061");
					throw new java.lang.UnsupportedOperationException(err);
				
			}
		}
		
		public virtual NodeInfo getParent()
		{
			return parent;
		}
		
		[LineNumberTable(569)]
		public virtual long getDocumentNumber()
		{
			return root.getDocumentNumber();
		}
		
		public virtual Item head()
		{
			return this;
		}
		
		[LineNumberTable(52)]
		public virtual SequenceIterator iterate()
		{
			return SingletonIterator.makeIterator(this);
		}
		
		/// <summary>Return an iteration over the nodes reached by the given axis from this node</summary>
		/// <param name="axisNumber">the axis to be iterated over
		/// </param>
		/// <returns> an AxisIterator that scans the nodes reached by the axis in turn.
		/// </returns>
		/// <seealso cref="AxisInfo">
		/// </seealso>
		[LineNumberTable(438)]
		public virtual AxisIterator iterateAxis(byte axisNumber)
		{
			
			int axisNo = (int) axisNumber;
			
			// This has the same restrictions as the two-argument form, with AnyNodeTest so that
			// every node on the axis is kept.
			return iterateAxis((byte) axisNo, AnyNodeTest.getInstance());
		}
		
		/// <summary> Get the base URI for this node. This will normally be the URI of the document
		/// entity, in which case it is used directly as the result of the base-uri() function:
		/// but some result documents may not have any base URI.
		/// </summary>
		/// <returns> the base URI of this node
		/// </returns>
        [LineNumberTable(139)]
		public virtual System.String getBaseURI()
		{
			return Navigator.getBaseURI(this);
		}
		
		// No source location is retained for streamed nodes, so -1 is returned for both line and
		// column.
		public virtual int getLineNumber()
		{
			return - 1;
		}
		
		public virtual int getColumnNumber()
		{
			return - 1;
		}
		
		/// <summary> Determine the relative position of this node and another node, in document order.
		/// The other node will always be in the same document.
		/// </summary>
		/// <param name="other">The other node, whose position is to be compared with this node
		/// </param>
		/// <returns> -1 if this node precedes the other node, +1 if it follows the other
		/// node, or 0 if they are the same node. (In this case, isSameNode() will always
		/// return true, and the two nodes will produce the same result for generateId())
		/// </returns>
		[LineNumberTable(214)]
        public virtual int compareOrder(NodeInfo other)
		{
			// Document order cannot be established for streamed nodes, so any caller that sorts or
			// removes duplicates by document order will fail here.
			throw new java.lang.UnsupportedOperationException("Document order is not supported for streamed nodes");
		}
		
		/// <summary> Compare the relative position of this node and another node, in document order.
		/// The other node will always be in the same document.
		/// </summary>
		/// <param name="other">The other node, whose position is to be compared with this node
		/// </param>
		/// <returns> -1 if this node precedes the other node, +1 if it follows the other
		/// node, or 0 if they are the same node. (In this case, isSameNode() will always
		/// return true, and the two nodes will produce the same result for generateId())
		/// </returns>
        [LineNumberTable(236)]
		public virtual int comparePosition(NodeInfo other)
		{
			throw new java.lang.UnsupportedOperationException("Document order is not supported for streamed nodes");
		}
		
		/// <summary> Determine whether this is the same node as another node</summary>
		/// <param name="other">the node to be compared with this node
		/// </param>
		/// <returns> true if this Node object and the supplied Node object represent the
		/// same node in the tree.
		/// </returns>
        [LineNumberTable(109)]
		public virtual bool isSameNodeInfo(NodeInfo other)
		{
			// Node identity is not available. Equality below falls back to object identity
			// instead.
			throw new java.lang.UnsupportedOperationException("Node identity not supported for streamed nodes");
		}
		
		/// <summary> Return the string value of the node. The interpretation of this depends on the type
		/// of node. For an element it is the accumulated character content of the element,
		/// including descendant elements.
		/// (Note that this is not always the same as the result of the dm:string-date() function.)
		/// </summary>
		/// <returns> the string value of the node
		/// </returns>
        [LineNumberTable(new byte[]{160, 141, 112, 144})]
		public virtual System.String getStringValue()
		{
			
			// A null string value means none was supplied through setStringValue. In that case the
			// caller gets an exception rather than an empty string.
			if (stringValue.ToObject() == null)
			{
				throw new java.lang.UnsupportedOperationException("The string value of a streamed node is not available");
			}
			return stringValue.toString();
		}
		
		/// <summary> Get the fingerprint of the node, that is, the name code without its prefix bits.
		/// For unnamed nodes, return -1.
		/// </summary>
		/// <returns> an integer identifying the expanded name of the node
		/// </returns>
        [LineNumberTable(new byte[]{160, 178, 103, 100, 130})]
		public virtual int getFingerprint()
		{
			// The mask keeps the low 20 bits of the name code. For example, 0x300005 gives 5. The
			// -1 case is handled apart because -1 & 0xfffff would give 1048575 rather than -1.
			int nc = getNameCode();
			// might be -1
			return nc == - 1?- 1:nc & 0xfffff;
		}
		
		/// <summary> Get the local part of the name of this node. This is the name after the ":" if any.</summary>
		/// <returns> the local part of the name. For an unnamed node, returns an empty string.
		/// </returns>
        [LineNumberTable(308)]
		public virtual System.String getLocalPart()
		{
			// Unnamed nodes give an empty string here and in the other name accessors, never null.
			return nodeName != null?nodeName.getLocalPart():"";
		}
		
		[LineNumberTable(321)]
        public virtual System.String getURI()
		{
			return nodeName != null?nodeName.getURI():"";
		}
		
		/// <summary> Get the display name of this node. For elements and attributes this is [prefix:]local name.
		/// For unnamed nodes, it is an empty string.
		/// <para>
		/// Uses the name pool in the node's own document.</para>
		/// </summary>
		/// <returns> The display name of this node.
		/// For a node with no name, return an empty string.
		/// </returns>
        [LineNumberTable(334)]
		public virtual System.String getDisplayName()
		{
			return nodeName != null?nodeName.getDisplayName():"";
		}
		
		/// <summary> Get the prefix part of the name of this node. This is the name before the ":" if any.
		/// </summary>
		/// <returns> the prefix part of the name. For an unnamed node, return an empty string.
		/// </returns>
        [LineNumberTable(345)]
		public virtual System.String getPrefix()
		{
			return nodeName != null?nodeName.getPrefix():"";
		}

		/// <summary> Get the type annotation of this node, if any. Returns one of the values Type.UNTYPED,
		/// Type.UNTYPED_ATOMIC, or Type.UNTYPED_ANY if the node has not been validated or if
		/// validation failed. <br/>
		/// </summary>
		/// <returns> the type annotation, if known. This may either be a type annotation actually
		/// recorded with the node, or it may be a default. For example, when an element has no
		/// type annotation (for example, because it has not been validated) the method always
		/// returns UNTYPED.<br/>
		/// If the node has a type annotation not recognized in the static context, returns
		/// UNTYPED
		/// </returns>
		/// <since> 8.4
		/// </since>
		[LineNumberTable(387)]
        public virtual int getTypeAnnotation()
		{
			// setTypeAnnotation must have been called before this; with a null annotation the call
			// throws.
			return typeAnnotation.getFingerprint();
		}
		
		/// <summary> Get the type annotation of the item, as a SchemaType. The method returns null if the type annotation
		/// is one that is unknown in the static context. Returns one of the values
		/// Type.UNTYPED, Type.UNTYPED_ATOMIC, or Type.UNTYPED_ANY if the node has not been validated or if
		/// validation failed.
		/// </summary>
		/// <returns> the type annotation as a SchemaType. Returns null if the type annotation is one that is
		/// unknown in the static context.
		/// </returns>
        public virtual SchemaType getSchemaType()
		{
			return typeAnnotation;
		}
		
		/// <summary> Get the typed value.
		/// <para>
		/// For a node with no typed value, return an empty sequence.</para>
		/// </summary>
		/// <returns> the typed value.
		/// </returns>
		/// <throws>  XPathException if the node has not been validated against a </throws>
		/// <summary>                 schema, or if the value is ill-formed. This will never happen
		/// for a node in a simple tree; but it can happen for (say) a
		/// DOM element node.
		/// </summary>
        [LineNumberTable(414), Throws(new System.String[]{"net.sf.saxon.trans.XPathException"})]
		public virtual AtomicSequence atomize()
		{
			// Atomization is delegated to the schema type, so it has the same precondition as
			// getTypeAnnotation.
			return typeAnnotation.atomize(this);
		}
		
		public virtual System.String getAttributeValue(System.String uri, System.String local)
		{
			return null;
		}
		
		public virtual NodeInfo getRoot()
		{
			return root;
		}
		
		// Children are never held on a fleeting node, so this reports false even for elements.
		public virtual bool hasChildNodes()
		{
			return false;
		}
		[LineNumberTable(new byte[]{161, 187, 127, 11, 127, 6})]
        public virtual void  generateId(FastStringBuffer buffer)
		{
			// The id is "d" plus the document number followed by "f" plus the node number. For
			// example, document 3 and node number 17 give "d3f17". The node number is only
			// assigned in setParent.
			buffer.append("d" + root.getDocumentNumber());
			buffer.append("f" + nodeNumber);
		}
		
		[LineNumberTable(new byte[]{161, 218, 105}), Throws(new System.String[]{"net.sf.saxon.trans.XPathException"})]
		public virtual void  copy(Receiver @out, int copyOptions, int locationId)
		{
			// The copy goes through the generic navigator, so it can only use what this node's
			// accessors allow.
			Navigator.copy(this, @out, copyOptions, locationId);
		}
		
		/// <summary> Get all namespace undeclarations and undeclarations defined on this element.</summary>
		/// <param name="buffer">If this is non-null, and the result array fits in this buffer, then the result
		/// may overwrite the contents of this array, to avoid the cost of allocating a new array on the heap.
		/// </param>
		/// <returns> An array of NamespaceBinding objects representing the namespace declarations and undeclarations present on
		/// this element. For a node other than an element, return null. Returns null in the case of elements that
		/// have no namespace declarations or undeclarations.
		/// </returns>
		public virtual NamespaceBinding[] getDeclaredNamespaces(NamespaceBinding[] buffer)
		{
			return null;
		}
		
		/// <summary> Determine whether the node has the is-id property</summary>
		/// <returns> true if the node is an ID
		/// </returns>
		public virtual bool isId()
		{
			return false;
		}
		
		/// <summary> Determine whether the node has the is-idref property</summary>
		/// <returns> true if the node is an IDREF or IDREFS element or attribute
		/// </returns>
		public virtual bool isIdref()
		{
			return false;
		}
		
		/// <summary> Determine whether the node has the is-nilled property</summary>
		/// <returns> true if the node has the is-nilled property
		/// </returns>
		public virtual bool isNilled()
		{
			return false;
		}
		
		/// <summary> Set the system ID of this node. This method is provided so that a NodeInfo
		/// implements the javax.xml.transform.Source interface, allowing a node to be
		/// used directly as the Source of a transformation</summary>
		public virtual void  setSystemId(System.String systemId)
		{
			// no action, the system ID is held on the document node
		}

        [LineNumberTable(673)]
        public virtual java.lang.CharSequence getStringValueCS()
        {
            // This returns the held string value as a CharSequence.
            return java.lang.CharSequence.Cast(stringValue.toString());
        }

        [HideFromJava]
        bool NodeInfo.equals(System.Object obj)
        {
            // NodeInfo equality is routed to java.lang.Object semantics, so two FleetingNode
            // objects are equal only when they are the same object.
            return java.lang.Object.instancehelper_equals(this, obj);
        }

        [HideFromJava]
        int NodeInfo.hashCode()
        {
            // This is kept consistent with the identity-based equals above.
            return java.lang.Object.instancehelper_hashCode(this);
        }
		
		// The parent is null until setParent is called. The root and nodeNumber are assigned in
		// the same call.
		private FleetingNode parent;
		protected internal FleetingDocumentNode root;
		private int nodeKind;
		private NodeName nodeName;
		private SchemaType typeAnnotation;
		// This may stay null when the string value was never supplied; getStringValue checks for
		// that.
		private java.lang.CharSequence stringValue;
		// This is zero until setParent allocates a number from the root.
		private int nodeNumber;
	}
}
