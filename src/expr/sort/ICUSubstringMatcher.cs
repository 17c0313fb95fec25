/*
 * Implements collation-aware substring tests (contains, startsWith, endsWith, substringBefore,
 * substringAfter) over an ICU rule-based collator by walking collation elements, not characters.
 * The constructor picks a Strength object from the collator's strength, and that object decides
 * both how two elements compare and which elements are skipped. Each public test builds two
 * element iterators, one for the text and one for the pattern, and hands them to collationContains
 * or collationStartsWith. Those helpers advance the shared iterators in place, so each call needs
 * fresh iterators.
 */
using System;
namespace com.weldelia.expr.sort
{
	
	using AtomicMatchKey = net.sf.saxon.expr.sort.AtomicMatchKey;
	using SimpleCollation = net.sf.saxon.expr.sort.SimpleCollation;
	using SubstringMatcher = net.sf.saxon.lib.SubstringMatcher;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	using CharSequence = java.lang.CharSequence;
	using Integer = java.lang.Integer;
	using StringBuilder = java.lang.StringBuilder;
	using CollationElementIterator = com.ibm.icu.text.CollationElementIterator;
	using RuleBasedCollator = com.ibm.icu.text.RuleBasedCollator;
	
	public class ICUSubstringMatcher:SimpleCollation,SubstringMatcher
	{
		/// <summary>
		/// Only Primary reads this array, comparing elements against its first entry; it stays null
		/// until set, which means nothing extra is ignored.
		/// </summary>
		virtual public void  setMaxIgnorable(int[] maxIgnorable)
		{
			this.maxIgnorable = maxIgnorable;
		}
		
		/// <summary>
		/// Yields the sign of a minus b as -1, 0 or 1, so the Strength comparers can chain levels
		/// on a zero result.
		/// </summary>
		private static int intCompare(int a, int b)
		{
			return Integer.valueOf(a).compareTo(Integer.valueOf(b));
		}
		
		private com.ibm.icu.text.RuleBasedCollator  getRuleBasedCollator()
		{
			return (com.ibm.icu.text.RuleBasedCollator)getComparator();
		}
		
		/// <summary>
		/// Scans the text for the first pattern element, then tries collationStartsWith from there;
		/// on failure it rewinds to just after that element and rescans, so overlapping candidates
		/// are still tried. With findLast, a match counts only if nothing but ignorable elements
		/// follows it, and a non-final match resumes the scan for a later one. An empty or
		/// all-ignorable pattern matches at once.
		/// </summary>
		private bool collationContains(CollationElementIterator iter, CollationElementIterator matchIter, int[] offset, bool findLast)
		{
			int mustReachEnd = (findLast?1:0);
			
			int matchElem;
			do 
			{
				matchElem = matchIter.next();
			}
			while (strength.isIgnored(matchElem));
			
			if (matchElem == - 1)
				return true;
			
			// Starting at -1 makes the first comparison fail so the text iterator is advanced
			// before any match is tried.
			int iterElem = - 1;
			while (true)
			{
				if (strength.compare(iterElem, matchElem) == 0)
				{
					int iterOffset = iter.getOffset();
					if (collationStartsWith(iter, matchIter))
					{
						// For endsWith, a match followed by more text drops through to the rewind
						// below and the search continues.
						if (mustReachEnd != 0)
						{
							do 
							{
								iterElem = iter.next();
							}
							while (strength.isIgnored(iterElem));
							
							if (iterElem == - 1)
							{
								return true;
							}
						}
						else
						{
							if (offset != null)
							{
								// Start is taken as one before the offset after the first matched
								// element, and end as the offset after the last matched element;
								// substringBefore and substringAfter cut the string at these.
								offset[0] = iterOffset - 1;
								offset[1] = iter.getOffset();
							}
							return true;
						}
					}
					iter.setOffset(iterOffset);
					// If the iterator settles on a different offset than requested, one element is
					// consumed to move past the failed start.
					if (iter.getOffset() != iterOffset)
						iter.next();
					matchIter.reset();
					
					// Reset to -1 again so the loop advances the text before comparing with the
					// re-read first pattern element.
					iterElem = - 1;
					
					do 
					{
						matchElem = matchIter.next();
					}
					while (strength.isIgnored(matchElem));
				}
				else
				{
					do 
					{
						iterElem = iter.next();
					}
					while (strength.isIgnored(iterElem));
					
					if (iterElem == - 1)
					{
						return false;
					}
				}
			}
		}
		
