/*
 * Streams the xml-to-json function over its single node argument. If the argument yields a
 * streaming pattern, a ToJsonWatchMaker builds a Trigger that sends matching nodes to a
 * ToJsonAction. makeItemFeed also supplies that action as an item feed. The action reads the
 * indent option on open and pipes the selected node's events into a JsonReceiver. On close it
 * writes the finished JSON downstream as one string item.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using global::com.weldelia.ee.stream.feed;
	using global::com.weldelia.ee.stream.om;
	using global::com.weldelia.ee.stream.watch;
	using global::ikvm.@internal;
	using global::java.lang;
	using global::java.util;
	using global::net.sf.saxon.@event;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.ma.arrays;
	using global::net.sf.saxon.ma.json;
	using global::net.sf.saxon.ma.map;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.value;

	public class XmlToJsonFnStreamer : com.weldelia.ee.stream.adjunct.StreamingAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		public XmlToJsonFnStreamer()
			: base()
		{
		}

		/// <summary>
		/// A cardinality check around the first argument is stripped so the pattern comes from the
		/// underlying expression. If no streaming pattern can be made, null is returned.
		/// </summary>
		public override com.weldelia.ee.stream.watch.WatchMaker getWatchMaker(bool forGrouping)
		{
			global::net.sf.saxon.expr.SystemFunctionCall systemFunctionCall = (global::net.sf.saxon.expr.SystemFunctionCall)this.getExpression();
			global::net.sf.saxon.expr.Expression rawArgument = systemFunctionCall.getArg(0);
			if (rawArgument is global::net.sf.saxon.expr.CardinalityChecker)
			{
				rawArgument = ((global::net.sf.saxon.expr.CardinalityChecker)rawArgument).getBaseExpression();
			}
			global::net.sf.saxon.pattern.Pattern pattern = global::com.weldelia.ee.stream.StreamingPatternMaker.makeStreamingPattern(rawArgument, this.getConfiguration(), null);
			if (pattern != null)
			{
				return new com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer.ToJsonWatchMaker(this, pattern);
			}
			return null;
		}

		/// <summary>
		/// The watch manager is set here because the action reads its start-tag buffer when a node
		/// is selected.
		/// </summary>
		public virtual global::com.weldelia.ee.stream.feed.Feed makeItemFeed(global::com.weldelia.ee.stream.watch.WatchManager watchManager, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context)
		{
			global::com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer.ToJsonAction toJsonAction = new global::com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer.ToJsonAction(this.getExpression(), @out, context);
			toJsonAction.setWatchManager(watchManager);
			return toJsonAction;
		}

		internal class ToJsonWatchMaker : global::java.lang.Object, global::com.weldelia.ee.stream.watch.WatchMaker
		{
			internal global::net.sf.saxon.pattern.Pattern pattern;
			
			internal global::com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer streamer;

			internal ToJsonWatchMaker(global::com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer streamer, global::net.sf.saxon.pattern.Pattern pattern)
				: base()
			{
				this.streamer = streamer;
				this.pattern = pattern;
			}

			/// <summary>
			/// Each watch gets a fresh action, so the one-node check and the JSON receiver are per
			/// watch.
			/// </summary>
			public virtual global::com.weldelia.ee.stream.watch.Trigger makeWatch(global::com.weldelia.ee.stream.watch.WatchManager watchManager, global::com.weldelia.ee.stream.feed.Feed output, global::net.sf.saxon.expr.XPathContext context)
			{
				com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer.ToJsonAction toJsonAction = new com.weldelia.ee.stream.adjunct.XmlToJsonFnStreamer.ToJsonAction(streamer.getExpression(), output, context);
				toJsonAction.setWatchManager(watchManager);
				return new global::com.weldelia.ee.stream.watch.Trigger(pattern, toJsonAction, context);
			}
		}

		internal class ToJsonAction : com.weldelia.ee.stream.feed.ItemFeed
		{
			private com.weldelia.ee.stream.watch.WatchManager watchManager;
			private global::net.sf.saxon.ma.json.JsonReceiver receiver;
			/// <summary>
			/// Stays false unless an options map is supplied.
			/// </summary>
			private bool indenting;
			/// <summary>
			/// Set by the first selected node; a second selected node is an error.
			/// </summary>
			private bool foundOneNode;

			public ToJsonAction(global::net.sf.saxon.expr.Expression expression, global::com.weldelia.ee.stream.feed.Feed result, global::net.sf.saxon.expr.XPathContext context)
				: base(expression, result, context)
			{
			}

			public virtual void setWatchManager(global::com.weldelia.ee.stream.watch.WatchManager watchManager)
			{
				this.watchManager = watchManager;
			}

			/// <summary>
			/// The options map is evaluated in the feed's context and normalised by the function's
			/// own option rules. Its "indent" entry is then read as a boolean, so {'indent':
			/// true()} makes the JSON receiver indent.
			/// </summary>
			public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
			{
				base.open(terminator);
				global::net.sf.saxon.expr.SystemFunctionCall systemFunctionCall = (global::net.sf.saxon.expr.SystemFunctionCall)this.getExpression();
				global::net.sf.saxon.ma.json.XMLToJsonFn targetFunction = (global::net.sf.saxon.ma.json.XMLToJsonFn)systemFunctionCall.getTargetFunction(this.getContext());
				if (systemFunctionCall.getArity() > 1)
				{
					global::net.sf.saxon.ma.map.MapItem options = (global::net.sf.saxon.ma.map.MapItem)systemFunctionCall.getArg(1).evaluateItem(this.getContext());
					global::java.util.Map map = targetFunction.getDetails().optionDetails.processSuppliedOptions(options, this.getContext());
					indenting = ((global::net.sf.saxon.value.BooleanValue)((global::net.sf.saxon.om.Sequence)map.get("indent")).head()).getBooleanValue();
				}
			}

			/// <summary>
			/// The watch manager's start-tag buffer is registered under the StartTagBuffer class
			/// name before the JSON receiver is built. That receiver is returned so the node's
			/// streamed events go into it. A second node raises XPTY0004 and gets no receiver.
			/// </summary>
			public override global::net.sf.saxon.@event.Receiver startSelectedParentNode(global::com.weldelia.ee.stream.om.FleetingParentNode node, global::net.sf.saxon.expr.parser.Location location)
			{
				if (foundOneNode)
				{
					global::net.sf.saxon.trans.XPathException x = new global::net.sf.saxon.trans.XPathException("Supplied argument to xml-to-json contains more than one node", "XPTY0004");
					this.dynamicError(x);
					return null;
				}
				foundOneNode = true;
				this.getPipelineConfiguration().setComponent(ClassLiteral<global::net.sf.saxon.@event.StartTagBuffer>.Value.getName(), watchManager.getStartTagBuffer());
				receiver = new global::net.sf.saxon.ma.json.JsonReceiver(this.getPipelineConfiguration());
				receiver.setIndenting(indenting);
				receiver.open();
				return receiver;
			}

			/// <summary>
			/// The argument arrives only as node events, never as whole items.
			/// </summary>
			public override void processItem(net.sf.saxon.om.Item item)
			{
				throw new global::java.lang.AssertionError();
			}

			public override void endSelectedParentNode(global::net.sf.saxon.expr.parser.Location location)
			{
			}

			/// <summary>
			/// With no selected node, no JSON string is produced. Otherwise the receiver is closed
			/// first so the JSON is complete, and it is passed on as one xs:string before the feed
			/// closes.
			/// </summary>
			public override void close()
			{
				if (receiver == null)
				{
					base.close();
					return;
				}
				receiver.close();
				string json = receiver.getJsonString();
				global::com.weldelia.ee.stream.feed.Feed result = this.getResult();
				result.processItem(global::net.sf.saxon.value.StringValue.makeStringValue(global::java.lang.CharSequence.Cast(json)));
				base.close();
			}
		}
	}
}
