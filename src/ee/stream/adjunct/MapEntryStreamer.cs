/*
 * Streams a call that builds a single-entry map: items of the value operand are buffered as they
 * arrive, and one map is emitted when the feed closes. getFeedMaker hands out this object only for
 * operand 1, so that operand alone is routed into a MapEntryFeed, and other operands use the
 * default feed maker. The call order is open, then processItem for each item, then close. open
 * creates an empty buffer, processItem appends to it, and close evaluates the key, builds the map,
 * writes it to the result feed and closes that feed.
 */
namespace com.weldelia.ee.stream.adjunct
{
	[global::IKVM.Attributes.Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class MapEntryStreamer : global::com.weldelia.ee.stream.adjunct.StreamingAdjunct, global::com.weldelia.ee.stream.feed.FeedMaker
	{
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MapEntryStreamer()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override global::com.weldelia.ee.stream.feed.FeedMaker getFeedMaker(int arg)
		{
			// For example, arg 0 goes to getDefaultFeedMaker(0), while arg 1 returns this adjunct
			// as its own feed maker.
			return arg != 1 ? getDefaultFeedMaker(arg) : this;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual global::com.weldelia.ee.stream.feed.Feed makeItemFeed(global::com.weldelia.ee.stream.watch.WatchManager watchManager, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context)
		{
			return new global::com.weldelia.ee.stream.adjunct.MapEntryStreamer.MapEntryFeed(this, getExpression(), @out, context);
		}
		static MapEntryStreamer()
		{
			global::com.weldelia.ee.stream.adjunct.StreamingAdjunct.__clinit();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void __clinit()
		{
		}

		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private)]
		internal class MapEntryFeed : global::com.weldelia.ee.stream.feed.ItemFeed
		{
			/// <summary>
			/// Buffer of the value operand's items in arrival order. It stays null until open runs,
			/// so processItem needs open to have been called first.
			/// </summary>
			[global::IKVM.Attributes.Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
			internal global::java.util.List value;
			[global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
			internal global::com.weldelia.ee.stream.adjunct.MapEntryStreamer streamer;
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public MapEntryFeed(global::com.weldelia.ee.stream.adjunct.MapEntryStreamer streamer, global::net.sf.saxon.expr.Expression exp, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context) : base(exp, @out, context)
			{
				this.streamer = streamer;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void open(global::com.weldelia.ee.stream.watch.Terminator terminator)
			{
				base.open(terminator);
				// A fresh list on each open means a reopened feed starts from empty and does not
				// carry over earlier items.
				value = new global::java.util.ArrayList();
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(global::net.sf.saxon.om.Item item)
			{
				value.@add(item);
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void close()
			{
				// The key is operand 0 of the call. It is evaluated only at close, in this feed's
				// context, and cast to an atomic value.
				global::net.sf.saxon.value.AtomicValue atomicValue = (global::net.sf.saxon.value.AtomicValue)((global::net.sf.saxon.expr.SystemFunctionCall)getExpression()).getArg(0).evaluateItem(getContext());
				// For key "k" and items "a" and "b", this builds the map with the single entry "k"
				// mapped to ("a", "b"). If no items arrived, the entry's value is the empty
				// sequence.
				global::net.sf.saxon.ma.map.HashTrieMap hashTrieMap = global::net.sf.saxon.ma.map.HashTrieMap.singleton(atomicValue, global::net.sf.saxon.value.SequenceExtent.makeSequenceExtent(value));
				getResult().processItem(hashTrieMap);
				// The single map is the only item written, and the downstream feed is closed
				// straight after it.
				getResult().close();
			}
		}
	}
}
