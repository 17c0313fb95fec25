/*
 * Turns a stream of Saxon receiver events into short-lived fleeting nodes and tests each node
 * against every registered Watch's selection. It passes the events on to the receivers that
 * matching watches supply, and then to the next receiver in the pipeline. An element stack of
 * parallel arrays records, for each open level, the node, how many watch receivers were opened
 * there and how many namespace bindings were declared there. A list of ClosedownActions for each
 * level says which watches to end or discard when that level closes. Matching parent nodes open a
 * receiver for their whole subtree, while matching attributes, text, comments and processing
 * instructions are only notified to the watch. A flat stack of in-scope bindings lets the class
 * act as the namespace resolver for its watches.
 */
using System;
using com.weldelia.stream.om;
using com.weldelia.xslt3.instruct;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using java.lang;

namespace com.weldelia.stream.watch
{

	public class WatchManager : ProxyReceiver, NamespaceResolver
	{
		/// <summary>
		/// The root of the fleeting tree, created once in the constructor and placed at level 0 of
		/// the element stack by startDocument.
		/// </summary>
		private FleetingDocumentNode documentNode;
		/// <summary>
		/// Supplies the namespaces and attributes of the current start tag, which startElement
		/// copies onto each new element node, so it must be set before the first element.
		/// </summary>
		private StartTagBuffer startTagBuffer;
		/// <summary>
		/// Open nodes from the document node at index 0 down to the innermost element;
		/// elementStackTop counts the levels in use, so the current parent is at elementStackTop -
		/// 1.
		/// </summary>
		private FleetingParentNode[] elementStack;
		/// <summary>
		/// For each level, how many watch receivers were opened for that node; they are the topmost
		/// entries of activeReceiverStack, so ending the level pops exactly that many.
		/// </summary>
		private int[] receiverCountStack;
		/// <summary>
		/// For each level, how many bindings that element added to namespaceStack, so endElement
		/// can drop them by lowering namespaceStackTop.
		/// </summary>
		private int[] namespaceCountStack;
		protected internal int elementStackTop;
		/// <summary>
		/// All in-scope namespace bindings, outermost first; getURIForPrefix and iteratePrefixes
		/// scan it from the top so inner declarations win.
		/// </summary>
		private NamespaceBinding[] namespaceStack;
		private int namespaceStackTop;
		protected internal java.util.List watchList;
		/// <summary>
		/// One list of ClosedownActions for each open level, pushed at the start and popped at the
		/// end of each document or element; addWatch adds to the innermost list.
		/// </summary>
		protected internal java.util.Stack activeWatchStack;
		/// <summary>
		/// Receivers returned by matching watches; each event is forwarded to all of them before it
		/// goes to the next receiver.
		/// </summary>
		private java.util.Stack activeReceiverStack;
		/// <summary>
		/// Location of the latest event that had one, passed to endSelectedParentNode because end
		/// events carry no location.
		/// </summary>
		private int lastLocationId;
		private XPathContext context;
		/// <summary>
		/// Handed to the document node in startDocument, so it must be set before that call to
		/// reach the document node.
		/// </summary>
		private Map accumulatorWatchMap;

		public virtual void setStartTagBuffer(StartTagBuffer stb)
		{
			startTagBuffer = stb;
		}

		/// <summary>
		/// Sets up the stacks at an initial depth of 20, growing by doubling, and builds the
		/// document node with a fresh document number from the configuration's allocator.
		/// </summary>
		public WatchManager(Receiver next) : base(next)
		{
			elementStack = new FleetingParentNode[20];
			receiverCountStack = new int[20];
			namespaceCountStack = new int[20];
			elementStackTop = 0;
			namespaceStack = new NamespaceBinding[20];
			namespaceStackTop = 0;
			watchList = new java.util.ArrayList(10);
			activeWatchStack = new java.util.Stack();
			activeReceiverStack = new java.util.Stack();
			lastLocationId = 0;


			Configuration config = getPipelineConfiguration().getConfiguration();
			long allocatedDocumentNumber = config.getDocumentNumberAllocator().allocateDocumentNumber();
			documentNode = new FleetingDocumentNode(allocatedDocumentNumber);
			documentNode.setConfiguration(config);
		}

