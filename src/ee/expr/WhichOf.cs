/*
 * Evaluates an ordered list of boolean conditions and yields the zero-based index of the first one
 * that is true, or an empty result when none is. Each condition is also wrapped in a
 * ChoiceExpression that carries its index. Its preconditions are filled in from outside through
 * findPreconditions and then grouped by combined precondition. The two-argument export writes
 * those groups and then every choice in order, taking precedence, priority and sequence from a
 * rule list indexed by choice number, so preconditions should be found before exporting.
 */
using System;
using java.util;
using com.weldelia.ee.pattern;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.expr
{
	public class WhichOf : Expression
	{
		private Expression[] conditions;

		/// <summary>
		/// Pairs one condition with its position in the conditions array; number is what export
		/// uses to look up the matching rule.
		/// </summary>
		public class ChoiceExpression : java.lang.Object
		{
			internal int number;

			internal Expression expr;

			/// <summary>
			/// Starts as an empty set and is replaced by whatever the adjunct returns, which may be
			/// null.
			/// </summary>
			internal Set preconditions;

			private Expression precondition = null;

			internal WhichOf owner;

			internal ChoiceExpression(WhichOf owner, Expression expr, int number)
			{
				this.owner = owner;
				this.expr = expr;
				this.number = number;
				this.preconditions = new HashSet();
			}

			public virtual void findPreconditions(PatternOptimizationEE patternOptimization)
			{
				preconditions = com.weldelia.ee.pattern.Adjunct.getExpressionAdjunct(expr).getPreconditions(patternOptimization);
				if (preconditions != null && preconditions.size() > 0)
				{
					// Folds the set into a left-nested conjunction in iteration order:
					// preconditions A, B, C give AndExpression(AndExpression(A, B), C), while a
					// single precondition is used as it is.
					var first = true;
					var iterPreconditions = preconditions.iterator();
					while (iterPreconditions.hasNext())
					{
						var precondition = (Expression) iterPreconditions.next();
						if (first)
						{
							this.precondition = precondition;
						}
						else
						{
							this.precondition = new AndExpression(this.precondition, precondition);
						}
						first = false;
					}
				}
			}

			public virtual Expression getCombinedPrecondition()
			{
				return precondition;
			}
		}

		public virtual Expression[] getConditions()
		{
			return conditions;
		}

		/// <summary>Group the choices by their combined precondition</summary>
		/// <returns>a map from each combined precondition to the list of choices that have it</returns>
		public virtual HashMap getPreconditionGroups()
		{
			// Keys use the map's equals and hashCode, so choices whose combined preconditions
			// compare equal share one list, and all choices without a precondition share the null
			// key; each list keeps the order of choices.
			var preconditionGroups = new HashMap();
			var iterChoices = choices.iterator();
			while (iterChoices.hasNext())
			{
				var cexpr = (ChoiceExpression) iterChoices.next();
				var precond = cexpr.getCombinedPrecondition();
				if (preconditionGroups.get(precond)  == null)
				{
					preconditionGroups.put(precond, new ArrayList());
				}
				((List)preconditionGroups.get(precond)).add(cexpr);
			}
			return preconditionGroups;
		}

		public List /*<ChoiceExpression>*/ choices;


		public WhichOf(Expression[] conditions)
		{
			this.conditions = conditions;
			choices = new ArrayList(conditions.Length);
			for (var i = 0; i < conditions.Length; i++)
			{
				// Registers each condition as a child of this expression; the choice number equals
				// the array index.
				adoptChildExpression(conditions[i]);
				choices.add(new ChoiceExpression(this, conditions[i], i));
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual int which(XPathContext context)
		{
			return which(0, context);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual int which(int start, XPathContext context)
		{
			return which(start, conditions.Length, context);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual int which(int start, int end, XPathContext context)
		{
			// End is inclusive: with five conditions, start 1 and end 2 give limit 3, so only
			// conditions 1 and 2 are tested, and an end past the array is clamped to its length. A
			// start at or beyond the limit returns -1 without evaluating anything.
			var limit = Math.Min(conditions.Length, end + 1);
			for (var i = start; i < limit; i++)
			{
				bool isTrue;
				try
				{
					isTrue = conditions[i].effectiveBooleanValue(context);
				}
				catch (XPathException e)
				{
					// Attaches the failing condition's location to the error before rethrowing it
					// unchanged.
					e.maybeSetLocation(conditions[i].getLocation());
					throw;
				}
				if (isTrue == true)
				{
					return i;
				}
			}
			return -1;
		}

		public override ItemType getItemType()
		{
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
		}

		/// <summary>Export the compiled code</summary>
		/// <param name="out">the export destination</param>
		/// <param name="rules">the rules associated with the choices, indexed by choice number</param>
		public virtual void export(ExpressionPresenter @out, List /*<Rule>*/ rules)
		{

			@out.startElement("whichOf", this);
			@out.emitAttribute("no", ""+conditions.Length);

			var preconditionGroups = getPreconditionGroups();
			// First pass: gives every individual precondition of every choice a running number,
			// visiting groups in map order; a precondition seen again is mapped to its later
			// number.
			var preCount = 0;
			var preCondHms = new HashMap();
			var iterPreCondGrps = preconditionGroups.values().iterator();
			while (iterPreCondGrps.hasNext())
			{
				var iterExprs = (List) iterPreCondGrps.next();
				var iterExpr = iterExprs.iterator();
				while (iterExpr.hasNext())
				{
					var cexpr = (ChoiceExpression) iterExpr.next();
					Iterator precondIter = cexpr.preconditions.iterator();
					while (precondIter.hasNext()) {
						Expression precondition = (Expression) precondIter.next();
						preCondHms.put(precondition, new java.lang.Integer(preCount++));
					}

				}

			}
			iterPreCondGrps = preconditionGroups.keySet().iterator();
			while (iterPreCondGrps.hasNext())
			{
				Expression precondition = (Expression) iterPreCondGrps.next();
				@out.startSubsidiaryElement("group");
				@out.emitAttribute("size", ""+((List)preconditionGroups.get(precondition)).size());
				// Only the first choice's number seeds both bounds, so a group holding choices 4,
				// 2 and 7 reports min 2 and max 7 rather than a min of 0.
				int minChoice = 0;
				int maxChoice = 0;

				bool chkMin = true;
				var iterExprs = ((List)preconditionGroups.get(precondition)).iterator();
				while (iterExprs.hasNext())
				{
					var cexpr = (ChoiceExpression) iterExprs.next();
					if (chkMin == true)
					{
						minChoice = maxChoice = cexpr.number;
					}
					chkMin = false;
					minChoice = Math.Min(cexpr.number, minChoice);
					maxChoice = Math.Max(cexpr.number, maxChoice);
				}
				@out.emitAttribute("choice.min",""+minChoice);
				@out.emitAttribute("choice.max",""+maxChoice);

				@out.startSubsidiaryElement("preCondition");
				// The group of choices without a precondition emits an empty preCondition element.
				if (precondition != null)
				{
					precondition.export(@out);
				}
				@out.endSubsidiaryElement();
				iterExprs = ((List)preconditionGroups.get(precondition)).iterator();
				while (iterExprs.hasNext())
				{
					var cexpr = (ChoiceExpression) iterExprs.next();
					@out.startSubsidiaryElement("case");
					@out.emitAttribute("choice", ""+ cexpr.number);
					// rules must hold an entry at every choice number; a shorter list makes this
					// get throw.
					Rule rule = (Rule) rules.get(cexpr.number);
					@out.emitAttribute("prec", ""+ rule.getPrecedence());
					@out.emitAttribute("pri", ""+ java.lang.Double.toString(rule.getPriority()));
					@out.emitAttribute("seq", ""+ rule.getSequence());
					if (cexpr.expr != null)
					{
						cexpr.expr.export(@out);
					}
					@out.endSubsidiaryElement();

				}
				@out.endSubsidiaryElement();
			}
			//and now do the cases for the original whichN instruction (overlapping and compatable with the preconditiongroups above)
			iterPreCondGrps = choices.iterator();
			while (iterPreCondGrps.hasNext())
			{
				var cexpr = (ChoiceExpression) iterPreCondGrps.next();
				var minChoice = cexpr.number;
				@out.startSubsidiaryElement("case");
				@out.emitAttribute("choice", ""+ minChoice);
				var preconditions = cexpr.preconditions;
				if (preconditions != null)
				{
					String s = "";
					var iterConds = preconditions.iterator();
					while (iterConds.hasNext()) {
						Expression precondition = (Expression) iterConds.next();
						// Builds a space-separated list of the numbers from the first pass, for
						// example "0 3 " for a choice whose preconditions were numbered 0 and 3.
						s += preCondHms.get(precondition) + " ";
					}
					@out.emitAttribute("preConditions", s);
				}
				Rule rule = (Rule) rules.get(minChoice);
				@out.emitAttribute("prec", ""+ rule.getPrecedence());
				@out.emitAttribute("pri", ""+ java.lang.Double.toString(rule.getPriority()));
				@out.emitAttribute("seq", ""+ rule.getSequence());
				if (cexpr.expr != null)
				{
					cexpr.expr.export(@out);
				}
				@out.endSubsidiaryElement();
			}
			@out.endElement();
		}

		protected internal override int computeCardinality()
		{
			// At most one item, matching evaluateItem, which returns one integer or nothing.
			return StaticProperty.ALLOWS_ZERO_OR_ONE;
		}

		public override Expression copy(RebindingMap rebindings)
		{
			var conds = new Expression[conditions.Length];
			for (var i = 0; i < conditions.Length; i++)
			{
				conds[i] = conditions[i].copy(rebindings);
			}
			// The copy builds fresh choices, so preconditions found on this instance are not
			// carried over.
			var exp = new WhichOf(conds);
			ExpressionTool.copyLocationInfo(this, exp);
			return exp;
		}

		public override string toString()
		{
			var fsb = new FastStringBuffer(1024);
			fsb.append("whichOf(");
			for (var i = 0; i < conditions.Length; i++)
			{
				// A null condition prints as nothing but keeps its separating comma.
				if (conditions[i] != null)
				{
					fsb.append(conditions[i].toString());
				}
				if (i != conditions.Length - 1)
				{
					fsb.append(",");
				}
			}
			fsb.append(")");
			return fsb.toString();
		}

		public override Expression simplify()
		{
			for (var i = 0; i < conditions.Length; i++)
			{
				// Replaces conditions in place; the choices keep the expressions they were built
				// with.
				conditions[i] = conditions[i].simplify();
			}
			return this;
		}

		public override java.lang.Iterable operands()
		{
			var list = new ArrayList(conditions.Length);
			foreach (var child in conditions)
			{
				list.add(new Operand(this, child, OperandRole.FILTER));
			}
			return list;
		}

		public override Item evaluateItem(XPathContext context)
		{
			var whichOut = which(context);
			// The first true index becomes an integer item; -1 becomes null, an empty result.
			return (whichOut >= 0 ? new Int64Value(whichOut) : null);
		}

		public override int getImplementationMethod()
		{
			return EVALUATE_METHOD;
		}
	}
}
