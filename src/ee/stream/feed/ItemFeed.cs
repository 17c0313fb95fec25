using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
/// <summary>
/// Abstract base class for a feed that receives a sequence of items pushed from upstream
/// and passes its results on to the next feed in the pipeline.
/// </summary>
namespace com.weldelia.ee.stream.feed
{
	public abstract partial class ItemFeed:java.lang.Object, Feed
	{
		private void  InitBlock()
		{
			failed = false;
		}
		/// <summary>Sets the termination event.</summary>
		/// <param name="terminator">the termination event</param>
		public virtual void  setTerminator(Terminator terminator)
		{
			this.terminator = terminator;
		}
		
		/// <summary>Gets the terminator.</summary>
		/// <returns>the terminator</returns>
		public virtual Terminator getTerminator()
		{
			return terminator;
		}
		/// <summary>Sets the underlying expression.</summary>
		/// <param name="exp">expression to relay exceptions</param>
		public virtual void  setExpression(Expression exp)
		{
			this.expression = exp;
		}
		
		/// <summary>Gets the underlying expression.</summary>
		/// <returns>the underlying expression, or null if there is none</returns>
		public virtual Expression getExpression()
		{
			return expression;
		}
		/// <summary>Indicates whether this feed, or one downstream of it, has failed.</summary>
		/// <returns>true if a failure has been recorded</returns>
		public virtual bool hasFailed()
		{
			return failed;
		}
		/// <summary>Handle a dynamic error, either by throwing the exception, or by passing it to an
		/// enclosing try-catch construct, if there is one</summary>
		/// <param name="error">the exception to be handled</param>
		/// <exception cref="XPathException">any error not handled by an enclosing try-catch</exception>
		public virtual void  dynamicError(XPathException error)
		{
			// The failure flag is set before the error is relayed, so a later close() on this feed
			// skips closing the result even when an enclosing try-catch absorbs the error.
			setHasFailed();
			if (expression != null)
			{
				error.maybeSetLocation(expression.getLocation());
			}
			Feed result = getResult();
			// Walks down the result chain marking each ItemFeed as failed until the first
			// TryCatchFeed, which takes over the error; the walk stops at the first feed that is
			// neither, and the error is thrown.
			while (true)
			{
				// Only the nearest TryCatchFeed downstream sees the error; feeds below it are
				// neither marked nor notified here.
				if (result is TryCatchAdjunct.TryCatchFeed)
				{
					((TryCatchAdjunct.TryCatchFeed) result).dynamicError(error);
					return;
				}
				if (!(result is ItemFeed))
				{
					break;
				}
				((ItemFeed) result).setHasFailed();
				result = ((ItemFeed) result).getResult();
			}
			// A ValidationException is rewrapped as a plain XPathException that keeps the same
			// error code, so callers see one exception type for dynamic errors.
			if (error is ValidationException)
			{
				XPathException e = new XPathException(error);
				e.setErrorCodeQName(error.getErrorCodeQName());
				throw e;
			}
			else
			{
				throw error;
			}
		}
		/// <summary>Get the result destination for this Feed, that is, the next step
		/// down the pipeline</summary>
		/// <returns>the next Feed in the chain, which will receive the sequence of calls</returns>
		public virtual Feed getResult()
		{
			return result;
		}
		
		/// <summary>Marks this ItemFeed as having failed</summary>
		public virtual void  setHasFailed()
		{
			failed = true;
		}
		
		/// <summary>Create an ItemFeed</summary>
		/// <param name="result">the destination for writing the results</param>
		/// <param name="context">the XP context</param>
		public ItemFeed(Feed result, XPathContext context)
		{
			InitBlock();
			this.result = result;
			this.context = context;
			// A null result is rejected at once because the pipeline configuration is taken from
			// it and every forwarding method dereferences it.
			if (result != null)
			{
				this.pipe = result.getPipelineConfiguration();
			}
			else
			{
				throw new System.NullReferenceException();
			}
		}
		
		/// <summary>Create an ItemFeed for an underlying expression</summary>
		/// <param name="exp">the expression to relay exceptions</param>
		/// <param name="result">the destination for writing the results </param>
		/// <param name="context">the XP context</param>
		public ItemFeed(Expression exp, Feed result, XPathContext context)
		{
			InitBlock();
			this.expression = exp;
			this.result = result;
			this.context = context;
			if (result != null)
			{
				this.pipe = result.getPipelineConfiguration();
			}
			else
			{
				throw new System.NullReferenceException();
			}
		}
		
		
		
