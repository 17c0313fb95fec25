/*
 * Builds the watch that streams the consuming operand of a composing instruction. getWatchMaker
 * first tries to turn that operand into a streaming pattern, which gives a watch maker whose
 * Trigger matches the pattern and drives the subclass's composing action. If no pattern can be
 * made, it falls back: when the operand has incremental posture and its adjunct is a transmission
 * adjunct, that adjunct's transmission flow feeds the composing action instead. Otherwise null is
 * returned. Subclasses supply only makeComposingAction, and each watch maker calls it again on
 * every makeWatch.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{


	/// <summary> ComposingAdjunct. This is a form of StreamingAdjunct intended for use in situations where the inserted
	/// streaming expression is a composing instruction; that is, an instruction such as xsl:number or xsl:analyze-string
	/// that converts an input sequence of nodes or atomic values into an output document (tree or document node).
	///</summary>
	public abstract class ComposingAdjunct : StreamingAdjunct
	{
		public ComposingAdjunct()
		{
		}

		/// <summary>
		/// Both watch makers call this once per makeWatch, passing the feed given to makeWatch; the
		/// returned feed becomes the action that receives what the trigger or transmission flow
		/// delivers.
		/// </summary>
		public abstract Feed makeComposingAction(WatchManager wm, Feed f, XPathContext xpc);

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// If there is no consuming operand or it has no child expression, no watch can be
			// built and null is returned.
			Operand operand = Streamability.getConsumingOperand(getExpression());
			Expression child = operand == null ? null : operand.getChildExpression();
			if (child == null)
			{
				return null;
			}
			// The pattern route comes first; the transmission route is tried only when no
			// streaming pattern can be made from the operand.
			Pattern pattern = StreamingPatternMaker.makeStreamingPattern(child, getConfiguration(), null);
			if (pattern != null)
			{
				return new PatternWatchMaker(this, pattern);
			}
			if (Streamability.getPosture(child).isIncremental())
			{
				StreamingAdjunct adjunct = StreamingAdjunct.makeStreamingAdjunct(getConfiguration(), child);
				// An incremental operand whose adjunct is not a transmission adjunct falls through
				// to the final null.
				if (adjunct is TransmissionAdjunct)
				{
					return new TransmissionWatchMaker(this, adjunct, child);
				}
			}
			return null;
		}

		[Modifiers(Modifiers.Final | Modifiers.Synthetic), EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
		internal class PatternWatchMaker : java.lang.Object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Pattern pattern;
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ComposingAdjunct outer;

			[LineNumberTable(45)]
			internal PatternWatchMaker(ComposingAdjunct adjunct, Pattern pattern)
			{
				outer = adjunct;
				this.pattern = pattern;
			}

			[LineNumberTable(new byte[]{159, 189, 103, 111, 110, 103})]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed feed, XPathContext context)
			{
				PipelineConfiguration pipe = watchManager.getPipelineConfiguration();
				Feed action = outer.makeComposingAction(watchManager, feed, context);
				Trigger trigger = new Trigger(pattern, action, context);
				// The trigger takes the watch manager's pipeline configuration before it is
				// returned.
				trigger.setPipelineConfiguration(pipe);
				return trigger;
			}
		}

		[Modifiers(Modifiers.Final | Modifiers.Synthetic), EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
		internal class TransmissionWatchMaker : java.lang.Object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal StreamingAdjunct adjunct;
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Expression select;
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ComposingAdjunct outer;

			[LineNumberTable(58)]
			internal TransmissionWatchMaker(ComposingAdjunct composing, StreamingAdjunct adjunct, Expression select)
			{
				outer = composing;
				this.adjunct = adjunct;
				this.select = select;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			[LineNumberTable(new byte[]{10, 111})]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed feed, XPathContext context)
			{
				Feed action = outer.makeComposingAction(watchManager, feed, context);
				// The cast holds because getWatchMaker creates this maker only with an adjunct
				// that passed the TransmissionAdjunct check; the flow carries items selected by
				// select into the composing action.
				return ((TransmissionAdjunct)adjunct).makeTransmissionFlow(watchManager, select, action, context);
			}
		}
	}
}