		private string  show(int element)
		{
			// Formats an element as primary/secondary/tertiary, for example "12/5/5".
			return new StringBuilder().append("").append(CollationElementIterator.primaryOrder(element)).append("/").append(CollationElementIterator.secondaryOrder(element)).append("/").append(CollationElementIterator.tertiaryOrder(element)).ToString();
		}
		
		/// <summary>
		/// Both iterators advance together; ignorable elements are skipped on each side, so "a-b"
		/// and "ab" can compare equal when the hyphen is ignorable. True once the pattern is used
		/// up, false if the text ends first or any element differs.
		/// </summary>
		private bool collationStartsWith(CollationElementIterator iter, CollationElementIterator matchIter)
		{
			for (;;)
			{
				int matchElem = matchIter.next();
				
				if (! strength.isIgnored(matchElem))
				{
					if (matchElem == - 1)
						return true;
					
					int iterElem;
					do 
					{
						iterElem = iter.next();
					}
					while (strength.isIgnored(iterElem));
					
					if (iterElem == - 1)
						return false;
					
					if (strength.compare(iterElem, matchElem) != 0)
						return false;
				}
			}
		}
		
		public ICUSubstringMatcher(string  uri, RuleBasedCollator  collator):base(uri, collator)
		{
			// Strengths other than primary, secondary and tertiary fall to Identical, which
			// compares whole element values and ignores nothing.
			switch (collator.getStrength())
			{
				
				case com.ibm.icu.text.Collator.PRIMARY: 
					strength = new Primary(this);
					break;
				
				
				case com.ibm.icu.text.Collator.SECONDARY: 
					strength = new Secondary(this);
					break;
				
				
				case com.ibm.icu.text.Collator.TERTIARY: 
					strength = new Tertiary(this);
					break;
				
				
				default: 
					strength = new Identical(this);
					break;
				
			}
			// Kept for Tertiary.isIgnored, which treats elements whose primary order is below this
			// value as ignorable.
			maxVariable = collator.getMaxVariable();
		}
		
		public virtual bool contains(string  s1, string  s2)
		{
			RuleBasedCollator row = getRuleBasedCollator();
			CollationElementIterator iter = row.getCollationElementIterator(s1);
			CollationElementIterator matchIter = row.getCollationElementIterator(s2);
			return collationContains(iter, matchIter, null, false);
		}
		
		public virtual bool endsWith(string s1, string s2)
		{
			RuleBasedCollator row = getRuleBasedCollator();
			CollationElementIterator iter = row.getCollationElementIterator(s1);
			CollationElementIterator matchIter = row.getCollationElementIterator(s2);
			return collationContains(iter, matchIter, null, true);
		}
		
		public virtual bool startsWith(string s1, string s2)
		{
			RuleBasedCollator row = getRuleBasedCollator();
			CollationElementIterator iter = row.getCollationElementIterator(s1);
			CollationElementIterator matchIter = row.getCollationElementIterator(s2);
			return collationStartsWith(iter, matchIter);
		}
		
		public virtual string  substringAfter(string  s1, string  s2)
		{
			RuleBasedCollator row = getRuleBasedCollator();
			CollationElementIterator iter = row.getCollationElementIterator(s1);
			CollationElementIterator matchIter = row.getCollationElementIterator(s2);
			int[] offset = new int[2];
			bool found = collationContains(iter, matchIter, offset, false);
			// Returns the empty string when the pattern is not found, as substringBefore does
			// below.
			return found?s1.Substring(offset[1]):"";
		}
		
		public virtual string  substringBefore(string  s1, string  s2)
		{
			RuleBasedCollator row = getRuleBasedCollator();
			CollationElementIterator iter = row.getCollationElementIterator(s1);
			CollationElementIterator matchIter = row.getCollationElementIterator(s2);
			int[] offset = new int[2];
			bool found = collationContains(iter, matchIter, offset, false);
			return found?s1.Substring(0, offset[0]):"";
		}
		
		public override AtomicMatchKey getCollationKey(CharSequence  s)
		{
			RuleBasedCollator rbc = getRuleBasedCollator();
			// Wraps the ICU collation key so it can serve as a match key.
			return new ICUCollationMatchKey(rbc.getCollationKey(s.toString()));
		}
		
		public override SubstringMatcher getSubstringMatcher()
		{
			return this;
		}
		
