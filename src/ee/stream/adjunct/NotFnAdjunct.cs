/*
 * Evaluates fn:not over a stream by taking the effective boolean value of the first item and
 * emitting its negation on close. Later items are ignored unless the first was atomic, which is an
 * error. An empty input leaves truth false, so the result is true.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
	public class NotFnAdjunct : InspectionAdjunct, FeedMaker
	{
			
		//
		// Constructs a new inspection adjunct.
		//
		public NotFnAdjunct() : base()
		{
		}
		
		public virtual  Feed makeItemFeed(WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new NotFnFeed(getExpression(), @out, context);
		}
		
		internal sealed class NotFnFeed : ItemFeed
		{
			/// <summary>
			/// count tracks items seen; foundAtomic and truth are set from the first item only.
			/// </summary>
			internal int count;
			internal bool foundAtomic;
			internal bool truth;
			
			//
			// Constructor
			//
			// @param out the Destination for the result
			//
			public NotFnFeed(Expression parent, Feed @out, net.sf.saxon.expr.XPathContext context) : base(parent, @out, context)
			{
			}
			
			public override  void open(Terminator terminator)
			{
				base.open(terminator);
				count = 0;
				truth = false;
			}
			
			public override  void processItem(Item item)
			{
				if (!hasFailed())
				{
					try
					{
						// Example: a node followed by two more items sets truth to true on the
						// first, ignores the rest, and emits false.
						if (++count == 1)
						{
							truth = ExpressionTool.effectiveBooleanValue(item);
							foundAtomic = item is AtomicValue;
						}
						else if (foundAtomic)
						{
							// More than one item after an atomic first item has no effective
							// boolean value, so this is reported as an error.
							ExpressionTool.ebvError("a sequence of two or more items starting with an atomic value");
						}
					}
					catch (XPathException err)
					{
						this.dynamicError(err);
					}
				}
			}
			
			public override  void close()
			{
				if (!hasFailed())
				{
					// Output and closing happen only when no failure was recorded.
					getResult().processItem(BooleanValue.@get(!truth));
					base.close();
				}
			}
		}
	}
}
