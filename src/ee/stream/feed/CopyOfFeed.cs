using System;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.validate;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;
using TinyBuilder = net.sf.saxon.tree.tiny.TinyBuilder;
using TinyNodeImpl = net.sf.saxon.tree.tiny.TinyNodeImpl;
using TinyTree = net.sf.saxon.tree.tiny.TinyTree;

namespace com.weldelia.ee.stream.feed
{
	/// <summary>
	/// A Feed that makes grounded copies of the streamed nodes it receives, optionally
	/// validating them, dropping namespaces, and carrying accumulator values over to the copy.
	/// </summary>
	public class CopyOfFeed : AbsorptionFeed
	{
		private WatchManager watchManager;
		/// <summary>
		/// With the defaults (namespaces and accumulators copied, PRESERVE and no type), no
		/// validation or namespace filtering is applied.
		/// </summary>
		private bool copyNamespaces = true;
		private bool copyAccumulators = true;
		private int validation = Validation.PRESERVE;
		private SchemaType type = null;
		private XPathException validationError;

		private SequenceReceiver proxy;

		/// <summary>
		/// Get a watch to attach to the trigger
		/// </summary>
		/// <param name="result">destination of the copied material</param>
		public static Trigger getWatch(Feed result, Pattern selection, WatchManager wm, XPathContext context)
		{
			var cof = new CopyOfFeed(wm, result, context);
			var t = new Trigger(selection, cof, context);
			// Cannot do this when the Trigger is created, because the PipeLineConfiguation is often 
			// created after the trigger has been allocated
			t.setPipelineConfiguration(wm.getPipelineConfiguration());
			return t;
		}

		///<param name="watchManager">The WatchManager controlling this watch</param>
		///<param name="result">the destination for the results produced by this watch</param>
		///<param name="context">the XPath evaluation context</param>
		public CopyOfFeed(WatchManager watchManager, Feed result, XPathContext context): base(result, context)
		{
			this.watchManager = watchManager;
			proxy = new StreamingSequenceWriter(getPipelineConfiguration(), result);
		}

		public virtual void setCopyNamespaces(bool copy)
		{
			copyNamespaces = copy;
		}

		public virtual void setCopyAccumulators(bool copy)
		{
			copyAccumulators = copy;
		}

		public virtual void setValidationOptions(int validation, SchemaType type)
		{
			this.validation = validation;
			this.type = type;
		}

		//@Override
		public override void dynamicError(XPathException error)
		{
			// Once an error is reported, later events go to a Sink and are discarded.
			// getReceiver() returns that sink from then on.
			base.dynamicError(error);
			// Just accept more events, which will be discarded; this makes it easier to control the
			// exceptions thrown.
			proxy = new Sink(getPipelineConfiguration());
		}

		public override /*@Nullable*/ SequenceReceiver getReceiver()
		{
			return proxy;
		}

		//@Override
		public override void close()
		{
			// After a failure, the recorded validation error is reported if there is one,
			// otherwise a generic error.
			if (hasFailed())
			{
				if (validationError != null) {
					dynamicError(validationError);
				} else {
					dynamicError(new XPathException("Streamed copy-of has failed. A validation error, perhaps?)"));
				}
			}
			// Don't call close() on the proxy: if we're doing copy-of/exsl:copy, the outer events may have continued after
			// this has been closed, and we obviously don't want to close any of the later pipeline components in this situation
			base.close();
		}

		//@Override
		protected internal override PendingItem makePendingItem(int sequenceNr, FleetingParentNode node)
		{
			return new PendingCopyAction(this, sequenceNr, node);
		}

