// Stand-in for ICU's com.ibm.icu.text.RuleBasedCollator: hands on to ICU4N's RuleBasedCollator.
namespace com.ibm.icu.text
{
	public class RuleBasedCollator : Collator
	{
		internal RuleBasedCollator(global::ICU4N.Text.RuleBasedCollator icu) : base(icu)
		{
		}

		public RuleBasedCollator(string rules) : base(new global::ICU4N.Text.RuleBasedCollator(rules))
		{
		}

		private global::ICU4N.Text.RuleBasedCollator rules()
		{
			return (global::ICU4N.Text.RuleBasedCollator)icu;
		}

		public virtual CollationElementIterator getCollationElementIterator(string source)
		{
			return new CollationElementIterator(rules().GetCollationElementIterator(source));
		}

		public virtual bool getNumericCollation()
		{
			return rules().IsNumericCollation;
		}

		public virtual void setNumericCollation(bool flag)
		{
			rules().IsNumericCollation = flag;
		}

		public virtual void setAlternateHandlingShifted(bool shifted)
		{
			rules().IsAlternateHandlingShifted = shifted;
		}

		public virtual bool isFrenchCollation()
		{
			return rules().IsFrenchCollation;
		}

		public virtual void setFrenchCollation(bool flag)
		{
			rules().IsFrenchCollation = flag;
		}

		public virtual void setCaseLevel(bool flag)
		{
			rules().IsCaseLevel = flag;
		}

		public virtual bool isUpperCaseFirst()
		{
			return rules().IsUpperCaseFirst;
		}

		public virtual void setUpperCaseFirst(bool upperfirst)
		{
			rules().IsUpperCaseFirst = upperfirst;
		}

		public virtual bool isLowerCaseFirst()
		{
			return rules().IsLowerCaseFirst;
		}

		public virtual void setLowerCaseFirst(bool lowerfirst)
		{
			rules().IsLowerCaseFirst = lowerfirst;
		}
	}
}
