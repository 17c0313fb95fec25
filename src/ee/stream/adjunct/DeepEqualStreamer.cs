/*
 * Streams the deep-equal function by reading one argument as a stream and comparing each of its
 * items with the next item of the other argument. makeItemFeed finds which argument is consumed.
 * Indexes of 2 or more go to the default feed maker. Otherwise it builds a GroundedDeepEqualFeed,
 * wrapped in a CopyOfFeed unless the consumed argument is grounded or climbing. The feed emits
 * false and terminates the stream at the first mismatch or shortfall. Otherwise it emits, at
 * close, whether the other sequence is also exhausted.
 */
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;
using Sequence = net.sf.saxon.om.Sequence;
namespace com.weldelia.ee.stream.adjunct{
[Implements(new string[]
{
	"com.weldelia.ee.stream.feed.FeedMaker"
})]
public class DeepEqualStreamer : StreamingAdjunct, FeedMaker
{
	// Starts at -1 and is set by findConsumingArg, which receives the previous value each time.
	private int consumingArg;

	public static void __clinit()
	{
	}
	[LineNumberTable(new byte[]
	{
		159, 169, 136
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public DeepEqualStreamer()
	{
		this.consumingArg = -1;
	}

	[Throws(new string[]
	{
		"net.sf.saxon.trans.XPathException"
	})]
	[LineNumberTable(new byte[]
	{
		159, 131, 66, 119
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override WatchMaker getWatchMaker(bool forGrouping)
	{
		this.consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), this.consumingArg);
		return base.getWatchMaker(forGrouping);
	}

	[Throws(new string[]
	{
		"net.sf.saxon.trans.XPathException"
	})]
	[LineNumberTable(new byte[]
	{
		159, 191, 119, 105, 151, 108, 114, 112,
		209, 111
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
	{
		this.consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), this.consumingArg);
		// The feed pairs consumingArg with argument 1 - consumingArg, which only works for 0 or 1,
		// so higher indexes take the default path.
		if (this.consumingArg >= 2)
		{
			return this.getDefaultFeedMaker(this.consumingArg).makeItemFeed(watchManager, @out, context);
		}
		SystemFunctionCall systemFunctionCall = (SystemFunctionCall)getExpression();
		Posture posture = Streamability.getPosture(systemFunctionCall.getArg(this.consumingArg));
		// Postures Posture.GROUNDED and Posture.CLIMBING feed items directly. Any other posture is wrapped
		// in a CopyOfFeed.
		if (posture == Posture.GROUNDED || posture == Posture.CLIMBING)
		{
			return new DeepEqualStreamer.GroundedDeepEqualFeed(systemFunctionCall, @out, context, this.consumingArg);
		}
		DeepEqualStreamer.GroundedDeepEqualFeed feed = new DeepEqualStreamer.GroundedDeepEqualFeed(systemFunctionCall, @out, context, this.consumingArg);
		return new CopyOfFeed(watchManager, feed, context);
	}

	[HideFromJava]
	static DeepEqualStreamer()
	{
		StreamingAdjunct.__clinit();
	}

	[InnerClass(null, Modifiers.Private | Modifiers.Static)]
	internal class GroundedDeepEqualFeed : ItemFeed
	{
		internal int consumingArg;

		internal SequenceIterator other;

		internal AtomicComparer comparer;

		internal bool done;

		[LineNumberTable(new byte[]
		{
			27, 107, 118, 104, 140, 112, 108, 159,
			10, 255, 4, 69, 226, 60, 98, 104,
			103, 129, 98, 141, 115
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GroundedDeepEqualFeed(SystemFunctionCall expression, Feed @out, XPathContext context, int consumingArg) : base(expression, @out, context)
		{
			// Example: consumingArg 0 makes argument 1 the sequence that is iterated in step with
			// the stream.
			this.other = expression.getArg(1 - consumingArg).iterate(context);
			this.consumingArg = consumingArg;
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)getExpression();
			DeepEqual deepEqual;
			if (systemFunctionCall.isCallOn(ClassLiteral<CollatingFunctionFree>.Value))
			{
				CollatingFunctionFree collatingFunctionFree = (CollatingFunctionFree)systemFunctionCall.getTargetFunction();
				// The collation name is evaluated once, when the feed is built. If binding fails,
				// the error is reported, done is set and the comparer stays null. processItem and
				// close then emit nothing.
				string collationName = systemFunctionCall.getArg(2).evaluateAsString(context).toString();
				try
				{
					deepEqual = (DeepEqual)collatingFunctionFree.bindCollation(collationName);
				}
				catch (XPathException ex)
				{
					dynamicError(ex);
					this.done = true;
					return;
				}
			}
			else
			{
				deepEqual = (DeepEqual)systemFunctionCall.getTargetFunction();
			}
			this.comparer = deepEqual.getAtomicComparer(getContext());
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
		[LineNumberTable(new byte[]
		{
			58, 104, 108, 132, 102, 108, 230, 61,
			199, 112, 107, 103, 173
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void processItem(Item item)
		{
			if (this.done)
			{
				return;
			}
			Item otherItem = this.other.next();
			// Items are compared one pair at a time as singleton sequences. Example: streaming
			// (1,2,3) against (1,2) gives a null third partner, so the result is false.
			if (otherItem == null || !DeepEqual.deepEqual(SingletonIterator.makeIterator(item), SingletonIterator.makeIterator(otherItem), this.comparer, getContext(), 0))
			{
				getResult().processItem(BooleanValue.FALSE);
				getResult().close();
				this.done = true;
				// Terminating stops the rest of the input from being streamed, since the result is
				// already known.
				getTerminator().terminate();
			}
		}

		[LineNumberTable(new byte[]
		{
			80, 104, 114, 119, 141
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			if (!this.done)
			{
				// Reached only if every streamed item matched. Example: streaming (1,2) against
				// (1,2,3) leaves an item in other, so the result is false.
				BooleanValue result = BooleanValue.@get(this.other.next() == null);
				getResult().processItem(result);
				getResult().close();
			}
		}
	}
}
}
