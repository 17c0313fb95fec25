/*
 * Streams a filter call by applying the function supplied as argument 1 of the call to each item
 * and keeping the items for which it returns true. makeFilter evaluates that function item once
 * per filter, and FunctionFilter then reuses one argument array for every call.
 */
using System;

namespace com.weldelia.ee.stream.adjunct
{
	using com.weldelia.ee.stream.feed;
	using net.sf.saxon.expr;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using net.sf.saxon.value;
	using java.lang;

	public class FilterFnStreamer : FilteringAdjunct
	{
		
		private class FunctionFilter : java.lang.Object, FilteringFeed.Filter
		{
			
			internal Sequence[] arguments;
			
			internal Function function;
			
			internal XPathContext context;
			
			internal FilterFnStreamer streamer;
			
			public virtual int matches(Item item, int i)
			{
				// Slot 0 of the shared array is overwritten with each item, so between calls the
				// array holds only the latest item.
				this.arguments[0] = item;
				// The first item of the function's result must be a BooleanValue for the cast to
				// succeed; true yields 1 and false yields 0.
				return ((!((BooleanValue)this.function.call(this.context, this.arguments).head()).getBooleanValue()) ? 0 : 1);
			}
			
			internal FunctionFilter(FilterFnStreamer filterFnStreamer, Sequence[] arguments, Function function, XPathContext xpathContext)
			{
				this.streamer = filterFnStreamer;
				this.arguments = arguments;
				this.function = function;
				this.context = xpathContext;
			}
			
		}

		
		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
		{
			Function function;
			function = (Function)((SystemFunctionCall)this.getExpression()).getArg(1).evaluateItem(context);
			Sequence[] arguments;
			arguments = SequenceTool.makeSequenceArray(1);
			return new FilterFnStreamer.FunctionFilter(this, arguments, function, context);
		}
		
		public FilterFnStreamer()
		{
		}
	}
}
