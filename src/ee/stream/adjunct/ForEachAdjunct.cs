namespace com.weldelia.ee.stream.adjunct
{
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using ForEachAction = com.weldelia.ee.stream.watch.ForEachAction;
	using Trigger = com.weldelia.ee.stream.watch.Trigger;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
	using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
	using IKVM.Attributes;
	using Configuration = net.sf.saxon.Configuration;
	using Pattern = net.sf.saxon.pattern.Pattern;
	using Expression = net.sf.saxon.expr.Expression;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using FunctionStreamability = net.sf.saxon.trans.FunctionStreamability;


	/// <summary>
	/// An adjunct to a ForEach expression; represents a streaming implementation option for this expression. </summary>
	[Implements(new string[] {"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class ForEachAdjunct : TransmissionAdjunct, FeedMaker
	{
		/// <summary>
		/// An inversion of the action expression; null if no inversion has been made
		/// </summary>
		internal Inversion actionInversion = null;



		/// <summary>
		/// Inspect the expression and attempt to invert the action expression.
		/// </summary>
		///  <param name="forGrouping"> true if this instruction is being used for group-adjacent etc </param>
		/// <returns> an inversion of the expression. If there is no inversion, returns null. </returns>
		/// <exception cref="XPathException"> if a problem occurs </exception>
		protected internal virtual Inversion getActionInversion(bool forGrouping)
		{
			// Only a consuming action is inverted. For any other sweep the field stays null, so
			// the check is repeated on every call. Once an inversion is cached, the forGrouping
			// flag of later calls has no effect.
			if (actionInversion == null)
			{
				Expression action = ((net.sf.saxon.expr.ContextSwitchingExpression)getExpression()).getActionExpression();
				if (Streamability.getSweep(action) == Sweep.CONSUMING)
				{
					actionInversion = Inversion.invertExpression(action, forGrouping);
				}
			}
			return actionInversion;
		}


		/// <summary>
		/// Get the posture and sweep of the context-switching expression for streaming purposes.
		/// </summary>
		/// <param name="expression"> the context-switching expression </param>
		///  <param name="contextInfo"> Information about the context in which this expression occurs (especially, the itemtype and
		/// 			   optional- vs singleton-ness of the context item) </param>
		///  <param name="reasons"> a list to be populated with reasons why the expression is not streamable; or null if
		///                         no reasons are to be collected </param>
		/// <returns> The streamability of the expression </returns>
		[Signature("(Lnet/sf/saxon/expr/ContextSwitchingExpression;Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		public static PostureAndSweep getStreamability(net.sf.saxon.expr.ContextSwitchingExpression expression, ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			Expression select = expression.getSelectExpression();
			Expression action = expression.getActionExpression();

			PostureAndSweep ps1 = Streamability.getStreamability(select, contextInfo, reasons);
			// A roaming select cannot be handled by the select/action rule, so the general rules
			// are applied to all operands instead.
			if (ps1.getPosture() == Posture.ROAMING)
			{
				return Streamability.generalStreamabilityRules((Expression) expression, ((Expression) expression).operands(), contextInfo, reasons);
			}

			// Sorting needs every selected item before it can emit any, so a sorted select is
			// never streamable here.
			if (select is net.sf.saxon.expr.sort.SortExpression)
			{
				if (reasons != null)
				{
					reasons.add("Sorting is not possible during streamed evaluation");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}

			// The action is assessed with the select's item type and posture as its context.
			// Strict streamability rules are inherited from the outer context.
			ContextItemStaticInfoEE varInfo = new ContextItemStaticInfoEE(select.ItemType, false, ps1.getPosture());
			varInfo.setContextSettingExpression(select);
			varInfo.setStrictStreamabilityRules(contextInfo.isStrictStreamabilityRules());

			PostureAndSweep ps2 = Streamability.getStreamability(action, varInfo, reasons);

			// Streamability fails if the select expression is CRAWLING and the action is consuming; but
			// allow the parent slash expression to proceed as usual if possible.

			if (!(expression is net.sf.saxon.expr.SlashExpression) && ps1.getPosture() == Posture.CRAWLING && ps2.getSweep() == Sweep.CONSUMING)
			{
				if (reasons != null)
				{
					reasons.add("Expression " + ((Expression) expression).toShortString() + " is not streamable because the select expression is crawling and the body is consuming");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}

			// The sweep is the wider of the two. For example, a motionless select with a consuming
			// action gives a consuming sweep. A motionless result is grounded; otherwise it takes
			// the action's posture.
			Sweep sweep = Sweep.wider(ps1.getSweep(), ps2.getSweep());
			PostureAndSweep result = new PostureAndSweep(sweep == Sweep.MOTIONLESS ? Posture.GROUNDED : ps2.getPosture(), sweep);

			// Test whether this is a streamable path expression

			if (result.getPosture() == Posture.GROUNDED && expression is net.sf.saxon.expr.SlashExpression)
			{
				net.sf.saxon.expr.SlashExpression slashExpr = (net.sf.saxon.expr.SlashExpression) expression;
				// A grounded slash expression that converts to a streaming pattern is reported as
				// crawling and consuming. It is then evaluated by matching that pattern against
				// the stream.
				net.sf.saxon.pattern.Pattern pat = Streamability.toStreamingPattern(slashExpr, slashExpr.Configuration);
				if (pat != null)
				{
					return new PostureAndSweep(Posture.CRAWLING, Sweep.CONSUMING);
				}
			}
			return result;
		}


		/// <summary>
		/// Construct a ForEachAdjunct for a ContextSwitchingExpression
		/// </summary>
		public ForEachAdjunct()
		{
			actionInversion = null;
		}

		/// <summary>
		/// Get a Pattern that can be used for streaming the action expression. This contains a test for the
		/// anchor node as its leading component. If the expression is a SlashExpression, an attempt is made
		/// to create an AncestorQualifiedPattern, which behaves exactly the same as the SlashExpression
		/// except that it takes the context item from the current stream rather than the watch managers currentNode().
		/// </summary>
		///  <param name="config"> the Saxon configuration </param>
		/// <returns> the derived pattern, or null if no Pattern can be constructed. </returns>
		public override Pattern toStreamingPattern(Configuration config)
		{
			// Only a slash expression can yield a pattern; every other expression returns null.
			if (getExpression() is net.sf.saxon.expr.SlashExpression)
			{
				net.sf.saxon.expr.SlashExpression slash = (net.sf.saxon.expr.SlashExpression) getExpression();
				Expression leadingExpr = slash.LeadingSteps;

				// Paths that start at the root or at current-group() get no pattern.
				if (leadingExpr is net.sf.saxon.expr.RootExpression)
				{
					return null;
				}
				else if (leadingExpr is net.sf.saxon.functions.CurrentGroupCall)
				{
					return null;
				}
				else if (leadingExpr is net.sf.saxon.expr.LocalVariableReference)
				{
					// A local variable leads to null unless it is bound to a user function
					// parameter whose function streamability is unclassified or absorbing. Only in
					// that case does pattern construction continue.
					bool canUseStreamingPattern = true;
					net.sf.saxon.expr.LocalBinding binding = ((net.sf.saxon.expr.LocalVariableReference) leadingExpr).Binding;
					if (binding is net.sf.saxon.expr.instruct.UserFunctionParameter)
					{
						net.sf.saxon.trans.FunctionStreamability fStreamability = ((net.sf.saxon.expr.instruct.UserFunctionParameter) binding).FunctionStreamability;
						if (fStreamability == FunctionStreamability.UNCLASSIFIED || fStreamability == FunctionStreamability.ABSORBING)
						{
							canUseStreamingPattern = false;
						}
					}
					if (canUseStreamingPattern)
					{
						return null;
					}
				}
				else if (leadingExpr is VariableReference)
				{
					// We can't make a streaming pattern for a variableReference, as we don't know whether the
					// context node of this node is part of a stream.
					return null;
				}
				// Deal with any node kind test on the leading selector
				net.sf.saxon.expr.InstanceOfExpression requiredQualifier = null;
				// An ItemChecker is stripped, and the pattern is built from its base expression.
				// Any required type other than any-node is re-applied below as an instance-of
				// predicate on the leading-steps pattern.
				if (leadingExpr is net.sf.saxon.expr.ItemChecker)
				{
					net.sf.saxon.type.ItemType requiredLeadingType = ((net.sf.saxon.expr.ItemChecker) leadingExpr).RequiredType;
					leadingExpr = ((net.sf.saxon.expr.ItemChecker) leadingExpr).BaseExpression;
					if (!(requiredLeadingType is net.sf.saxon.pattern.AnyNodeTest))
					{
						if (requiredLeadingType is net.sf.saxon.pattern.DocumentNodeTest)
						{
							// We can't handle this case, as the DocumentNodeTest cannot be made part of a SingleNodeQualifiedPattern
							return null;
						}
						// The location is copied from the slash expression so that errors raised
						// by this qualifier report that position.
						requiredQualifier = new net.sf.saxon.expr.InstanceOfExpression(new net.sf.saxon.expr.ContextItemExpression(), net.sf.saxon.value.SequenceType.makeSequenceType(requiredLeadingType, 57344));
						net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(slash, requiredQualifier);
					}
				}

				// Despite the names, leadingPattern comes from the last step and subsequentPattern
				// from the leading steps.
				Expression lastStep = slash.LastStep;
				Pattern leadingPattern = Streamability.toStreamingPattern(lastStep, config);

				// An anchor upper part is dropped here, because the last step is re-qualified
				// below by the pattern of the leading steps.
				if (leadingPattern is net.sf.saxon.pattern.AncestorQualifiedPattern && ((net.sf.saxon.pattern.AncestorQualifiedPattern) leadingPattern).UpperPattern is net.sf.saxon.pattern.AnchorPattern)
				{
					leadingPattern = ((net.sf.saxon.pattern.AncestorQualifiedPattern) leadingPattern).BasePattern;
				}
				byte anchorAxis;
				try
				{
					// A positional last step uses a fixed axis code. Other steps take the axis of
					// the path step, and if that axis cannot be determined, no pattern is made.
					if (leadingPattern is net.sf.saxon.pattern.SimplePositionalPattern)
					{
						anchorAxis = 9;
					}
					else
					{
						anchorAxis = net.sf.saxon.pattern.PatternMaker.getAxisForPathStep(lastStep);
					}
				}
				catch (net.sf.saxon.trans.XPathException)
				{
					return null;
				}

				Pattern subsequentPattern = Streamability.toStreamingPattern(leadingExpr, config);

				// Both halves must convert to patterns; if either fails, the whole expression gets
				// none.
				if (subsequentPattern == null || leadingPattern == null)
				{
					return null;
				}
				if (requiredQualifier != null)
				{
					subsequentPattern = new net.sf.saxon.pattern.BasePatternWithPredicate(subsequentPattern, requiredQualifier);
				}
				// The last step's pattern is qualified by the leading steps' pattern along
				// anchorAxis.
				return new net.sf.saxon.pattern.AncestorQualifiedPattern(leadingPattern, subsequentPattern, anchorAxis);

			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Find the WatchMaker for this forEach expression
		/// </summary>
		///  <param name="forGrouping"> set to true if this instruction represents one or more of the group instructions:
		///                    group-adjacent, group-starting-with, or group-ending-with </param>
		/// <returns> The WatchMaker, which provides a factory method for creating Watches </returns>
		/// <exception cref="XPathException"> if a dynamic error occurs </exception>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			Configuration config = getConfiguration();
			java.util.List reasons = new java.util.ArrayList();

			// Try to find if the whole expression can be streamed using a streaming pattern
			Pattern anchorPattern = null;

			// Grouping never uses a whole-expression pattern. It always builds separate select and
			// action watches.
			if (!forGrouping)
			{
				anchorPattern = StreamingPatternMaker.makeStreamingPattern(getExpression(), config, reasons);

				// If the pattern is complete we can just use it alone
				if (anchorPattern != null)
				{
					return new AnchorPatternWatchMaker(this, anchorPattern);
				}
			}

			// If not we must obtain the select and action expression separately to create the watches
			Expression select = ((net.sf.saxon.expr.ContextSwitchingExpression) getExpression()).getSelectExpression();
			// A roaming select gets no watch maker at all, and the caller receives null.
			if (Streamability.getPosture(select) == Posture.ROAMING)
			{
				return null;
			}

			// Action expression is the same regardless
			Inversion action = getActionInversion(forGrouping);

			// Null reasons means no explanation is collected if the select does not convert.
			Pattern selectPattern = StreamingPatternMaker.makeStreamingPattern(select, config, null);

			// the select must be made into a usable form
			StreamingAdjunct selectAdjunct = StreamingAdjunct.makeStreamingAdjunct(config, select);



			// The order of preference is a select pattern, then a transmission adjunct, then the
			// select adjunct's own watch maker.
			if (selectPattern != null)
			{
				return new SelectPatternWatchMaker(this, action, selectPattern);
			}

			if (selectAdjunct is TransmissionAdjunct)
			{
				return new TransmissionWatchMaker(this, action, selectAdjunct, select);
			}

			return selectAdjunct.getWatchMaker(forGrouping);
		}

		/// <summary>
		/// Factory Method for the WatchMaker when we have a complete pattern which is streamable by itself
		/// </summary>
		private class AnchorPatternWatchMaker : System.Object, WatchMaker
		{
			private readonly ForEachAdjunct outerInstance;

			private net.sf.saxon.pattern.Pattern anchorPattern;

			public AnchorPatternWatchMaker(ForEachAdjunct outerInstance, net.sf.saxon.pattern.Pattern anchorPattern)
			{
				this.outerInstance = outerInstance;
				this.anchorPattern = anchorPattern;
			}

			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// The pattern covers the whole expression, so matches go straight to the output
				// with no separate action.
				return new Trigger(anchorPattern, @out, context);
			}
		}

		/// <summary>
		/// Factory Method for the WatchMaker when the select expression can be turned into a streaming pattern
		/// </summary>
		private class SelectPatternWatchMaker : System.Object, WatchMaker
		{
			private readonly ForEachAdjunct outerInstance;

			private Inversion action;

			private net.sf.saxon.pattern.Pattern selectPattern;

			public SelectPatternWatchMaker(ForEachAdjunct outerInstance, Inversion action, net.sf.saxon.pattern.Pattern selectPattern)
			{
				this.outerInstance = outerInstance;
				this.action = action;
				this.selectPattern = selectPattern;
			}

			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				ForEachAction foreachAction = new ForEachAction(watchManager, outerInstance.getExpression(), @out, context);
				// An inversion is attached only when the action was invertible; otherwise
				// ForEachAction runs without one.
				if (outerInstance.getActionInversion(false) != null)
				{
					foreachAction.setInversion(action);
				}

				return new Trigger(selectPattern, foreachAction, context);
			}
		}

		/// <summary>
		/// Factory Method for the WatchMaker when the select expression has a transmission adjunct
		/// </summary>
		private class TransmissionWatchMaker : System.Object, WatchMaker
		{
			private readonly ForEachAdjunct outerInstance;

			private Inversion action;

			private net.sf.saxon.expr.Expression select;

			private com.weldelia.ee.stream.adjunct.StreamingAdjunct selectAdjunct;
			public TransmissionWatchMaker(ForEachAdjunct outerInstance, Inversion action, StreamingAdjunct selectAdjunct, Expression select)
			{
				this.outerInstance = outerInstance;
				this.action = action;
				this.selectAdjunct = selectAdjunct;
				this.select = select;
			}

			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				ForEachAction foreachAction = new ForEachAction(watchManager, outerInstance.getExpression(), @out, context);
				if (outerInstance.getActionInversion(false) != null)
				{
					foreachAction.setInversion(action);
				}

				// The select's transmission flow drives the ForEachAction with each item it
				// selects.
				return ((TransmissionAdjunct) selectAdjunct).makeTransmissionFlow(watchManager, select, foreachAction, context);
			}
		}

		/// <summary>
		/// Create a feed that manages the inner forEach operation.
		/// </summary>
		///  <param name="watchManager"> the current watch manager </param>
		///  <param name="out"> consumes the results of the computation </param>
		///  <param name="context"> the run-time evaluation context of the outer forEach expression
		/// </param>
		/// <returns> a feed to be supplied with nodes in the target, against which the action
		///         expression of the inner forEach should be evaluated </returns>
		/// <exception cref="XPathException"> in the event of a dynamic error </exception>
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			Inversion action = getActionInversion(false);

			// This feed is given the target nodes directly, so no select pattern or trigger is
			// built here.
			ForEachAction foreachAction = new ForEachAction(watchManager, getExpression(), @out, context);
			if (getActionInversion(false) != null)
			{
				foreachAction.setInversion(action);
			}
			return foreachAction;
		}

		/// <summary>
		/// Compute the streamability of the context-switching expression.
		/// </summary>
		/// <param name="contextInfo"> Information about the context in which this expression occurs </param>
		/// <param name="reasons"> a list to be populated with reasons why the expression is not streamable </param>
		/// <returns> the streaming properties </returns>
		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// The same static rules serve any context-switching expression, including the
			// slash-expression special cases.
			return getStreamability((net.sf.saxon.expr.ContextSwitchingExpression) getExpression(), contextInfo, reasons);
		}
	}

}
