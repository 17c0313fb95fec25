/*
 * Streams a switch expression whose subject is evaluated once, when a watch is made. getWatchMaker
 * wraps the expression in a SwitchWatchMaker, and makeTransmissionFlow asks that maker for a
 * watch, which calls back into makeSwitchWatch with the current context. makeSwitchWatch picks the
 * case from the subject. It then either watches the case body through an inversion cached per
 * operand in actionInversions, or evaluates the body straight into the output and discards the
 * streamed input. setExpression must run before any watch is made, because it creates that cache.
 */
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using com.weldelia.ee.optim;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.ma;
using IKVM.Attributes;
using System.Runtime.CompilerServices;



namespace com.weldelia.ee.stream.adjunct
{
	public partial class SwitchAdjunct : TransmissionAdjunct
	{
		[Signature("Ljava/util/Map<Lnet/sf/saxon/expr/Operand;Lcom/weldelia/ee/stream/Inversion;>;")]
		private Map actionInversions;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 159, 131, 130, 172 })]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			SwitchExpression se = (SwitchExpression)getExpression();
			// The returned maker holds no chosen case; the choice is made afresh for each watch it
			// creates.
			return new SwitchWatchMaker(this, se, forGrouping);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(33)]
		public SwitchAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 181, 103, 127, 1 })]
		public override void setExpression(Expression expression)
		{
			base.setExpression(expression);
			// Sized from the number of entries in the case map; a new expression gets an empty
			// cache, so inversions built for an earlier expression are never reused.
			actionInversions = new HashMap(((SwitchExpression)getExpression()).getCaseMap().size());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[] { 47, 104, 99, 205 })]
		public override Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out, XPathContext context)
		{
			WatchMaker watchMaker = getWatchMaker(false);
			if (watchMaker != null)
			{
				return watchMaker.makeWatch(watchManager, @out, context);
			}
			throw new XPathException("Choose expression too complex for streaming", "XTSE3430");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(108)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return getFeedMaker(-1).makeItemFeed(watchManager, @out, context);
		}

		/// <summary>
		/// The subject is motionless, so the case is chosen when the watch is made, as
		/// SwitchExpression.iterate chooses it. A consuming case is watched through its inversion;
		/// any other case is evaluated at once, and the streamed input is then discarded.
		/// </summary>
		internal Trigger makeSwitchWatch(SwitchExpression se, bool forGrouping, WatchManager watchManager, Feed @out, XPathContext context)
		{
			Operand action = se.getOtherwiseOperand();
			// An empty subject evaluates to null and leaves the otherwise operand selected.
			net.sf.saxon.value.AtomicValue subject = (net.sf.saxon.value.AtomicValue)se.getSubjectExpression().evaluateItem(context);
			if (subject != null)
			{
				// The case map is keyed by XPath comparables built with the expression's collation
				// and the context's implicit timezone; a value with no entry gives null, which
				// again keeps the otherwise operand.
				java.lang.Integer caseIndex = (java.lang.Integer)se.getCaseMap().get(subject.getXPathComparable(false, se.getCollation(), context.getImplicitTimezone()));
				if (caseIndex != null)
				{
					action = se.getAction(caseIndex.intValue());
				}
			}
			Expression body = action.getChildExpression();
			if (Streamability.getSweep(body) == Sweep.CONSUMING)
			{
				Inversion inversion = (Inversion)actionInversions.get(action);
				if (inversion == null)
				{
					// Inverted lazily, on the first watch that selects this consuming case.
					inversion = Inversion.invertExpression(body, forGrouping);
					actionInversions.put(action, inversion);
				}
				return inversion.getWatch(watchManager, @out, context);
			}
			// Each result item is pushed to the output as it is produced, and a failure in the
			// body propagates out of this call.
			body.iterate(context).forEachOrFail(new FeedItemConsumer(@out));
			return new Trigger(net.sf.saxon.pattern.AnchorPattern.getInstance(), new DiscardingFeed(this, @out, context), context);
		}

		[EnclosingMethod(null, "lambda$getWatchMaker$0", "(Lcom.weldelia.ee.optim.SwitchExpression;ZLcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.watch.Trigger;")]
		internal class DiscardingFeed : ItemFeed
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal SwitchAdjunct outer;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(85)]
			internal DiscardingFeed(SwitchAdjunct outer, Feed @out, XPathContext context)
				: base(@out, context)
			{
				this.outer = outer;
			}

			/// <summary>
			/// Items reaching this feed are dropped, and nothing is forwarded to the output.
			/// </summary>
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
			}
		}

		private sealed class SwitchWatchMaker : WatchMaker
		{
			private readonly SwitchAdjunct adjunct;

			private readonly SwitchExpression expression;

			private readonly bool forGrouping;

			internal SwitchWatchMaker(SwitchAdjunct adjunct, SwitchExpression expression, bool forGrouping)
			{
				this.adjunct = adjunct;
				this.expression = expression;
				this.forGrouping = forGrouping;
			}

			/// <summary>
			/// Defers to the adjunct, so the subject is evaluated again against each watch's own
			/// context.
			/// </summary>
			public Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				return adjunct.makeSwitchWatch(expression, forGrouping, watchManager, @out, context);
			}
		}

		/// <summary>
		/// Adapts a feed to the ItemConsumer callback that forEachOrFail takes, forwarding each
		/// item unchanged.
		/// </summary>
		private sealed class FeedItemConsumer : ItemConsumer
		{
			private readonly Feed feed;

			internal FeedItemConsumer(Feed feed)
			{
				this.feed = feed;
			}

			public void accept(Item item)
			{
				feed.processItem(item);
			}
		}
	}
}