		public virtual void setXPathContext(XPathContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Set the map in which accumulator values are maintained
		/// </summary>
		/// <param name="accumulatorWatchMap"> the map that tracks which accumulators may need notification </param>

		public virtual void setAccumulatorWatchMap(Map accumulatorWatchMap)
		{
			this.accumulatorWatchMap = accumulatorWatchMap;
		}

		/// <summary>
		/// Add a new Watch to the manager, initially inactive.
		/// </summary>
		/// <param name="watch"> the new watch to be added </param>

		public virtual void addWatch(Watch watch)
		{
			watch.open();
			watchList.add(watch);
			watch.setPipelineConfiguration(getPipelineConfiguration());
			watch.setNamespaceResolver(this);
			// Inside an open node, the watch is anchored there and a CLOSE action on that level's
			// list closes it and removes it from watchList when the node ends; a watch added
			// before startDocument gets no anchor and no action, so it stays for the whole stream.
			if (elementStackTop > 0)
			{
				watch.setAnchorNode(elementStack[elementStackTop - 1]);
				((java.util.List)activeWatchStack.peek()).add(new WatchManager.ClosedownAction(watch, WatchManager.ClosedownAction.CLOSE));
			}
		}

		public virtual FleetingDocumentNode getDocumentNode()
		{
			return documentNode;
		}

		public virtual XPathContext getXPathContext()
		{
			return context;
		}

		private void ensureStackSpace()
		{
			// Called before a level is pushed; when the next slot would fall past the end, the
			// three parallel arrays are copied into arrays twice the current depth, for example
			// from 20 to 40.
			if (elementStackTop + 1 > elementStack.Length)
			{
				FleetingParentNode[] newStack = new FleetingParentNode[elementStackTop * 2];
				Array.Copy(elementStack, 0, newStack, 0, elementStackTop);
				elementStack = newStack;

				int[] newCounts = new int[elementStackTop * 2];
				Array.Copy(receiverCountStack, 0, newCounts, 0, elementStackTop);
				receiverCountStack = newCounts;

				int[] newNSCounts = new int[elementStackTop * 2];
				Array.Copy(namespaceCountStack, 0, newNSCounts, 0, elementStackTop);
				namespaceCountStack = newNSCounts;
			}
		}

		/// <summary>
		/// Add any watches that have already been prepared.
		/// </summary>

		protected internal virtual void addPrearrangedWatches()
		{
			// no action
		}

		public override void startDocument(int properties)
		{
			documentNode.setSystemId(getSystemId());
			documentNode.setAccumulatorWatchMap(accumulatorWatchMap);
			// The document node takes level 0 with no receivers or namespaces yet; the action list
			// pushed next is popped by endDocument.
			elementStack[elementStackTop] = documentNode;
			receiverCountStack[elementStackTop] = 0;
			namespaceCountStack[elementStackTop++] = 0;

			// create a new list for ClosedownActions required to handle the end of this document
			java.util.List actions = new java.util.ArrayList(4);
			activeWatchStack.push(actions);

			for (int w = 0; w < watchList.size(); w++)
			{
				Watch watch = (Watch)watchList.get(w);
				// The document node is tested with plain matches since there is no anchor above
				// it; each match gets a DEACTIVATE action so endDocument calls
				// endSelectedParentNode.
				bool match = watch.getSelection().matches(documentNode, context);
				if (match)
				{
					WatchManager.ClosedownAction action = new WatchManager.ClosedownAction(watch, WatchManager.ClosedownAction.DEACTIVATE);
					actions.add(action);
					// A watch may return null and then gets no events; a returned receiver is
					// opened, pushed and counted against the document level so endDocument closes
					// it.
					Receiver watchEventReceiver = watch.startSelectedParentNode(documentNode, 0);
					if (watchEventReceiver != null)
					{
						watchEventReceiver.open();
						activeReceiverStack.push(watchEventReceiver);
						receiverCountStack[elementStackTop - 1]++;
					}
				}
			}
			// Forwarding comes after matching, so receivers opened just above also see this
			// startDocument.
			foreach (Receiver next in activeReceiverStack)
			{
				next.startDocument(properties);
			}
			nextReceiver.startDocument(properties);
		}

		public override void startElement(NodeName elementName, SchemaType typeCode, int locationId, int properties)
		{

			ValidationException exception = null;

			ensureStackSpace();
			FleetingElementNode e = new FleetingElementNode();
			FleetingParentNode parent = elementStackTop <= 0 ? documentNode : elementStack[elementStackTop - 1];
			e.setParent(parent);
			e.setNodeKind(net.sf.saxon.type.Type.ELEMENT);
			e.setNodeName(elementName);
			e.setTypeAnnotation(typeCode);
			e.setLocalNamespaces(startTagBuffer.getLocalNamespaces());
			// Copying from the buffer means the element node already carries its namespaces and
			// attributes when selections are tested below, before any attribute event arrives.
			e.setAttributes(AttributeCollectionImpl.copy((AttributeCollectionImpl)startTagBuffer.getAllAttributes()));

			// Counted before the level is pushed and before matching, so the parent's counts
			// already include this element when selections are tested.
			parent.incrementChildCount(net.sf.saxon.type.Type.ELEMENT, elementName);
			elementStack[elementStackTop] = e;
			receiverCountStack[elementStackTop] = 0;
			namespaceCountStack[elementStackTop++] = 0;

			// create a new list for ClosedownActions required to handle the end of this element
			java.util.List actions = new java.util.ArrayList(4);
			activeWatchStack.push(actions);

			addPrearrangedWatches();
			for (int w = 0; w < watchList.size(); w++)
			{
				Watch watch = (Watch)watchList.get(w);
				// Each selection is tested relative to its watch's anchor; the loop bound is
				// re-read on each pass, so watches appended to watchList meanwhile are tested too.
				bool match = watch.getSelection().matchesBeneathAnchor(e, watch.getAnchorNode(), context);
				if (match)
				{
					WatchManager.ClosedownAction action = new WatchManager.ClosedownAction(watch, WatchManager.ClosedownAction.DEACTIVATE);
					actions.add(action);
					Receiver watchEventReceiver = watch.startSelectedParentNode(e, locationId);
					if (watchEventReceiver != null)
					{
						watchEventReceiver.open();
						activeReceiverStack.push(watchEventReceiver);
						receiverCountStack[elementStackTop - 1]++;
					}
				}
			}
			// tempTop is the receiver stack size including the receivers just opened; they are
			// forwarded this start tag as well, so their output begins with the element they
			// matched.
			int tempTop = activeReceiverStack.size();
			foreach (Receiver next in activeReceiverStack)
			{
				try
				{
					next.startElement(elementName, typeCode, locationId, properties);
				}
				catch (ValidationException v)
				{
					// The exception is held so the remaining receivers and the next receiver still
					// get the event; only the last one caught is rethrown at the end.
					exception = v;
				}
			}
			// Apply any namespace declarations
			int receiversForChildNodes = receiverCountStack[elementStackTop - 1];

			// The receivers opened for this element are the top entries, from tempTop minus their
			// count to tempTop - 1; with tempTop 5 and 2 new receivers, indexes 3 and 4. Each is
			// sent every binding now on namespaceStack, which are the ancestors' bindings, since
			// this element's own arrive later through namespace().
			int i = tempTop - receiversForChildNodes;
			while (i < tempTop)
			{
				Receiver r = (Receiver) activeReceiverStack.get(i);
				for (int n = 0; n < namespaceStackTop; n++)
				{
					r.@namespace(namespaceStack[n], 0);
				}
				i++;
			}

			nextReceiver.startElement(elementName, typeCode, locationId, properties);
			if (exception != null)
			{
				throw exception;
			}
			// Reached only when no exception was rethrown, so a failed event leaves the previous
			// location in place.
			lastLocationId = locationId;
		}

		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, int locationId, int properties)
		{

			// The attribute becomes a leaf under the current element; no level is pushed and no
			// child is counted, so a matching watch is only notified and opens no receiver.
			FleetingNode a = new FleetingNode();
			a.setNodeKind(net.sf.saxon.type.Type.ATTRIBUTE);
			a.setNodeName(nameCode);
			a.setTypeAnnotation(typeCode);
			a.setParent(elementStack[elementStackTop - 1]);
			a.setStringValue(value);
			foreach (Watch watch in watchList)
			{
				bool match = watch.getSelection().matchesBeneathAnchor(a, watch.getAnchorNode(), context);
				if (match)
				{
					watch.notifySelectedLeafNode(a, locationId);
				}
			}
			foreach (Receiver next in activeReceiverStack)
			{
				next.attribute(nameCode, typeCode, value, locationId, properties);
			}
			nextReceiver.attribute(nameCode, typeCode, value, locationId, properties);
			lastLocationId = locationId;
		}

