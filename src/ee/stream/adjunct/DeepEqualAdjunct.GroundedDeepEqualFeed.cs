/*
 * Evaluates deep-equal when one argument is streamed and the other is available as a whole. Each
 * streamed item is compared with the next item of the other argument. The feed emits false and
 * terminates at the first difference; otherwise it reports at close whether both sides ended
 * together.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using DeepEqual = net.sf.saxon.functions.DeepEqual;
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using XPathException = net.sf.saxon.trans.XPathException;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using SingletonIterator = net.sf.saxon.tree.iter.SingletonIterator;

	public partial class DeepEqualAdjunct : StreamingAdjunct, FeedMaker
	{
		private sealed partial class GroundedDeepEqualFeed : ItemFeed
		{
			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public GroundedDeepEqualFeed(DeepEqual expression, Feed lhs, XPathContext context, int consumingArg) : base(expression, lhs, context)
			{
				// 1 - consumingArg selects the other argument: 0 gives 1 and 1 gives 0.
				other = expression.getArguments()[1 - consumingArg].iterate(context);
				this.consumingArg = consumingArg;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void processItem(Item item)
			{
				if (!done)
				{
					// The comparer is built on the first item; if that fails, the error is
					// reported and the feed stops.
					if (comparer == null)
					{
						try
						{
							DeepEqual d = (DeepEqual)getExpression();
							comparer = d.getAtomicComparer(d.getCollator(getContext()), getContext());
						}
						catch (XPathException err)
						{
							dynamicError(err);
							done = true;
							return;
						}
					}
					Item c = other.next();
					// A mismatch is either the other side running out or a pair of items that are
					// not deep-equal.
					if (c == null || !DeepEqual.deepEquals(SingletonIterator.makeIterator(item), SingletonIterator.makeIterator(c), comparer, getContext(), 0))
					{
						getResult().processItem(BooleanValue.FALSE);
						getResult().close();
						done = true;
						// Terminating stops upstream delivery, since the result is already
						// decided.
						getTerminator().terminate();
					}
				}
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void close()
			{
				// If done, the result was already sent. Otherwise the sequences are equal only if
				// the other side is also exhausted.
				if (!done)
				{
					Item c = other.next();
					getResult().processItem(BooleanValue.get(c == null));
					getResult().close();
				}
			}
		}
	}
}
