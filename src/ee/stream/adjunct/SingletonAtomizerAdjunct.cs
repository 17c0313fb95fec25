/*
 * Builds streaming watches for a singleton atomizer expression. getWatchMaker turns the atomizer's
 * base expression into a streaming pattern, and the nested watch maker then creates a Trigger for
 * that pattern. Items the trigger matches go through a TypedValueFeed before reaching the caller's
 * destination feed. If no streaming pattern can be made, no watch maker is returned.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.adjunct
{
    public class SingletonAtomizerAdjunct : StreamingAdjunct
    {
        [SpecialName]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClinitCheckOnly()
        {
        }

        [LineNumberTable(15)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SingletonAtomizerAdjunct()
        {
        }

        [LineNumberTable(new byte[] { 159, 161, 113, 110, 99, 234, 73 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            // The cast requires the adjunct's expression to be a SingletonAtomizer; any other
            // expression type throws InvalidCastException.
            var expression = ((SingletonAtomizer) getExpression()).getBaseExpression();
            var pattern = StreamingPatternMaker.makeStreamingPattern(expression,
                getConfiguration(), null);
            // A null result from makeStreamingPattern becomes a null watch maker, so no watch is
            // created.
            return pattern == null
                ? (WatchMaker) null
                : new SingletonAtomizerAdjunct.AtomizingWatchMaker(this, pattern);
        }

        [HideFromJava]
        static SingletonAtomizerAdjunct() => StreamingAdjunct.__clinit();

        [SpecialName]
        [EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
        internal class AtomizingWatchMaker : object, WatchMaker
        {
            /// <summary>
            /// Every trigger made by this instance reuses this one pattern.
            /// </summary>
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal Pattern pattern;

            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal SingletonAtomizerAdjunct adjunct;

            [LineNumberTable(22)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal AtomizingWatchMaker(SingletonAtomizerAdjunct adjunct, Pattern pattern)
            {
                this.adjunct = adjunct;
                this.pattern = pattern;
            }

            [LineNumberTable(new byte[] {159, 166, 104, 110, 108})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual Trigger makeWatch(
                WatchManager watchManager,
                Feed destination,
                XPathContext context)
            {
                // The caller's destination is wrapped with the same context, so matched items pass
                // through TypedValueFeed first.
                var destination1 = new TypedValueFeed(destination, context);
                // Each makeWatch call creates a fresh Trigger.
                var trigger = new Trigger(this.pattern, destination1, context);
                // The pipeline configuration comes from the requesting watch manager.
                trigger.setPipelineConfiguration(watchManager.getPipelineConfiguration());
                return trigger;
            }
        }
    }
}
