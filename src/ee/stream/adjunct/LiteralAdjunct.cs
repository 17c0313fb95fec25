/*
 * Gives streaming support to a literal expression, whose value is fixed and needs no streamed
 * input. The literal is reported as grounded and motionless. An empty-sequence literal gets its
 * own streaming pattern; other literals use the base pattern. makeItemFeed builds a
 * LiteralItemFeed, which writes the whole constant value to its result feed as soon as it is
 * opened. It ignores any items later pushed into it, so its output never depends on upstream data.
 */
namespace com.weldelia.ee.stream.adjunct
{
	[global::IKVM.Attributes.Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class LiteralAdjunct : global::com.weldelia.ee.stream.adjunct.StreamingAdjunct, global::com.weldelia.ee.stream.feed.FeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LiteralAdjunct()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override global::com.weldelia.ee.stream.PostureAndSweep computeStreamability(global::com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, global::java.util.List reasons)
		{
			// The same PostureAndSweep comes back for every context, and the reasons list is never
			// changed, because a constant never consumes streamed nodes.
			return global::com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override global::net.sf.saxon.pattern.Pattern toStreamingPattern(global::net.sf.saxon.Configuration config)
		{
			global::net.sf.saxon.expr.Literal literal = (global::net.sf.saxon.expr.Literal)getExpression();
			// An empty-sequence literal becomes a node-test pattern over ErrorType in place of the
			// base class's pattern. Any other literal falls through to the base implementation.
			if (net.sf.saxon.expr.Literal.isEmptySequence(literal))
			{
				net.sf.saxon.pattern.NodeTestPattern.__clinit();
				return new global::net.sf.saxon.pattern.NodeTestPattern(global::net.sf.saxon.type.ErrorType.getInstance());
			}
			return base.toStreamingPattern(config);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual global::com.weldelia.ee.stream.feed.Feed makeItemFeed(global::com.weldelia.ee.stream.watch.WatchManager watchManager, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context)
		{
			// watchManager is not used. The feed needs only this adjunct, the literal expression,
			// the downstream feed and the dynamic context.
			return new global::com.weldelia.ee.stream.adjunct.LiteralAdjunct.LiteralItemFeed(this, getExpression(), @out, context);
		}
		static LiteralAdjunct()
		{
			global::com.weldelia.ee.stream.adjunct.StreamingAdjunct.__clinit();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		// Item feed whose output is the literal's value, written once in open. Its processItem is
		// empty.
		public class LiteralItemFeed : global::com.weldelia.ee.stream.feed.ItemFeed
		{
			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
			internal global::com.weldelia.ee.stream.adjunct.LiteralAdjunct adjunct;
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LiteralItemFeed(global::com.weldelia.ee.stream.adjunct.LiteralAdjunct adjunct, global::net.sf.saxon.expr.Expression exp, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context) : base(exp, @out, context)
			{
				this.adjunct = adjunct;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void open(global::com.weldelia.ee.stream.watch.Terminator terminator)
			{
				// The base open runs first, before any item is written to the result feed.
				base.open(terminator);
				global::com.weldelia.ee.stream.feed.Feed feed = getResult();
				// An empty-sequence literal writes nothing, so the result feed gets no items from
				// this feed.
				if (!net.sf.saxon.expr.Literal.isEmptySequence(getExpression()))
				{
					global::net.sf.saxon.om.GroundedValue groundedValue = ((global::net.sf.saxon.expr.Literal)getExpression()).getValue();
					// A value that is itself one Item is sent straight to the result feed. A
					// longer sequence such as (1, 2, 3) is iterated, and processItems passes each
					// of its three items on in order.
					if (groundedValue is global::net.sf.saxon.om.Item)
					{
						feed.processItem((global::net.sf.saxon.om.Item)groundedValue);
					}
					else
					{
						com.weldelia.ee.stream.feed.ItemFeed.processItems(groundedValue.iterate(), feed);
					}
				}
			}

			/// <summary>
			/// Incoming items are dropped on purpose, because the output is fixed by the literal
			/// and was already sent in open.
			/// </summary>
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void processItem(global::net.sf.saxon.om.Item item)
			{
			}
		}
	}
}
