/*
 * Streams trace() as a transmission adjunct. Items and selected parent-node events are passed
 * unchanged to the result feed, and each one is also reported. Every TraceFeed takes a prefix from
 * a static counter shared by all feeds and a label evaluated from the second argument on open.
 * emit sends each message either to the controller's trace listener or to the trace function
 * destination. Start events push the node on a stack, so the matching end event can pop it and
 * report the same node.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class TraceAdjunct : TransmissionAdjunct, FeedMaker
	{
		// Shared by every TraceFeed; each constructor reads it and then increments it, which
		// numbers the feeds in the order they are created.
		public static int sequenceNr;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(26)]
		public TraceAdjunct()
		{
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(29)]
		public override FeedMaker getFeedMaker(int arg)
		{
			FeedMaker result;
			// Argument 0 is traced by this adjunct; other arguments use whatever
			// TransmissionAdjunct.getFeedMaker chooses.
			result = ((arg != 0) ? base.getFeedMaker(arg) : this);
			return result;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(33)]
		public override Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new TraceFeed((SystemFunctionCall)this.getExpression(), @out, context);
		}

		[SourceFile("TraceAdjunct.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[Modifiers(Modifiers.Super)]
		internal sealed class TraceFeed : ItemFeed
		{
			internal string label;

			internal string seq;

			[Signature("Ljava/util/Stack<Lcom/weldelia/ee/stream/om/FleetingParentNode;>;")]
			internal java.util.Stack stack;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				87,
				127,
				18,
				108,
				104,
				108,
				172,
				98,
				103,
				99,
				170
			})]
			private void emit(string @event, Item item)
			{
				// For example, sequence prefix "trace 0: ", label "x" and event "item" give the
				// message "trace 0: x: item".
				string message = new java.lang.StringBuilder().append(this.seq).append(this.label).append(": ").append(@event).ToString();
				Controller controller = this.getContext().getController();
				// While tracing is on, emit passes messages to the trace listener; messages go to the trace
				// destination only when tracing is off.
				if (controller.isTracing())
				{
					SystemFunctionCall systemFunctionCall = (SystemFunctionCall)this.getExpression();
					Trace trace = (Trace)systemFunctionCall.getTargetFunction();
					// The listener receives the message, the item (null for open and close) and
					// the location of the trace call.
					trace.notifyListener(message, item, this.getExpression().getLocation(), this.getContext());
				}
				else
				{
					Logger traceFunctionDestination = controller.getTraceFunctionDestination();
					if (traceFunctionDestination != null)
					{
						// When no destination is configured, nothing is written.
						net.sf.saxon.functions.Trace.traceItem(item, message, traceFunctionDestination);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				191,
				235,
				60,
				127,
				23,
				203
			})]
			public TraceFeed(SystemFunctionCall expr, Feed result, XPathContext context) : base(expr, result, context)
			{
				// The value is read before the increment, so the first feed created gets the
				// prefix "trace 0: ".
				this.seq = new java.lang.StringBuilder().append("trace ").append(TraceAdjunct.sequenceNr++).append(": ").ToString();
				this.stack = new java.util.Stack();
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				11,
				103,
				108,
				108,
				125,
				110
			})]
			public override void open(Terminator t)
			{
				base.open(t);
				SystemFunctionCall systemFunctionCall = (SystemFunctionCall)this.getExpression();
				Trace trace = (Trace)systemFunctionCall.getTargetFunction();
				// The label is the string value of the second argument, evaluated once on each
				// open.
				this.label = systemFunctionCall.getArg(1).evaluateItem(this.getContext()).getStringValue();
				this.emit("open", null);
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				28,
				108,
				110
			})]
			public override void processItem(Item item)
			{
				this.emit("item", item);
				// The event is reported before the item is forwarded, so the trace line comes
				// before any downstream handling.
				this.getResult().processItem(item);
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				39,
				108,
				109
			})]
			public override void close()
			{
				this.emit("close", null);
				// The close event is reported before the result feed is closed.
				this.getResult().close();
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				58,
				106,
				142,
				140,
				109
			})]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
			{
				// Node kind 9 is a document node; every other kind is reported as an element.
				if (node.getNodeKind() == 9)
				{
					this.emit("startDocument", node);
				}
				else
				{
					this.emit("startElement", node);
				}
				// Pushed because endSelectedParentNode receives only a location, and the popped
				// node is the one it reports.
				this.stack.push(node);
				return this.getResult().startSelectedParentNode(node, location);
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				77,
				113,
				106,
				142,
				140,
				110
			})]
			public override void endSelectedParentNode(Location location)
			{
				// Needs start and end calls to be balanced; an end call with no pending start
				// makes the pop fail on an empty stack.
				FleetingParentNode fleetingParentNode = (FleetingParentNode)this.stack.pop();
				if (fleetingParentNode.getNodeKind() == 9)
				{
					this.emit("endDocument", fleetingParentNode);
				}
				else
				{
					this.emit("endElement", fleetingParentNode);
				}
				this.getResult().endSelectedParentNode(location);
			}
		}
	}
}
