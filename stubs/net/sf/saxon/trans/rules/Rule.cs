// Stand-in for the base engine's Rule: the members that the files call or override.
namespace net.sf.saxon.trans.rules
{
	public class Rule : java.lang.Object
	{
		public virtual global::net.sf.saxon.trans.rules.Rule copy(bool copyChain)
		{
			Rule r = new Rule();
			r.copyFrom(this, copyChain);
			return r;
		}

		public virtual void exportOtherProperties(global::net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public Rule()
		{
		}

		protected internal net.sf.saxon.pattern.Pattern pattern;
		protected internal RuleTarget action;
		protected internal int precedence;
		protected internal int minImportPrecedence;
		protected internal double priority;
		protected internal Rule next;
		protected internal int sequence;
		protected internal int part;

		public Rule(net.sf.saxon.pattern.Pattern p, RuleTarget o, int prec, int min, double prio, int seq, int part) : this(p, o, prec, min, prio, seq)
		{
			this.part = part;
		}

		public Rule(net.sf.saxon.pattern.Pattern p, RuleTarget o, int prec, int min, double prio, int seq)
		{
			pattern = p;
			action = o;
			precedence = prec;
			minImportPrecedence = min;
			priority = prio;
			sequence = seq;
		}

		public virtual int compareRank(net.sf.saxon.trans.rules.Rule rule0)
		{
			throw new net.sf.saxon.trans.XPathException("Rule.compareRank is not available in the engine stand-in");
		}

		public virtual RuleTarget getAction()
		{
			return action;
		}

		public virtual int getMinImportPrecedence()
		{
			return minImportPrecedence;
		}

		public virtual net.sf.saxon.trans.rules.Rule getNext()
		{
			return next;
		}

		public virtual void setNext(Rule next)
		{
			this.next = next;
		}

		public virtual net.sf.saxon.pattern.Pattern getPattern()
		{
			return pattern;
		}

		public virtual double getPriority()
		{
			return priority;
		}

		public virtual int getPartNumber()
		{
			return part;
		}

		public virtual int getPrecedence()
		{
			return precedence;
		}

		public virtual int getSequence()
		{
			return sequence;
		}

		public virtual bool isAlwaysMatches()
		{
			throw new net.sf.saxon.trans.XPathException("Rule.isAlwaysMatches is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon tests the pattern against the item; this stub always throws.
		/// </summary>
		public virtual bool matches(net.sf.saxon.om.Item item0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("Rule.matches is not available in the engine stand-in");
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter @out, bool modeStreamable)
		{
		}

		public virtual void copyFrom(Rule r, bool copyChain)
		{
			pattern = r.pattern;
			action = r.action;
			precedence = r.precedence;
			minImportPrecedence = r.minImportPrecedence;
			priority = r.priority;
			sequence = r.sequence;
			part = r.part;
			if (copyChain && r.next != null)
			{
				next = r.next.copy(true);
			}
		}
	}
}