		/// <summary>Set the pipeline configuration to be used</summary>
		/// <param name="pipe">the pipeline configuration to be used</param>
		public virtual void  setPipelineConfiguration(PipelineConfiguration pipe)
		{
			this.pipe = pipe;
		}
		
		/// <summary>Get the pipeline configuration in use</summary>
		/// <returns>the pipeline configuration</returns>
		public virtual PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}
		/// <summary>Returns the underlying XPath Context</summary>
		public virtual XPathContext getContext()
		{
			return context;
		}
		/// <summary>Provide additional information to be used when producing document projection output.</summary>
		/// <param name="terminator">identifies the event whose termination determines the end of the processed sequence;
		/// this event is borrowed, and must be returned to the stack when all reading of the sequence has completed.</param>
		/// <exception cref="XPathException">if processing of the underlying stream of node events fails</exception>
		public virtual void  open(Terminator terminator)
		{
			// The terminator is recorded before the result is opened so getTerminator() returns it
			// even if opening the result throws.
			this.terminator = terminator;
			result.open(terminator);
		}
		/// <summary>Process a fleeting parent node (result of an inward projection): by default,
		/// deliver the node to this feed's own item processing</summary>
		/// <returns>null (which means no further context switch needed)</returns>
		/// <param name="node">the fleeting parent node</param>
		/// <param name="locationId">identifies the location in the source file</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public virtual Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			// By default a fleeting parent node is handled like any other item; returning null
			// means the caller does not switch to a new receiver for its content.
			processItem(node);
			return null;
		}
		
		/// <summary>Handle the end of a selected parent node.</summary>
		/// <param name="locationId">identifies the location in the source file</param>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public virtual void  endSelectedParentNode(Location locationId)
		{
			// by default ignored
		}
		/// <summary>Close the feed, unless it has failed, by closing the result feed</summary>
		/// <exception cref="XPathException">if evaluation fails</exception>
		public virtual void  close()
		{
			// A failed feed never closes its result, so downstream end-of-stream processing does
			// not run on partial output.
			if (!hasFailed())
			{
				try
				{
					result.close();
				}
				catch (XPathException e)
				{
					// The location is added only if the error has none yet, so a more precise
					// location set downstream is kept.
					if (expression != null)
						e.maybeSetLocation(expression.getLocation());
					throw e;
				}
			}
		}
		/// <summary>Get a receiver that passes each appended item to this feed's item processing</summary>
		/// <returns>a receiver wrapping the result feed's receiver</returns>
		public virtual Receiver getReceiver()
		{
			Receiver nextReceiver = getResult().getReceiver();
			// Items appended to the returned receiver go to this feed's processItem rather than
			// straight to the next receiver.
			return new ItemAppendingReceiver(this, nextReceiver);
		}
		private Terminator terminator;
		private Expression expression;
		private Feed result;
		private bool failed;
		private XPathContext context;
		private PipelineConfiguration pipe;
		
		/// <summary>Process a single item as it streams through this feed</summary>
		/// <param name="item">the item to be processed</param>
		/// <exception cref="XPathException">if there is a dynamic error</exception>
        public abstract void  processItem(Item item);

        /// <summary>Pass every item delivered by an iterator to a feed's item processing</summary>
        /// <param name="iter">the items</param>
        /// <param name="feed">the feed that receives them</param>
        /// <exception cref="XPathException">if reading an item, or processing it, fails</exception>
        public static void processItems(SequenceIterator iter, Feed feed)
        {
            iter.forEachOrFail(new ItemFeedProcessor(feed));
        }


        /// <summary>
        /// Adapts a Feed to ItemConsumer so each consumed item is handed to that feed's
        /// processItem.
        /// </summary>
        private sealed class ItemFeedProcessor: ItemConsumer
        {
            private readonly Feed feed;

            internal ItemFeedProcessor(Feed feed)
            {
                this.feed = feed;
            }

            public void accept(Item item)
            {
                feed.processItem(item);
            }
        }

		internal class ItemAppendingReceiver:ProxyReceiver
		{
			private void  InitBlock(ItemFeed enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private ItemFeed enclosingInstance;
			
			internal ItemAppendingReceiver(ItemFeed enclosingInstance, Receiver nextReceiver):base(nextReceiver)
			{
				InitBlock(enclosingInstance);
			}
			/// <summary>
			/// Location and properties are dropped; only the item reaches processItem.
			/// </summary>
			public override void  append(Item item, Location locationId, int properties)
			{
				enclosingInstance.processItem(item);
			}
		}
	}
}
