namespace com.weldelia.ee.stream.adjunct
{
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using IKVM.Attributes;
	using Configuration = net.sf.saxon.Configuration;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Expression = net.sf.saxon.expr.Expression;
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Fold = net.sf.saxon.functions.Fold;
	using FoldingFunction = net.sf.saxon.functions.FoldingFunction;
	using Item = net.sf.saxon.om.Item;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceTool = net.sf.saxon.om.SequenceTool;
	
	/// <summary>
	/// A streaming implementation of the Fold class implementing fn:fold-left() and fn:fold-right().
	/// </summary>
	[Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class FoldStreamer : StreamingAdjunct, FeedMaker
	{
		public override FeedMaker getFeedMaker(int channelNumber)
		{
			// Only channel 0, the sequence being folded, is fed through this adjunct. All other
			// argument channels use the default feed maker.
			return channelNumber == 0 ? this : getDefaultFeedMaker(channelNumber);
		}



		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			SystemFunctionCall call = (SystemFunctionCall) getExpression();
			return new FoldFeed(call, @out, context);
		}

		/// <summary>
		/// A feed that passes each item it receives to the fold function
		/// </summary>
		/// <seealso cref="ItemFeed"/>
		internal class FoldFeed : com.weldelia.ee.stream.feed.ItemFeed
		{
			private Fold fold;

			/// <summary>
			/// Create the FoldFeed
			/// </summary>		
			public FoldFeed(SystemFunctionCall call, Feed @out, XPathContext context) : base(call, @out, context)
			{

				// Argument 0 is the streamed sequence, so only arguments 1 to Arity-1 are
				// evaluated here. For example, with arity 3, args holds arguments 1 and 2 at
				// indexes 0 and 1.
				Sequence[] args = SequenceTool.makeSequenceArray(call.getArity() - 1);
				for (int i = 1; i < call.getArity(); i++)
				{
					// These arguments are evaluated against the outer context when the feed is
					// built, before any streamed item arrives.
					args[i - 1] = SequenceTool.toLazySequence(call.getArg(i).iterate(context));
				}

				FoldingFunction f = (FoldingFunction)call.getTargetFunction();
				fold = f.getFold(context, args);

			}

			/// <summary>
			/// For each item received, pass it to the fold (unless failure has occurred), and finish
			/// as soon as the fold reports that it is complete
			/// </summary>
			/// <param name="item"> the item that has arrived in the target node </param>
			/// <exception cref="XPathException"> if a dynamic error occurs </exception>
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
				if (!hasFailed())
				{
					try
					{
						fold.processItem(item);
					}
					catch (XPathException err)
					{
						dynamicError(err);
					}
					// Once the fold reports that it is complete, its result is emitted through
					// close and the rest of the input is terminated rather than read to the end.
					if (fold.isFinished())
					{
						close();
						getTerminator().terminate();
					}
				}
			}

			/// <summary>
			/// Finish the process when there are no more items.
			/// </summary>
			/// <exception cref="XPathException"> if a dynamic error occurs </exception>
			public override void close()
			{
				// After a failure no result is emitted, because the error has already been passed
				// to dynamicError.
				if (!hasFailed())
				{
					Sequence result = fold.result();
					Feed @out = getResult();
					// The entire fold result is written to the output feed before that feed is
					// closed.
					processItems(result.iterate(), @out);
					@out.close();
				}
			}

		}
	}

}
