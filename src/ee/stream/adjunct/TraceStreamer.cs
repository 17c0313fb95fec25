/*
 * Streams a trace call by passing every item and parent-node event through to the downstream feed
 * unchanged while reporting each one. getFeedMaker returns the streamer itself only when
 * copyNamespaces is 0, and makeItemFeed then creates a TraceFeed. The feed reads its label in
 * open. emit formats each report and sends it to the controller's trace listener when tracing is
 * on, or otherwise to the trace destination logger if one is set. A stack pairs each end event
 * with the node that its start event reported.
 */
using java.util;
using net.sf.saxon;
using net.sf.saxon.functions;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.ma;
using IKVM.Attributes;
using System.Runtime.CompilerServices;



namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class TraceStreamer : TransmissionAdjunct, FeedMaker
	{
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class TraceFeed : ItemFeed
		{
			/// <summary>
			/// Null until open evaluates the second argument of the call.
			/// </summary>
			internal string label;

			/// <summary>
			/// Fixed prefix that numbers this feed among all trace feeds.
			/// </summary>
			internal string seq;

			[Signature("Ljava/util/Stack<Lcom/weldelia/ee/stream/om/FleetingParentNode;>;")]
			internal Stack stack;

			[LineNumberTable(new byte[]
			{
				87, 127, 18, 108, 104, 108, 108, 121, 98, 104,
				100, 171
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void emit(string message, Item item)
			{
				// With seq "trace 0: ", label "x" and message "item", the text is "trace 0: x:
				// item".
				string text = seq + label + ": " + message;
				Controller controller = getContext().getController();
				if (controller.isTracing())
				{
					SystemFunctionCall systemFunctionCall = (SystemFunctionCall)getExpression();
					Trace trace = (Trace)systemFunctionCall.getTargetFunction();
					trace.notifyListener(text, item, getExpression().getLocation(), getContext());
				}
				else
				{
					// When no logger is set the event is not reported at all, but the item still
					// flows on to the result.
					Logger logger = controller.getTraceFunctionDestination();
					if (logger != null)
					{
						Trace.traceItem(item, text, logger);
					}
				}
			}

			[LineNumberTable(new byte[]
			{
				159, 191, 235, 60, 127, 23, 203
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TraceFeed(SystemFunctionCall systemFunctionCall, Feed parent, XPathContext context)
				: base(systemFunctionCall, parent, context)
			{
				// Post-increment of the shared static counter: the first feed gets number 0, the
				// next gets 1, and so on.
				seq = "trace " + TraceStreamer.sequenceNr++ + ": ";
				stack = new Stack();
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
			{
				11, 103, 108, 108, 125, 110
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void open(Terminator terminator)
			{
				base.open(terminator);
				SystemFunctionCall systemFunctionCall = (SystemFunctionCall)getExpression();
				Trace targetFunction = (Trace)systemFunctionCall.getTargetFunction();
				// Evaluated once per open, in this feed's context, and converted to its string
				// value.
				label = systemFunctionCall.getArg(1).evaluateItem(getContext()).getStringValue();
				emit("open", null);
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
			{
				28, 108, 110
			})]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem(Item item)
			{
				emit("item", item);
				// Reported before being forwarded, so the trace line comes before whatever the
				// downstream feed does with the item.
				getResult().processItem(item);
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
			{
				39, 108, 109
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				emit("close", null);
				getResult().close();
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
			{
				58, 106, 142, 140, 109
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
			{
				// Only a document node is reported as a document; every other parent node is reported as an element.
				if (node.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT)
				{
					emit("startDocument", node);
				}
				else
				{
					emit("startElement", node);
				}
				// Pushed so that the matching end event can name the node, since
				// endSelectedParentNode receives only a location.
				stack.push(node);
				return getResult().startSelectedParentNode(node, location);
			}

			[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
			{
				77, 113, 106, 142, 140, 110
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endSelectedParentNode(Location location)
			{
				// Start and end events must be balanced; an end without a start would pop an empty
				// stack and throw.
				FleetingParentNode fleetingParentNode = (FleetingParentNode)stack.pop();
				if (fleetingParentNode.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT)
				{
					emit("endDocument", fleetingParentNode);
				}
				else
				{
					emit("endElement", fleetingParentNode);
				}
				getResult().endSelectedParentNode(location);
			}
		}

		// Shared by every TraceFeed, each of which takes the next number when it is constructed.
		public static int sequenceNr;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(26)]
		public TraceStreamer()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(29)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override FeedMaker getFeedMaker(int copyNamespaces)
		{
			// Any other value is handled by the base class's feed maker.
			return (copyNamespaces == 0) ? this : base.getFeedMaker(copyNamespaces);
		}

		[LineNumberTable(33)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new TraceFeed((SystemFunctionCall)getExpression(), @out, context);
		}
	}
}
