/*
 * Turns an XSLT template rule into a streamed form and supplies the feeds that evaluate boolean(),
 * codepoints-to-string(), count(), current-group() and current-merge-group() while items stream
 * past. TemplateInversion keeps the template rule and, once invert() has run, the inverted body
 * that builds the watch for a streamed match. Each adjunct's makeItemFeed wraps a downstream feed.
 * The wrapper receives open(), then one processItem() per item, then close(), and passes its
 * result on to that downstream feed. The two group adjuncts either return the downstream feed
 * unchanged or buffer the whole group and replay it when the group closes.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream
{
    /// <summary>
    /// Streamed form of one template rule: the rule is given to the constructor, invert() computes
    /// the inverted body from it, and getWatch() and explain() use that body afterwards.
    /// </summary>
    public class TemplateInversion : Object, RuleTarget
    {
        private TemplateRule originalTemplate;
        /// <summary>
        /// Null until invert() succeeds, so getWatch() and explain() depend on invert() having
        /// completed without an exception.
        /// </summary>
        private Inversion body;
        /// <summary>
        /// Slot manager for the streamed body; it stays null until setStackFrame() is called.
        /// </summary>
        private SlotManager stackFrame;
        [LineNumberTable(new byte[] {159, 171, 232, 55, 231, 74, 103})]
[MethodImpl(MethodImplOptions.NoInlining)]
public TemplateInversion(TemplateRule originalTemplate)
        {
            this.stackFrame = null;
            this.originalTemplate = originalTemplate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
[LineNumberTable((ushort)47)]
public virtual Watch getWatch(WatchManager wm, Feed result, XPathContext context)
        {
            // Delegates entirely to the inverted body, so the watch manager, result feed and
            // context pass through unchanged.
            return this.body.getWatch(wm, result, context);
        }

        public virtual TemplateRule getOriginalTemplate()
        {
            return this.originalTemplate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
[LineNumberTable(new byte[]
        {
            18,
            255,
            10,
            74,
            229,
            55,
            97,
            124,
            159,
            1,
            117,
            108,
            108,
            108,
            135
        })]
public virtual void invert()
        {
            try 
            {
                // The second argument is always false for a template body. On success the inverted
                // body replaces any previous one.
                this.body = Inversion.invertExpression(this.originalTemplate.getBody(),false);
            }
            catch(XPathException fail)
            {
                // The qualifier only changes the wording of the message:
                // isActuallyStreamable(null) is asked again so the user learns whether the
                // W3C rules would have accepted the template, but either way the template is
                // rejected.
                string qualifier = !this.originalTemplate.isActuallyStreamable(null) ? "and is not" : "although it is";
                // The original failure message is appended after the explanation, so the user sees
                // both why streaming failed and whether the template was guaranteed streamable.
                XPathException xpex = new XPathException("Template rule cannot be streamed, " + qualifier + " guaranteed streamable according to W3C rules. " + fail.getMessage());
                // Only the local part of the original error code is carried over.
                xpex.setErrorCode(fail.getErrorCodeLocalPart());
                // The locator is set to the template rule itself, so the error is reported against
                // the template and not against the inner expression that failed.
                xpex.setLocator(this.originalTemplate);
                xpex.setXPathContext(fail.getXPathContext());
                throw xpex;
            }
        }
    
        /// <summary>
        /// Stored as given, with no check; a later call replaces the earlier frame.
        /// </summary>
        public virtual void setStackFrame(SlotManager frame)
        {
            this.stackFrame = frame;
        }

        public virtual SlotManager getStackFrame()
        {
            return this.stackFrame;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
[LineNumberTable(new byte[]
        {
            58,
            108,
            127,
            16,
            113,
            112,
            108,
            105
        })]
public virtual void explain(ExpressionPresenter presenter)
        {
            // The rule's body expression supplies the line number and system identifier for the
            // attributes, and it is exported after the inverted body.
            var rule = this.originalTemplate.getBody();
            presenter.emitAttribute("line", rule.getLocation().getLineNumber() + "");
            presenter.emitAttribute("module", rule.getSystemId());
            // The attribute is fixed at "true" because this object only exists for the streamed
            // form of a template.
            presenter.emitAttribute("streaming", "true");
            // The inverted body is explained first and the original body is exported after it, so
            // both appear in the output in that order.
            this.body.explain(presenter);
            rule.export(presenter);
        }
    }
}

namespace com.weldelia.ee.stream.adjunct
{
	/// <summary>
	/// Adjunct for the boolean() function: its feed computes the effective boolean value of the
	/// streamed argument.
	/// </summary>
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class BooleanFnAdjunct : InspectionAdjunct, FeedMaker
	{
		[LineNumberTable((ushort)20)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BooleanFnAdjunct()
		{
		}

		[LineNumberTable((ushort)23)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
		    // The feed receives the adjunct's expression, so errors and results refer to the
		    // boolean() call.
		    return new BooleanFnFeed(this.getExpression(), @out, context);
		}

			[InnerClass(null, Modifiers.Public | Modifiers.Static)]
			[SourceFile("BooleanFnAdjunct.java")]
			public class BooleanFnFeed : ItemFeed
			{
				/// <summary>
				/// Effective boolean value taken from the first item; it stays false when no item
				/// arrives.
				/// </summary>
				internal bool result;

				/// <summary>
				/// Number of items seen since open(); only whether it equals one matters.
				/// </summary>
				internal int count;

				/// <summary>
				/// Records whether the first item was atomic, because a second item is an error
				/// only in that case.
				/// </summary>
				internal bool foundAtomic;

				[LineNumberTable(new byte[]
				{
					159,
					174,
					107
				})]
				[MethodImpl(MethodImplOptions.NoInlining)]
				public BooleanFnFeed(Expression exp, Feed result, XPathContext context) : base(exp, result, context)
				{
				}

				[LineNumberTable(new byte[]
				{
					159,
					178,
					103,
					103,
					103
				})]
				[Throws(new string[]
				{
					"net.sf.saxon.trans.XPathException"
				})]
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
				{
				    // The count and result are reset before items arrive, so an empty sequence
				    // closes with false.
				    base.open(terminator);
				    this.count = 0;
				    this.result = false;
				}

				[LineNumberTable(new byte[]
				{
					159,
					185,
					107,
					150,
					222,
					226,
					61,
					97,
					103,
					129,
					145,
					136,
					190,
					2,
					97,
					231,
					69
				})]
				[Throws(new string[]
				{
					"net.sf.saxon.trans.XPathException"
				})]
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void processItem(net.sf.saxon.om.Item item)
				{
				    // After a failure the remaining items are ignored, so only the first error is
				    // reported.
				    if (!this.hasFailed())
				    {
				        this.count++;
				        // The first item decides the result. For example, the integer 0 gives
				        // false and any node gives true.
				        if (this.count == 1)
				        {
				            try 
				            {
				                // A failure here, for example an item type that has no effective
				                // boolean value, is reported through dynamicError and the item is
				                // dropped.
				                this.result = ExpressionTool.effectiveBooleanValue(item);
				            }
				            catch(XPathException e)
				            {
				                this.dynamicError(e);
				                return;
				            }
				            // When the first item is a node, any further items are accepted
				            // silently and the result from the first item stands.
				            this.foundAtomic = item is AtomicValue;
				        }
				        else if (this.foundAtomic)
				        {
				            try 
				            {
				                // Reached when a second or later item follows an atomic first
				                // item. The XPathException raised here is caught below and
				                // reported through dynamicError.
				                ExpressionTool.ebvError("a sequence of two or more items starting with an atomic value");
				            }
				            catch(XPathException e)
				            {
				                this.dynamicError(e);
				            }
				        }
				    }
				}

				[LineNumberTable(new byte[]
				{
					16,
					104,
					118,
					136
				})]
				[Throws(new string[]
				{
					"net.sf.saxon.trans.XPathException"
				})]
				[MethodImpl(MethodImplOptions.NoInlining)]
				public override void close()
				{
				    // On failure nothing is emitted and the base close is skipped.
				    if (!this.hasFailed())
				    {
				        // Exactly one boolean item is sent downstream, after all input has been
				        // seen, and only then is the feed closed.
				        this.getResult().processItem(BooleanValue.get(this.result));
				        base.close();
				    }
				}
			}
	}

	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class CodepointsToStringAdjunct : CodepointsToStringStreamer, FeedMaker
	{
		// Adjunct for codepoints-to-string(): it adds feed making to the streamer it extends.
		[LineNumberTable((ushort)16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CodepointsToStringAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable((ushort)19)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
		    // The nested feed is given this adjunct as its enclosing instance and the adjunct's
		    // expression.
		    return new CodepointsToStringStreamer.CodepointCollectingFeed(this, this.getExpression(), @out, context);
		}
	}

	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class CountAdjunct : CountStreamer, FeedMaker
	{
		// Adjunct for count(): it adds feed making to the streamer it extends.
		[LineNumberTable((ushort)16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CountAdjunct()
		{
		}

		[LineNumberTable((ushort)19)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
		    // The nested count feed is built the same way, with this adjunct as its enclosing
		    // instance.
		    return new CountStreamer.CountFeed(this, this.getExpression(), @out, context);
		}
	}

	/// <summary>
	/// Adjunct for current-group(): it decides the call's streamability from its enclosing
	/// xsl:for-each-group and builds the feed that passes the group's items downstream.
	/// </summary>
	public class CurrentGroupAdjunct : TransmissionAdjunct
	{
		[LineNumberTable((ushort)64)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Pattern toStreamingPattern(Configuration config)
		{
			// The anchor pattern is used as the trigger pattern for the transmission flow.
			return net.sf.saxon.pattern.AnchorPattern.getInstance();
		}

		[LineNumberTable(new byte[]
		{
			24,
			114,
			139
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Only a grounded posture needs the group buffered here; for any other posture the
			// items pass straight through to the output feed.
			if (Streamability.getPosture(this.getExpression()) != Posture.GROUNDED)
			{
				return @out;
			}

			return new CurrentGroupAdjunct.GroupingFeed(this, @out, context);
		}

		[LineNumberTable((ushort)27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurrentGroupAdjunct()
		{
		}

		[LineNumberTable(new byte[]
		{
			159,
			135,
			162,
			108,
			103,
			99,
			99,
			140,
			134,
			111,
			141,
			102,
			104,
			99,
			140,
			134
		})]
		[Signature("(ZLnet/sf/saxon/expr/parser/ContextItemStaticInfo;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, List reasons)
		{
			// The cast assumes the adjunct's expression is a current-group() call.
			CurrentGroupCall currentGroupCall = (CurrentGroupCall)this.getExpression();
			ForEachGroup controllingInstruction = currentGroupCall.getControllingInstruction();
			// Without a containing xsl:for-each-group there is no group to stream, so the call is
			// classed as roaming and free-ranging and the reason is recorded when a list is supplied.
			if (controllingInstruction == null)
			{
				if (reasons != null)
				{
					reasons.add("The current-group() function has no containing xsl:for-each-group instruction");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}

			// The posture and sweep come from the grouping population, that is, the select
			// expression of the controlling instruction.
			PostureAndSweep streamability = Streamability.getStreamability(controllingInstruction.getSelectExpression(), contextInfo, reasons);
			// When the grouping population is grounded, the call is grounded and motionless
			// whatever the surrounding context, so the loop check below is skipped.
			if (streamability.getPosture() == Posture.GROUNDED)
			{
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}
			// A call evaluated repeatedly would need the group more than once, so it is rejected
			// as roaming and free-ranging and the reason is recorded.
			if (currentGroupCall.isInLoop())
			{
				if (reasons != null)
				{
					reasons.add("The current-group() function is evaluated repeatedly");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}

			// Otherwise the call inherits the posture and sweep of the select expression.
			return streamability;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			19,
			110
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out, XPathContext context)
		{
			// The exp argument is not used; the feed comes from makeItemFeed, so it is either the
			// output feed or a buffering feed, depending on posture.
			Pattern pattern = toStreamingPattern(context.getConfiguration());
			return new Trigger(pattern, makeItemFeed(watchManager, @out, context), context);
		}

		[InnerClass(null, Modifiers.Private)]
		[SourceFile("CurrentGroupAdjunct.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class GroupingFeed : ItemFeed
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal CurrentGroupAdjunct @this;

			[LineNumberTable(new byte[]
			{
				35,
				103,
				106
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GroupingFeed(CurrentGroupAdjunct _this, Feed result, XPathContext context) : base(result, context)
			{
				this.@this = _this;
			}

			[LineNumberTable(new byte[]
			{
				46,
				107
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void open(Terminator terminator)
			{
				// A fresh list is made for each group, so items never carry over from the previous
				// group.
				this.group = new ArrayList();
			}

			[LineNumberTable(new byte[]
			{
				56,
				109
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem(Item item)
			{
				// Items are kept in arrival order.
				this.group.add(item);
			}

			[LineNumberTable(new byte[]
			{
				67,
				113,
				124,
				109
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				// The result feed is opened and closed here, around the buffered items, rather than in
				// open().
				getResult().open(getTerminator());
				// The items are replayed in the order they arrived. An empty group still opens and
				// closes the result feed, with no items in between.
				for (int i = 0; i < this.group.size(); i++)
				{
					getResult().processItem((Item)this.group.get(i));
				}
				getResult().close();
			}

			[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
			private List group;
		}
	}

	/// <summary>
	/// Adjunct for current-merge-group(): unlike the grouping adjunct, it always treats the call as
	/// grounded and motionless, and it buffers the merge group's items when the posture is
	/// grounded.
	/// </summary>
	public class CurrentMergeGroupAdjunct : TransmissionAdjunct
	{
		[LineNumberTable(new byte[]
		{
			5,
			114,
			139
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// As in the grouping case, the items are buffered only for a grounded posture;
			// otherwise the output feed is returned unchanged.
			if (Streamability.getPosture(this.getExpression()) != Posture.GROUNDED)
			{
				return @out;
			}

			return new CurrentMergeGroupAdjunct.GroupingFeed(this, @out, context);
		}

		[LineNumberTable((ushort)27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurrentMergeGroupAdjunct()
		{
		}

		[LineNumberTable((ushort)31)]
		[Signature("(ZLnet/sf/saxon/expr/parser/ContextItemStaticInfo;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, List reasons)
		{
		    // Every current-merge-group() call is classed as grounded and motionless, with no
		    // check of context and no reasons added.
		    return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
		}

		[LineNumberTable((ushort)45)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Pattern toStreamingPattern(Configuration config)
		{
			// The same anchor pattern that makeTransmissionFlow uses directly.
			return net.sf.saxon.pattern.AnchorPattern.getInstance();
		}

		[LineNumberTable(new byte[]
		{
			0,
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Trigger makeTransmissionFlow(WatchManager watchManager, Expression exp, Feed @out, XPathContext context)
		{
			// The anchor pattern is taken directly here; it is the same instance
			// toStreamingPattern returns. The exp argument is not used.
			AnchorPattern anchorPattern = net.sf.saxon.pattern.AnchorPattern.getInstance();
			return new Trigger(anchorPattern, makeItemFeed(watchManager, @out, context), context);
		}

		[InnerClass(null, Modifiers.Private)]
		[SourceFile("CurrentMergeGroupAdjunct.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class GroupingFeed : ItemFeed
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal CurrentMergeGroupAdjunct @this;

			[LineNumberTable(new byte[]
			{
				16,
				103,
				106
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GroupingFeed(CurrentMergeGroupAdjunct _this, Feed result, XPathContext context) : base(result, context)
			{
				this.@this = _this;
			}

			[LineNumberTable(new byte[]
			{
				29,
				107
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void open(Terminator terminator)
			{
				// Each merge group starts with an empty list.
				this.group = new ArrayList();
			}

			[LineNumberTable(new byte[]
			{
				39,
				109
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem(Item item)
			{
				// Items are appended in arrival order and held until close().
				this.group.add(item);
			}

			[LineNumberTable(new byte[]
			{
				50,
				113,
				124,
				109
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				// The result is opened with this feed's terminator, receives every buffered item
				// in order, and is then closed. An empty group yields an open immediately followed
				// by a close.
				this.getResult().open(this.getTerminator());
				for (int i = 0; i < this.group.size(); i++)
				{
					this.getResult().processItem((Item)this.group.get(i));
				}
				this.getResult().close();
			}

			[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
			private List group;
		}
	}
}
