using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
    /// <summary>
    /// Adjunct for the atomizer, that is, the class handling the atomization operation
    /// (which extracts the typed value of nodes from the document)
    /// </summary>
    [ImplementsAttribute(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class AtomizerAdjunct : ComposingAdjunct, FeedMaker
    {

        /// <summary>
        /// Constructor for an Adjunct
        /// </summary>
        [LineNumberTable(14)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AtomizerAdjunct()
        {
        }

        // Composing case: the typed value is extracted from nodes handed over by the composing
        // machinery, using the same TypedValueFeed as the item path.
        [LineNumberTable(17)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Feed makeComposingAction(WatchManager watchManager, Feed @out,
                                        XPathContext context)
        {
            // Each call returns a new Feed bound to the given out and context; watchManager is not
            // used.
            return new TypedValueFeed(@out, context);
        }

        /// <summary>
        /// Make a Feed that receives items and passes on their typed values.
        /// </summary>
        /// <param name="watchManager">watch manager for the stream; may be used to create watches to record
        /// information as the streamed document is being read</param>
        /// <param name="out">the Feed for output from this Feed</param>
        /// <param name="context">the dynamic context</param>
        /// <exception cref="XPathException">if anything goes wrong</exception>
        [LineNumberTable(21)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out,
                                XPathContext context)
        {
            // Items are atomized one at a time as they stream in, so typed values reach the out
            // Feed without the document being built first.
            return new TypedValueFeed(@out, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void __clinit()
        {
        }

        [IKVM.Attributes.HideFromJavaAttribute]
        static AtomizerAdjunct()
        {
            // The base class static hook runs before this class is used.
            StreamingAdjunct.__clinit();
        }

    }

}