		/// <summary>
		/// Make an item grounded, by evaluating any expressions it contains or making a copy
		/// of any streaming fleeting nodes
		/// </summary>
		/// <param name="item">the item to be evaluated</param>
		/// <returns>the item as a "grounded" sequence, or null if the value is to be discarded</returns>
		/// <exception cref="XPathException">if the item cannot be evaluated</exception>
		//@Override
		protected internal override Sequence processGroundedItem(Item item)
		{
			Location loc = ExplicitLocation.UNKNOWN_LOCATION;
			if (item is NodeInfo) {
				int kind = ((NodeInfo)item).getNodeKind();
				if (kind == net.sf.saxon.type.Type.ATTRIBUTE) {
					NodeInfo attribute = (NodeInfo)item;
					Configuration config = getContext().getConfiguration();
					net.sf.saxon.tree.util.Orphan attCopy = new net.sf.saxon.tree.util.Orphan(config);
					attCopy.setNodeKind((short)attribute.getNodeKind());
					attCopy.setNodeName(NameOfNode.makeName(attribute));
					attCopy.setStringValue(item.getStringValue());
					attCopy.setTypeAnnotation(attribute.getSchemaType());
					// Validation applies when the mode is not PRESERVE or a type is given.
					// Otherwise the copy keeps the original type annotation set above.
					if (validation != Validation.PRESERVE || type != null) {
						// A complex type cannot annotate an attribute, so it is rejected with
						// XTTE1535 before any validation.
						if (type != null && !type.isSimpleType()) {
							throw new XPathException(
									"When copying an attribute with schema validation, the requested type must not be a complex type",
									"XTTE1535", getExpression().getLocation());
						}
						SimpleType annotation =
								CopyOf.validateAttribute(attribute, (SimpleType)type, validation, getContext());
						attCopy.setTypeAnnotation(annotation);
					}
					return attCopy;
				} else if (kind == net.sf.saxon.type.Type.ELEMENT || kind == net.sf.saxon.type.Type.DOCUMENT) {
					// When namespaces are not copied, this branch takes precedence and validation
					// options are not applied.
					if (!copyNamespaces) {
						SequenceOutputter outputter =
								new SequenceOutputter(getPipelineConfiguration());
						((NodeInfo)item).copy(outputter, 0, loc);
						return outputter.getFirstItem();

					} else if (validation != Validation.PRESERVE || type != null) {
						NodeInfo function = (NodeInfo)item;
						ParseOptions options = new ParseOptions();
						options.setSchemaValidationMode(validation);
						options.setTopLevelType(type);
						Configuration config = getPipelineConfiguration().getConfiguration();
						SequenceOutputter outputter =
								new SequenceOutputter(getPipelineConfiguration());
						Receiver validate;
						if (kind == net.sf.saxon.type.Type.DOCUMENT) {
							validate = config.getDocumentValidator(outputter, function.getBaseURI(), options, loc);
						}
						else {
							StructuredQName elcode = NameOfNode.makeName(function).getStructuredQName();
							options.setTopLevelElement(elcode);
							validate = config.getElementValidator(outputter, options, loc);
						}
						function.copy(validate, 2, loc);
						return outputter.getFirstItem();
					}
				}
			}
			// Other items are returned unchanged. These are atomic values, text, comments and
			// other nodes, and also elements or documents when namespaces are kept and no
			// validation is requested.
			return item;
		}

        public class AccumulatorCopier : ProxyReceiver
        {
            private WatchManager watchManager;
            private /*@NotNull*/ TinyBuilder builder;
            private /*@NotNull*/ Map dataMap = new HashMap();
            internal int depth = 0;

            public AccumulatorCopier(WatchManager watchManager, /*@NotNull*/ Receiver next, /*@NotNull*/ TinyBuilder builder) : base(next)
            {
                this.builder = builder;
                this.watchManager = watchManager;

                // One data holder is made for each accumulator known now. endElement() and close()
                // look up every accumulator in the map, so the set of accumulators must not grow
                // after construction, or the lookup gives null.
                MultiAccumulatorWatch accMultiWatch = watchManager.getMultiAccumulatorWatch();
                if (accMultiWatch != null) {
                    Iterator it = accMultiWatch.getAccumulatorMap().values().iterator();
                    while (it.hasNext()) {
                        AccumulatorWatch accWatch = (AccumulatorWatch)it.next();
                        dataMap.put(accWatch.getAccumulator(), new CopiedAccumulatorData(accWatch.getAccumulator()));
                    }
                }
            }

