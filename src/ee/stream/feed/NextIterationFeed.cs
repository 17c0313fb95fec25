using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using com.weldelia.ee.stream.watch;
using com.weldelia.xslt3.instruct;
using IKVM.Runtime;
/// <summary>
/// This class implements a Feed for the xsl:next-iteration instruction.
/// The result of the streamed argument of xsl:next-iteration is passed as
/// the value of the corresponding parameter on the next iteration of an iterate instruction.
/// The feed collects the input values as they stream through it, and writes the collected
/// sequence into the parameter's variable slot at end of stream; the other parameters are
/// evaluated when the feed is opened.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	public class NextIterationFeed:ItemFeed
	{
		/// <summary>Create a NextIterationFeed</summary>
		/// <param name="inst">the underlying expression</param>
		/// <param name="result">the destination for writing the results</param>
		/// <param name="context">the XP context</param>
		/// <param name="arg">identifies the argument of the next-iteration instruction
		/// whose evaluation is being performed in streaming mode</param>
		/// <exception cref="XPathException"></exception>
        public NextIterationFeed(Expression inst, Feed result, XPathContext context, int arg)
            : base(inst, result, context)
        {
            // Collects streamed items until close(); the capacity of 4 is only an initial size.
            this.inputValue = new java.util.ArrayList(4);
            // The expression must be a NextIteration or this cast throws; there is one value slot
            // per parameter.
            WithParam[] parameters = ((NextIteration) getExpression()).getParameters();
            this.newValues = SequenceTool.makeSequenceArray(parameters.Length);
            this.streamedArgument = arg;
        }

		/// <summary>Open the result feed and evaluate the parameters that are not streamed.</summary>
		/// <param name="terminator">identifies the event whose termination determines the end of the processed sequence;
		/// this event is borrowed, and must be returned to the stack when all reading of the sequence has completed.</param>
		/// <exception cref="XPathException">if processing of the underlying stream of node events fails</exception>
		public override void  open(Terminator terminator)
		{
			getResult().open(terminator);
			WithParam[] parameters = ((NextIteration) getExpression()).getParameters();
			XPathContext c2 = getContext();
			// With a single parameter that parameter is the streamed one, so nothing else needs
			// evaluating.
			if (parameters.Length > 1)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					if (i != streamedArgument)
					{
						// Non-streamed parameters are evaluated at open(), before any streamed
						// items arrive, so they see the context as it is before the iteration's
						// variables are overwritten.
						newValues[i] = parameters[i].getSelectValue(c2);
					}
				}
			}
		}
		
		/// <summary>Process a single item as it streams through this feed</summary>
		/// <param name="item">the item to be processed</param>
		/// <exception cref="XPathException">if there is a dynamic error</exception>
		public override void  processItem(Item item)
		{
			inputValue.add(item);
		}
		
		/// <summary>Close the feed, writing the collected and evaluated values into the parameter slots</summary>
		/// <exception cref="XPathException">if there is a dynamic error</exception>
		public override void  close()
		{
			WithParam[] parameters = ((NextIteration) getExpression()).getParameters();
			WithParam wp = parameters[streamedArgument];
			XPathContext c2 = getContext();
			// An empty stream gives an empty sequence for the streamed parameter.
			SequenceExtent result = SequenceExtent.makeSequenceExtent(inputValue);
			// The variables are only written at close(), so the current iteration still reads its
			// old values while items stream through.
			c2.setLocalVariable(wp.getSlotNumber(), result);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (i != streamedArgument)
				{
					wp = parameters[i];
					c2.setLocalVariable(wp.getSlotNumber(), newValues[i]);
				}
			}
			// The result is closed after all slots are set so the next iteration starts with every
			// parameter in place.
			getResult().close();
		}
		
        private java.util.List inputValue;
		
		private int streamedArgument;
		
        internal Sequence[] newValues;
	}
}
