/*
 * Turns a Copy instruction into a streaming feed that writes to the downstream feed's receiver.
 * When the context item is a parent node, processLeft opens an element or document on that
 * receiver, optionally through a schema validator, and records the node kind; processRight later
 * closes whatever was opened. Items passed to processItem are appended to the same receiver. The
 * receiver and nodeKind fields carry state from each left call to its matching right call.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using IKVM.Attributes;
	using net.sf.saxon;
	using net.sf.saxon.@event;
	using net.sf.saxon.expr;
	using net.sf.saxon.expr.instruct;
	using net.sf.saxon.expr.parser;
	using net.sf.saxon.lib;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using net.sf.saxon.type;
	using com.weldelia.ee.stream.feed;
	using com.weldelia.ee.stream.watch;
	using com.weldelia.ee.stream.om;
	using ikvm.@internal;

	public class CopyAdjunct : StreamingAdjunct, FeedMaker
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new CopyAdjunct.CopyFeed(watchManager, (Copy) getExpression(), @out, context);
		}
		
		internal class CopyFeed : ComplexNodeEventFeed
		{
			internal WatchManager watchManager;
			internal XPathContext context;
			/// <summary>
			/// Kind of the last parent node seen by processLeft; processRight uses it to choose
			/// between ending an element, ending a document, or doing nothing.
			/// </summary>
			internal int nodeKind;
			/// <summary>
			/// Set in processLeft, possibly wrapped in a validator and TreeReceiver; processItem
			/// falls back to the result's receiver while it is still null.
			/// </summary>
			internal Receiver receiver;
			static internal bool assertionsDisabled;

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public CopyFeed(WatchManager watchManager, Copy copy, Feed feed, XPathContext xPathContext) : base(copy, feed, xPathContext)
			{
				this.watchManager = watchManager;
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			protected internal override void processLeft(XPathContext xPathContext)
			{
				Item currentItem = xPathContext.getContextItem();
				Copy copy1 = (Copy) getExpression();
				
				// Context items that are not FleetingParentNode leave receiver and nodeKind
				// unchanged.
				if (currentItem is FleetingParentNode)
				{
					NodeInfo nodeBeingCopied = (NodeInfo) currentItem;
					nodeKind = nodeBeingCopied.getNodeKind();
					switch (nodeKind)
					{
						case net.sf.saxon.type.Type.ELEMENT:
							NodeName nodeName = NameOfNode.makeName(nodeBeingCopied);
							SchemaType schemaType;
							// A validation action of 3 gives the new element the AnyType
							// annotation; every other value gives Untyped.
							if (copy1.getValidationAction() == 3)
							{
								schemaType = AnyType.getInstance();
							}
							else
							{
								schemaType = Untyped.getInstance();
							}
							// Flag 128 goes to startElement when children do not inherit
							// namespaces, 0 otherwise.
							int inheritanceFlags = copy1.isInheritNamespacesToChildren() ? 0 : 128;
							
							receiver = getResult().getReceiver();
							
							// Unless types are preserved, output passes through an element
							// validator whose top-level element is the copied node's name; a
							// ValidationException is reported via dynamicError and the unwrapped
							// receiver is kept.
							if (!copy1.isPreservingTypes())
							{
								Controller context = xPathContext.getController();
								
								if (!CopyAdjunct.CopyFeed.assertionsDisabled && context == null)
								{
									throw new java.lang.AssertionError();
								}
								ParseOptions parseOptions = new ParseOptions(copy1.getValidationOptions());
								parseOptions.setTopLevelElement(nodeName.getStructuredQName());
								try
								{
									receiver = xPathContext.getConfiguration().getElementValidator(receiver, parseOptions, copy1.getLocation());
								}
								catch (ValidationException e)
								{
									dynamicError(e);
								}
							}
							
							// startElement here and endElement in processRight go to a
							// TreeReceiver, so any other receiver is wrapped.
							if (!(receiver is TreeReceiver))
							{
								receiver = new TreeReceiver(receiver);
							}
							// An existing system id is kept; otherwise the copy's new base URI is
							// derived from the node.
							if (receiver.getSystemId() == null)
							{
								receiver.setSystemId(copy1.getNewBaseURI(xPathContext, nodeBeingCopied));
							}
							receiver.startElement(nodeName, schemaType, copy1.getLocation(), inheritanceFlags);
							copy1.outputNamespaceNodes(xPathContext, receiver, nodeName, nodeBeingCopied);
							break;
						case net.sf.saxon.type.Type.DOCUMENT:
							receiver = getResult().getReceiver();
							int options = 0;
							if (!copy1.isPreservingTypes())
							{
								Controller context = xPathContext.getController();
								ParseOptions parseOptions = new ParseOptions(copy1.getValidationOptions());
								parseOptions.setSpaceStrippingRule(NoElementsSpaceStrippingRule.getInstance());
								receiver = new TreeReceiver(context.getConfiguration().getDocumentValidator(receiver, nodeBeingCopied.getBaseURI(), parseOptions, copy1.getLocation()));
							}
							else if (!(receiver is TreeReceiver))
							{
								receiver = new TreeReceiver(receiver);
							}
							receiver.startDocument(options);
							break;
						// Other node kinds are copied completely here, draining returned tail
						// calls until null; errors get the instruction's location where none is
						// set.
						default:
							try
							{
								TailCall tailCall = copy1.processLeavingTail(xPathContext, nodeBeingCopied);
								while (tailCall != null)
								{
									tailCall = tailCall.processLeavingTail();
								}
							}
							catch (XPathException e)
							{
								e.maybeSetLocation(copy1.getLocation());
								throw;
							}
							break;
					}
				}
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			protected internal override void processRight(XPathContext xpc)
			{
				try
				{
					// For kinds handled by the default branch nothing was started, so nothing is
					// ended.
					switch (nodeKind)
					{
						case net.sf.saxon.type.Type.DOCUMENT:
							receiver.endDocument();
							break;
						case net.sf.saxon.type.Type.ELEMENT:
							receiver.endElement();
							break;
					}
				}
				catch (XPathException e)
				{
					dynamicError(e);
				}
			}
			
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override Receiver startSelectedParentNode(FleetingParentNode parent, Location locationIfKnown)
			{
				return null;
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
				if (!hasFailed())
				{
					if (receiver == null)
					{
						receiver = getResult().getReceiver();
					}
					try
					{
						receiver.append(item);
					}
					catch (XPathException e)
					{
						dynamicError(e);
					}
				}
			}
			
			public override Receiver getReceiver()
			{
				return receiver;
			}
			
			static CopyFeed()
			{
				CopyAdjunct.CopyFeed.assertionsDisabled = !ClassLiteral<CopyAdjunct>.Value.desiredAssertionStatus();
			}
		}
		
		public CopyAdjunct()
		{
		}
	}
}