            //@Override
            public override void startElement(/*@NotNull*/ net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, Location location, int properties)
            {
                base.startElement(elemName, typeCode, location, properties);
                // The depth is refreshed from the WatchManager at each start tag and decremented
                // at each end tag. The pre-descent value is read at the decremented depth.
                depth = watchManager.getDepth();
            }

            //@Override
            public override void endElement()
            {
                base.endElement();
                depth--;
                // The end tag has just been passed to the builder, so this is the element that was
                // just closed. Its values are stored under its node number.
                TinyNodeImpl lastNode = builder.getLastCompletedElement();
                MultiAccumulatorWatch accMultiWatch = watchManager.getMultiAccumulatorWatch();
                if (accMultiWatch != null) {
                    Iterator it = accMultiWatch.getAccumulatorMap().values().iterator();
                    while (it.hasNext()) {
                        AccumulatorWatch accWatch = (AccumulatorWatch)it.next();
                        Accumulator acc = accWatch.getAccumulator();
                        CopiedAccumulatorData data = (CopiedAccumulatorData)dataMap.get(acc);
                        data.addValues(lastNode,
                                accWatch.getPreDescentValueAtDepth(depth), accWatch.getPostDescentValue(null));
                    }
                }
            }

            //@Override
            public override void close()
            {
                // Accumulator data is registered with the tree only under an XsltController;
                // otherwise the collected values are not attached.
                Controller controller = watchManager.getPipelineConfiguration().getController();
                if (controller is XsltController) {
                    IAccumulatorManager manager = ((XsltController)controller).getAccumulatorManager();
                    TinyTree tree = builder.getTree();

                    MultiAccumulatorWatch accMultiWatch = watchManager.getMultiAccumulatorWatch();
                    if (accMultiWatch != null) {
                        Map accMap = accMultiWatch.getAccumulatorMap();
                        Iterator keys = accMap.keySet().iterator();
                        while (keys.hasNext()) {
                            Accumulator acc = (Accumulator)keys.next();
                            manager.addAccumulatorData(tree, acc, (CopiedAccumulatorData)dataMap.get(acc));
                        }
                    }
                    Iterator it = dataMap.values().iterator();
                    while (it.hasNext()) {
                        CopiedAccumulatorData d = (CopiedAccumulatorData)it.next();
                        manager.addAccumulatorData(tree, d.getAccumulator(), d);
                    }
                }
                base.close();
            }

        }

        internal class CopiedAccumulatorData : IAccumulatorData
        {
            private Accumulator accumulator;
            private IntHashMap preDescentValues = new IntHashMap();
            private IntHashMap postDescentValues = new IntHashMap();

            /*@NotNull*/
            public CopiedAccumulatorData(/*@NotNull*/ Accumulator a) {
                accumulator = a;
            }

            /*@NotNull*/
            public virtual void addValues(/*@NotNull*/TinyNodeImpl node, /*@NotNull*/Sequence preValue, /*@NotNull*/Sequence postValue)
            {
                // Values are keyed by node number, so they are valid only for nodes of the tree
                // built by this copy.
                preDescentValues.put(node.getNodeNumber(), preValue);
                postDescentValues.put(node.getNodeNumber(), postValue);
            }


            //@Override
            public virtual Accumulator getAccumulator()
            {
                return accumulator;
            }

            //@Override
            /*@Nullable*/
            public virtual Sequence getValue(/*@NotNull*/ NodeInfo node, bool postDescent)
            {
                // The node must be a TinyNodeImpl from that tree. A node with no recorded values,
                // such as any non-element node, gives null.
                int nodeNr = ((TinyNodeImpl) node).getNodeNumber();
                return postDescent ? (Sequence)postDescentValues.get(nodeNr) : (Sequence)preDescentValues.get(nodeNr);
            }

        }

