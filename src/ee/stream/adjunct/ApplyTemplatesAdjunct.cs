/*
 * Handles streaming of apply-templates: it checks whether the instruction can be streamed, builds
 * the watch that triggers template application, and chooses the feed for its items.
 * computeStreamability rejects sorted selections, non-streamable explicit modes and climbing or
 * crawling selections, recording a reason for each. Otherwise it defers to the general rules.
 * getWatchMaker pairs the select expression with either a streaming pattern or a transmission
 * adjunct. The resulting watch maker turns whichever is present into a trigger around an
 * ApplyTemplatesAction. makeItemFeed may hand the work to a consuming operand's default feed
 * maker.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using java.io;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class ApplyTemplatesAdjunct : StreamingAdjunct, FeedMaker
	{
		internal class ApplyTemplatesWatchMaker : java.lang.Object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ApplyTemplates applyTemplates;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Pattern pattern;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal StreamingAdjunct selectAdjunct;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Expression select;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ApplyTemplatesAdjunct adjunct;

			[LineNumberTable(103)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ApplyTemplatesWatchMaker(ApplyTemplatesAdjunct adjunct, ApplyTemplates applyTemplates, Pattern pattern, StreamingAdjunct selectAdjunct, Expression select)
			{
				this.adjunct = adjunct;
				this.applyTemplates = applyTemplates;
				this.pattern = pattern;
				this.selectAdjunct = selectAdjunct;
				this.select = select;
			}

			[LineNumberTable(new byte[] { 56, 109, 120, 103, 103, 104, 144 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// The target mode is resolved from the context each time a watch is made.
				Component.M mode = this.applyTemplates.getTargetMode(context);
				com.weldelia.ee.stream.watch.ApplyTemplatesAction action = new com.weldelia.ee.stream.watch.ApplyTemplatesAction(this.adjunct.getExpression(), @out, context);
				action.setMode(mode);
				action.setWatchManager(watchManager);
				// A streaming pattern, when present, takes precedence over the select adjunct.
				if (this.pattern != null)
				{
					return new Trigger(this.pattern, action, context);
				}
				// The cast holds because getWatchMaker builds this class with a null pattern only
				// when the select adjunct is a TransmissionAdjunct.
				return ((TransmissionAdjunct)this.selectAdjunct).makeTransmissionFlow(watchManager, this.select, action, context);
			}
		}

		[LineNumberTable(31)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplyTemplatesAdjunct()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 134, 162, 104, 166, 236, 69, 127,
			2, 109, 223, 5, 109, 99, 159, 2,
			198, 104, 126, 102, 105, 116, 159, 34,
			198, 109, 99, 191, 2, 134, 109, 99,
			191, 2, 198
		})]
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// A null reasons list is replaced by a private one so the add calls below need no null
			// checks; reasons recorded in it are not returned to the caller.
			java.util.List reasonList = reasons;
			if (reasonList == null)
			{
				reasonList = new java.util.ArrayList();
			}
			ApplyTemplates applyTemplates = (ApplyTemplates)this.getExpression();
			Expression select = applyTemplates.getSelectExpression();
			// The select's posture drives every branch below; its sweep is not checked here.
			PostureAndSweep selectStreamability = Streamability.getStreamability(select, contextInfo, reasonList);
			// Posture.GROUNDED on the select skips every template-specific check below and goes
			// straight to the general rules.
			if (selectStreamability.getPosture() == Posture.GROUNDED)
			{
				return Streamability.generalStreamabilityRules(applyTemplates, applyTemplates.operands(), contextInfo, reasonList);
			}
			// Checks run in order: sorting, then mode, then posture. The first failure records one
			// reason and returns PostureAndSweep.ROAMING_AND_FREE_RANGING.
			if (applyTemplates.getSelectExpression() is SortExpression)
			{
				reasonList.add("Cannot use sorting in a streamable template");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			Mode mode = applyTemplates.getMode();
			// The mode check applies only when usesCurrentMode is false and a mode is set; a mode
			// declared streamable passes.
			if (!applyTemplates.usesCurrentMode() && mode != null && !mode.isDeclaredStreamable())
			{
				StructuredQName modeName = mode.getModeName();
				string displayName;
				if (modeName != null)
				{
					displayName = modeName.getDisplayName();
				}
				else
				{
					// A mode without a name appears as (unnamed) in the reason text.
					displayName = "(unnamed)";
				}
				reasonList.add(new StringBuilder().append("Cannot use non-streamable mode ").append(displayName).append(" in a streamable template").toString());
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// Climbing and crawling postures are rejected separately so each gets its own message;
			// any other posture falls through to the general rules.
			if (selectStreamability.getPosture() == Posture.CLIMBING)
			{
				reasonList.add("In a streaming apply-templates instruction, the select expression must not have climbing posture (for example, it cannot select ancestors)");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			if (selectStreamability.getPosture() == Posture.CRAWLING)
			{
				reasonList.add("In a streaming apply-templates instruction, the select expression must not have crawling posture (for example, it cannot select descendants)");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			return Streamability.generalStreamabilityRules(applyTemplates, applyTemplates.operands(), contextInfo, reasonList);
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			41, 108, 167, 109, 162, 110, 141, 107,
			237, 79
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			ApplyTemplates applyTemplates = (ApplyTemplates)this.getExpression();
			Expression select = applyTemplates.getSelectExpression();
			// Same Posture.GROUNDED case as in computeStreamability: no watch is built.
			if (Streamability.getPosture(select) == Posture.GROUNDED)
			{
				return null;
			}
			// Both a pattern and a streaming adjunct for the select are computed; the watch maker
			// needs a pattern or a transmission adjunct, and without either null is returned.
			Pattern pattern = StreamingPatternMaker.makeStreamingPattern(select, this.getConfiguration(), null);
			StreamingAdjunct selectAdjunct = StreamingAdjunct.makeStreamingAdjunct(this.getConfiguration(), select);
			if (pattern != null || selectAdjunct is TransmissionAdjunct)
			{
				return new ApplyTemplatesAdjunct.ApplyTemplatesWatchMaker(this, applyTemplates, pattern, selectAdjunct, select);
			}
			return null;
		}

		[LineNumberTable(new byte[] { 72, 124, 98, 127, 6, 114, 146, 100, 130 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// When the select's sweep is not Sweep.CONSUMING, the first operand whose sweep is Sweep.CONSUMING
			// supplies the feed. For example, with operands [a, b, c] and only b matching, index 1
			// is used. If none matches, ApplyTemplatesFeed is used.
			if (Streamability.getSweep(((ApplyTemplates)this.getExpression()).getSelectExpression()) != Sweep.CONSUMING)
			{
				// operandIndex counts operands in iteration order and selects which default feed
				// maker is used.
				int operandIndex = 0;
				java.util.Iterator iterator = this.getExpression().operands().iterator();
				while (iterator.hasNext())
				{
					Operand operand = (Operand)iterator.next();
					if (Streamability.getSweep(operand.getChildExpression()) == Sweep.CONSUMING)
					{
						return this.getDefaultFeedMaker(operandIndex).makeItemFeed(watchManager, @out, context);
					}
					operandIndex++;
				}
			}
			// Reached when the select's sweep is consuming, or when no operand's sweep is.
			return new ApplyTemplatesFeed((ApplyTemplates)this.getExpression(), @out, context);
		}
	}
}
