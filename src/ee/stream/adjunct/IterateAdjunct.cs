/*
 * Decides whether an xsl:iterate instruction can be evaluated in streaming mode and, when it can,
 * builds the objects that drive it. computeStreamability checks the parameter initializer and then
 * the on-completion expression, and only then uses the rules ForEachAdjunct applies to the select
 * and action. getWatchMaker returns an IterateWatchMaker that holds an optional inversion of the
 * action, plus either a streaming pattern or a fallback adjunct derived from the select
 * expression. Each later makeWatch call builds a fresh IterateAction from those held values, while
 * makeItemFeed builds one directly without calling setInversion.
 */
using com.weldelia.ee.stream;
using net.sf.saxon.expr;
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.adjunct
{
    using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
    using Feed = com.weldelia.ee.stream.feed.Feed;
    using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
    using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
    using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
    using Trigger = com.weldelia.ee.stream.watch.Trigger;
    using IterateAction = com.weldelia.ee.stream.watch.IterateAction;
    using IterateInstr = net.sf.saxon.expr.instruct.IterateInstr;
    using Configuration = net.sf.saxon.Configuration;
    using XPathException = net.sf.saxon.trans.XPathException;
    using Pattern = net.sf.saxon.pattern.Pattern;
    using ImplementsAttribute = IKVM.Attributes.ImplementsAttribute;
    using LineNumberTableAttribute = IKVM.Attributes.LineNumberTableAttribute;
    using List = java.util.List;
    using SignatureAttribute = IKVM.Attributes.SignatureAttribute;
    using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
    using ModifiersAttribute = IKVM.Attributes.ModifiersAttribute;
    using Modifiers = IKVM.Attributes.Modifiers;
    using EnclosingMethodAttribute = IKVM.Attributes.EnclosingMethodAttribute;

    /// <summary>
    /// Streaming implementation of xsl:iterate
    /// </summary>
    [Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
    public class IterateAdjunct : TransmissionAdjunct, FeedMaker
    {
        [LineNumberTable(21)]
        public IterateAdjunct() 
        {
        }

        [LineNumberTable(new byte[] { 159, 167, 108, 110, 109, 99, 140, 134, 110, 109, 99, 140, 134 })]
        [Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
        public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
        {
            // The cast assumes the adjunct's expression is an IterateInstr; any other expression
            // type throws an invalid cast exception here.
            IterateInstr expression = (IterateInstr)(object)getExpression();
            PostureAndSweep select = Streamability.getStreamability(expression.getInitiallyExp(), contextInfo, reasons);
            // An initializer that is anything other than motionless (Sweep.MOTIONLESS) makes the whole
            // instruction unstreamable, whatever the select and action are.
            if (select.getSweep() != Sweep.MOTIONLESS)
            {
                // The reasons list is optional: when it is null the caller gets only the verdict,
                // so messages are added only when a list is supplied.
                if (reasons != null)
                {
                    reasons.add("The xsl:param initializer is not motionless");
                }
                // Returning at the first failed check means later checks add no reasons; for
                // example, a non-motionless initializer hides any on-completion problem.
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            // The on-completion expression must also be motionless, and it is checked only after
            // the initializer has passed.
            PostureAndSweep end = Streamability.getStreamability(expression.getOnCompletion(), contextInfo, reasons);
            if (end.getSweep() != Sweep.MOTIONLESS)
            {
                if (reasons != null)
                {
                    reasons.add("The xsl:on-completion expression is not motionless");
                }
                return PostureAndSweep.ROAMING_AND_FREE_RANGING;
            }
            // With both side expressions motionless, the verdict is the one for xsl:for-each over
            // the same instruction, which covers the select and the action.
            return ForEachAdjunct.getStreamability(expression, contextInfo, reasons);
        }

        [LineNumberTable(new byte[] { 159, 131, 162, 113, 113, 167, 109, 162, 99, 109, 137, 132, 106, 105 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override WatchMaker getWatchMaker(bool forGrouping)
        {
            Expression selectExp = ((IterateInstr)(object)getExpression()).getSelectExpression();
            Expression action = ((IterateInstr)(object)getExpression()).getActionExpression();
            Configuration config = getConfiguration();
            // A grounded select yields no streamed nodes to watch, so no watch maker is built and
            // null is returned.
            if (Streamability.getPosture(selectExp) == Posture.GROUNDED)
            {
                return null;
            }
            Inversion inversion = null;
            // An inversion is built only when the action has Sweep.CONSUMING; otherwise inv stays null
            // and the action is given null.
            if (Streamability.getSweep(action) == Sweep.CONSUMING)
            {
                inversion = Inversion.invertExpression(action, forGrouping);
            }
            Inversion inv = inversion;
            // The select expression becomes a pattern for matching streamed nodes; makeWatch uses
            // it when it is non-null and otherwise falls back to the adjunct built on the next
            // line.
            Pattern streamingPattern = StreamingPatternMaker.makeStreamingPattern(selectExp, config, null);
            StreamingAdjunct adjunct = StreamingAdjunct.makeStreamingAdjunct(config, selectExp);
            // The pattern, adjunct and inversion are computed once here and shared by every watch
            // this maker later creates.
            return new IterateWatchMaker(this, inv, streamingPattern, adjunct, selectExp);
        }

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable((ushort)80)]
        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            // Builds the action over the same instruction, writing to the given feed; unlike
            // IterateWatchMaker.makeWatch, it sets no inversion.
            return new IterateAction(watchManager, getExpression(), @out, context);
        }

        // Factory returned by getWatchMaker; it keeps the values computed there so that each
        // makeWatch call can attach a new action to them.
        [EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
        internal class IterateWatchMaker : java.lang.Object, WatchMaker
        {
            /// <summary>
            /// Inversion of the action, or null when the action's sweep is not consuming.
            /// </summary>
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal Inversion inv;
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal Pattern streamingPattern;
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal StreamingAdjunct adjunct;
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal Expression selectExp;
            /// <summary>
            /// The enclosing adjunct, used to fetch the IterateInstr each time a watch is made.
            /// </summary>
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal IterateAdjunct owner;

            [LineNumberTable((ushort)64)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal IterateWatchMaker(IterateAdjunct owner, Inversion inversion, Pattern pattern, StreamingAdjunct streamingAdjunct, Expression select)
            {
                this.owner = owner;
                inv = inversion;
                streamingPattern = pattern;
                adjunct = streamingAdjunct;
                selectExp = select;
            }

            [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
            [LineNumberTable(new byte[] { 17, 116, 108, 104, 144 })]
            public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
            {
                // A new action is created on every call and given the shared inversion, which may
                // be null.
                IterateAction action = new IterateAction(watchManager, owner.getExpression(), @out, context);
                action.setInversion(inv);
                // The pattern route is preferred: a Trigger pairs the pattern with the action. A
                // transmission flow is built only when no pattern could be made.
                if (streamingPattern != null)
                {
                    return new Trigger(streamingPattern, action, context);
                }
                // The cast requires the adjunct made from the select expression to be a
                // TransmissionAdjunct; the flow it builds routes the selected items to the action.
                return ((TransmissionAdjunct)(object)adjunct).makeTransmissionFlow(watchManager, selectExp, action, context);
            }
        }
    }
}