		/// <summary>
		/// Prints each argument and its raw collation element values to standard error, using a
		/// collator whose rules place space, hyphen and asterisk before the letters a to z.
		/// </summary>
		public static void  main(string[] args)
		{
			string firstRules = " ='-'='*'< a < b < c < d < e < f < g < h < i < j < k < l < m < n < o < p < q < r < s < t < u < v < w < x < y < z";
			RuleBasedCollator c = new RuleBasedCollator(firstRules);
			
			for (int j = 0; j < args.Length; j++)
			{
				net.sf.saxon.tree.util.FastStringBuffer res = new net.sf.saxon.tree.util.FastStringBuffer(256);
				
				java.lang.System.err.println(args[j]);
				com.ibm.icu.text.CollationElementIterator iter = c.getCollationElementIterator(args[j]);
				
				int elem;
				while (true)
				{
					elem = iter.next();
					if (elem == - 1)
						break;
					
					res.append(new StringBuilder().append(elem).append(" ").ToString());
				}
				java.lang.System.err.println(res.ToString());
			}
		}

		public class Identical : java.lang.Object, Strength
		{
			internal ICUSubstringMatcher enclosing;
			
			public Identical(ICUSubstringMatcher enclosing_instance)
			{
				enclosing = enclosing_instance;
			}
			
			public virtual int compare(int ce1, int ce2)
			{
				return intCompare(ce1, ce2);
			}
			
			public virtual bool isIgnored(int ce)
			{
				return false;
			}
		}

		public class Primary : java.lang.Object, Strength
		{
			internal ICUSubstringMatcher enclosing;
			
			public Primary(ICUSubstringMatcher enclosing_instance)
			{
				enclosing = enclosing_instance;
			}
			
			public virtual int compare(int ce1, int ce2)
			{
				return intCompare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
			}
			
			public virtual bool isIgnored(int ce)
			{
				// The end marker -1 is never ignored, which lets the skip loops stop at the end of
				// input; otherwise an element is skipped when its primary order is 0, or when
				// maxIgnorable is set and the element is below its first entry.
				return !(ce == - 1 || (CollationElementIterator.primaryOrder(ce) != 0 && (enclosing.maxIgnorable == null || ce >= enclosing.maxIgnorable[0])));
			}
		}

		public class Secondary : java.lang.Object, Strength
		{
			internal ICUSubstringMatcher enclosing;
			
			public Secondary(ICUSubstringMatcher enclosing_instance)
			{
				enclosing = enclosing_instance;
			}
			
			public virtual int compare(int ce1, int ce2)
			{
				int diff = intCompare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
				// Primary orders decide first; secondary orders break ties, and tertiary
				// differences such as case are not compared.
				return diff == 0?intCompare(CollationElementIterator.secondaryOrder(ce1), CollationElementIterator.secondaryOrder(ce2)):diff;
			}
			
			public virtual bool isIgnored(int ce)
			{
				// No element is skipped at this strength, so punctuation counts as a real element
				// in matches.
				return false;
			}
		}

		public class Tertiary : java.lang.Object, Strength
		{
			internal ICUSubstringMatcher enclosing;
			
			public Tertiary(ICUSubstringMatcher enclosing_instance)
			{
				enclosing = enclosing_instance;
			}
			
			public virtual int compare(int ce1, int ce2)
			{
				int diff = intCompare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
				if (diff == 0)
				{
					if ((diff = intCompare(CollationElementIterator.secondaryOrder(ce1), CollationElementIterator.secondaryOrder(ce2))) == 0)
					{
						return intCompare(CollationElementIterator.tertiaryOrder(ce1), CollationElementIterator.tertiaryOrder(ce2));
					}
				}
				return diff;
			}
			
			public virtual bool isIgnored(int ce)
			{
				// Writes a trace line to standard error on every call.
				java.lang.System.err.println(new StringBuilder().append("isIgnored ").append(enclosing.show(ce)).append("?").ToString());
				if (ce == - 1)
					return false;
				else if (CollationElementIterator.secondaryOrder(ce) >= 6)
					return false;
				else return CollationElementIterator.primaryOrder(ce) < enclosing.maxVariable;
			}
		}
		
		/// <summary>
		/// Implementations must return false from isIgnored for -1, or the skip loops in the
		/// matcher would not stop at end of input.
		/// </summary>
		public interface Strength
		{
			int compare(int i1, int i2);
			bool isIgnored(int i);
		}
		
		/// <summary>
		/// Set once in the constructor and consulted by all matching methods.
		/// </summary>
		private Strength strength;
		private int[] maxIgnorable;
		private int maxVariable;
	}
}
