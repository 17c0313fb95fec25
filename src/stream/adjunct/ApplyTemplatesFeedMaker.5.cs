/*
 * Factory for streamed xsl:apply-templates. It keeps the expression given at construction and, on
 * each makeItemFeed call, builds an ApplyTemplatesFeed that pushes its output to the caller's
 * downstream feed using the caller's context stack.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr.instruct;

namespace com.weldelia.stream.adjunct
{
	
	[EnclosingMethodAttribute("com.weldelia.stream.adjunct.ApplyTemplatesAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), InnerClass(null, default(Modifiers)), Modifiers(Modifiers.Super), SourceFile("ApplyTemplatesAdjunct.java")]
	internal sealed class ApplyTemplatesFeedMaker : ItemFeedMaker
	{
		[LineNumberTable(76), MethodImpl(MethodImplOptions.NoInlining)]
		internal ApplyTemplatesFeedMaker(ApplyTemplatesAdjunct adjunct, Expression expression)
		{
			this.adjunct = adjunct;
			this.expression = expression;
		}
		
		[LineNumberTable(78), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/ItemFeed;"), MethodImpl(MethodImplOptions.NoInlining)]
		
		public override Feed makeItemFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// The cast requires the captured expression to be an ApplyTemplates instruction. Any
			// other type fails here, when the feed is requested, and not when the maker is
			// constructed.
			return new ApplyTemplatesFeed((ApplyTemplates)this.expression, downstream, stack);
		}
		
		private ApplyTemplatesAdjunct adjunct;
		
		private Expression expression;
	}
}
