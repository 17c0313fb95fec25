using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
    /// <summary>
    /// Adjunct for atomic sequence converters
    /// </summary>
    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class AtomicSequenceConverterAdjunct : StreamingAdjunct, FeedMaker
    {

        /// <summary>
        /// This class provides the adjunct behaviour for its associated Expression class
        /// </summary>
        [LineNumberTable(16)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AtomicSequenceConverterAdjunct()
        {
        }

        /// <summary>
        /// Make a Feed to receive input which is an item and perform the conversion operation on it
        /// </summary>
        /// <param name="watchManager">watch manager for the stream; may be used to create watches to record
        /// information as the streamed document is being read</param>
        /// <param name="out">the Feed for output from this Feed</param>
        /// <param name="context">the dynamic context</param>
        /// <exception cref="XPathException">If anything goes wrong</exception>
        [LineNumberTable(new byte[] { 159, 161, 134, 118 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out,
                                XPathContext context)
        {
            // A fresh mapping function is built on every call, so each Feed carries its own
            // converter and no state is shared between streams or evaluations.
            AtomicSequenceConverter.AtomicSequenceMappingFunction converter = new AtomicSequenceConverter.AtomicSequenceMappingFunction();
            // The cast assumes this adjunct is only attached to an AtomicSequenceConverter; any
            // other expression type fails here with a cast exception.
            converter.setConverter(((AtomicSequenceConverter) @getExpression()).getConverter());
            // Each incoming item is passed through the converter and the results go to the out
            // Feed, so conversion happens as items arrive rather than after the whole sequence is
            // read.
            return new ItemMappingFeed(this.@getExpression(), @out, context, converter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void __clinit()
        {
        }

        [HideFromJava]
        static AtomicSequenceConverterAdjunct()
        {
            // The static initializer calls the base class hook first, so base static setup has run
            // before this adjunct is used.
            StreamingAdjunct.__clinit();
        }

    }
}
