using System;
using net.sf.saxon.om;
namespace com.weldelia.stream {


	/// <summary>
	/// Projector is a pipeline stage that does document projection.
	/// It takes a path map that defines the usage of nodes in the document.
	/// It acts as a filter in a push pipeline, removing nodes that are declared
	/// in the path map as being irrelevant to the query or transformation.
	/// The algorithm is described in the paper "Projecting XML documents".
	/// 
	/// <para>This Projector is designed for processing documents that are being built
	/// using a push pipeline: events are pushed to the Projector as they become available, and the
	/// Projector passes them on to the next receiver after applying its filtering rules. This makes it
	/// easy to respond to a startElement event by deciding whether to allow the corresponding element
	/// to be built or not: this is an online algorithm, although it is not a lazy one. The Projector
	/// receives events rather than nodes, and sees each node only once. To handle this, the algorithm
	/// uses a stack of "path position" sets, each of which acts as a state machine holding the current
	/// or potential matches of the patterns in the path map against the current node and its ancestors.</para>
	/// 
	/// </summary>
	public class Projector : net.sf.saxon.@event.ProxyReceiver {


		/// <summary>
		/// One PathMapNodeSet per open element, plus the root set at the bottom.
		/// </summary>
		private java.util.Stack pathPositionStack;
		/// <summary>
		/// One flag per open element, recording whether its start tag was passed on.
		/// </summary>
		private java.util.Stack isCopiedStack;
		private int level = 0;
		/// <summary>
		/// The level of the element whose whole subtree is being copied, or Int32.MaxValue when
		/// none is.
		/// </summary>
		private int copyAllLevel = Int32.MaxValue;

		private int inputNodes = 0;
		private int outputNodes = 0;
		private bool displayStatistics = false;

		// the following fields are used when we are copying namespace declarations

		private NamespaceBinding[] nsStack = new NamespaceBinding[20];
		/// <summary>
		/// The number of live entries in nsStack, which buffers bindings declared on elements that
		/// were not copied.
		/// </summary>
		private int nsStackTop = 0;
		private int[] nsCountStack = new int[20];


		/// <summary>
		/// Create a Projector.
		/// </summary>
		/// <param name="pathMapRoot">the root of the path map that defines the projected document</param>
		/// <param name="next">the next receiver in the pipeline, where the projected document is to be
		/// written</param>
		public Projector(net.sf.saxon.expr.parser.PathMap.PathMapRoot pathMapRoot, net.sf.saxon.@event.Receiver next):base(next) {
			pathPositionStack = new java.util.Stack();
			isCopiedStack = new java.util.Stack();
			// The initial path position set holds just the path map root, representing the
			// document node before any element is seen.
			pathPositionStack.push(new net.sf.saxon.expr.parser.PathMap.PathMapNodeSet(pathMapRoot));
		}


		public virtual void outputStatistics(java.io.PrintStream @out) {
			@out.println("Document projection for " + getSystemId());
			// Integer arithmetic. For example, 200 input nodes and 50 output nodes give 100 - 25 =
			// 75%.
			@out.println("-- Input nodes " + inputNodes + "; output nodes " + outputNodes + "; reduction = " + (100 - 100*outputNodes/inputNodes) + "%");
		}

		public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe) {
			base.setPipelineConfiguration(pipe);
			// Statistics are printed at endDocument only when the configuration has timing
			// enabled.
			displayStatistics = pipe.getConfiguration().isTiming();
		}

