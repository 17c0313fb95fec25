/*
 * Registers watches for a set of child expressions when the feed opens, so that streamed events
 * also reach those children. setActions supplies the children and setWatchManager the manager, and
 * both must be called before open, which walks the children, builds one watch per child from its
 * streaming route and hands each watch to the manager.
 */
using System.Collections.Generic;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using java = global::java;
namespace com.weldelia.stream.watch
{
	public class ForkingFeed:com.weldelia.stream.feed.EventFeed
	{
		
		virtual public void  setWatchManager(WatchManager watchManager)
		{
			this.watchManager = watchManager;
		}
		
		
		/// <summary>
		/// open builds one watch per element, in array order.
		/// </summary>
		public InvertedExpression[] children;
		
		
		public WatchManager watchManager;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {159, 165, 105})]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/sax" +
			"on/expr/XPathContext;>;)V")]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public ForkingFeed(net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed parentExpressionFeed, java.util.Stack contextStack):base(expression, parentExpressionFeed, contextStack)
		{
		}
		
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] {
			159, 177, 102, 108, 103, 127, 1, 236, 61, 230, 
			69
		})]
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		override public void  open()
		{
			base.open();
			
			// An empty array registers no watches.
			for (int i = 0; i < children.Length; i++)
			{
				com.weldelia.stream.feed.Feed result = getResult();
				// Each watch is built against this feed's result feed and context stack.
				Watch watch = children[i].getStreamingRoute().getWatch(watchManager, result, getContextStack());
				watchManager.addWatch(watch);
			}
			
			
		}
		/// <summary>
		/// The array is kept by reference, so later changes to it affect the next open.
		/// </summary>
		public virtual void  setActions(InvertedExpression[] actions)
		{
			children = actions;
		}
	}
}