		public override void @namespace(NamespaceBinding namespaceBinding, int properties)
		{

			// Counted against the element whose start tag is in progress, which startElement has
			// already pushed; a full binding stack is doubled, for example from 20 to 40 slots.
			namespaceCountStack[elementStackTop - 1]++;
			if (namespaceStackTop >= namespaceStack.Length)
			{
				NamespaceBinding[] ns = new NamespaceBinding[namespaceStackTop * 2];
				Array.Copy(namespaceStack, 0, ns, 0, namespaceStackTop);
				namespaceStack = ns;
			}
			namespaceStack[namespaceStackTop++] = namespaceBinding;

			foreach (Receiver next in activeReceiverStack)
			{
				next.@namespace(namespaceBinding, properties);
			}
			nextReceiver.@namespace(namespaceBinding, properties);
		}

		public override void characters(CharSequence chars, int locationId, int properties)
		{

			ensureStackSpace();
			// Text, comment and processing-instruction events are handled alike: a leaf node is
			// built under the current parent, counted on it by kind, tested against each watch,
			// then forwarded.
			FleetingNode c = new FleetingNode();
			FleetingParentNode parent = elementStack[elementStackTop - 1];
			c.setNodeKind(net.sf.saxon.type.Type.TEXT);
			c.setParent(parent);
			c.setStringValue(chars);
			c.setTypeAnnotation(BuiltInAtomicType.UNTYPED_ATOMIC);
			parent.incrementChildCount(net.sf.saxon.type.Type.TEXT, null);
			foreach (Watch watch in watchList)
			{
				bool match = watch.getSelection().matchesBeneathAnchor(c, watch.getAnchorNode(), context);
				if (match)
				{
					watch.notifySelectedLeafNode(c, locationId);
				}
			}
			foreach (Receiver next in activeReceiverStack)
			{
				next.characters(chars, locationId, properties);
			}
			nextReceiver.characters(chars, locationId, properties);
			lastLocationId = locationId;
		}

