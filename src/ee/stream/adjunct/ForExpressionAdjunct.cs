namespace com.weldelia.ee.stream.adjunct
{
	
	using Expression = net.sf.saxon.expr.Expression;
	using ForExpression = net.sf.saxon.expr.ForExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
	using Posture = com.weldelia.ee.stream.Posture;
	using PostureAndSweep = com.weldelia.ee.stream.PostureAndSweep;
	using Streamability = com.weldelia.ee.stream.Streamability;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using StringBuilder = java.lang.StringBuilder;

	/// <summary>
	/// An adjunct for the streamability properties of the for expression.
	/// </summary>
	public class ForExpressionAdjunct : StreamingAdjunct, FeedMaker
	{

        /// <summary>
        /// The streamability of {@code for} is complex, especially where the result of the first operand
        /// is not grounded. In such a case the expression is not streamable.
        /// </summary>
        /// <param name="contextInfo"> static information about the context item </param>
        /// <param name="reasons"> list to which reasons for non-streamability are added, or null </param>
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			ForExpression expr = (ForExpression) getExpression();
			Posture sweep = Streamability.getStreamability(expr.getSequence(), contextInfo, reasons).getPosture();
			// Only a grounded select is left to the general rules; any other posture makes the
			// whole expression not streamable, whatever the action does.
			if (sweep == Posture.GROUNDED)
			{
				return base.computeStreamability(contextInfo, reasons);
			}
			else
			{
				// A null list means the caller wants only the posture, so no message is built.
				if (reasons != null)
				{
                    // Variables in the generated-variable namespace have no name the user wrote,
                    // so the reason quotes the select expression instead of a variable name.
                    string action = expr.getVariableQName().getURI() != "http://saxon.sf.net/generated-variable" ? new StringBuilder().append("bound to the variable $").append(expr.getVariableName()).toString() : expr.getSequence().toShortString();
					reasons.add((new StringBuilder()).append("The expression ").append(action).append(" is capable of delivering streamed nodes (line ").append(getExpression().getLocation().getLineNumber()).append(")").toString());
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
		}

		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new ForExpressionAdjunct.ForExpressionFeed(getExpression(), @out, context);
		}

		/// <summary>
		/// A push-mode ItemFeed for handling expressions of the form {@code for $x in select return action}.
		/// </summary>
		public class ForExpressionFeed : ItemFeed
		{
            public ForExpressionFeed(Expression expr, Feed @out, XPathContext context) : base(expr, @out, context)
			{
			}

            /// <summary>
            /// Process a selected item from the anchor sequence
            /// </summary>
            /// <param name="item"> the selected item, which is bound to the range variable </param>
            public override void processItem(Item item)
			{
				// The slot is overwritten for every incoming item, so the action must be fully
				// evaluated and pushed before the next item arrives.
				getContext().setLocalVariable(((ForExpression) getExpression()).getLocalSlotNumber(), item);
				SequenceIterator action = ((ForExpression) getExpression()).getAction().iterate(getContext());
				// All results of the action for this one item go downstream in order.
				ItemFeed.processItems(action, getResult());
			}
		}

	}

}
