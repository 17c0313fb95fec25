/*
 * Routes a stream of parse events to a changing set of watches. For each element, text, comment,
 * processing instruction or attribute it builds a lightweight node, so that each watch can test
 * whether it matches. Parallel arrays indexed by depth track the open nodes and how many receivers
 * and namespace bindings each level added, and a stack holds one list of closedown actions per
 * level. A watch that matches an element may return a receiver, which then gets a copy of every
 * event until that element ends. The document start is held back until the first element, and a
 * quit-parsing signal unwinds every open level before it is rethrown.
 */
namespace com.weldelia.ee.stream.watch
{
	[global::IKVM.Attributes.Implements(new string[]{ "net.sf.saxon.om.NamespaceResolver" })]
	public class WatchManager : net.sf.saxon.@event.SequenceReceiver, net.sf.saxon.om.NamespaceResolver
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{61, 233, 159, 189, 173, 205, 205, 231, 70, 173, 167, 173, 203, 203, 235, 82, 235, 80, 103, 108, 108, 108, 142})]
		public WatchManager(net.sf.saxon.@event.PipelineConfiguration pipe)
			: base(pipe)
		{
			{
				// The element, receiver-count and namespace-count arrays start with room for 20
				// levels, and ensureStackSpace grows all three together so one depth index stays
				// valid for each of them.
				elementStack = new global::com.weldelia.ee.stream.om.FleetingParentNode[20];
				receiverCountStack = new int[20];
				namespaceCountStack = new int[20];
				elementStackTop = 0;
				namespaceStack = new net.sf.saxon.om.NamespaceBinding[20];
				namespaceStackTop = 0;
				watchList = new java.util.ArrayList(10);
				activeWatchStack = new java.util.Stack();
				activeReceiverStack = new java.util.Stack();
				// Starts as the unknown location, so that end events arriving before any located
				// event still have a location to pass to endSelectedParentNode.
				lastLocationId = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
				capturingScopes = new java.util.ArrayList();
				net.sf.saxon.Configuration config = pipe.getConfiguration();
				context = config.getConversionContext();
				// Each streamed document gets its own number from the configuration's allocator,
				// and that number builds the document node that later becomes level 0 of the
				// element stack.
				long documentNumber = config.getDocumentNumberAllocator().allocateStreamedDocumentNumber();
				documentNode = new global::com.weldelia.ee.stream.om.FleetingDocumentNode(documentNumber);
				documentNode.setConfiguration(config);
			}
		}
		
		// Set by startDocument and cleared by the first startElement. While it is set, comment and
		// processingInstruction capture their nodes on the document node instead of sending them
		// to watches.
		private bool startDocumentPending;
		
		// Kept so that receivers opened in deferredStartDocument can be given the same properties
		// that startDocument received.
		private int startDocumentProperties;
		
		private global::com.weldelia.ee.stream.om.FleetingDocumentNode documentNode;
		
		// startElement reads the current start tag's local namespaces and attributes from this
		// buffer, so it must be set before the first element arrives.
		private net.sf.saxon.@event.StartTagBuffer startTagBuffer;
		
		// Open nodes by depth. Once the document start has been processed, index 0 holds the
		// document node and elementStackTop-1 holds the innermost open element.
		private global::com.weldelia.ee.stream.om.FleetingParentNode[] elementStack;
		
		// For each level, the number of receivers on activeReceiverStack that were opened there,
		// so that endElement knows how many to pop and close.
		private int[] receiverCountStack;
		
		// For each level, the number of bindings it pushed onto namespaceStack. For example, a
		// level with 2 declarations and a namespaceStackTop of 5 lowers the top to 3 when it ends.
		private int[] namespaceCountStack;
		
		protected internal int elementStackTop;
		
		// Every namespace binding currently in scope, outermost first. Lookups scan it from the
		// top, so inner declarations shadow outer ones.
		private net.sf.saxon.om.NamespaceBinding[] namespaceStack;
		
		private int namespaceStackTop;
		
		// Every registered watch; each new node is tested against all of them.
		[global::IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/Watch;>;")]
		protected internal java.util.List watchList;
		
		// One list of closedown actions for each open level. A list is pushed at each element or
		// document start and popped at the matching end.
		[global::IKVM.Attributes.Signature("Ljava/util/Stack<Ljava/util/List<Lcom/weldelia/ee/stream/watch/WatchManager$ClosedownAction;>;>;")]
		protected internal java.util.Stack activeWatchStack;
		
		// Receivers returned by matching watches. Each event is copied to all of them from the
		// bottom of the stack up, and the receivers opened at a level are on top when that level
		// ends.
		[global::IKVM.Attributes.Signature("Ljava/util/Stack<Lnet/sf/saxon/event/Receiver;>;")]
		private java.util.Stack activeReceiverStack;
		
		// The location of the last event handled. End events carry no location, so this value is
		// passed to endSelectedParentNode instead.
		private net.sf.saxon.expr.parser.Location lastLocationId;
		
		private net.sf.saxon.expr.XPathContext context;
		
		private global::com.weldelia.ee.stream.watch.MultiAccumulatorWatch multiAccumulatorWatch;
		
		// Scopes registered through startCapturingGroupingWatches. While one of them is active,
		// addWatch records new watches in it instead of tying them to the current element.
		[global::IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/WatchManager$GroupingScope;>;")]
		private java.util.List capturingScopes;
		
		public virtual void setStartTagBuffer(net.sf.saxon.@event.StartTagBuffer stb)
		{
			startTagBuffer = stb;
		}
		
		private const bool TRACING = false;
		
		public virtual void setXPathContext(net.sf.saxon.expr.XPathContext context)
		{
			this.context = context;
		}
		
		// Registers the watch and gives it the pipeline and this manager as its namespace
		// resolver, then decides what ends it. If any capturing scope is active, every active
		// scope records the watch, which is anchored to the innermost open element and later ended
		// by endGroupingScope. Otherwise, inside an element, the watch is anchored there; with
		// autoClose it also gets a CLOSE action, so endElement closes and unregisters it when that
		// element ends.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{158, 230, 66, 109, 108, 231, 69, 98, 109, 127, 1, 104, 103, 117, 130, 130, 108, 117, 99, 189, 99, 141})]
		public virtual void addWatch(global::com.weldelia.ee.stream.watch.Watch watch, bool autoClose)
		{
			watchList.add(watch);
			watch.setPipelineConfiguration(this.getPipelineConfiguration());
			watch.setNamespaceResolver(this);
			bool done = false;
			if (!capturingScopes.isEmpty())
			{
				{
					java.util.Iterator scopes = capturingScopes.iterator();
					while (scopes.hasNext())
					{
						global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope guardedScope = (global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope)scopes.next();
						if (guardedScope.isActive)
						{
							guardedScope.addWatch(watch);
							watch.setAnchorNode(elementStack[elementStackTop - 1]);
							done = true;
						}
					}
				}
			}
			// With no open element the watch gets neither an anchor nor a closedown entry here.
			if (!done && elementStackTop > 0)
			{
				watch.setAnchorNode(elementStack[elementStackTop - 1]);
				if (autoClose)
				{
					((java.util.List)activeWatchStack.peek()).add(new global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction(watch, global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction.CLOSE));
				}
			}
			// With autoClose the watch is opened onto the shared Terminator instance on both
			// paths, whether or not a grouping scope captured it.
			if (autoClose)
			{
				watch.open(global::com.weldelia.ee.stream.watch.Terminator.getInstance());
			}
		}
		
		// Stores the watch so that deferredStartDocument can hand it to the document node, then
		// registers it with autoClose. The document node copies this field only when the first
		// element arrives, so a later call does not reach the document node.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 182, 103, 106})]
		public virtual void watchAccumulators(global::com.weldelia.ee.stream.watch.MultiAccumulatorWatch multiWatch)
		{
			multiAccumulatorWatch = multiWatch;
			this.addWatch(multiWatch, true);
		}
		
		// Only unregisters the watch and does not close it; endGroupingScope closes each watch
		// before calling this.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 80, 109})]
		public virtual void removeWatch(global::com.weldelia.ee.stream.watch.Watch watch)
		{
			watchList.remove(watch);
		}
		
		public virtual net.sf.saxon.@event.StartTagBuffer getStartTagBuffer()
		{
			return startTagBuffer;
		}
		
		public virtual global::com.weldelia.ee.stream.watch.MultiAccumulatorWatch getMultiAccumulatorWatch()
		{
			return multiAccumulatorWatch;
		}
		
		// The number of open levels, counting the document node once its start has been processed.
		// For example, inside the root element this returns 2.
		public virtual int getDepth()
		{
			return elementStackTop;
		}
		
		public virtual net.sf.saxon.expr.XPathContext getXPathContext()
		{
			return context;
		}
		
		// Returns a new scope that is already active but captures nothing until it is passed to
		// startCapturingGroupingWatches. The calls are expected in this order: startGroupingScope,
		// startCapturingGroupingWatches, addWatch calls, stopCapturingGroupingWatches,
		// endGroupingScope.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(829)]
		public virtual global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope startGroupingScope()
		{
			return new global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope();
		}
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 219, 109})]
		public virtual void startCapturingGroupingWatches(global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope scope)
		{
			capturingScopes.add(scope);
		}
		
		// Stops the scope from capturing later watches; the watches it has already recorded stay
		// in its list.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 223, 109})]
		public virtual void stopCapturingGroupingWatches(global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope scope)
		{
			capturingScopes.remove(scope);
		}
		
		// Closes each watch the scope recorded and removes it from watchList. The scope's isActive
		// flag and its list are left unchanged.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 212, 127, 1, 102, 103, 98})]
		public virtual void endGroupingScope(global::com.weldelia.ee.stream.watch.WatchManager.GroupingScope current)
		{
			{
				java.util.Iterator i = current.watches.iterator();
				for (; i.hasNext(); )
				{
					global::com.weldelia.ee.stream.watch.Watch watch = (global::com.weldelia.ee.stream.watch.Watch)i.next();
					watch.close();
					this.removeWatch(watch);
				}
			}
		}
		
		// Sends the receiver every unparsed entity stored on the document node, passing elements 0
		// and 1 of each stored entry as the system and public identifiers.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 105, 104, 108, 104, 108, 109, 109, 130})]
		private void copyUnparsedEntities(net.sf.saxon.@event.Receiver r)
		{
			if (documentNode != null)
			{
				{
					java.util.Iterator i = documentNode.getUnparsedEntityNames();
					for (; i.hasNext(); )
					{
						string name = (string)i.next();
						string[] details = documentNode.getUnparsedEntity(name);
						r.setUnparsedEntity(name, details[0], details[1]);
					}
				}
			}
		}
		
		// Carries out the document start that startDocument put off. It copies the system id and
		// the accumulator watch onto the document node and pushes that node as level 0 with its
		// own closedown list. It then lets every matching watch select the document node and opens
		// any receivers those watches return.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{124, 145, 113, 115, 110, 155, 103, 173, 147, 115, 117, 103, 106, 105, 116, 100, 103, 110, 251, 53, 233, 81, 127, 5, 104, 109, 130, 174})]
		private void deferredStartDocument()
		{
			documentNode.setSystemId(this.getSystemId());
			documentNode.setMultiAccumulatorWatch(multiAccumulatorWatch);
			elementStack[elementStackTop] = documentNode;
			receiverCountStack[elementStackTop] = 0;
			namespaceCountStack[elementStackTop++] = 0;
			java.util.ArrayList thisLevel = new java.util.ArrayList(4);
			activeWatchStack.push(thisLevel);
			{
				// A matching watch gets a DEACTIVATE action, so that endDocument ends its
				// selection. A receiver it returns is opened, pushed and counted against level 0.
				for (int i = 0; i < watchList.size(); i++)
				{
					global::com.weldelia.ee.stream.watch.Watch q = (global::com.weldelia.ee.stream.watch.Watch)watchList.get(i);
					if (q.matchesNode(documentNode, context))
					{
						global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction c = new global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction(q, global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction.DEACTIVATE);
						thisLevel.add(c);
						net.sf.saxon.@event.Receiver handler = q.startSelectedParentNode(documentNode, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
						if (handler != null)
						{
							handler.open();
							activeReceiverStack.push(handler);
							receiverCountStack[elementStackTop - 1]++;
						}
					}
				}
			}
			{
				// Unparsed entities are copied just after startDocument, because the receivers were
				// opened after the entity events had already passed. Every active receiver is
				// covered, and at this point those can only be the ones opened for the document.
				java.util.Iterator i = activeReceiverStack.iterator();
				for (; i.hasNext(); )
				{
					net.sf.saxon.@event.Receiver r = (net.sf.saxon.@event.Receiver)i.next();
					r.startDocument(startDocumentProperties);
					this.copyUnparsedEntities(r);
				}
			}
			// Hands this manager to the document node, which holds the comments and processing
			// instructions that were captured while the start was pending.
			documentNode.copyInitialCommentsAndProcessingInstructions(this);
		}
		
		// Grows the three depth-indexed arrays together by doubling once the next push would
		// overrun them; for example, with 20 slots and elementStackTop at 20 all three become 40
		// long. The namespace stack grows separately in the namespace method.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 208, 113, 126, 121, 153})]
		private void ensureStackSpace()
		{
			if (elementStackTop + 1 > elementStack.Length)
			{
				elementStack = java.util.Arrays.copyOf(elementStack, elementStackTop * 2);
				receiverCountStack = java.util.Arrays.copyOf(receiverCountStack, elementStackTop * 2);
				namespaceCountStack = java.util.Arrays.copyOf(namespaceCountStack, elementStackTop * 2);
			}
		}

		// Hook that startElement calls after pushing the new level's closedown list and before
		// matching watches, so watches added here are tested against the new element. It does
		// nothing in this class.
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		protected internal virtual void addPrearrangedWatches()
		{
		}
		
		// Sends endElement to every active receiver, including those opened at this element, then
		// pops the level. Popping drops the level's namespace bindings, closes the receivers it
		// opened and runs its closedown actions. The actions run in three passes: first triggers
		// whose action is a snapshot feed, then the accumulator watch, then all others, each pass
		// in reverse order of registration.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{161, 85, 127, 1, 102, 130, 174, 218, 110, 110, 102, 114, 7, 230, 71, 114, 195, 110, 113, 112, 127, 7, 104, 110, 136, 230, 57, 235, 74, 107, 115, 112, 108, 137, 191, 7, 2, 98, 100, 162, 191, 1, 2, 98, 132, 243, 49, 43, 235, 86, 100, 109, 168, 168})]
		public override void endElement()
		{
			{
				java.util.Iterator receivers = activeReceiverStack.iterator();
				for (; receivers.hasNext(); )
				{
					net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)receivers.next();
					output.endElement();
				}
			}
			// The top is lowered first because each level's counts are stored at the index that
			// level occupied.
			elementStackTop--;
			namespaceStackTop -= namespaceCountStack[elementStackTop];
			int nReceivers = receiverCountStack[elementStackTop];
			receiverCountStack[elementStackTop] = 0;
			// Deeper levels have already popped their receivers, so the top nReceivers entries are
			// exactly the ones this level opened.
			for (int r = 0; r < nReceivers; r++)
			{
				global::System.Object tmp = activeReceiverStack.pop();
				net.sf.saxon.@event.Receiver receiver = (net.sf.saxon.@event.Receiver)tmp;
				receiver.close();
			}
			java.util.List thisLevel = (java.util.List)activeWatchStack.pop();
			net.sf.saxon.trans.QuitParsingException quit = null;
			// For example, a level holding [A other, B accumulator, C snapshot trigger, D other]
			// gives the ranks [2,1,0,2], so the actions run in the order C, B, D, A.
			int[] actions = new int[thisLevel.size()];
			{
				for (int i = 0; i < thisLevel.size(); i++)
				{
					global::System.Object tmp = thisLevel.get(i);
					global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction action = (global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction)tmp;
					if (action.watch is global::com.weldelia.ee.stream.watch.Trigger && ((global::com.weldelia.ee.stream.watch.Trigger)action.watch).getAction() is global::com.weldelia.ee.stream.feed.SnapshotFeed)
					{
						actions[i] = 0;
					}
					else if (action.watch is global::com.weldelia.ee.stream.watch.MultiAccumulatorWatch)
					{
						actions[i] = 1;
					}
					else
					{
						actions[i] = 2;
					}
				}
			}
			{
				for (int i = 0; i <= 2; i++)
				{
					for (int a = thisLevel.size() - 1; a >= 0; a += -1)
					{
						global::System.Object tmp = thisLevel.get(a);
						global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction action = (global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction)tmp;
						if (actions[a] == i)
						{
							// DEACTIVATE ends the watch's selection of this element and leaves the
							// watch registered; CLOSE closes the watch and removes it from
							// watchList.
							if (action.action == global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction.DEACTIVATE)
							{
								try
								{
									action.watch.endSelectedParentNode(lastLocationId);
								}
								catch (net.sf.saxon.trans.QuitParsingException q)
								{
									// The quit is recorded rather than thrown at once, so the
									// remaining actions of this level still run; if several
									// actions quit, the last one is kept.
									quit = q;
								}
							}
							else
							{
								try
								{
									action.watch.close();
								}
								catch (net.sf.saxon.trans.QuitParsingException q)
								{
									quit = q;
								}
								watchList.remove(action.watch);
							}
						}
					}
				}
			}
			// Closes every remaining level, the document level included, through recursive
			// endElement calls, then rethrows the quit to stop the caller.
			if (quit != null)
			{
				while (!activeWatchStack.isEmpty())
				{
					this.endElement();
				}
				throw quit;
			}
		}

		private void trace(string message)
		{
		}
		
		// Whole items cannot be passed through this manager, so every call throws an
		// unsupported-operation exception.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(148)]
		public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces)
		{
			throw new java.lang.UnsupportedOperationException("WatchManager does not implement append()");
		}

		// Does nothing, because receivers are closed as their levels end.
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		public override void close()
		{
		}
		
		// Only records the request; the work is done by deferredStartDocument when the first
		// startElement arrives.
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		public override void startDocument(int properties)
		{
			startDocumentPending = true;
			startDocumentProperties = properties;
		}
		
		// Runs any pending document start, then builds a node for the element from the start-tag
		// buffer, pushes a new level and tests every watch against the node. A matching watch gets
		// a DEACTIVATE action on this level and may return a receiver, which is opened, pushed and
		// counted here. Every active receiver then gets the start tag, and the newly opened ones
		// also get the ancestors' namespace bindings, which they would otherwise miss.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{160, 122, 104, 103, 198, 98, 134, 104, 127, 2, 103, 113, 103, 42, 138, 148, 110, 110, 157, 104, 142, 166, 149, 116, 112, 228, 69, 106, 106, 107, 100, 103, 110, 251, 49, 235, 84, 109, 159, 28, 188, 31, 0, 98, 131, 165, 113, 109, 116, 109, 49, 8, 232, 73, 99, 167, 255, 1, 71, 226, 58, 98, 109, 136, 114, 136})]
		public override void startElement(net.sf.saxon.om.NodeName elementName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (startDocumentPending)
			{
				startDocumentPending = false;
				this.deferredStartDocument();
			}
			try
			{
				net.sf.saxon.type.ValidationException deferredError = null;
				this.ensureStackSpace();
				global::com.weldelia.ee.stream.om.FleetingElementNode node = new global::com.weldelia.ee.stream.om.FleetingElementNode(elementName, typeCode);
				global::com.weldelia.ee.stream.om.FleetingParentNode parent = elementStackTop <= 0 ? documentNode : elementStack[elementStackTop - 1];
				node.setParent(parent);
				node.setLocalNamespaces(startTagBuffer.getLocalNamespaces());
				node.setAttributes(net.sf.saxon.tree.util.AttributeCollectionImpl.copy((net.sf.saxon.tree.util.AttributeCollectionImpl)startTagBuffer.getAllAttributes()));
				node.setHasChildren((properties & 131072) != 0);
				elementStack[elementStackTop] = node;
				receiverCountStack[elementStackTop] = 0;
				namespaceCountStack[elementStackTop++] = 0;
				java.util.ArrayList thisLevel = new java.util.ArrayList(4);
				activeWatchStack.push(thisLevel);
				this.addPrearrangedWatches();
				// The size is read again on each pass, so a watch appended to watchList during
				// this loop is also tested against this node.
				for (int i = 0; i < watchList.size(); i++)
				{
					global::com.weldelia.ee.stream.watch.Watch q = (global::com.weldelia.ee.stream.watch.Watch)watchList.get(i);
					if (q.matchesNode(node, context))
					{
						global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction c = new global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction(q, global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction.DEACTIVATE);
						thisLevel.add(c);
						net.sf.saxon.@event.Receiver handler = q.startSelectedParentNode(node, location);
						if (handler != null)
						{
							handler.open();
							activeReceiverStack.push(handler);
							receiverCountStack[elementStackTop - 1]++;
						}
					}
				}
				// Counted after the new receivers have been pushed, so they occupy the last
				// newReceivers positions of the stack.
				int receiverCount = activeReceiverStack.size();
				{
					java.util.Iterator receivers = activeReceiverStack.iterator();
					for (; receivers.hasNext(); )
					{
						net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)receivers.next();
						try
						{
							output.startElement(elementName, typeCode, location, properties);
						}
						catch (net.sf.saxon.type.ValidationException e)
						{
							// A validation error is held back so that every receiver still gets
							// the start tag and the new receivers get their namespaces; if several
							// receivers fail, only the last error is rethrown.
							deferredError = e;
						}
					}
				}
				// For example, with 3 ancestor bindings and 2 new receivers among 5 in total, the
				// receivers at positions 3 and 4 each get the 3 bindings one at a time. This
				// element's own bindings arrive later through the namespace method.
				int newReceivers = receiverCountStack[elementStackTop - 1];
				for (int i = receiverCount - newReceivers; i < receiverCount; i++)
				{
					net.sf.saxon.@event.Receiver receiver = (net.sf.saxon.@event.Receiver)activeReceiverStack.get(i);
					for (int n = 0; n < namespaceStackTop; n++)
					{
						receiver.@namespace(namespaceStack[n], 0);
					}
				}
				// If the held error is thrown, lastLocationId is not updated for this element.
				if (deferredError != null)
				{
					throw deferredError;
				}
				lastLocationId = location.saveLocation();
			}
			catch (net.sf.saxon.trans.QuitParsingException q)
			{
				// On a quit, every open level is closed, a warning is reported through the
				// pipeline's error listener, and the exception is rethrown.
				while (!activeWatchStack.isEmpty())
				{
					this.endElement();
				}
				this.getPipelineConfiguration().getErrorListener().warning(q);
				throw q;
			}
		}
		
		// Builds a single attribute node, and only once some watch handles attribute nodes; every
		// such watch that matches the node processes it. The event is then copied to every active
		// receiver. The node's parent is the innermost open element, so an element must be open
		// when this is called.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 55, 74, 130, 127, 5, 113, 99, 102, 103, 103, 103, 117, 153, 112, 100, 168, 133, 127, 2, 127, 9, 162, 252, 71, 226, 58, 98, 109, 136, 114, 136})]
		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			try
			{
				global::com.weldelia.ee.stream.om.FleetingNode node = null;
				{
					java.util.Iterator i = watchList.iterator();
					for (; i.hasNext(); )
					{
						global::com.weldelia.ee.stream.watch.Watch watch = (global::com.weldelia.ee.stream.watch.Watch)i.next();
						if (watch.matchesNodesOfKind(net.sf.saxon.type.UType.ATTRIBUTE))
						{
							if (node == null)
							{
								node = new global::com.weldelia.ee.stream.om.FleetingNode();
								node.setNodeKind(net.sf.saxon.type.Type.ATTRIBUTE);
								node.setNodeName(nameCode);
								node.setTypeAnnotation(typeCode);
								node.setParent(elementStack[elementStackTop - 1]);
								node.setStringValue(value);
							}
							// The same node is reused for each later watch rather than rebuilt.
							if (watch.matchesNode(node, context))
							{
								watch.processItem(node);
							}
						}
					}
				}
				{
					java.util.Iterator i = activeReceiverStack.iterator();
					for (; i.hasNext(); )
					{
						net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
						output.attribute(nameCode, typeCode, value, locationId, properties);
					}
				}
				lastLocationId = locationId;
			}
			catch (net.sf.saxon.trans.QuitParsingException q)
			{
				while (!activeWatchStack.isEmpty())
				{
					this.endElement();
				}
				this.getPipelineConfiguration().getErrorListener().warning(q);
				throw q;
			}
		}
		
		// Pushes each binding onto namespaceStack and counts it against the innermost level, so
		// that endElement can drop it again, then forwards the whole set to every active receiver.
		// When the stack is full it doubles, for example from 20 to 40 entries.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{161, 22, 126, 120, 111, 158, 125, 133, 127, 2, 105, 98})]
		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			{
				java.util.Iterator i = namespaceBindings.iterator();
				for (; i.hasNext(); )
				{
					net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)i.next();
					namespaceCountStack[elementStackTop - 1]++;
					if (namespaceStackTop >= namespaceStack.Length)
					{
						namespaceStack = java.util.Arrays.copyOf(namespaceStack, namespaceStackTop * 2);
					}
					namespaceStack[namespaceStackTop++] = binding;
				}
			}
			{
				java.util.Iterator i = activeReceiverStack.iterator();
				for (; i.hasNext(); )
				{
					net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
					output.@namespace(namespaceBindings, properties);
				}
			}
		}
		
		// Works like attribute, but for a text node typed as untyped atomic whose parent is the
		// document node when no element is open. The text is converted to a string once and shared
		// by every watch that matches it.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 39, 106, 134, 98, 159, 2, 127, 8, 113, 99, 102, 103, 103, 127, 12, 139, 112, 100, 168, 133, 127, 5, 127, 5, 162, 251, 71, 226, 58, 98, 109, 136, 114, 136})]
		public override void characters(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			try
			{
				this.ensureStackSpace();
				global::com.weldelia.ee.stream.om.FleetingNode node = null;
				global::com.weldelia.ee.stream.om.FleetingParentNode parent = elementStackTop <= 0 ? documentNode : elementStack[elementStackTop - 1];
				{
					java.util.Iterator i = watchList.iterator();
					for (; i.hasNext(); )
					{
						global::com.weldelia.ee.stream.watch.Watch watch = (global::com.weldelia.ee.stream.watch.Watch)i.next();
						if (watch.matchesNodesOfKind(net.sf.saxon.type.UType.TEXT))
						{
							if (node == null)
							{
								node = new global::com.weldelia.ee.stream.om.FleetingNode();
								node.setNodeKind(net.sf.saxon.type.Type.TEXT);
								node.setParent(parent);
								node.setStringValue(chars.toString());
								node.setTypeAnnotation(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC);
							}
							if (watch.matchesNode(node, context))
							{
								watch.processItem(node);
							}
						}
					}
				}
				{
					java.util.Iterator i = activeReceiverStack.iterator();
					for (; i.hasNext(); )
					{
						net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
						output.characters(chars, locationId, properties);
					}
				}
				lastLocationId = locationId;
			}
			catch (net.sf.saxon.trans.QuitParsingException q)
			{
				while (!activeWatchStack.isEmpty())
				{
					this.endElement();
				}
				this.getPipelineConfiguration().getErrorListener().warning(q);
				throw q;
			}
		}
		
		// Ends level 0: every active receiver gets endDocument, the receivers opened for the
		// document are closed, and the document's closedown actions run in reverse order. Unlike
		// endElement, there are no ranked passes and no handling of quit-parsing exceptions.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{161, 159, 127, 1, 102, 130, 206, 110, 110, 102, 114, 7, 230, 71, 114, 112, 112, 105, 148, 108, 243, 58, 232, 75})]
		public override void endDocument()
		{
			{
				java.util.Iterator i = activeReceiverStack.iterator();
				for (; i.hasNext(); )
				{
					net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
					output.endDocument();
				}
			}
			elementStackTop--;
			int nReceivers = receiverCountStack[elementStackTop];
			receiverCountStack[elementStackTop] = 0;
			for (int r = 0; r < nReceivers; r++)
			{
				net.sf.saxon.@event.Receiver receiver = (net.sf.saxon.@event.Receiver)activeReceiverStack.pop();
				receiver.close();
			}
			java.util.List thisLevel = (java.util.List)activeWatchStack.pop();
			for (int a = thisLevel.size() - 1; a >= 0; a += -1)
			{
				global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction action = (global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction)thisLevel.get(a);
				if (action.action == global::com.weldelia.ee.stream.watch.WatchManager.ClosedownAction.DEACTIVATE)
				{
					action.watch.endSelectedParentNode(lastLocationId);
				}
				else
				{
					action.watch.close();
					watchList.remove(action.watch);
				}
			}
		}
		
		// Always builds the comment node. Before the document start has been processed, the node
		// is only captured on the document node. Afterwards every watch is tested against it, with
		// no prefilter by node kind, and the event is copied to every active receiver.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{159, 1, 138, 134, 102, 127, 2, 103, 103, 127, 12, 139, 136, 209, 127, 5, 112, 100, 136, 130, 127, 5, 127, 5, 130, 167})]
		public override void comment(java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			this.ensureStackSpace();
			global::com.weldelia.ee.stream.om.FleetingNode node = new global::com.weldelia.ee.stream.om.FleetingNode();
			global::com.weldelia.ee.stream.om.FleetingParentNode parent = elementStackTop <= 0 ? documentNode : elementStack[elementStackTop - 1];
			node.setNodeKind(net.sf.saxon.type.Type.COMMENT);
			node.setParent(parent);
			node.setStringValue(chars.toString());
			node.setTypeAnnotation(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC);
			if (startDocumentPending)
			{
				documentNode.captureInitialCommentOrProcessingInstruction(node);
			}
			else
			{
				{
					java.util.Iterator i = watchList.iterator();
					for (; i.hasNext(); )
					{
						global::com.weldelia.ee.stream.watch.Watch watch = (global::com.weldelia.ee.stream.watch.Watch)i.next();
						if (watch.matchesNode(node, context))
						{
							watch.processItem(node);
						}
					}
				}
				{
					java.util.Iterator i = activeReceiverStack.iterator();
					for (; i.hasNext(); )
					{
						net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
						output.comment(chars, locationId, properties);
					}
				}
				lastLocationId = locationId;
			}
		}
		
		// Follows the same path as comment. The target becomes the node's name in no namespace,
		// and the data becomes its string value.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{158, 248, 138, 134, 102, 127, 2, 103, 103, 104, 104, 127, 12, 139, 136, 209, 127, 5, 112, 100, 136, 130, 127, 5, 127, 7, 130, 135})]
		public override void processingInstruction(string target, java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			this.ensureStackSpace();
			global::com.weldelia.ee.stream.om.FleetingNode node = new global::com.weldelia.ee.stream.om.FleetingNode();
			global::com.weldelia.ee.stream.om.FleetingParentNode parent;
			if (elementStackTop <= 0)
			{
				parent = documentNode;
			}
			else
			{
				parent = elementStack[elementStackTop - 1];
			}
			node.setNodeKind(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION);
			node.setParent(parent);
			net.sf.saxon.om.NoNamespaceName name = new net.sf.saxon.om.NoNamespaceName(target);
			node.setNodeName(name);
			node.setStringValue(data.toString());
			node.setTypeAnnotation(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC);
			if (startDocumentPending)
			{
				documentNode.captureInitialCommentOrProcessingInstruction(node);
			}
			else
			{
				{
					java.util.Iterator i = watchList.iterator();
					for (; i.hasNext(); )
					{
						global::com.weldelia.ee.stream.watch.Watch watch = (global::com.weldelia.ee.stream.watch.Watch)i.next();
						if (watch.matchesNode(node, context))
						{
							watch.processItem(node);
						}
					}
				}
				{
					java.util.Iterator i = activeReceiverStack.iterator();
					for (; i.hasNext(); )
					{
						net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
						output.processingInstruction(target, data, locationId, properties);
					}
				}
				lastLocationId = locationId;
			}
		}
		
		// Only forwards the event to every active receiver.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 15, 127, 1, 102, 130})]
		public override void startContent()
		{
			java.util.Iterator i = activeReceiverStack.iterator();
			for (; i.hasNext(); )
			{
				net.sf.saxon.@event.Receiver output = (net.sf.saxon.@event.Receiver)i.next();
				output.startContent();
			}
		}
		
		// Stores the entity on the document node instead of forwarding it. Only receivers opened
		// for the document node get the stored entities, through copyUnparsedEntities in
		// deferredStartDocument.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException" })]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 30, 104, 144})]
		public override void setUnparsedEntity(string name, string systemID, string publicID)
		{
			if (documentNode != null)
			{
				documentNode.setUnparsedEntity(name, systemID, publicID);
			}
		}
		
		// Scans the bindings from innermost to outermost and uses the first one with this prefix.
		// An empty URI there undeclares the prefix, which gives "" for the default prefix and null
		// for any other. An unfound prefix gives the same results, and when useDefault is false
		// the empty prefix gives "" at once. For example, with [("a","u1"),("a","")] a lookup of
		// "a" returns null.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{158, 216, 66, 107, 134, 109, 149, 110, 104, 136, 166, 162, 226, 51, 230, 81})]
		public virtual string getURIForPrefix(string prefix, bool useDefault)
		{
			if (!useDefault && prefix.Length == 0)
			{
				return "";
			}
			{
				for (int i = namespaceStackTop - 1; i >= 0; i += -1)
				{
					if (namespaceStack[i].getPrefix().Equals(prefix))
					{
						string uri = namespaceStack[i].getURI();
						if (uri.Length == 0)
						{
							if (prefix.Length == 0)
							{
								return "";
							}
							else
							{
								return null;
							}
						}
						return uri;
					}
				}
			}
			return (prefix.Length == 0 ? "" : null);
		}
		
		// Walks from the innermost binding outward. A prefix whose innermost binding has an empty
		// URI is marked as done, so outer declarations of it are skipped. For example, with
		// [("p","u"),("q","v"),("p","")] the result holds only "q". A default namespace bound to a
		// URI appears as the prefix "".
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.Signature("()Ljava/util/Iterator<Ljava/lang/String;>;")]
		[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 126, 103, 103, 112, 110, 111, 105, 138, 105, 244, 57, 233, 75})]
		public virtual java.util.Iterator iteratePrefixes()
		{
			java.util.HashSet prefixes = new java.util.HashSet(5);
			java.util.HashSet done = new java.util.HashSet(5);
			{
				for (int i = namespaceStackTop - 1; i >= 0; i += -1)
				{
					string prefix = namespaceStack[i].getPrefix();
					string uri = namespaceStack[i].getURI();
					if (uri.Length == 0)
					{
						done.add(prefix);
					}
					else if (!done.contains(prefix))
					{
						prefixes.add(namespaceStack[i].getPrefix());
					}
				}
			}
			return prefixes.iterator();
		}
		
		// Reports that the type annotations on incoming events matter to this receiver.
		public override bool usesTypeAnnotations()
		{
			return true;
		}
		
		public virtual global::com.weldelia.ee.stream.om.FleetingDocumentNode getDocumentNode()
		{
			return documentNode;
		}
		
		// Pairs a watch with what happens to it at the end of its level: DEACTIVATE calls
		// endSelectedParentNode, while CLOSE closes the watch and removes it from watchList.
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static)]
		internal class ClosedownAction : java.lang.Object
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(new byte[]{162, 192, 104, 103, 103})]
			public ClosedownAction(global::com.weldelia.ee.stream.watch.Watch watch, int action)
				: base()
			{
				this.watch = watch;
				this.action = action;
			}
			
			public const int DEACTIVATE = 0;
			
			public const int CLOSE = 1;
			
			public global::com.weldelia.ee.stream.watch.Watch watch;
			
			public int action;
		}
		
		// Collects the watches that addWatch routes to it while it is active and registered for
		// capturing. The constructor sets isActive, and nothing in this class clears it.
		public class GroupingScope : java.lang.Object
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(new byte[]{35, 104, 103})]
			public GroupingScope()
				: base()
			{
				isActive = true;
				watches = new java.util.ArrayList();
			}
			
			public bool isActive;
			
			[global::IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/Watch;>;")]
			public java.util.List watches;
			
			/// <summary>
			/// Ignores the watch when the scope is inactive, so such a scope gains no new watches.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(new byte[]{40, 104, 141})]
			internal void addWatch(global::com.weldelia.ee.stream.watch.Watch watch)
			{
				if (isActive)
				{
					watches.add(watch);
				}
			}
		}
	}
}
