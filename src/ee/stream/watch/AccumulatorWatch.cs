using System;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.watch
{
	/// <summary>
	/// This class defines an XSLT 3.0 accumulator to be evaluated during streaming. An accumulator can apply to one
	/// or more streamed trees, and the methods take a "global context" argument which is used to locate the
	/// value of the accumulator for a particular tree.
	/// </summary>
	public class AccumulatorWatch : PatternWatch
	{
		/*@NotNull*/ private Accumulator accumulator;
		/*@NotNull*/ private SimpleMode preDescentMode;
		/*@NotNull*/ private SimpleMode postDescentMode;

		/// <summary>
		/// Stack containing the value of the accumulator at the point in the tree selected by the corresponding
		/// entry in the node stack; this is the pre-descent value for the accumulator, used by the
		/// accumulator-before() function
		/// </summary>
		/*@NotNull*/
		java.util.Stack preDescentStack = new java.util.Stack();

		/// <summary>
		/// Stack containing any temporary output destination used when evaluating the accumulator: normally, this
		/// is used when evaluating the post-descent rules for a node with the capture="yes" setting, and contains the
		/// captured contents of the element. The Stack object is used as a StackFrame in which is it used as a stack
		/// of SequenceOutputter objects.
		/// </summary>
		/*@NotNull*/
		java.util.Stack captureStack = new java.util.Stack();

		/// <summary>
		/// The value of the accumulator at the current node
		/// </summary>
		/*@Nullable */
		net.sf.saxon.om.Sequence currentValue;

		FleetingNode lastPredescentNode = null, lastPostdescentNode = null;

		bool beingComputed = false;

		XPathContextMajor context;

		WatchManager watchManager;

		/*@NotNull*/
		java.util.Stack nodeStack;

		/// <summary>
		/// Create an AccumulatorWatch for a given accumulator
		/// </summary>
		/// <param name="accumulator">the accumulator to be watched</param>
		/// <exception cref="java.lang.NullPointerException" />
		/*@NotNull*/
		public AccumulatorWatch(/*@NotNull*/ Accumulator accumulator)
		{
			this.accumulator = accumulator;
			preDescentMode = accumulator.getPreDescentRules();
			postDescentMode = accumulator.getPostDescentRules();
			// Every node is selected; whether a node changes the value is decided by the
			// accumulator's rules, not by this pattern.
			setSelection(new NodeTestPattern(AnyNodeTest.getInstance()));
		}

		public virtual void setWatchManager(WatchManager watchManager)
		{
			this.watchManager = watchManager;
		}

		public virtual bool isBeingComputed()
		{
			return beingComputed;
		}

		/// <summary>
		/// Get the pre-descent value of the accumulator for the current node during evaluation of
		/// accumulator-before()
		/// </summary>
		/// <param name="node">the node whose pre-descent value of the accumulator is required</param>
		/// <returns>the value of the accumulator</returns>
		/*@NotNull*/
		/// <exception cref="XPathException" />
		[LineNumberTable(new byte[]
			{
				160, 170, 155, 104, 148, 167, 108, 119, 103
			})]
		public virtual net.sf.saxon.om.Sequence getPreDescentValue(/*@NotNull*/ FleetingNode node)
		{
			// Node numbers rise in document order. A node past the last one processed has not had
			// its rules run yet, so they are run now, on demand, ahead of the stream event.
			if (lastPredescentNode == null || node.getNodeNumber() > lastPredescentNode.getNodeNumber())
			{
				if (node is FleetingParentNode)
				{
					startSelectedParentNode((FleetingParentNode)node, ExplicitLocation.UNKNOWN_LOCATION);
				}
				else
				{
					processItem(node);
				}
			}
			// Entries are indexed by depth. A started parent node stores at node-stack size minus
			// 1, while a leaf stores at node-stack size. With two nodes on the stack, a starting
			// element uses index 1 and a text child uses index 2.
			net.sf.saxon.om.Sequence value = (net.sf.saxon.om.Sequence)preDescentStack.get(node.getDepth());
			// Only the entry stored for this node can raise an error: a rule that failed at a later
			// node leaves the values stored for earlier nodes valid.
			detectErrorValue(value);
			return value;
		}

		/// <summary>
		/// Get a value of the accumulator for a node during evaluation of a template for the pattern that the
		/// watch is watching
		/// </summary>
		/// <param name="node">the node whose post-descent value of the accumulator is required, or null if the
		/// required node is the node currently being watched (which call be determined by the AccumulatorWatch)</param>
		/// <returns>the value of the accumulator</returns>
		/// <exception cref="XPathException">if a failure occurs computing the value of the accumulator on demand</exception>
		/*@NotNull*/
		/// <exception cref="XPathException" />
		[LineNumberTable(new byte[]
			{
				160, 200, 131, 146, 155, 104, 141, 167, 103, 103
			})]
		public virtual net.sf.saxon.om.Sequence getPostDescentValue(/*@Nullable */ FleetingNode node)
		{
			if (node == null)
			{
				// A null node means the node on top of the node stack.
				node = (FleetingNode)nodeStack.peek();
			}
			// Same on-demand rule as for the pre-descent value, tracked separately, because the
			// post-descent point of a parent node comes only after all its content.
			if (lastPostdescentNode == null || node.getNodeNumber() > lastPostdescentNode.getNodeNumber())
			{
				if (node is FleetingParentNode)
				{
					endSelectedParentNode(ExplicitLocation.UNKNOWN_LOCATION);
				}
				else
				{
					processItem(node);
				}
			}
			// The post-descent rule for this node is the latest one applied, so the current value
			// is its post-descent value.
			net.sf.saxon.om.Sequence value = currentValue;
			detectErrorValue(value);
			return value;
		}

		public virtual Accumulator getAccumulator()
		{
			return accumulator;
		}

		/// <summary>
		/// Get the value of the accumulator at the pre-descent phase at a particular depth in the tree
		/// </summary>
		/// <param name="depth">the depth, counting the root node as depth 0</param>
		/// <returns>the value of the accumulator at that depth</returns>
		/*@NotNull*/
		/// <exception cref="XPathException" />
		[LineNumberTable(new byte[]
			{
				160, 191, 114, 122, 150
			})]
		public virtual net.sf.saxon.om.Sequence getPreDescentValueAtDepth(int depth)
		{
			net.sf.saxon.om.Sequence value = (net.sf.saxon.om.Sequence)preDescentStack.get(depth);
			if (value is ExternalObject && ((ExternalObject)value).getObject() is XPathException)
			{
				throw (XPathException)((ExternalObject)value).getObject();
			}
			return value;
		}

		/// <summary>
		/// Get the XPath evaluation context to be used when evaluating rules for this accumulator
		/// </summary>
		/// <returns>the evaluation context</returns>
		public virtual XPathContext getContext()
		{
			return context;
		}

		/// <summary>
		/// Apply an accumulator rule for this accumulator for a particular node
		/// </summary>
		/// <param name="node">the node being processed</param>
		/// <param name="rule">the applicable accumulator rule for this node</param>
		/// <returns>the result of applying the rule. If evaluation of the new value raises a recoverable dynamic
		/// error, the error is signalled within the return value as a value of type ObjectValue&lt;XPathException&gt;.
		/// Fatal dynamic errors are thrown as exceptions.</returns>
		/*@NotNull*/
		/// <exception cref="XPathException" />
		[LineNumberTable(new byte[]
			{
				110, 127, 5, 135, 108, 103, 108, 103, 149, 99,
				112, 188, 124, 104, 108, 109, 113, 139, 127, 8,
				130
			})]
		private net.sf.saxon.om.Sequence applyRule(/*@Nullable */ FleetingNode node, /*@NotNull*/ Rule rule)
		{
			// An error value is sticky: once the current value holds an XPathException, no further
			// rules run and the error is carried forward unchanged, to be thrown only when someone
			// reads the value.
			if (currentValue is ExternalObject && ((ExternalObject)currentValue).getObject() is XPathException)
			{
				return currentValue;
			}
			/*@NotNull*/
			AccumulatorRule action = (AccumulatorRule)rule.getAction();
			Expression newValueExpression = action.getNewValueExpression();
			// Each rule runs in a fresh context, so opening its stack frame leaves the shared
			// context untouched.
			XPathContextMajor c2 = context.newCleanContext();
			Controller controller = c2.getController();
			// assertionsDisabled is true when assertions are disabled, so this check runs only with assertions
			// on.
			if (!AccumulatorWatch.assertionsDisabled && controller == null)
			{
				throw new java.lang.AssertionError();
			}
			object contextNode = node;
			if (action.isPostDescent() && action.isCapturing())
			{
				// A capturing post-descent rule evaluates against the snapshot copy built while
				// the element was read, not the streamed node. This pop pairs with the push in
				// startSelectedParentNode, so each capturing element must have been started here
				// before it ends.
				contextNode = (NodeInfo)((net.sf.saxon.@event.SequenceOutputter)captureStack.pop()).getFirstItem();
			}
			Item item = (Item)contextNode;
			ManualIterator iter = new ManualIterator(item);

			c2.setCurrentIterator(iter);
			c2.openStackFrame(action.getStackFrameMap());
			// The rule expression reads the previous accumulator value from local slot 0.
			c2.setLocalVariable(0, currentValue);
			c2.setCurrentComponent(accumulator.getDeclaringComponent());
			c2.setTemporaryOutputState(130);
			/*@Nullable */
			net.sf.saxon.om.Sequence value;
			try
			{
				value = Evaluator.EAGER_SEQUENCE.evaluate(newValueExpression, c2);
			}
			catch (XPathException ex)
			{
				// Errors from a rule are wrapped as a value rather than thrown, so the stream
				// keeps being read; detectErrorValue and getPreDescentValueAtDepth throw it later,
				// when the value is read.
				return new ObjectValue(ex);
			}
			return value;
		}

		/// <summary>
		/// Set the value of the accumulator at a specific depth in the node stack. This is equally applicable to
		/// the pre-descent value or the post-descent value.
		/// </summary>
		/// <param name="stack">the stack holding the visited nodes</param>
		/// <param name="depth">the index in the stack, that is, the nesting depth of the tree</param>
		/// <param name="value">the value to be set at this depth</param>
		/*@NotNull*/
		[LineNumberTable(new byte[]
			{
				160, 76, 105, 138, 137
			})]
		private static void setAtDepth(/*@NotNull*/ java.util.Stack stack, int depth, net.sf.saxon.om.Sequence value)
		{
			// A depth at or beyond the current size appends; otherwise the slot is overwritten.
			// The stack never shrinks, and entries left by earlier deeper nodes are replaced when
			// that depth is reached again.
			if (depth >= stack.size())
			{
				stack.push(value);
			}
			else
			{
				stack.set(depth, value);
			}
		}

		/// <summary>
		/// Respond to a startElement event using the accumulators held by this watch
		/// </summary>
		/// <param name="node">the element node to open</param>
		/// <param name="locationId">the location id of the element constructor in the stylesheet or query</param>
		/*@Nullable */
		/// <exception cref="XPathException">if a dynamic error occurs while evaluating accumulators</exception>
		[LineNumberTable(new byte[]
			{
				71, 103, 150, 130, 103, 113, 103, 134, 115, 103,
				102, 103, 105, 103, 103, 109, 127, 22, 63, 14,
				229, 70, 116, 122, 109, 105, 122, 114, 110, 142,
				109, 112
			})]
		public override Receiver startSelectedParentNode(/*@NotNull*/ FleetingParentNode node, /*@NotNull*/ Location locationId)
		{
			int nodeNumber = node.getNodeNumber();
			// Without this guard a node already handled on demand would have its rule applied
			// twice, folding it into the value a second time.
			if (lastPredescentNode != null && nodeNumber == lastPredescentNode.getNodeNumber())
			{
				// already processed as a leaf node
				return null;
			}
			lastPredescentNode = node;
			// The iterator is the one installed in open. Each processed node becomes the context
			// item and advances its position.
			ManualIterator iter = (ManualIterator)context.getCurrentIterator();
			iter.setContextItem(node);
			iter.incrementPosition();
			// With no matching pre-descent rule, the value carries over unchanged.
			Rule rule = preDescentMode.getRule(node, context);
			net.sf.saxon.om.Sequence newValue;
			if (rule != null)
			{
				// isBeingComputed reports true only while a rule expression is running.
				beingComputed = true;
				newValue = applyRule(node, rule);
				beingComputed = false;
				currentValue = newValue;
				if (accumulator.isTracing())
				{
					context.getConfiguration().getLogger()
						.info(accumulator.getAccumulatorName().getDisplayName() + " BEFORE " + Navigator.getPath(node) +
						      ": " + net.sf.saxon.trans.Err.depictSequence(newValue));
				}
			}
			else
			{
				newValue = currentValue;
			}
			Rule postDescentRule = postDescentMode.getRule(node, context);
			// When the post-descent rule captures, a snapshot of the element's content is built as
			// it streams, with accumulator copying turned off. The resulting SequenceOutputter is
			// pushed for applyRule to pop at the end of the element.
			if (postDescentRule != null && ((AccumulatorRule) postDescentRule.getAction()).isCapturing())
			{
				SequenceOutputter seq = new SequenceOutputter(getPipelineConfiguration());
				DecomposingFeed feed = new DecomposingFeed(seq);
				Trigger Livewatch = SnapshotFeed.getWatch(feed, AnchorPattern.getInstance(), watchManager, context);
				((SnapshotFeed)Livewatch.getAction()).setCopyAccumulators(false);
				watchManager.addWatch(Livewatch, true);
				captureStack.push(seq);
			}
			int depth = nodeStack.size();
			// Stored even when no rule matched, so every depth has the value in force at its node.
			setAtDepth(preDescentStack, depth - 1, newValue);
			return null;
		}

		/// <summary>
		/// Process an item and evaluate any accumulator rules that apply
		/// </summary>
		/// <param name="item">the item to be processed</param>
		/// <exception cref="XPathException">if a dynamic error occurs while evaluating an accumulator</exception>
		/// <exception cref="java.lang.NullPointerException">if item is null</exception>
		[LineNumberTable(new byte[]
			{
				160, 96, 103, 105, 129, 113, 103, 134, 103, 150,
				129, 103, 115, 102, 103, 110, 103, 109, 127, 22,
				63, 19, 197, 109, 115, 115, 102, 103, 110, 103,
				109, 127, 22, 63, 19, 199
			})]
		public override void processItem(/*@NotNull*/ Item item)
		{
			FleetingNode node = (FleetingNode)item;
			// Attributes get no accumulator values and do not advance the context position.
			if (node.getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE)
			{
				return;
			}
			ManualIterator iter = (ManualIterator)context.getCurrentIterator();
			iter.setContextItem(item);
			iter.incrementPosition();
			int nodeNumber = node.getNodeNumber();
			// Same guard as for parent nodes: each node's pre-descent rule is applied at most
			// once.
			if (lastPredescentNode != null && nodeNumber == lastPredescentNode.getNodeNumber())
			{
				// already processed as a parent node
				return;
			}
			lastPredescentNode = node;
			Rule rule = preDescentMode.getRule(item, context);
			if (rule != null)
			{
				beingComputed = true;
				currentValue = applyRule(node, rule);
				beingComputed = false;
				if (accumulator.isTracing())
				{
					context.getConfiguration().getLogger()
						.info(accumulator.getAccumulatorName().getDisplayName() + " BEFORE " + Navigator.getPath(node) +
						      ": " + net.sf.saxon.trans.Err.depictSequence(currentValue));
				}
			}
			int depth = nodeStack.size();
			// The pre-descent value is saved before the post-descent rule below changes the
			// current value.
			setAtDepth(preDescentStack, depth, currentValue);
			rule = postDescentMode.getRule(item, context);
			if (rule != null)
			{
				beingComputed = true;
				currentValue = applyRule(node, rule);
				beingComputed = false;
				if (accumulator.isTracing())
				{
					context.getConfiguration().getLogger()
						.info(accumulator.getAccumulatorName().getDisplayName() + " AFTER " +
						      Navigator.getPath(node) + ": " +
						      net.sf.saxon.trans.Err.depictSequence(currentValue));
				}
			}
		}

		/// <summary>
		/// If a sequence represents an error, throw the error exception
		/// </summary>
		/// <param name="value">the value to be checked</param>
		/// <exception cref="XPathException">a dynamic error recovered when the trigger condition was being evaluated</exception>
		[LineNumberTable(new byte[]
			{
				160, 185, 122, 150
			})]
		private void detectErrorValue(net.sf.saxon.om.Sequence value)
		{
			if (value is ExternalObject && ((ExternalObject)value).getObject() is XPathException)
			{
				throw (XPathException)((ExternalObject)value).getObject();
			}
		}

		/// <summary>
		/// End a parent node (document or element)
		/// </summary>
		/// <param name="locationId">the location id of the element constructor in the stylesheet or query</param>
		/*@NotNull*/
		/// <exception cref="XPathException" />
		[LineNumberTable(new byte[]
			{
				160, 144, 177, 103, 150, 129, 103, 115, 102, 103,
				110, 103, 109, 127, 22, 63, 18, 199
			})]
		public override void endSelectedParentNode(/*@NotNull*/ Location locationId)
		{
			FleetingNode top = (FleetingNode)nodeStack.peek();
			int nodeNumber = top.getNodeNumber();
			// Skips a node whose post-descent rule already ran, either on demand or as a leaf.
			if (lastPostdescentNode != null && nodeNumber == lastPostdescentNode.getNodeNumber())
			{
				// already processed as a leaf node
				return;
			}

			lastPostdescentNode = top;
			Rule rule = postDescentMode.getRule(top, context);
			if (rule != null)
			{
				beingComputed = true;
				currentValue = applyRule(top, rule);
				beingComputed = false;
				if (accumulator.isTracing())
				{
					context.getConfiguration().getLogger()
						.info(accumulator.getAccumulatorName().getDisplayName() + " AFTER " + Navigator.getPath(top) +
						      ": " + net.sf.saxon.trans.Err.depictSequence(currentValue));
				}
			}
		}

		/// <summary>
		/// Establish a node stack provided by the caller
		/// </summary>
		/// <param name="stack">the node stack. This is a stack of abstract nodes representing
		///              the current list of visited ancestors</param>
		public virtual void setNodeStack(java.util.Stack stack)
		{
			nodeStack = stack;
		}

		/// <summary>
		/// Get the last pre-descent node processed (for debugging use only)
		/// </summary>
		/// <returns>the last node to have its pre-descent values computed</returns>
		public virtual FleetingNode getLastPredescentNode()
		{
			return lastPredescentNode;
		}

		/// <summary>
		/// Open the watch
		/// </summary>
		/// <param name="terminator">the terminator from the pipeline</param>
		/// <exception cref="XPathException">if any dynamic error occurs</exception>
		[LineNumberTable(new byte[]
			{
				41, 118, 118, 108, 119, 144, 223, 15, 226, 61,
				129, 140
			})]
		public override void open(Terminator terminator)
		{
			// The context's stack frame is sized for the variables of the initial-value
			// expression.
			context = watchManager.getXPathContext().newCleanContext();
			context.setCurrentComponent(accumulator.getDeclaringComponent());
			SlotManager map = accumulator.getSlotManagerForInitialValueExpression();
			context.setStackFrame(map, SequenceTool.makeSequenceArray(map.getNumberOfVariables()));
			context.setCurrentIterator(new ManualIterator());
			try
			{
				// A failing initial value is stored as an error value, so it surfaces only when
				// the accumulator is first read.
				currentValue = ExpressionTool.eagerEvaluate(accumulator.getInitialValueExpression(), getContext());
			}
			catch (XPathException err)
			{
				currentValue = new ObjectValue(err);
			}
		}

		/// <exception cref="XPathException" />
		public override void close()
		{
		}

		/// <summary>
		/// True when assertions are disabled for this class.
		/// </summary>
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		internal static bool assertionsDisabled = !ikvm.@internal.ClassLiteral<AccumulatorWatch>.Value.desiredAssertionStatus();
	}
}
