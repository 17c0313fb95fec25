/*
 * Turns an expression tree into an Inversion, an ordered route of push actions used to evaluate it
 * over a stream, and answers static questions about streamability. invertExpression classifies the
 * root with getStreamability and builds a PushAction through makePushAction. When that action has
 * no watch maker, processChildExpressions appends one action per consuming same-focus child and
 * recurses the same way. Streamability codes are small integers: 0 for no consumption, 1 for
 * consuming the current group, 2 for consuming the stream and 3 for free-ranging, matching the
 * checks in consumesStream, consumesGroup and the free-ranging messages. Static failures surface
 * as XPathException with code SXST0060.
 */
using System;
using com.weldelia.functions.xslt3;
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.expr;
namespace com.weldelia.stream{
	public class ExpressionInverter : System.Object {
		
		/// <summary>
		/// Set once by the constructor and passed to StreamingAdjunct and StreamingPatternMaker
		/// whenever a push action is built.
		/// </summary>
		private net.sf.saxon.Configuration config;
		
		/// <param name="exp">the expression to be checked</param>
		/// <param name="syntacticContext">the syntactic context (FILTERED, etc)</param>
		/// <param name="allowExtensions">true if extension instructions are
		/// permitted. This means that the precise streamability of the instruction is
		/// determined by the instruction itself, which may implement the streamability
		/// interface; if not, the streamability category is ROAM.</param>
		/// <param name="reasons">a list, to be populated with reasons if the expression
		/// is not streamable</param>
		/// <returns>the streamability category of the expression</returns>
		public static int getStreamability(net.sf.saxon.expr.Expression exp, int syntacticContext, bool allowExtensions, java.util.List reasons)
		{
			// Shortcut: if none of the dependency bits in mask 30 are set and no group variable is
			// referenced, the expression is classed 0 without visiting its children.
			if ((exp.getDependencies() & 30) == 0 && !net.sf.saxon.expr.parser.ExpressionTool.containsGroupVariableReference(exp))
			{
				return 0;
			}
			// consumer remembers the one child allowed to consume; the result is that child's code
			// (1 or 2), or 0 if no child consumes.
			net.sf.saxon.expr.Expression consumer = null;
			int consumerStreamability = 0;
			java.util.Iterator iter = exp.iterateSubExpressionInfo();
			while (iter.hasNext())
			{
				net.sf.saxon.expr.SubExpressionInfo info = (net.sf.saxon.expr.SubExpressionInfo)iter.next();
				net.sf.saxon.expr.Expression child = info.expression;
				java.util.ArrayList childReasons = new java.util.ArrayList();
				int childContext = info.syntacticContext;
				// A child whose own context code is 2 inherits the parent's syntactic context
				// instead.
				if (childContext == 2)
				{
					childContext = syntacticContext;
				}
				int childStreamability = child.getStreamability(childContext, allowExtensions, childReasons);
				switch (childStreamability)
				{
					case 1:
					case 2:
						// At most one child may consume: children classed 0, 2, 1 give 3 at the
						// third child, with a reason naming both consumers and their lines.
						if (consumer != null)
						{
							if (reasons != null)
							{
								reasons.add("More than one subexpression consumes the input stream: firstly {" + consumer.toString() + "} at line " + consumer.getLineNumber() + " and secondly {" + child.toString() + "} at line " + child.getLineNumber());
							}
							return 3;
						}
						// A consumer evaluated repeatedly is rejected as 3; under TryCatch the
						// reason says "within try/catch" instead of "repeatedly".
						if (info.isEvaluatedRepeatedly)
						{
							if (reasons != null)
							{
								string how = exp is TryCatch ? "within try/catch" : "repeatedly";
								reasons.add("The expression {" + child.toString() + "} consumes the input stream and is evaluated " + how);
							}
							return 3;
						}
						consumer = child;
						consumerStreamability = childStreamability;
						break;
					case 3:
						// The child's reasons are passed up; the generic free-ranging message is
						// added only if the caller's list is still empty afterwards.
						if (reasons != null)
						{
							reasons.addAll(childReasons);
							if (reasons.isEmpty())
							{
								reasons.add("Expression " + net.sf.saxon.trans.Err.wrap(child) + " is free-ranging");
							}
						}
						return 3;
				}
			}
			// Example: children classed 0, 1, 0 return 1.
			return consumerStreamability;
		}
		
