/*
 * Supplies the streaming item feed for an apply-templates expression. makeItemFeed returns a new
 * ApplyTemplatesFeed that writes to the given output with the given context stack. The watch
 * manager is ignored.
 */
namespace com.weldelia.stream.adjunct
{
    using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.@event;
	using net.sf.saxon.expr;
	using net.sf.saxon.expr.instruct;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using java.util;
    using IKVM.Runtime;

    using Console = System.Console;

    [EnclosingMethod("com.weldelia.stream.adjunct.ApplyTemplatesAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [Modifiers(Modifiers.Super)]
    [SourceFile("ApplyTemplatesAdjunct.java")]
    internal sealed class ApplyTemplatesFeedMaker : ItemFeedMaker
    {
        private readonly ApplyTemplatesAdjunct adjunct;
        private readonly Expression expression;

        [LineNumberTable(78)]
        public override ItemFeed makeItemFeed(WatchManager watchMan, Feed output, Stack context)
        {
            // The cast requires the stored expression to be an ApplyTemplates. Any other type
            // throws InvalidCastException when a feed is requested, not when the maker is
            // constructed.
            return new ApplyTemplatesFeed((ApplyTemplates) expression, output, context);
        }

        [LineNumberTable(76)]
        internal ApplyTemplatesFeedMaker(ApplyTemplatesAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }
    }
}