		public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties) {
			level++;
			inputNodes++;
			// nsCountStack is indexed by level-1, so it grows by doubling before this element's
			// slot is needed.
			if (level > nsCountStack.Length) {
				int[] newNsCountStack = new int[nsCountStack.Length * 2];
				java.lang.System.arraycopy(nsCountStack, 0, newNsCountStack, 0, nsCountStack.Length);
				nsCountStack = newNsCountStack;
			}
			int closure = 0;
			// Once an ancestor's subtree is being copied whole, every element below it is passed
			// on without consulting the path map.
			if (level > copyAllLevel) {
				base.startElement(elemName, typeCode, locationId, properties);
				closure = 1;
				// This placeholder keeps pathPositionStack one entry per open element, so the pop
				// in endElement stays balanced. It is never read, because each handler takes the
				// copy-all branch before peeking while level is above copyAllLevel.
				pathPositionStack.push("dummy");
			} else {
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentPPSet = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet extendedPPSet = new net.sf.saxon.expr.parser.PathMap.PathMapNodeSet();
				int element = 0;
				for (java.util.Iterator iter = currentPPSet.iterator(); iter.hasNext(); ) {
					net.sf.saxon.expr.parser.PathMap.PathMapNode ppNode = (net.sf.saxon.expr.parser.PathMap.PathMapNode)iter.next();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] arcs = ppNode.getArcs();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] array = arcs;
					int length = array.Length;
					for (int j = 0; j < length; j++) {
						net.sf.saxon.expr.parser.PathMap.PathMapArc arc = array[j];
						net.sf.saxon.pattern.NodeTest test = arc.getNodeTest();
						if (test.matches(net.sf.saxon.type.Type.ELEMENT, elemName, typeCode.getFingerprint())) {
							element = 1;
							net.sf.saxon.expr.parser.PathMap.PathMapNode nextNode = arc.getTarget();
							extendedPPSet.add(nextNode);
							if (nextNode.isAtomized() || nextNode.isReturnable()) {
								// entire subtree needs to be copied
								copyAllLevel = level;
							}
						}
						// A descendant arc can still match deeper elements, so the current path
						// node is carried into the child's set as well.
						if (arc.getAxis() == net.sf.saxon.om.AxisInfo.DESCENDANT) {
							extendedPPSet.add(ppNode);
						}
					}
				}

				pathPositionStack.push(extendedPPSet);
				if (element != 0) {
					base.startElement(elemName, typeCode, locationId, properties);
					closure = 1;
				}
			}

			if (closure != 0) {
				outputNodes++;
				// output any namespace nodes in the stack that are needed for this element
				// find how many need to be copied from the parent
				int count = 0;
				// isCopiedStack does not yet hold this element, so index level-2 is the parent.
				// Walk up to the nearest copied ancestor and add up the bindings buffered by the
				// uncopied ancestors in between. They were never emitted and must be declared on
				// this element. For example, at level 4 with only the level-1 element copied,
				// indexes 2 and 1 are summed.
				for (int index = level - 2; index >= 0; index += -1) {
					if (((java.lang.Boolean)isCopiedStack.get(index)).booleanValue()) {
						break;
					} else {
						count += nsCountStack[index];
					}
				}

				// skip any binding whose prefix is redeclared later in the stack

				for (int index = nsStackTop - count; index < nsStackTop; index++) {
					int redundant = 0;
					for (int j = index + 1; j < nsStackTop; j++) {
						if (nsStack[j].getPrefix() == nsStack[index].getPrefix()) {
							redundant = 1;
							break;
						}
					}

					if (redundant == 0) {
					    base.@namespace(nsStack[index], 0);
					}
				}
			}

			// This is pushed after the namespace lookup so that, during that lookup, the stack
			// indexes refer to ancestors only.
			isCopiedStack.push(java.lang.Boolean.valueOf(closure != 0));
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, int locationId, int properties) {
			inputNodes++;
			if (level > copyAllLevel) {
				base.attribute(nameCode, typeCode, value, locationId, properties);
				outputNodes++;
			} else if (((java.lang.Boolean)isCopiedStack.peek()).booleanValue()) {
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentPPSet = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
				for (java.util.Iterator iter = currentPPSet.iterator(); iter.hasNext(); ) {
					net.sf.saxon.expr.parser.PathMap.PathMapNode ppNode = (net.sf.saxon.expr.parser.PathMap.PathMapNode)iter.next();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] array = ppNode.getArcs();
					for (int index = 0; index < array.Length; index++) {

						net.sf.saxon.expr.parser.PathMap.PathMapArc arc = array[index];
						net.sf.saxon.pattern.NodeTest test = arc.getNodeTest();
						// The first matching arc is enough. Returning prevents the same attribute
						// from being written twice when several arcs match.
						if (test.matches(net.sf.saxon.type.Type.ATTRIBUTE, nameCode, ((net.sf.saxon.type.SchemaType)typeCode).getFingerprint())) {
							base.attribute(nameCode, typeCode, value, locationId, properties);
							outputNodes++;
							return;
						}
					}
				}
			}
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBinding namespaceBinding, int properties) {
			// Bindings on a copied element go straight through. Bindings on a dropped element are
			// buffered at its level, so a copied descendant can redeclare them.
			if (((java.lang.Boolean)isCopiedStack.peek()).booleanValue()) {
				base.@namespace(namespaceBinding, properties);
			} else {
				if (nsStack.Length <= nsStackTop) {
					NamespaceBinding[] newNsStack = new NamespaceBinding[nsStack.Length * 2];
					java.lang.System.arraycopy(nsStack, 0, newNsStack, 0, nsStackTop);
					nsStack = newNsStack;
				}
				nsStack[nsStackTop++] = namespaceBinding;
				// The current element's counter is at index level-1. endElement uses it to unwind
				// exactly these entries.
				nsCountStack[level - 1]++;
			}
		}

		public override void characters(java.lang.CharSequence chars, int locationId, int properties) {
			inputNodes++;
			if (level >= copyAllLevel) {
				base.characters(chars, locationId, properties);
				outputNodes++;
			} else {
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentPPSet = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
				for (java.util.Iterator iter = currentPPSet.iterator(); iter.hasNext(); ) {
					net.sf.saxon.expr.parser.PathMap.PathMapNode ppNode = (net.sf.saxon.expr.parser.PathMap.PathMapNode)iter.next();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] array = ppNode.getArcs();
					for (int index = 0; index < array.Length; index++) {

						net.sf.saxon.expr.parser.PathMap.PathMapArc arc = array[index];
						net.sf.saxon.pattern.NodeTest test = arc.getNodeTest();
						// Text has no name, so the test is matched on node kind alone.
						if (test.matches(net.sf.saxon.type.Type.TEXT, null, -1)) {
							base.characters(chars, locationId, properties);
							outputNodes++;
							return;
						}
					}
				}
			}
		}

		public override void comment(java.lang.CharSequence chars, int locationId, int properties) {
			inputNodes++;
			if (level > copyAllLevel) {
				base.comment(chars, locationId, properties);
				outputNodes++;
			} else {
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentPPSet = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
				for (java.util.Iterator iter = currentPPSet.iterator(); iter.hasNext(); ) {
					net.sf.saxon.expr.parser.PathMap.PathMapNode ppNode = (net.sf.saxon.expr.parser.PathMap.PathMapNode)iter.next();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] array = ppNode.getArcs();
					for (int index = 0; index < array.Length; index++) {

						net.sf.saxon.expr.parser.PathMap.PathMapArc arc = array[index];
						net.sf.saxon.pattern.NodeTest test = arc.getNodeTest();
						if (test.matches(net.sf.saxon.type.Type.COMMENT, null, -1)) {
							base.comment(chars, locationId, properties);
							outputNodes++;
							return;
						}
					}
				}
			}
		}

		public override void processingInstruction(string target, java.lang.CharSequence data, int locationId, int properties)
		{
			inputNodes++;
			if (level > copyAllLevel) {
				base.processingInstruction(target, data, locationId, properties);
				outputNodes++;
			} else {
				net.sf.saxon.expr.parser.PathMap.PathMapNodeSet currentPPSet = (net.sf.saxon.expr.parser.PathMap.PathMapNodeSet)pathPositionStack.peek();
				for (java.util.Iterator iter = currentPPSet.iterator(); iter.hasNext(); ) {
					net.sf.saxon.expr.parser.PathMap.PathMapNode ppNode = (net.sf.saxon.expr.parser.PathMap.PathMapNode)iter.next();
					net.sf.saxon.expr.parser.PathMap.PathMapArc[] array = ppNode.getArcs();
					for (int index = 0; index < array.Length; index++) {

						net.sf.saxon.expr.parser.PathMap.PathMapArc arc = array[index];
						net.sf.saxon.pattern.NodeTest test = arc.getNodeTest();
						// A processing instruction is tested by its target as an unprefixed name.
						if (test.matches(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION, new NoNamespaceName(target), -1
)) {
							base.processingInstruction(target, data, locationId, properties);
							outputNodes++;
							return;
						}
					}
				}
			}
		}

		public override void endElement() {
			bool isCopied = ((java.lang.Boolean)isCopiedStack.pop()).booleanValue();
			if (isCopied) {
				base.endElement();
			}
			pathPositionStack.pop();
			level--;
			// Leaving the element that started a whole-subtree copy returns to path-map filtering.
			if (level < copyAllLevel) {
				copyAllLevel = Int32.MaxValue;
			}
			// After the decrement, level indexes the closing element's slot. Its buffered bindings
			// go out of scope and are discarded, and the slot is zeroed for reuse by the next
			// sibling.
			nsStackTop -= nsCountStack[level];
			nsCountStack[level] = 0;
		}

		public override void endDocument() {
			if (displayStatistics) {
				outputStatistics(java.lang.System.err);
			}
			base.endDocument();
		}


	}
}