		/// <summary>Determine whether an expression consumes the input stream.</summary>
		public static bool consumesStream(net.sf.saxon.expr.Expression exp)
		{
			// Uses context 0, extensions allowed and a throwaway reason list; only code 2 counts,
			// so a group-consuming expression (1) gives false.
			return exp.getStreamability(0, true, new java.util.ArrayList()) == 2;
		}
		
		/// <summary>
		/// Builds the push action for a consuming expression and, on most paths, records the chosen
		/// evaluation method on the expression too. For code 2 it first asks the adjunct for a
		/// watch maker, then tries a streaming pattern, and failing both falls back to a feed
		/// maker: 32 for an EventFeedMaker, 16 otherwise. Code 1 skips the watch step except for
		/// group variable references. Any other code throws IllegalArgumentException.
		/// </summary>
		private Inversion.PushAction makePushAction(net.sf.saxon.expr.Expression exp, int streamability)
		{
			Inversion.PushAction action;
			java.util.ArrayList adjuncts;
			if (streamability == 2)
			{
				action = new Inversion.PushAction();
				action.expression = exp;
				action.adjunct = StreamingAdjunct.makeStreamingAdjunct(exp, config);
				adjuncts = new java.util.ArrayList(1);
				action.watchMaker = action.adjunct.getWatchMaker(exp, adjuncts);
				if (action.watchMaker == null)
				{
					java.util.ArrayList problems = new java.util.ArrayList();
					net.sf.saxon.pattern.Pattern sourcePat = StreamingPatternMaker.makeStreamingPattern(exp, config, problems);
					if (problems.isEmpty())
					{
						// A pattern built with no problems gives a PatternWatchMaker, so no feed
						// maker is needed and descent stops at this action.
						action.watchMaker = new PatternWatchMaker(this, sourcePat);
						action.pushMethod = 8;
						return action;
					}
					action.feedMaker = action.adjunct.getFeedMaker(exp, 0);
					if (action.feedMaker is EventFeedMaker)
					{
						action.pushMethod = 32;
						exp.setEvaluationMethod(32);
					}
					else
					{
						action.pushMethod = 16;
						exp.setEvaluationMethod(16);
					}
					return action;
				}
				exp.setEvaluationMethod(8);
				action.pushMethod = 8;
				return action;
			}
			if (streamability == 1)
			{
				// A group variable reference gets a watch maker and method 8, but its expression
				// field is left unset.
				if (exp is net.sf.saxon.expr.GroupVariableReference)
				{
					action = new Inversion.PushAction();
					action.pushMethod = 8;
					action.adjunct = StreamingAdjunct.makeStreamingAdjunct(exp, config);
					adjuncts = new java.util.ArrayList(1);
					action.watchMaker = action.adjunct.getWatchMaker(exp, adjuncts);
					return action;
				}
				action = new Inversion.PushAction();
				action.expression = exp;
				action.adjunct = StreamingAdjunct.makeStreamingAdjunct(exp, config);
				action.feedMaker = action.adjunct.getFeedMaker(exp, 0);
				if (action.feedMaker is EventFeedMaker)
				{
					action.pushMethod = 32;
					exp.setEvaluationMethod(32);
				}
				else
				{
					action.pushMethod = 16;
					exp.setEvaluationMethod(16);
				}
				return action;
			}
			throw new java.lang.IllegalArgumentException();
		}
		