		public override void endElement()
		{
			// Receivers get endElement before any is popped, so those opened for this element
			// still receive its end tag.
			foreach (Receiver next in activeReceiverStack)
			{
				next.endElement();
			}
			elementStackTop--;
			// Lowering the top by this level's count drops exactly the bindings this element
			// declared, restoring its parent's scope.
			namespaceStackTop -= namespaceCountStack[elementStackTop];
			int rcount = receiverCountStack[elementStackTop];
			receiverCountStack[elementStackTop] = 0;
			for (int r = 0; r < rcount; r++)
			{
				// These are the receivers opened for this element, on top of the stack because
				// deeper levels already closed theirs.
				Receiver next = (Receiver)activeReceiverStack.pop();
				next.close();
			}

			java.util.List actions = (java.util.List)activeWatchStack.pop();
			// Actions run in reverse of the order they were added, so the latest, such as CLOSE
			// actions from addWatch calls made while the element was open, are handled first.
			for (int a = actions.size() - 1; a >= 0; a += -1)
			{
				WatchManager.ClosedownAction action = (WatchManager.ClosedownAction)actions.get(a);
				if (action.action == WatchManager.ClosedownAction.DEACTIVATE)
				{
					action.watch.endSelectedParentNode(lastLocationId);
				}
				else
				{
					action.watch.close();
					// Removing the watch from watchList stops it being tested against later nodes.
					watchList.remove(action.watch);
				}
			}
			nextReceiver.endElement();
		}

		public override void endDocument()
		{
			foreach (Receiver next in activeReceiverStack)
			{
				next.endDocument();
			}
			// Unwinds level 0 in the same order as endElement: forward the event, close this
			// level's receivers, then run its actions newest first.
			elementStackTop--;
			int rcount = receiverCountStack[elementStackTop];
			receiverCountStack[elementStackTop] = 0;
			for (int r = 0; r < rcount; r++)
			{
				Receiver next = (Receiver)activeReceiverStack.pop();
				next.close();
			}

			java.util.List actions = (java.util.List)activeWatchStack.pop();
			for (int a = actions.size() - 1; a >= 0; a += -1)
			{
				WatchManager.ClosedownAction action = (WatchManager.ClosedownAction)actions.get(a);
				if (action.action == WatchManager.ClosedownAction.DEACTIVATE)
				{
					action.watch.endSelectedParentNode(lastLocationId);
				}
				else
				{
					action.watch.close();
					watchList.remove(action.watch);
				}
			}
			nextReceiver.endDocument();
		}

		public override void comment(CharSequence chars, int locationId, int properties)
		{

			ensureStackSpace();
			FleetingNode c = new FleetingNode();
			FleetingParentNode parent = elementStack[elementStackTop - 1];
			c.setNodeKind(net.sf.saxon.type.Type.COMMENT);
			c.setParent(parent);
			c.setStringValue(chars);
			c.setTypeAnnotation(BuiltInAtomicType.UNTYPED_ATOMIC);
			parent.incrementChildCount(net.sf.saxon.type.Type.COMMENT, null);
			foreach (Watch watch in watchList)
			{
				bool match = watch.getSelection().matchesBeneathAnchor(c, watch.getAnchorNode(), context);
				if (match)
				{
					watch.notifySelectedLeafNode(c, locationId);
				}
			}
			foreach (Receiver next in activeReceiverStack)
			{
				next.comment(chars, locationId, properties);
			}
			nextReceiver.comment(chars, locationId, properties);
			lastLocationId = locationId;
		}

