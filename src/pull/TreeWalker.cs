namespace com.weldelia.pull
{
	#region Imports
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;
	using InnerClassAttribute = IKVM.Attributes.InnerClassAttribute;
	#endregion

	/// <summary>
	/// A TreeWalker is a PullProvider that navigates over a tree, supplying a sequence of events
	/// corresponding to a depth-first walk of the tree
	/// </summary>
	[ImplementsAttribute(new string[] { "net.sf.saxon.pull.PullProvider", "net.sf.saxon.expr.parser.Location" })]
	public class TreeWalker : java.lang.Object, net.sf.saxon.pull.PullProvider, net.sf.saxon.expr.parser.Location
	{
		private net.sf.saxon.om.NodeInfo startNode;
		private net.sf.saxon.om.NodeInfo currentNode;
		private int currentEvent;
		[SignatureAttribute("Ljava/util/Stack<Lnet/sf/saxon/om/FocusIterator;>;")]
		private java.util.Stack iteratorStack = new java.util.Stack();
		private net.sf.saxon.@event.PipelineConfiguration pipe;
		// Scratch array handed to getDeclaredNamespaces on every call, shared across all events of
		// this walker.
		private net.sf.saxon.om.NamespaceBinding[] nsBuffer = new net.sf.saxon.om.NamespaceBinding[10];

		// currentEvent starts at the int default of 0, so a new walker is at START_OF_INPUT
		// without any explicit setup.
		private const int START_OF_INPUT = 0;
		private const int START_DOCUMENT = 2;
		private const int END_DOCUMENT = 3;
		private const int START_ELEMENT = 4;
		private const int END_ELEMENT = 5;
		private const int ATTRIBUTE = 6;
		private const int NAMESPACE = 7;
		private const int TEXT = 8;
		private const int COMMENT = 9;
		private const int PROCESSING_INSTRUCTION = 10;
		private const int END_OF_INPUT = -1;
		
		[LineNumberTable(new byte[] { 159, 190, 104, 184, 142, 206 }), MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.pull.PullProvider makeTreeWalker(net.sf.saxon.om.NodeInfo startNode)
		{
			// Tiny-tree elements and documents get their own walker; any other tiny-tree node kind
			// is delivered as a one-item sequence, and non-tiny nodes use this class.
			if (startNode is net.sf.saxon.tree.tiny.TinyNodeImpl)
			{
				switch (startNode.getNodeKind())
				{
					
					case net.sf.saxon.type.Type.ELEMENT:
					case net.sf.saxon.type.Type.DOCUMENT:  {
						return new TinyTreeWalker(
							(net.sf.saxon.tree.tiny.TinyNodeImpl)startNode);
					}
					
					default:  {
						
						break;
					}
					
				}
				// The single node becomes one item event rather than a tree walk.
				return new PullFromIterator(net.sf.saxon.tree.iter.SingletonIterator.makeIterator(startNode));
			}
			return new TreeWalker(startNode);
		}
		
		[LineNumberTable(new byte[] { 18, 232, 33, 235, 161, 19, 237, 159, 13, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		protected internal TreeWalker(net.sf.saxon.om.NodeInfo startNode)
		{
			this.startNode = startNode;
		}
		
		/// <throws>  XPathException </throws>
		[LineNumberTable(new byte[] { 160, 210, 151, 103, 135, 103, 135 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual int skipToMatchingEnd()
		{
			// Only the event code changes; the child iterator is never pushed, so the next call to
			// next() continues with the following sibling, or ends the input when at startNode.
			switch (currentEvent)
			{
				case START_DOCUMENT:
					currentEvent = END_DOCUMENT;
					return currentEvent;
				
				case START_ELEMENT: 
					currentEvent = END_ELEMENT;
					return currentEvent;

                default:
					throw new java.lang.IllegalStateException("Cannot call skipToMatchingEnd() except when at start of element or document");

            }
		}
		
		/// <summary> Set the pipeline configuration
		/// </summary>
		/// <param name="pipe">the pipeline configuration
		/// </param>
		public virtual void  setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			this.pipe = pipe;
		}
		
		/// <summary>
		/// Get the pipeline configuration
		/// </summary>
		
		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}
		
		/// <summary>Get the next event
		/// </summary>
		/// <returns> an integer code indicating the type of event.  If there are no more events available,
		/// END_OF_INPUT is returned
		/// </returns>
		/// <throws>  IllegalStateException if called after the PullProducer has returned END_OF_INPUT </throws>
		/// <throws>  XPathException if a dynamic error occurs during the evaluation of the stylesheet </throws>
		[LineNumberTable(new byte[] { 47, 159, 35, 108, 159, 41, 103, 130, 103, 130, 103, 130, 104, 130, 104, 130, 103, 130, 167, 199, 114, 141, 113, 104, 159, 21, 103, 130, 103, 130, 104, 130, 168, 135, 108, 109, 140, 105, 137, 135, 231, 70, 109, 110, 103, 137, 108, 110, 137, 167, 167, 113, 113, 107, 108, 109, 108, 110, 137, 135, 135, 113, 113, 111, 137, 135, 135, 159, 21, 103, 130, 103, 130, 104, 130, 168, 231, 70, 103, 167, 176 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual int next()
		{
			switch (currentEvent)
			{
				
				case START_OF_INPUT: 
					currentNode = startNode;
					// Kind codes: 9 document, 1 element, 3 text, 8 comment, 7 processing
					// instruction, 2 attribute, 13 namespace.
					switch (currentNode.getNodeKind())
					{
						
						case net.sf.saxon.type.Type.DOCUMENT: 
							currentEvent = START_DOCUMENT;
							break;
						
						case net.sf.saxon.type.Type.ELEMENT: 
							currentEvent = START_ELEMENT;
							break;
						
						case net.sf.saxon.type.Type.TEXT: 
							currentEvent = TEXT;
							break;
						
						case net.sf.saxon.type.Type.COMMENT: 
							currentEvent = COMMENT;
							break;
						
						case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: 
							currentEvent = PROCESSING_INSTRUCTION;
							break;
						
						case net.sf.saxon.type.Type.ATTRIBUTE: 
							currentEvent = ATTRIBUTE;
							break;
						
						case net.sf.saxon.type.Type.NAMESPACE: 
							currentEvent = NAMESPACE;
							break;
						
					}
					return currentEvent;

				case START_DOCUMENT:
				case START_ELEMENT:
					// The child iterator is wrapped so that current() on it later yields the node
					// whose children are being read; the end event for that parent depends on
					// this.
					net.sf.saxon.om.FocusTrackingIterator iter = new net.sf.saxon.om.FocusTrackingIterator(
							currentNode.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD));
					// Each stack entry is the child iterator of one open element or document, so
					// the stack depth equals the nesting below startNode.
					iteratorStack.push(iter);
					currentNode = (net.sf.saxon.om.NodeInfo)iter.next();
					if (currentNode != null)
					{
						// The child axis of an element or document only yields elements, text,
						// comments and processing instructions, so these four cases cover every
						// child.
						switch (currentNode.getNodeKind())
						{
							case net.sf.saxon.type.Type.ELEMENT:  {
								currentEvent = START_ELEMENT;
								break;
							}
							case net.sf.saxon.type.Type.TEXT:  {
								currentEvent = TEXT;
								break;
							}
							case net.sf.saxon.type.Type.COMMENT:  {
								currentEvent = COMMENT;
								break;
							}
							case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:  {
								currentEvent = PROCESSING_INSTRUCTION;
								break;
							}
						}
						return currentEvent;
					}
					// no child found - complete an empty element or document
					// undo the effect of putting the iterator on the stack
					iteratorStack.pop();
					// An empty startNode leaves currentNode null after the failed next();
					// restoring it lets the following call see currentNode == startNode and finish
					// the input.
					if (iteratorStack.isEmpty())
						currentNode = startNode;
					else
						currentNode = (net.sf.saxon.om.NodeInfo)((net.sf.saxon.om.FocusIterator)iteratorStack.peek()).current();
					// complete an empty element
					if (currentEvent == START_DOCUMENT)
						currentEvent = END_DOCUMENT;
					else
						currentEvent = END_ELEMENT;
					return currentEvent;
				
				case END_ELEMENT:
				case TEXT:
				case COMMENT:
				case PROCESSING_INSTRUCTION:
					// An empty stack here means no element below startNode is open, so the walk is
					// at its outermost level.
					if (iteratorStack.isEmpty())
					{
						// we are either at the end of the document (currentNode not null)
						// or at the end of a doc fragment
						if (currentNode == startNode)
						{
							currentNode = null;
							currentEvent = END_OF_INPUT;
						}
						else
						{
							currentNode = startNode;
							if (currentNode.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
								currentEvent = END_ELEMENT;
							else
								currentEvent = END_DOCUMENT;
						}
						return currentEvent;
					}
					// The top iterator holds the siblings of the node just completed; advancing it
					// moves across to the next sibling.
					net.sf.saxon.om.FocusIterator it = (net.sf.saxon.om.FocusIterator) iteratorStack.peek();
					currentNode = (net.sf.saxon.om.NodeInfo)it.next();
					if (currentNode == null)
					{
						// Children of the top iterator are exhausted, so the enclosing node is now
						// closed.
						iteratorStack.pop();
						
						if (iteratorStack.isEmpty())
						{
							currentNode = startNode;
							if (currentNode.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
								currentEvent = END_ELEMENT;
							else
								currentEvent = END_DOCUMENT;
							return currentEvent;
						}
						net.sf.saxon.om.FocusIterator parent = (net.sf.saxon.om.FocusIterator) iteratorStack.peek();
						// The parent iterator still sits on the node whose children just ended, so
						// that node is the one the end event reports.
						currentNode = (net.sf.saxon.om.NodeInfo) parent.current();
						if (currentNode.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT)
						{
							currentEvent = END_DOCUMENT;
						}
						else
						{
							currentEvent = END_ELEMENT;
						}
						return currentEvent;
					}
					switch (currentNode.getNodeKind())
					{
						
						case net.sf.saxon.type.Type.ELEMENT: 
							currentEvent = START_ELEMENT;
							break;
						
						case net.sf.saxon.type.Type.TEXT: 
							currentEvent = TEXT;
							break;
						
						case net.sf.saxon.type.Type.COMMENT: 
							currentEvent = COMMENT;
							break;
						
						case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION: 
							currentEvent = PROCESSING_INSTRUCTION;
							break;
						
					}
					return currentEvent;
				
				
				// Attributes and namespaces can only be reached as startNode, never as children,
				// so they form a one-event stream.
				case END_DOCUMENT:
				case ATTRIBUTE:
				case NAMESPACE:
					currentEvent = END_OF_INPUT;
					return currentEvent;
				
				
				case END_OF_INPUT:
					throw new java.lang.IllegalStateException("Cannot call next() when input is exhausted");
				
				default: 
					throw new java.lang.IllegalStateException("Unrecognized event " + currentEvent);
				
			}
		}
		
		/// <summary>Get the current event, that is the last event returned by next()
		/// </summary>
		/// <returns> the type of event
		/// </returns>
		public virtual int current()
		{
			return currentEvent;
		}
		
		/// <summary>Get the attributes associated with the current START_ELEMENT event
		/// </summary>
		/// <returns> the attributes of the current element.
		/// </returns>
		/// <throws>  IllegalStateException if the current event is not START_ELEMENT </throws>
		/// <throws>  XPathException if a dynamic error occurs </throws>
		[LineNumberTable(new byte[] { 160, 146, 110, 118, 141, 111, 191, 6, 130 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual net.sf.saxon.om.AttributeCollection getAttributes()
		{
			if (currentNode.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
			{
				// Attribute collections are built against the configuration of startNode, not of
				// the pipeline.
				net.sf.saxon.tree.util.AttributeCollectionImpl atts = new net.sf.saxon.tree.util.AttributeCollectionImpl(startNode.getConfiguration());
				net.sf.saxon.tree.iter.AxisIterator iter = currentNode.iterateAxis(net.sf.saxon.om.AxisInfo.ATTRIBUTE);
				net.sf.saxon.om.NodeInfo attNode;
				while ((attNode = (net.sf.saxon.om.NodeInfo)iter.next()) != null)
				{
					// Attributes carry no source location, and their properties are passed as 0.
					atts.addAttribute(net.sf.saxon.om.NameOfNode.makeName(attNode), (net.sf.saxon.type.SimpleType)attNode.getSchemaType(), attNode.getStringValue(), net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
				}
				return atts;
			}
			else
			{
				throw new java.lang.IllegalStateException("getAttributes() called when current event is not ELEMENT_START");
			}
		}

		/// <throws>  XPathException </throws>
		[LineNumberTable(new byte[] { 160, 181, 113, 141, 108, 102, 104, 143, 183, 180 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual net.sf.saxon.om.NamespaceBinding[] getNamespaceDeclarations()
		{
			if (currentNode.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
			{
				// The stack is empty only while positioned on startNode itself; there every
				// in-scope namespace is reported, including ones inherited from ancestors outside
				// the walk, while nested elements report only their own declarations.
				if (iteratorStack.isEmpty())
				{
					// happens for a document fragment
					java.util.Iterator iter = net.sf.saxon.tree.util.NamespaceIterator.iterateNamespaces(currentNode);
					java.util.ArrayList list = new java.util.ArrayList();
					while (iter.hasNext())
					{
						list.add(iter.next());
					}
					// The target array is sized exactly to the list, so toArray fills and returns
					// it.
					return (net.sf.saxon.om.NamespaceBinding[])list.toArray(new net.sf.saxon.om.NamespaceBinding[list.size()]);
				}
				else
				{
					return currentNode.getDeclaredNamespaces(nsBuffer);
				}
			}
			else
			{
				throw new java.lang.IllegalStateException("getNamespaceDeclarations() called when current event is not ELEMENT_START");
			}
		}

		/// <summary>
		/// Close the event reader.  This indicates that no further events are required.
		/// This method must be called by the caller when the PullProvider is no longer required,
		/// unless the PullProvider has been read until the END_OF_INPUT event was returned.
		/// </summary>
		public virtual void close()
		{
		}

		/// <summary>
		/// Get the name pool used for the names in this event stream
		/// </summary>
		/// <returns>
		/// the name pool
		/// </returns>
		[LineNumberTable((ushort)356), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			// Relies on setPipelineConfiguration having been called first; pipe is not set
			// anywhere else.
			return pipe.getConfiguration().getNamePool();
		}
		
		/// <summary>Get the name of the current node.
		/// </summary>
		/// <returns> the name of the current node
		/// </returns>
		[LineNumberTable((ushort)374), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			return net.sf.saxon.om.NameOfNode.makeName(currentNode);
		}

		/// <summary>
		/// Get the string value of the current node (that is, the event being reported).
		/// Valid for TEXT, ATTRIBUTE, ELEMENT_START, ELEMENT_END, PROCESSING_INSTRUCTION, and COMMENT.
		/// </summary>
		/// <returns> the string value. For an element start event, this is the string value of the element.
		/// </returns>
		/// <throws>  XPathException if a dynamic error occurs while calculating the value </throws>
		[LineNumberTable(new byte[] { 161, 16, 110, 135}), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual java.lang.CharSequence getStringValue() 
		{
			// Reading an element's full string value consumes its content, so the event moves to
			// END_ELEMENT and its children are not reported afterwards.
			if (currentNode.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
				skipToMatchingEnd();
            return ((net.sf.saxon.om.Item)currentNode).getStringValueCS();
		}
		
		/// <summary>Get the schema type of the current node. For element and attribute events
		/// this is available if the stream was constructed using a SchemaValidator
		/// </summary>
		/// <returns> the type annotation
		/// </returns>
		[LineNumberTable((ushort)401), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return currentNode.getSchemaType();
		}

		/// <summary>Get the typed value of the current node as an atomic value.
		/// Not available from this provider.
		/// </summary>
		/// <throws>  IllegalStateException always </throws>
		[LineNumberTable((ushort)411), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.value.AtomicValue getAtomicValue()
		{
			throw new java.lang.IllegalStateException();
		}
		
		/// <summary>
		/// Return a Location object for the current event. Note that this method
		/// returns location information, but the object that is returned is transient.
		/// If location information must be retained, then it should be copied using
		/// new ExplicitLocation(Location loc).
		/// </summary>
		
		public virtual net.sf.saxon.expr.parser.Location getSourceLocator()
		{
			// The walker itself is the location, so its values follow currentNode and change on
			// every call to next(); saveLocation gives a snapshot.
			return this;
		}
		
		/// <summary>
		/// Return the public identifier for the current document event.
		/// </summary>
		/// <returns> A string containing the public identifier, or
		/// null if none is available.</returns>
		/// <seealso cref="getSystemId">
		/// </seealso>
		public virtual string getPublicId()
		{
			return null;
		}
		
		/// <summary>
		/// Return the system identifier for the current document event.
		/// </summary>
		
		[LineNumberTable((ushort)456), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getSystemId()
		{
			return currentNode.getSystemId();
		}

		/// <summary>
		/// Return the line number where the current document event ends.
		/// </summary>
		
		[LineNumberTable((ushort)475), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getLineNumber()
		{
			return currentNode.getLineNumber();
		}

		/// <summary>
		/// Return the character position where the current document event ends.
		/// </summary>
		/// <returns> -1 always.</returns>
		public virtual int getColumnNumber()
		{
			return - 1;
		}

		/// <summary>
		/// Return an object containing location information about the current event.
		/// </summary>
		
		[LineNumberTable((ushort)503), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			// Copies the location values of the current event into a separate object, so they stay
			// fixed after the walker moves on.
			return new net.sf.saxon.expr.parser.ExplicitLocation(this);
		}

		/// <summary>
		/// Get the unparsed entities of the document; these are not
		/// supported here: always returns null.
		/// </summary>
		/// <returns>null </returns>
		[SignatureAttribute("()Ljava/util/List<Lnet/sf/saxon/pull/UnparsedEntity;>;")]
		public virtual java.util.List getUnparsedEntities()
		{
			return null;
		}
	}


}
