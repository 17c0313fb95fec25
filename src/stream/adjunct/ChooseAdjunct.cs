/*
 * Decides how a streamed conditional (Choose) is evaluated. Both maker methods first call
 * checkConditions, which throws SXST0066 if any condition after the first consumes the stream, or
 * if the first one consumes it and any branch also does. When the first condition does not
 * consume, each branch is handled on its own, either inverted into a watch or given its own feed
 * maker. A consuming first condition gives no watch maker, and a ChooseFeedMaker over the whole
 * expression.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using Choose = net.sf.saxon.expr.instruct.Choose;
using Configuration = net.sf.saxon.Configuration;

namespace com.weldelia.stream.adjunct
{
   public class ChooseAdjunct : StreamingAdjunct
   {
	public ChooseAdjunct()
	{
	}

	public override WatchMaker getWatchMaker(Expression expression, java.util.List reasonsForFailure)
	{
		Choose choose = (Choose)expression;
		Expression[] conditions = choose.getConditions();
		Expression[] actions = choose.getActions();
		Configuration config = getConfiguration();
		// Invalid conditionals throw here, so the code below only ever sees valid ones.
		bool conditionsInspected = checkConditions(conditions, actions);
		if (!conditionsInspected)
		{
			Inversion[] inverses = new Inversion[conditions.Length];
			ExpressionInverter inverter = new ExpressionInverter(config);
			for (int i = 0; i < conditions.Length; i++)
			{
				// Actions are indexed by the condition count, so the Choose must supply at least
				// as many actions as conditions.
				inverses[i] = inverter.invertExpression(actions[i]);
			}
			return new ChooseWatchMaker(this, conditions, inverses);
		}
		return null;
	}

	public override FeedMaker getFeedMaker(Expression expression, int arg_2)
	{
		Choose choose = (Choose)expression;
		Expression[] conditions = choose.getConditions();
		Expression[] actions = choose.getActions();
		Configuration configuration = getConfiguration();
		bool firstConsumes = checkConditions(conditions, actions);
		if (!firstConsumes)
		{
			FeedMaker[] feedMakers = new FeedMaker[conditions.Length];
			for (int i = 0; i < conditions.Length; i++)
			{
				// Each branch's own adjunct builds its feed maker, and the branch position i is
				// passed as the second argument.
				feedMakers[i] = actions[i].getStreamingAdjunct().getFeedMaker(actions[i], i);
			}
			return new ChooseFeedMaker2(this, conditions, feedMakers);
		}
		return new ChooseFeedMaker(this, expression, actions, conditions);
	}

	private bool checkConditions(Expression[] conditions, Expression[] actions)
	{
		// conditions[0] is read without a check, so the Choose must have at least one condition.
		bool firstConsumes = ExpressionInverter.consumesStream(conditions[0]);
		for (int i = 1; i < conditions.Length; i++)
		{
			if (ExpressionInverter.consumesStream(conditions[i]))
			{
				XPathException ex = new XPathException("In a streamed conditional expression, no condition after the first may consume the streamed input");
				ex.setErrorCode("SXST0066");
				ex.setLocator(conditions[i]);
				throw ex;
			}
		}
		if (firstConsumes)
		{
			Expression[] array = actions;
			for (int i = 0; i < array.Length; i++)
			{
				Expression expression = array[i];
				if (ExpressionInverter.consumesStream(expression))
				{
					XPathException ex2 = new XPathException("In a streamed conditional expression, if the initial condition consumes the streamed input then the conditional branches must not do so");
					ex2.setErrorCode("SXST0066");
					ex2.setLocator(expression);
					throw ex2;
				}
			}
		}
		return firstConsumes;
	}
   }
}