		public override void processingInstruction(string target, CharSequence data, int locationId, int properties)
		{

			ensureStackSpace();
			FleetingNode c = new FleetingNode();
			FleetingParentNode parent = elementStack[elementStackTop - 1];
			c.setNodeKind(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION);
			c.setParent(parent);
			// The target becomes a node name with no namespace, and the parent keeps its count
			// under that name.
			NoNamespaceName name = new NoNamespaceName(target);
			c.setNodeName(name);
			c.setStringValue(data);
			c.setTypeAnnotation(BuiltInAtomicType.UNTYPED_ATOMIC);
			parent.incrementChildCount(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION, name);

			foreach (Watch watch in watchList)
			{
				bool match = watch.getSelection().matchesBeneathAnchor(c, watch.getAnchorNode(), context);
				if (match)
				{
					watch.notifySelectedLeafNode(c, locationId);
				}
			}
			foreach (Receiver next in activeReceiverStack)
			{
				next.processingInstruction(target, data, locationId, properties);
			}
			nextReceiver.processingInstruction(target, data, locationId, properties);
			lastLocationId = locationId;
		}

		public override void startContent()
		{
			foreach (Receiver next in activeReceiverStack)
			{
				next.startContent();
			}
			nextReceiver.startContent();
		}

		public virtual string getURIForPrefix(string prefix, bool useDefault)
		{

			// Scanning innermost first makes the closest declaration win: with ("a","u1") outside
			// ("a","u2"), prefix "a" gives "u2". An empty URI is an undeclaration, giving "" for
			// the default prefix and null for others; an unfound prefix gives "" if empty, else
			// null. With useDefault false, an empty prefix returns "".
			if (useDefault || prefix.Length != 0)
			{
				for (int n = namespaceStackTop - 1; n >= 0; n--)
				{
					if (namespaceStack[n].getPrefix().Equals(prefix))
					{
						string uri = namespaceStack[n].getURI();
						if (uri.Length == 0)
						{
							// this is an undeclaration of a default namespace.
							if (prefix.Length == 0)
							{
								return "";
							}
							else
							{
								// this is an undeclaration of a namespace prefix
								return null;
							}
						}
						return uri;
					}
				}
				if (prefix.Length == 0)
				{
					// we've been asked for the default namespace but none was found
					return "";
				}
				// undeclared or overridden namespace prefix
				return null;
			}
			return "";
		}

		public virtual java.util.Iterator iteratePrefixes()
		{
			HashSet result = new HashSet(5);
			// the set of namespace prefixes that are undeclared; we need this knowledge to weed out duplicate declarations
			// Note, this doesn't attempt to weed out declarations hidden by a previous namespace undeclaration; hence
			// prefixes() is not an exact function.
			HashSet removed = new HashSet(5);
			// Walking innermost first lets an undeclaration hide outer declarations of its prefix:
			// with ("p","x") outside ("p",""), p is not returned, but a ("p","y") inside the
			// undeclaration is; the set keeps each prefix once.
			for (int n = namespaceStackTop - 1; n >= 0; n--)
			{
				string prefix = namespaceStack[n].getPrefix();
				string uri = namespaceStack[n].getURI();
				if (uri.Length == 0)
				{
					// This is a namespace undeclaration
					removed.add(prefix);
					// and ignore it
				}
				else if (!removed.contains(prefix))
				{
					    result.add(namespaceStack[n].getPrefix());
				}
			}
			return result.iterator();
		}

		public override bool usesTypeAnnotations()
		{
			// Declares that this receiver uses type annotations; each fleeting node built here
			// carries the event's type for selection matching.
			return true;
		}

		/// <summary>
		/// Get the map of accumulator watches 
		/// </summary>
		/// <returns> the map defining which accumulators are active for this document and which watches are defined </returns>

		public virtual Map getAccumulatorWatchMap()
		{
			return accumulatorWatchMap;
		}

		/// <summary>
		/// Pairs a watch with what to do when the level whose list holds it ends: DEACTIVATE calls
		/// endSelectedParentNode, CLOSE closes the watch and removes it from watchList.
		/// </summary>
		internal sealed class ClosedownAction : java.lang.Object
		{
			public const int DEACTIVATE = 0;
			public const int CLOSE = 1;
			public Watch watch;
			public int action;

			public ClosedownAction(Watch watch, int action)
			{
				this.watch = watch;
				this.action = action;
			}
		}
	}

}