        /// <summary>
        /// A single pending copy of one streamed node. It either streams straight to the result or
        /// builds a tiny tree that deliver() returns.
        /// </summary>
        internal class PendingCopyAction : PendingItem
        {

            FleetingParentNode rootOfCopy;
            TinyBuilder builder;
            Receiver destination;
            private CopyOfFeed parent;

            /// <summary>
            /// Construct this action
            /// </summary>
            /// <param name="parent">the feed that owns this action</param>
            /// <param name="sequenceNr">the position of this item in the result sequence</param>
            /// <param name="rootOfCopy">the node whose content is to be copied</param>
            public PendingCopyAction(/*@NotNull*/ CopyOfFeed parent, int sequenceNr, FleetingParentNode rootOfCopy)
                : base(sequenceNr)
            {
                this.parent = parent;
                this.rootOfCopy = rootOfCopy;
                PipelineConfiguration pipe = parent.getPipelineConfiguration();

                // The copy may stream straight into the result only when no earlier values are
                // still waiting to be output; otherwise it would overtake them and the result
                // order would change. On that path no builder is made, so deliver() returns an
                // empty sequence.
                if (parent.valuesReadyToBeOutput.isEmpty() &&
                            (parent.getResult() is DecomposingFeed ||
                                parent.getResult() is ComplexNodeEventFeed)) {
                    // This is only possible if the ancestors of the copy are already complete; that's the case
                    // if the consumer of the copied stream is a SequenceWindow or a ComplexNodeEventFeed,
                    // since it can only be at the outermost level
                    Receiver realOut = parent.getResult().getReceiver();
                    destination = new NonClosingReceiver(realOut);
                } else {
                    // build the copy in a tinytree, so that the consumer can relocate it in memory at will
                    builder = new TinyBuilder(pipe);
                    builder.setStatistics(pipe.getConfiguration().getTreeStatistics().EXPRESSION_TREE_STATISTICS);
                    destination = builder;
                    if (parent.copyAccumulators) {
                        // The AccumulatorCopier is placed directly in front of the builder and
                        // also given the builder itself, because after each end tag it reads the
                        // builder's last completed element. Any receiver placed between them would
                        // break that pairing.
                        destination = new AccumulatorCopier(parent.watchManager, builder, builder);
                    }
                }
            }

            /// Get a Receiver to which to send the copied events
            /// @return the destination of the copied events, making them available to the consumer
            /// @throws net.sf.saxon.trans.XPathException
            //@Override
            public override /*@Nullable*/ Receiver getGatherer()
            {
                Receiver @out = destination;
                // The discarder sits in front of the reducer, so namespace events are dropped
                // before the reducer sees them. The reducer can still declare namespaces used by
                // element and attribute names.
                if (!parent.copyNamespaces) {
                    Receiver outReducer = new NamespaceReducer(@out);
                    @out = new NamespaceDiscarder(outReducer);
                }

                if (parent.validation != Validation.PRESERVE || parent.type != null) {
                    ParseOptions options = new ParseOptions();
                    options.setSchemaValidationMode(parent.validation);
                    options.setTopLevelType(parent.type);
                    Configuration config = parent.getPipelineConfiguration().getConfiguration();
                    Location loc = parent.getExpression() != null ? parent.getExpression().getLocation() : ExplicitLocation.UNKNOWN_LOCATION;
                    Receiver validate;
                    if (rootOfCopy.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT) {
                        validate = config.getDocumentValidator(@out, rootOfCopy.getBaseURI(), options, loc);
                    } else {
                        // The element validator is always given a SequenceReceiver; a plain
                        // Receiver is wrapped in a TreeReceiver.
                        if (!(@out is SequenceReceiver)) {
                            @out = new net.sf.saxon.@event.TreeReceiver(@out);
                        }
                        options.setTopLevelElement(NameOfNode.makeName(rootOfCopy).getStructuredQName());
                        try {
                            validate = config.getElementValidator(@out, options, loc);
                        } catch (XPathException err) {
                            // When no validator can be made, the error is reported to the feed and
                            // no gatherer is returned.
                            parent.dynamicError(err);
                            return null;
                        }
                    }
                    // The pipeline configuration is copied so that the validation error listener
                    // applies only to this validator, not to the pipeline shared with the feed.
                    PipelineConfiguration p2 = new PipelineConfiguration(parent.getPipelineConfiguration());
                    p2.setErrorListener(new ValidationErrorListener(parent));
                    validate.setPipelineConfiguration(p2);
                    // Errors thrown by the validator go to the same listener, so they are recorded
                    // rather than thrown through the streaming events.
                    @out = new CatchingReceiver(validate, p2.getErrorListener());
                }
                return @out;
            }

