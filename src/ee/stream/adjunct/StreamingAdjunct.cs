using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;

namespace com.weldelia.ee.stream.adjunct
{
	/// <summary>
	/// Holds the streaming methods of one expression: its streamability, and the watch or feed
	/// that evaluates it over a streamed document. This class serves expressions that have no
	/// adjunct of their own.
	/// </summary>
	public class StreamingAdjunct : java.lang.Object
	{
		private Expression expression;
		
		private Configuration config;
		
		public StreamingAdjunct()
		{
		}
		
		/// <summary>
		/// Function calls take their adjunct from the StreamerMap, by the name of the function's
		/// class or of the nearest superclass it names (Minimax for Max); other expressions name
		/// their own, or one is found by the name of their class.
		/// </summary>
		public static StreamingAdjunct makeStreamingAdjunct(Configuration config, Expression exp)
		{
			StreamingAdjunct adjunct = null;
			if (exp is SystemFunctionCall)
			{
				for (global::System.Type f = ((SystemFunctionCall) exp).getTargetFunction().GetType(); adjunct == null && f != null; f = f.BaseType)
				{
					adjunct = StreamerMap.getStreamingAdjunct(f.Name);
				}
			}
			if (adjunct == null)
			{
				adjunct = (StreamingAdjunct) exp.getStreamingAdjunct();
			}
			// A let expression whose binding does not consume streams through its action.
			if (adjunct == null && exp is LetExpression && Streamability.getPostureAndSweepIfKnown(((LetExpression) exp).getSequence()) != null && Streamability.getSweep(((LetExpression) exp).getSequence()) != Sweep.CONSUMING)
			{
				adjunct = new LetExpressionAdjunctB();
			}
			for (global::System.Type t = exp.GetType(); adjunct == null && t != null; t = t.BaseType)
			{
				global::System.Type a = global::System.Type.GetType("com.weldelia.ee.stream.adjunct." + t.Name + "Adjunct");
				if (a != null && typeof(StreamingAdjunct).IsAssignableFrom(a) && !a.IsAbstract)
				{
					adjunct = (StreamingAdjunct) global::System.Activator.CreateInstance(a);
				}
			}
			if (adjunct == null)
			{
				adjunct = new StreamingAdjunct();
			}
			adjunct.config = config;
			adjunct.setExpression(exp);
			return adjunct;
		}
		
		/// <summary>
		/// Returns the index of the operand of exp that consumes the streamed input; a value
		/// already found (not negative) is returned as it is.
		/// </summary>
		public static int findConsumingArg(Expression exp, int consumingArg)
		{
			if (consumingArg >= 0)
			{
				return consumingArg;
			}
			int i = 0;
			for (java.util.Iterator operands = exp.operands().iterator(); operands.hasNext(); i++)
			{
				if (Streamability.getSweep(((Operand) operands.next()).getChildExpression()) == Sweep.CONSUMING)
				{
					return i;
				}
			}
			return -1;
		}
		
		public static void __clinit()
		{
		}
		
		public virtual Expression getExpression()
		{
			return expression;
		}
		
		public virtual void setExpression(Expression expression)
		{
			this.expression = expression;
		}
		
		public virtual Configuration getConfiguration()
		{
			return config;
		}
		
		public virtual PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			return Streamability.generalStreamabilityRules(expression, expression.operands(), contextInfo, reasons);
		}
		
		/// <summary>
		/// Null means the expression has no watch of its own; it is then fed through its
		/// consuming operand.
		/// </summary>
		public virtual WatchMaker getWatchMaker(bool forGrouping)
		{
			return null;
		}
		
		public virtual FeedMaker getFeedMaker(int arg)
		{
			return getDefaultFeedMaker(arg);
		}
		
		/// <summary>
		/// Buffers the items of the consuming operand and evaluates the expression once they have
		/// all arrived.
		/// </summary>
		public virtual FeedMaker getDefaultFeedMaker(int arg)
		{
			return new BufferingFeedMaker(expression);
		}
		
		public virtual Pattern toStreamingPattern(Configuration config)
		{
			return null;
		}
		
		private sealed class BufferingFeedMaker : java.lang.Object, FeedMaker
		{
			private readonly Expression expression;
			
			internal BufferingFeedMaker(Expression expression)
			{
				this.expression = expression;
			}
			
			public Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
			{
				return new BufferingFeed(expression, @out, context);
			}
		}
	}
}
