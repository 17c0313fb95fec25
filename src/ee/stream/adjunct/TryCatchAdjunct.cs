/*
 * Holds back the output of a streamed try expression so that, when a dynamic error occurs, the
 * partial output is dropped and a matching catch clause's result is sent on instead.
 * TryCatchAdjunct builds a TryCatchFeed around the downstream feed. Its open method creates a
 * SequenceOutputter buffer, processItem appends to that buffer, and close forwards the buffered
 * items only if no error was handled. dynamicError evaluates the first catch clause whose name
 * test matches the error code, with the exception set in a fresh context, and rethrows global or
 * unmatched errors.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.tiny;

namespace com.weldelia.ee.stream.adjunct
{
	using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
	using SequenceWriter = net.sf.saxon.@event.SequenceWriter;
	using SequenceOutputter = net.sf.saxon.@event.SequenceOutputter;
	using CatchClause = net.sf.saxon.expr.TryCatch.CatchClause;
	using TryCatch = net.sf.saxon.expr.TryCatch;
	using AnyNodeTest = net.sf.saxon.pattern.AnyNodeTest;
	using XPathException = net.sf.saxon.trans.XPathException;

    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class TryCatchAdjunct : TransmissionAdjunct, FeedMaker
	{
		
		[LineNumberTable(23)]
		public TryCatchAdjunct()
		{
		}
		
		[LineNumberTable(26), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// The feed keeps this adjunct's expression, which dynamicError later casts to TryCatch
			// to read its catch clauses.
			return new TryCatchAdjunct.TryCatchFeed(getExpression(), @out, context);
		}
		
		[HideFromJava]
		static TryCatchAdjunct()
		{
			StreamingAdjunct.__clinit();
		}
		
		public class TryCatchFeed : ItemFeed
		{
		    [LineNumberTable(new byte[] { 159, 178, 235, 60, 103, 199})]
		    public TryCatchFeed(Expression exp, Feed @out, XPathContext context) : base(exp, @out, context)
		    {
		        // The done flag is set once an error has been handled, and opened records whether
		        // open has created the buffer.
		        done = false;
		        opened = false;
		    }

		    [LineNumberTable(new byte[] { 43, 104, 108, 136, 129, 104, 139, 103, 103, 127, 14, 131, 149, 110, 108, 109, 104, 106, 109, 109, 129, 133, 103}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void  dynamicError(XPathException err)
			{
				// A global error is not caught here. Its flag is cleared and it falls through to
				// the rethrow below.
				if (err.isGlobalError())
				{
					err.setIsGlobalError(false);
				}
				else
				{
					// Only the first handled error produces output, and any later errors are
					// ignored.
					if (done)
					{
						return;
					}
					if (!opened)
					{
						// An error can arrive before open, so opening here creates the buffer that
						// close still needs.
						open(new Terminator());
					}
					done = true;
					StructuredQName errorCode = err.getErrorCodeQName();
					Iterator clauses = ((TryCatch) getExpression()).getCatchClauses().iterator();
					
					while (true)
					{
						if (!clauses.hasNext())
						{
							break;
						}
						CatchClause clause = (CatchClause) clauses.next();
						
						// An error without a code is matched against a fixed name in the Saxon
						// namespace, so wildcard name tests can still catch it.
						if (errorCode == null)
						{
							errorCode = new net.sf.saxon.om.StructuredQName("saxon", "http://saxon.sf.net/", "XXXX9999");
						}
                        
						// Clauses are tried in order and the first match wins. The buffered try
						// output is never forwarded.
						if (clause.nameTest.matches(errorCode))
						{
							Expression handler = clause.catchOp.getChildExpression();
							XPathContextMajor handlerContext = getContext().newContext();
							
							handlerContext.setCurrentException(err);
							SequenceIterator results = handler.iterate(handlerContext);
							ItemFeed.processItems(results, getResult());
							// The result is closed here, which is why close returns early once
							// done is set.
							getResult().close();
							return;
						}
					}
				}
				// This is reached for global errors and for errors that no clause matches.
				err.setHasBeenReported(false);
				throw err;
			}
			
			[LineNumberTable(new byte[] { 1, 159, 190, 103, 113, 103}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void  open(Terminator terminator)
			{
				base.open(terminator);
				// The buffer holds all try-branch output until close decides whether to forward
				// it.
				collector = new net.sf.saxon.@event.SequenceOutputter(getPipelineConfiguration());
				opened = true;
			}
			public override SequenceReceiver getReceiver()
			{
				return collector;
			}
			
            private SequenceOutputter collector;
            private bool done;
            private bool opened;

            [Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 23, 142}), Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void  processItem(Item item)
			{
				collector.append(item);
			}
			
			[LineNumberTable(new byte[] { 35, 107, 127, 6, 108, 98, 104}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void  close()
			{
				collector.close();
				// After a handled error the buffer is discarded and base close is skipped, because
				// dynamicError already closed the result.
				if (done)
				{
					return;
				}
				Iterator buffered = collector.getList().iterator();
				
				while (true)
				{
					if (!buffered.hasNext())
					{
						break;
					}
					Item item = (Item) buffered.next();
					
					getResult().processItem(item);
				}
				base.close();
			}
		}
		
		public static void __clinit()
		{
		}
	}
}
