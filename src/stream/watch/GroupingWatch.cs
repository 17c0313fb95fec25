namespace com.weldelia.stream.watch {
		using ItemFeed = com.weldelia.stream.feed.ItemFeed;
		using PushPipe = com.weldelia.stream.feed.PushPipe;
		using AppendFeed = com.weldelia.stream.feed.AppendFeed;
		using Expression = net.sf.saxon.expr.Expression;
		using GroupVariableReference = net.sf.saxon.expr.GroupVariableReference;
		using Block = net.sf.saxon.expr.Block;
		using ForEachGroup = net.sf.saxon.expr.instruct.ForEachGroup;
		using XPathContext = net.sf.saxon.expr.XPathContext;
		using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
		using Receiver = net.sf.saxon.@event.Receiver;
		using IntValue = net.sf.saxon.value.IntValue;
		using NodeInfo = net.sf.saxon.om.NodeInfo;
		using WatchManager = com.weldelia.stream.watch.WatchManager;
		using Navigator = com.weldelia.stream.om.Navigator;
		using FleetingNode = com.weldelia.stream.om.FleetingNode;
		using ManualIterator = net.sf.saxon.tree.iter.ManualIterator;
		using TinyBuilder = net.sf.saxon.tree.tiny.TinyBuilder;
		using Feed = com.weldelia.stream.feed.Feed;
		using XPathException = net.sf.saxon.trans.XPathException;

		/// <summary>
		/// This watch records that we are in a group that is selected
		/// by xsl:for-each-group (or xsl:analyze-string), and that this will be the
		/// controlling expression for any contained streamable instructions or
		/// expressions.
		/// </summary>

		public abstract class GroupingWatch : EventPushingWatch {

			/// <summary>
			/// localContext is created only in open, so getLocalContext returns null until the
			/// watch has been opened.
			/// </summary>
			private XPathContext localContext;
			private ForEachGroup controllingExpression;
			private WatchManager watchManager;
			private Feed outerFeed;
			private ItemFeed innerFeed;
			private TinyBuilder builder;
			/// <summary>
			/// started is false until the first selected node arrives. It tells isStartOfNewGroup
			/// that the node is the first one, and it stops a group from being closed before any
			/// group was opened.
			/// </summary>
			private bool started = false;
			/// <summary>
			/// Incremented before use, so the first group has position 1, the second 2, and so on.
			/// </summary>
			private int groupNumber = 0;

			/// <summary>
			/// Create a watch and prepare to start watching
			/// </summary>
			/// <param name="expression">the GroupVariableReference; there will be an instance of a watch for each of its consumers,
			/// namely the conditional expression in the Watch</param>
			/// <param name="out">The output into which the results are fed, as a sequence of items</param>
			/// <param name="contextStack">The stack of contexts held in the clock. The watches must push additional
			/// entries on this stack each time they are entered, in particular, they must push the context pointing to the
			/// anchor node of the pattern.</param>

			public GroupingWatch(GroupVariableReference expression, Feed @out, java.util.Stack contextStack) : base(expression,
				!((java.util.Vector)contextStack).isEmpty() ? ((XPathContext) contextStack.peek()).getReceiver() : null, contextStack) {
				// innerFeed is set only when the output is an ItemFeed, and that choice selects
				// the branch taken in startSelectedParentNode. Otherwise subtrees go to the
				// receiver that was on top of the context stack at construction, or to null if the
				// stack was empty.
				if (@out is ItemFeed) {
					innerFeed = (ItemFeed) @out;
				}
			}

			/// <summary>
			/// Set the <seealso cref="WatchManager"/>
			/// </summary>
			/// <param name="watchManager"> the watch manager</param>

			public virtual void setWatchManager(WatchManager watchManager) {
				this.watchManager = watchManager;
			}

			/// <summary>
			/// Set the destination of the output
			/// </summary>
			/// <param name="out">the destination to which the results of the watch are sent</param>

			public virtual void setOuterFeed(Feed @out) {
				outerFeed = @out;
			}

			/// <summary>
			/// Set the ForEachGroup expression that directs the actions of this watch
			/// </summary>
			/// <param name="controllingExpression"> the controlling ForEachGroup expression</param>

			public virtual void setControllingExpression(ForEachGroup controllingExpression) {
				this.controllingExpression = controllingExpression;
			}

			/// <summary>
			/// Get the XPathContext for the current group.
			/// </summary>
			/// <returns> the XPathContext for the current group</returns>

			protected internal virtual XPathContext getLocalContext() {
				return localContext;
			}

			/// <summary>
			/// Decide if the node is the start of a new group.
			/// </summary>
			/// <param name="first">true if this is the first node in the feed</param>
			/// <returns> true if the node is the start of a new group, false if part of the old group</returns>

			protected internal abstract bool isStartOfNewGroup(bool first, XPathContext xpc) /*throws XPathException*/;

			/// <summary>
			/// Get the ForEachGroup instruction that provides the context for this watch
			/// </summary>
			/// <returns> the controlling ForEachGroup instruction</returns>

			public virtual ForEachGroup getControllingExpression() {
				return controllingExpression;
			}

			/// <summary>
			/// Open the feed. </summary>
			/// <exception cref="XPathException"> if any error occurs using the Feed (the failure will
			/// normally reflect a problem encountered earlier in processing pipeline)</exception>

			public override void open() /*throws XPathException*/ {
				// A manual iterator lets the context item and position be set by hand for each
				// selected node. The context is pushed so that contained expressions evaluate
				// against the current group.
				groupNumber = 0;
				localContext = getContext().newContext();
				ManualIterator iter = new ManualIterator();
				localContext.setCurrentIterator(iter);
				getContextStack().push(localContext);
				// setOuterFeed must have been called before open, or this call has no feed to
				// open.
				outerFeed.open();
			}

			/// <summary>
			/// Notify a parent node that matches the selection pattern.
			/// </summary>
			/// <param name="node">the node that has been selected by the pattern. Note that it must be a FleetingNode.</param>
			/// <param name="locationId"> Identification of the location in the source stylesheet of the pattern</param>
			/// <returns> the receiver to which to send the subtree of the parent selected node</returns>
			/// <exception cref="XPathException"> if an error occurs </exception>

			public override Receiver startSelectedParentNode(FleetingNode node, int locationId) /*throws XPathException*/ {
				if (innerFeed != null) {
					XPathContext xpc = getLocalContext();
					ManualIterator iter = (ManualIterator) xpc.getCurrentIterator();
					iter.setContextItem(node);
					// The context item is set to the node first, so isStartOfNewGroup can evaluate
					// its grouping test against it.
					if (isStartOfNewGroup(!started, xpc)) {
						iter.setPosition(++groupNumber);
						// The previous group is closed before the next is opened. For the first
						// group there is nothing to close.
						if (started) {
							innerFeed.close();
						}
						innerFeed.open();
					}
					started = true;
					// Each selected node's subtree is built into a fresh tree.
					// endSelectedParentNode appends that tree to innerFeed as a single item.
					builder = new TinyBuilder(getPipelineConfiguration());
					builder.open();
					return builder;
				} else {
					// Without an ItemFeed, events flow directly to the result receiver. Group
					// boundaries become close/open pairs on that receiver, and the position is not
					// advanced.
					XPathContext xpc = getLocalContext();
					((ManualIterator) xpc.getCurrentIterator()).setContextItem(node);
					if (isStartOfNewGroup(!started, xpc)) {
						if (started) {
							getResult().close();
						}
						getResult().open();
					}
					started = true;
					return getResult();
				}
			}

			public override void endSelectedParentNode(int locationId) /*throws net.sf.saxon.trans.XPathException*/ {
				// builder is assigned only on the innerFeed path.
				if (builder != null) {
					builder.close();
					innerFeed.append(builder.getCurrentRoot());
				}
			}

			/// <summary>
			/// Close the Watch </summary>
			/// <exception cref="XPathException"> if any error occurs </exception>

			public override void close() /*throws XPathException*/ {
				// Only a group that was actually opened is closed. Resetting started means a later
				// open treats its first node as the first of the feed.
				if (started) {
					if (innerFeed != null) {
						innerFeed.close();
					} else {
						getResult().close();
					}
					started = false;
				}
				// outerFeed is closed in every case, pairing the open call in open.
				outerFeed.close();
				getContextStack().pop();
			}
		}

}
