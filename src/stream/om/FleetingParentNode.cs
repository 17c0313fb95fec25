/*
 * Keeps running counts of the children a parent node has received, so that positional patterns can
 * ask how many matching children have been seen so far. As each child arrives, incrementChildCount
 * adds one to a per-kind total. For elements and processing instructions it also adds one to a
 * count keyed by node name, held in a map that is created on first use. getPosition reads these
 * numbers back, choosing a total, a single map entry, or a sum over map entries according to the
 * class of the node test. The counters are only incremented after construction, so an answer
 * covers the children added before the call.
 */
using System;
namespace com.weldelia.stream.om
{
	
	using IKVM.Attributes;
	
	using NodeName = net.sf.saxon.om.NodeName;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using AnyChildNodeTest = net.sf.saxon.pattern.AnyChildNodeTest;
	using AnyNodeTest = net.sf.saxon.pattern.AnyNodeTest;
	using LocalNameTest = net.sf.saxon.pattern.LocalNameTest;
	using NameTest = net.sf.saxon.pattern.NameTest;
	using NamespaceTest = net.sf.saxon.pattern.NamespaceTest;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Type = net.sf.saxon.type.Type;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ListIterator = java.util.ListIterator;
	
	/// <summary> Class FleetingParentNode is an abstract class representing an element node or document node
	/// in the stream of input events processed during streamed evaluation.
	/// </summary>
	public abstract class FleetingParentNode:FleetingNode
	{
		/// <summary>Get the position of a child node that matches a given node test. </summary>
		/// <param name="nodeTest">the test which the child node must satisfy
		/// </param>
		/// <returns> the number of matching child nodes counted so far
		/// </returns>
		/// <throws>  XPathException </throws>
		[LineNumberTable(new byte[]{27, 107, 108, 159, 11, 135, 135, 135, 135, 159, 6, 107, 108, 108, 146, 153, 153, 159, 6, 112, 124, 107, 108, 108, 100, 98, 127, 10, 116, 148, 98, 130, 159, 6, 107, 108, 108, 103, 98, 127, 10, 121, 148, 98, 98, 100, 153, 191, 6}), Throws(new System.String[]{"net.sf.saxon.trans.XPathException"})]
		public virtual int getPosition(NodeTest nodeTest)
		{
			// A plain kind test maps to one per-kind counter, and an element test returns
			// numberOfElements, which counts elements of every name.
			if (nodeTest is NodeKindTest)
			{
				int nodeKind = ((NodeKindTest) nodeTest).getNodeKind();
				switch (nodeKind)
				{
					case Type.TEXT:
						return numberOfTextNodes;
					
					case Type.COMMENT:
						return numberOfCommentNodes;
					
					case Type.PROCESSING_INSTRUCTION:
						return numberOfProcessingInstructions;
					
					case Type.ELEMENT:
						return numberOfElements;
					
					default: 
						throw new java.lang.AssertionError("Invalid child node kind " + nodeKind);
					
				}
			}
			else if (nodeTest is NameTest)
			{
				// A full name test reads the one count stored for that exact NodeName, so it
				// depends on NodeName equality and hashing matching the names passed to
				// incrementChildCount.
				int nodeKind = ((NameTest) nodeTest).getNodeKind();
				NodeName nodeName = ((NameTest) nodeTest).getNodeName();
				switch (nodeKind)
				{
					
					case Type.ELEMENT: 
						return ((java.lang.Integer) elementsByName.get(nodeName)).intValue();
					
					case Type.PROCESSING_INSTRUCTION: 
						return ((java.lang.Integer) processingInstructionsByName.get(nodeName)).intValue();
					
					default: 
						throw new java.lang.AssertionError("Invalid named child node kind " + nodeKind);
					
				}
			}
			else if (nodeTest is AnyNodeTest || nodeTest is AnyChildNodeTest)
			{
				// Any-node and any-child tests add all four counters; for example, 2 text nodes, 1
				// comment, 0 processing instructions and 3 elements give 6.
				return numberOfTextNodes + numberOfCommentNodes + numberOfProcessingInstructions + numberOfElements;
			}
			else if (nodeTest is NamespaceTest)
			{
				int nodeKind = ((NamespaceTest) nodeTest).getNodeKind();
				System.String uri = ((NamespaceTest) nodeTest).getNamespaceURI();
				switch (nodeKind)
				{
					
					case Type.ELEMENT: 
						int count = 0;
						// A namespace test has no single map entry, so the counts of every element
						// name in that namespace are summed; for example, entries a:x=2, a:y=1 and
						// b:x=4 with namespace a give 3.
						for (java.util.Iterator e = elementsByName.entrySet().iterator(); e.hasNext(); )
						{
							java.util.Map.Entry entry = (java.util.Map.Entry) e.next();
							if (((NodeName) entry.getKey()).isInNamespace(uri))
							{
								count += ((java.lang.Integer) entry.getValue()).intValue();
							}
						}
						return count;
					
					default: 
						throw new java.lang.AssertionError("Invalid child node kind in namespace test: " + nodeKind);
					
				}
			}
			else if (nodeTest is LocalNameTest)
			{
				int nodeKind = ((LocalNameTest) nodeTest).getNodeKind();
				System.String localName = ((LocalNameTest) nodeTest).getLocalName();
				switch (nodeKind)
				{
					
					case Type.ELEMENT: 
						int count = 0;
						// Matches on local part in any namespace; for example, a:x=2 and b:x=4
						// with local name x give 6.
						for (java.util.Iterator e = elementsByName.entrySet().iterator(); e.hasNext(); )
						{
							java.util.Map.Entry entry = (java.util.Map.Entry) e.next();
							if (java.lang.String.instancehelper_equals(((NodeName) entry.getKey()).getLocalPart(), localName))
							{
								count += ((java.lang.Integer) entry.getValue()).intValue();
							}
						}
						return count;
					
					case Type.PROCESSING_INSTRUCTION: 
						// Processing instruction counts are summed by local part in the same way.
						int piCount = 0;
						for (java.util.Iterator e = processingInstructionsByName.entrySet().iterator(); e.hasNext(); )
						{
							java.util.Map.Entry entry = (java.util.Map.Entry) e.next();
							if (java.lang.String.instancehelper_equals(((NodeName) entry.getKey()).getLocalPart(), localName))
							{
								piCount += ((java.lang.Integer) entry.getValue()).intValue();
							}
						}
						return piCount;
					
					default: 
						throw new java.lang.AssertionError("Invalid child node kind in local name test: " + nodeKind);
					
				}
			}
			else
			{
				// Any other NodeTest class is rejected, and the message names its class.
				throw new XPathException("Unsupported node test " + java.lang.Object.instancehelper_getClass(nodeTest) + " in positional pattern");
			}
		}
		[LineNumberTable(new byte[]{159, 158, 168, 103, 103, 103})]
		public FleetingParentNode() : base()
		{
			// The name maps are left null here and are created on the first element or processing
			// instruction child, so a parent with only text or comment children allocates no map.
			numberOfTextNodes = 0;
			numberOfCommentNodes = 0;
			numberOfProcessingInstructions = 0;
			numberOfElements = 0;
		}
		/// <summary> Called when a node is added to this node as a child. We need to know this if there are numbered
		/// predicates used in selecting children from this node
		/// </summary>
		/// <param name="nodeKind">The node kind of the node that has been added as a child
		/// </param>
		/// <param name="name"> The node name of the node that has been added as a child, if any; otherwise null
		/// </param>
		[LineNumberTable(new byte[]{159, 169, 159, 14, 110, 129, 110, 129, 110, 104, 108, 149, 114, 99, 149, 186, 129, 110, 104, 108, 149, 114, 99, 149, 186, 129})]
		public virtual void  incrementChildCount(int nodeKind, NodeName name)
		{
			// Must be called once per child, as the child arrives, for that child to be counted by
			// later getPosition calls; a kind other than the four child kinds fails the assertion.
			switch (nodeKind)
			{
				
				case Type.TEXT: 
					numberOfTextNodes++;
					break;
				
				case Type.COMMENT: 
					numberOfCommentNodes++;
					break;
				
				case Type.PROCESSING_INSTRUCTION: 
					numberOfProcessingInstructions++;
					if (processingInstructionsByName == null)
					{
						// On the first processing instruction child, create the map and record its
						// name with a count of 1.
						processingInstructionsByName = new java.util.HashMap(4);
						processingInstructionsByName.put(name, java.lang.Integer.valueOf(1));
					}
					else
					{
						// For later children, a name not yet in the map starts at 1, and an
						// existing count is replaced by a new Integer one higher, so 2 becomes 3.
						java.lang.Integer count = (java.lang.Integer) processingInstructionsByName.get(name);
						if (count == null)
						{
							processingInstructionsByName.put(name, java.lang.Integer.valueOf(1));
						}
						else
						{
							processingInstructionsByName.put(name, java.lang.Integer.valueOf(count.intValue() + 1));
						}
					}
					break;
				
				case Type.ELEMENT: 
					numberOfElements++;
					if (elementsByName == null)
					{
						// Elements use the same lazy-map scheme as processing instructions.
						elementsByName = new java.util.HashMap(4);
						elementsByName.put(name, java.lang.Integer.valueOf(1));
					}
					else
					{
						java.lang.Integer count = (java.lang.Integer) elementsByName.get(name);
						if (count == null)
						{
							elementsByName.put(name, java.lang.Integer.valueOf(1));
						}
						else
						{
							elementsByName.put(name, java.lang.Integer.valueOf(count.intValue() + 1));
						}
					}
					break;
				
				default: 
					throw new java.lang.AssertionError("Invalid child node kind " + nodeKind);
				
			}
		}
		
		/// <summary>
		/// Per-kind totals over all names; they start at zero and are only incremented.
		/// </summary>
		private int numberOfTextNodes;
		private int numberOfCommentNodes;
		private int numberOfProcessingInstructions;

        /// <summary>
        /// Maps each NodeName to the number of element children with that name seen so far; it is
        /// null until the first element child.
        /// </summary>
        [Signature("Ljava/util/HashMap<Lnet/sf/saxon/om/NodeName;Ljava/lang/Integer;>;")]
		private java.util.HashMap elementsByName;
        /// <summary>
        /// Same as elementsByName, but for processing instruction children.
        /// </summary>
        [Signature("Ljava/util/HashMap<Lnet/sf/saxon/om/NodeName;Ljava/lang/Integer;>;")]
        private java.util.HashMap processingInstructionsByName;
		private int numberOfElements;
	}
}