		/// Process the child expressions of the expression just processed
		private void processChildExpressions(net.sf.saxon.expr.Expression exp, Inversion.PushAction parentAction, Inversion inversion)
		{
			// Comments the method: it walks the children of a consuming expression, appending one
			// push action per consuming same-focus child. childIndex counts every sub-expression,
			// including those skipped below, so it is the child's position in
			// iterateSubExpressionInfo order and selects the parent's feed maker.
			int childIndex = 0;
			net.sf.saxon.expr.Expression consumer = null;
			java.util.Iterator iter = exp.iterateSubExpressionInfo();
			while (iter.hasNext())
			{
				net.sf.saxon.expr.SubExpressionInfo info = (net.sf.saxon.expr.SubExpressionInfo)iter.next();
				net.sf.saxon.expr.Expression child = info.expression;
				// Only children evaluated with the parent's focus are checked; the rest are
				// skipped without error.
				if (info.hasSameFocus)
				{
					java.util.ArrayList reasons = new java.util.ArrayList();
					int streamability = child.getStreamability(info.syntacticContext, true, reasons);
					net.sf.saxon.trans.XPathException err;
					if (streamability == 2 || streamability == 1)
					{
						// A second consuming child is a static error here, rather than the code 3
						// that getStreamability returns.
						if (consumer != null)
						{
							err = new net.sf.saxon.trans.XPathException("Expression " + exp.getExpressionName() + " has more than one subexpression that reads descendants. " + "The first is " + consumer.toString() + "; the second is " + child.toString(), "SXST0060");
							err.setLocator((javax.xml.transform.SourceLocator)exp);
							throw err;
						}
						Inversion.PushAction childAction = makePushAction(child, streamability);
						// The child's action is appended before its own children are processed, so
						// the route runs from outermost to innermost consumer.
						inversion.append(childAction);
						// The parent's feed maker is replaced with one for this child's index, so
						// the parent is fed from its consuming child.
						parentAction.feedMaker = parentAction.adjunct.getFeedMaker(parentAction.expression, childIndex);
						parentAction.streamingChildSequence = childIndex;
						// Recursion stops at a child whose action already has a watch maker.
						if (childAction.watchMaker == null)
						{
							processChildExpressions(child, childAction, inversion);
						}
						consumer = child;
					}
					else if (streamability == 0)
					{
						// A non-consuming child calling a post-descent accumulator function is
						// rejected only if no earlier sibling consumed; such a call after the
						// consumer passes.
						if (consumer == null && dependsOnPostDescentAccumulator(child))
						{
							err = new net.sf.saxon.trans.XPathException("Call to post-descent accumulator function occurs within an instruction that is not a post-descent instruction", "SXST0060");
							err.setLocator((javax.xml.transform.SourceLocator)child);
							throw err;
						}
					}
					else
					{
						// Codes other than 0, 1 and 2 are reported as free-ranging, with each
						// reason appended on its own "  * " line.
						string message = "Expression " + net.sf.saxon.trans.Err.wrap(child) + " is free-ranging";
						java.util.Iterator reasonIter = reasons.iterator();
						while (reasonIter.hasNext())
						{
							string reason = (string)reasonIter.next();
							message = message + "\n  * " + reason;
						}
						net.sf.saxon.trans.XPathException freeRanging = new net.sf.saxon.trans.XPathException(message, "SXST0060");
						freeRanging.setLocator((javax.xml.transform.SourceLocator)child);
						throw freeRanging;
					}
				}
				childIndex++;
			}
		}
		
