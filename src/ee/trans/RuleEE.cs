/*
 * Adds a list of preconditions to a template rule; checkPreconditions reports whether every one
 * holds for a given matcher, stopping at the first that fails, and returns true when the list is
 * empty.
 */
using com.weldelia.ee.trans;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using RuleTarget = net.sf.saxon.trans.rules.RuleTarget;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.trans
{
	public class RuleEE : Rule
	{
		private java.util.List preconditions;

		public RuleEE(Pattern p, RuleTarget o, int prec, int min, double prio, int seq, int part) : base(p, o, prec, min, prio, seq, part)
		{
			preconditions = java.util.Collections.emptyList();
		}

		public virtual java.util.List getPreconditions()
		{
			return preconditions;
		}

		public virtual bool checkPreconditions(PreconditionMatcher state)
		{
			java.util.Iterator enumerator = preconditions.iterator();
			while (enumerator.hasNext())
			{
				if (!((Precondition)enumerator.next()).isSatisfied(state))
				{
					return false;
				}
			}
			return true;
		}

		public virtual void addPrecondition(Precondition condition)
		{
			// The list starts as the shared immutable empty list, which cannot be added to, so it
			// is replaced by a fresh ArrayList on the first add.
			if (preconditions.isEmpty())
			{
				preconditions = new java.util.ArrayList();
			}
			preconditions.add(condition);
		}

		public override net.sf.saxon.trans.rules.Rule copy(bool copyChain)
		{
			RuleEE rule = new RuleEE();
			rule.copyFrom(this, copyChain);
			return rule;
		}

		public RuleEE()
		{
			preconditions = java.util.Collections.emptyList();
		}

		public override void exportOtherProperties(ExpressionPresenter @out)
		{
		}
	}
}
