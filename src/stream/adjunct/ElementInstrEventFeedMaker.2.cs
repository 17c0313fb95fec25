/*
 * Like the document-instruction maker, returns a fresh ComplexNodeEventFeed per makeEventFeed call
 * over the stored expression, result feed and context stack.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
	internal sealed class ElementInstrEventFeedMaker : EventFeedMaker
	{
		private readonly Expression expression;

		private readonly ElementInstrAdjunct adjunct;

		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack context)
		{
			return new ComplexNodeEventFeed(this.expression, result, context);
		}

		/// <summary>
		/// Both fields are set once here and are read-only afterwards.
		/// </summary>
		internal ElementInstrEventFeedMaker(ElementInstrAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