		/// <summary>
		/// Depth-first search of the subtree for a post-descent accumulator call; returns true at
		/// the first hit, false only after every descendant is visited.
		/// </summary>
		private static bool dependsOnPostDescentAccumulator(net.sf.saxon.expr.Expression exp)
		{
			if (exp is AccumulatorFunctionCallPE && ((AccumulatorFunctionCallPE)exp).isPostDescentFunction())
			{
				return true;
			}
			java.util.Iterator iterator = exp.iterateSubExpressions();
			while (iterator.hasNext())
			{
				net.sf.saxon.expr.Expression child = (net.sf.saxon.expr.Expression)iterator.next();
				if (dependsOnPostDescentAccumulator(child))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>Determine whether an expression is upwards-only.</summary>
		/// <param name="exp">The expression being tested.</param>
		/// <returns>true if the expression is upwards only, false otherwise.</returns>
		public static bool isUpwardsExpression(net.sf.saxon.expr.Expression exp)
		{
			if (exp is net.sf.saxon.expr.ParentNodeExpression)
			{
				return true;
			}
			if (exp is net.sf.saxon.expr.AxisExpression)
			{
				// Upwards means a parent expression, an axis step on axis code 9, 0 or 1, or a
				// slash expression whose two sides are both upwards, checked recursively; a/b
				// qualifies only if a and b both do.
				int axis = (sbyte)((net.sf.saxon.expr.AxisExpression)exp).getAxis();
				return axis == 9 || axis == 0 || axis == 1;
			}
			return exp is net.sf.saxon.expr.SlashExpression
				&& isUpwardsExpression(((net.sf.saxon.expr.SlashExpression)exp).getControllingExpression())
				&& isUpwardsExpression(((net.sf.saxon.expr.SlashExpression)exp).getControlledExpression());
		}

		public ExpressionInverter(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		/// <param name="exp">the expression to be processed</param>
		/// <returns>the Inversion that may be used to evaluate this expression</returns>
		public virtual Inversion invertExpression(net.sf.saxon.expr.Expression exp)
		{
			// Comments the method: it builds the route for the whole expression from the root,
			// with the same child descent as processChildExpressions for consuming roots.
			Inversion answer = new Inversion();
			java.util.ArrayList reasons = new java.util.ArrayList();
			int streamability = exp.getStreamability(0, true, reasons);
			Inversion.PushAction action;
			if (streamability == 2 || streamability == 1)
			{
				action = makePushAction(exp, streamability);
				if (action != null)
				{
					answer.append(action);
					if (action.watchMaker == null)
					{
						processChildExpressions(exp, action, answer);
					}
				}
				java.util.List route = answer.getRoute();
				// The innermost action must use method 8, the value assigned whenever a watch
				// maker is set; a route ending in a feed maker (16 or 32) means no streamable
				// path.
				if (((Inversion.PushAction)route.get(route.size() - 1)).pushMethod != 8)
				{
					net.sf.saxon.trans.XPathException noPath = new net.sf.saxon.trans.XPathException("No streamable path found in expression", "SXST0060");
					noPath.setLocator((javax.xml.transform.SourceLocator)exp);
					throw noPath;
				}
				return answer;
			}
			if (streamability == 0)
			{
				if (answer.getRoute().isEmpty())
				{
					if (dependsOnPostDescentAccumulator(exp))
					{
						net.sf.saxon.trans.XPathException err = new net.sf.saxon.trans.XPathException("Call to post-descent accumulator function occurs within a template that does not consume the input", "SXST0060");
						err.setLocator((javax.xml.transform.SourceLocator)exp);
						throw err;
					}
					// A non-consuming root gets one action holding a NonConsumingWatchMaker and an
					// empty-sequence literal as its expression.
					action = new Inversion.PushAction();
					action.watchMaker = new NonConsumingWatchMaker(this, exp);
					action.pushMethod = 8;
					action.expression = net.sf.saxon.expr.Literal.makeEmptySequence();
					answer.append(action);
				}
				return answer;
			}
			// Message layout: "Expression X is free-ranging" followed by one "\n  * reason" per
			// collected reason.
			string message = "Expression " + net.sf.saxon.trans.Err.wrap(exp) + " is free-ranging";
			java.util.Iterator iter = reasons.iterator();
			while (iter.hasNext())
			{
				string reason = (string)iter.next();
				message = message + "\n  * " + reason;
			}
			net.sf.saxon.trans.XPathException freeRanging = new net.sf.saxon.trans.XPathException(message, "SXST0060");
			freeRanging.setLocator((javax.xml.transform.SourceLocator)exp);
			throw freeRanging;
		}
		
		/// <summary>Determine whether an expression consumes the current group.</summary>
		public static bool consumesGroup(net.sf.saxon.expr.Expression exp)
		{
			// Passes null reasons and disallows extensions; true only for code 1.
			return exp.getStreamability(0, false, null) == 1;
		}
		
		/// <summary>Determine whether a given expression can return a streamable node</summary>
		/// <param name="exp">the expression to be tested</param>
		/// <returns>true if the expression is capable of returning a streamed node (one that is subsequently to be streamed)</returns>
		public static bool returnsStreamedNode(net.sf.saxon.expr.Expression exp)
		{
			// Three filters in turn: no focus dependence means no streamed node; an item type
			// whose relationship to the any-node test is code 4 also rules it out; otherwise the
			// path map's context root decides whether a returnable node is reachable.
			if (!net.sf.saxon.expr.parser.ExpressionTool.dependsOnFocus(exp))
			{
				return false;
			}
			net.sf.saxon.type.TypeHierarchy th = exp.getExecutable().getConfiguration().getTypeHierarchy();
			if (th.relationship(exp.getItemType(th), net.sf.saxon.pattern.AnyNodeTest.getInstance()) == 4)
			{
				return false;
			}
			net.sf.saxon.expr.parser.PathMap map = new net.sf.saxon.expr.parser.PathMap(exp);
			net.sf.saxon.expr.parser.PathMap.PathMapRoot root = map.getContextItemRoot();
			if (root == null)
			{
				// A focus-dependent expression with no context item root in its path map throws
				// IllegalStateException.
				throw new java.lang.IllegalStateException("No context root in path map");
			}
			return root.hasReachableReturnables();
		}
	}
}