            /*@Nullable*/

            /// This method is called by the framework internals, at a time when it is known that
            /// the current watch has produced the required output.
            ///
            /// @return the value to be returned (this is the concrete output value, not the lazily
            /// evaluated variables in the original XPath expression)
            /// @throws net.sf.saxon.trans.XPathException if things go wrong.
            //@Override
            public override Sequence deliver()
            {
                // A recorded validation error takes precedence over the generic message.
                if (parent.hasFailed()) {
                    if (parent.validationError != null) {
                        throw parent.validationError;
                    }
                    throw new XPathException("Streamed copy-of has failed. Perhaps a validation error?");
                }

                if (builder != null) {
                    return builder.getCurrentRoot();
                } else {
                    return EmptySequence.getInstance();
                }
            }

            //@Override
            public override void rollback()
            {
                // no action
            }

            /// <summary>
            /// Keeps open and close events of the copied subtree from reaching the real output,
            /// which may still be in use.
            /// </summary>
            private class NonClosingReceiver : ProxyReceiver
            {
                internal NonClosingReceiver(Receiver next) : base(next)
                {
                }

                //@Override
                public override void open() {}

                // Suppress close. Otherwise the close rolls back to a saved image of a constructed element, and closes it off
                //@Override
                public override void close() {}
            }

            private class NamespaceDiscarder : ProxyReceiver
            {
                internal NamespaceDiscarder(Receiver next) : base(next)
                {
                }

                //@Override
                public override void @namespace(/*@NotNull*/ NamespaceBindingSet namespaceBindings, int properties) {}
            }

            private class ValidationErrorListener : UnfailingErrorListener
            {
                /// <summary>
                /// Shared by error() and fatalError(), so at most one error of either kind is
                /// passed to the feed.
                /// </summary>
                private int errorCount = 0;
                private CopyOfFeed feed;

                internal ValidationErrorListener(CopyOfFeed feed)
                {
                    this.feed = feed;
                }

                //@Override
                public virtual void warning(TransformerException exception) {}

                //@Override
                public virtual void error(TransformerException error) {
                    // Only the first validation error is recorded and reported, so validationError
                    // always holds the earliest one. Exceptions from reporting are swallowed
                    // because this listener must not throw.
                    if (errorCount++ == 0) {
                        try {
                            XPathException e = XPathException.makeXPathException(error);
                            feed.validationError = e;
                            feed.dynamicError(e);
                        } catch (XPathException) {
                            // no action
                        }
                    }
                }

                //@Override
                public virtual void fatalError(TransformerException error) {
                    if (errorCount++ == 0) {
                        try {
                            XPathException e = XPathException.makeXPathException(error);
                            feed.validationError = e;
                            feed.dynamicError(e);
                        } catch (XPathException) {
                            // no action
                        }
                    }
                }
            }
        }
    }
}
