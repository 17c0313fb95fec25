/*
 * Lets a filter expression, made of a select part and a predicate, run in streaming mode.
 * computeStreamability and toStreamingPattern decide statically whether the predicate is
 * motionless enough to stream or to become a pattern predicate. At run time getFeedMaker picks a
 * buffering feed when the predicate's dependencies have the 8 bit set. Otherwise the inherited
 * feed maker is kept, and makeFilter supplies a PredicateFilter that tests each streamed item
 * together with its position.
 */
namespace com.weldelia.ee.stream.adjunct{
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using java.util;

public class FilterExpressionAdjunct : FilteringAdjunct
{


	/// <summary>
	/// Evaluates the predicate for one item at a time, reusing one context and one ManualIterator
	/// across calls, so each call overwrites the item and position left by the previous one.
	/// </summary>
	private class PredicateFilter : java.lang.Object, FilteringFeed.Filter
	{
		private Expression predicate;
		private XPathContext context;
		private ManualIterator iter;

		public PredicateFilter(Expression predicate, XPathContext context)
		{
			this.predicate = predicate;
			// A minor context is taken so the ManualIterator is installed on a separate context
			// object rather than on the one passed in.
			this.context = context.newMinorContext();
			this.iter = new ManualIterator();
			this.context.setCurrentIterator(this.iter);
		}

		public virtual int matches(Item item, int position)
		{
			// Setting the item and position on the iterator makes them the context item and
			// position seen by the predicate while it is evaluated below.
			this.iter.setContextItem(item);
			this.iter.setPosition(position);
			SequenceIterator predicateValue = this.predicate.iterate(this.context);
			// The position is passed along so that a numeric predicate value, such as [3], can be
			// tested against it; the boolean outcome maps to 1 for a match and 0 otherwise.
			bool result = FilterIterator.testPredicateValue(predicateValue, position, this.predicate);
			return result ? 1 : 0;
		}
	}

	/// <summary>
	/// Routes the FeedMaker interface back to the enclosing adjunct, so the feed is built by
	/// makeBufferingFeed from the adjunct's current expression.
	/// </summary>
	private sealed class BufferingFeedMaker : FeedMaker
	{
		private readonly FilterExpressionAdjunct adjunct;

		internal BufferingFeedMaker(FilterExpressionAdjunct adjunct)
		{
			this.adjunct = adjunct;
		}

		public Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return this.adjunct.makeBufferingFeed(watchManager, @out, context);
		}
	}

	private Feed makeBufferingFeed(WatchManager watchManager, Feed @out, XPathContext context)
	{
		// The buffering feed receives the whole filter expression; watchManager is not used here.
		return new BufferingFilterExpressionFeed(getExpression(), @out, context);
	}

	public FilterExpressionAdjunct()
	{
	}

	public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
	{
		FilterExpression filterExpression = (FilterExpression)this.getExpression();
		Expression selectExpression = filterExpression.getSelectExpression();
		Expression actionExpression = filterExpression.getActionExpression();
		PostureAndSweep selectStreamability = Streamability.getStreamability(selectExpression, contextInfo, reasons);
		// The predicate is analysed with the select result as its context item, using the select's
		// item type and posture, so it is judged against the items the select yields.
		ContextItemStaticInfoEE predicateContextInfo = new ContextItemStaticInfoEE(selectExpression.getItemType(), false, selectStreamability.getPosture());
		PostureAndSweep predicateStreamability = Streamability.getStreamability(actionExpression, predicateContextInfo, reasons);
		// The filter keeps the select expression's streamability only when the predicate's sweep
		// is Sweep.MOTIONLESS. Otherwise it records a reason and returns PostureAndSweep.ROAMING_AND_FREE_RANGING.
		if (predicateStreamability.getSweep() == Sweep.MOTIONLESS)
		{
			return selectStreamability;
		}
		// Reasons are added only when the caller supplied a list; with a null list the result is
		// the same but nothing is reported.
		if (reasons != null)
		{
			reasons.add("Predicate [" + actionExpression.toShortString() + "] at line " + actionExpression.getLocation().getLineNumber() + " is not motionless");
		}
		return PostureAndSweep.ROAMING_AND_FREE_RANGING;
	}

	public override Pattern toStreamingPattern(net.sf.saxon.Configuration config)
	{
		FilterExpression filterExpression = (FilterExpression)this.getExpression();
		TypeHierarchy typeHierarchy;
		typeHierarchy = config.getTypeHierarchy();
		Expression selectExpression;
		selectExpression = filterExpression.getSelectExpression();
		Expression filter;
		filter = filterExpression.getFilter();
		// The filter is checked against ContextItemStaticInfoEE.DEFAULT, and no reasons are collected.
		// Any failed check below returns null, which means no streaming pattern is offered.
		PostureAndSweep filterStreamability = Streamability.getStreamability(filter, ContextItemStaticInfoEE.DEFAULT, null);
		if (filterStreamability.getSweep() != Sweep.MOTIONLESS)
		{
			return null;
		}
		// The select expression must itself convert to a pattern; a null result means it cannot,
		// and no pattern is offered.
		Pattern pattern = Streamability.toStreamingPattern(selectExpression, config);
		if (pattern == null)
		{
			return null;
		}
		// Positional filters and filters that reference local variables are also rejected; only
		// when every check passes is the select pattern wrapped with the filter as its predicate.
		if (filterExpression.isPositional(typeHierarchy))
		{
			return null;
		}
		if (net.sf.saxon.expr.parser.ExpressionTool.containsLocalVariableReference(filterExpression))
		{
			return null;
		}
		return new BasePatternWithPredicate(pattern, filter);
	}

	public override FeedMaker getFeedMaker(int options)
	{
		FilterExpression filterExpression = (FilterExpression)this.getExpression();
		int dependencies;
		dependencies = filterExpression.getActionExpression().getDependencies();
		// Only the action expression's dependencies decide this: a value with the 8 bit set, such
		// as 9 or 24, selects BufferingFeedMaker, while 0 or 7 falls through to the inherited feed
		// maker with the given options.
		int needsBuffering = ((dependencies & 8) != 0) ? 1 : 0;
		if (needsBuffering != 0)
		{
			return new BufferingFeedMaker(this);
		} 
		return base.getFeedMaker(options);
	}

	public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
	{
		// Each call creates a new PredicateFilter bound to the given context; the out feed is not
		// used.
		return new FilterExpressionAdjunct.PredicateFilter(((FilterExpression)this.getExpression()).getActionExpression(), context);
	}
}
}
