using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.icu.lang;
using com.ibm.icu.text;
using com.ibm.icu.util;
using com.weldelia.config;
using java.lang;
using java.util;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using StringBuilder = System.Text.StringBuilder;
using Collator = com.ibm.icu.text.Collator;

namespace com.weldelia.expr.sort
{



	using AnyURIValue = net.sf.saxon.value.AnyURIValue;
	using StringToLanguage = net.sf.saxon.type.StringConverter.StringToLanguage;



	/// <summary>
	/// This class implements the Unicode Collation Algorithm or UCA by interfacing with the
	/// ICU library. (See http://icu-project.org). Conceptually, given a fixed version of the UCA
	/// (and a fixed version of the ICU libraries) this code is stateless (like UcaCollatorUsingJDK): the logic
	/// is determined by URI parameters passed at construction time.
	/// </summary>

	public class UcaCollatorUsingIcu : java.lang.Object, SubstringMatcher, StringCollator
	{

		private string uri;
		private RuleBasedCollator uca;

		/// <summary>
		/// Create the collator. This constructor parses the URI supplied, and creates a UCA collator
		/// using the default UCA rule base, varying it according to the rules embedded in the URI.
		/// <para>
		/// If the object also implements SubstringMatcher, this constructor is also expected to initialize the
		/// SubstringMatcher to the collation that will be used.
		/// </para> </summary>
		/// <param name="uri">the collation URI</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if the collation URI contains invalid parameters. </exception>
		public UcaCollatorUsingIcu(string uri)
		{
			this.uri = uri;
			// Start from the default-locale collator so a URI without lang still has one. A lang
			// parameter replaces this instance, which is why setProps handles lang before every
			// other setting.
			uca = (RuleBasedCollator) Collator.getInstance();
			setProps(parseProps(uri));
		}

		private Properties parseProps(string uri)
		{
			java.net.URI uu;
			try
			{
				uu = new java.net.URI(uri);
			}
			catch (java.net.URISyntaxException e)
			{
				throw new XPathException(e);
			}
			List<string> unknownKeywords = new List<string>();
			Properties props = new Properties();
			// The raw query is percent-decoded before it is split. A decoded ';' or '=' inside a
			// value would therefore act as a separator.
			string query = net.sf.saxon.value.AnyURIValue.decode(uu.getRawQuery());   // not really needed, they are expected to be ASCII
			// A missing or empty query leaves props empty, so every collator setting keeps its
			// default.
			if (query != null && !"".Equals(query))
			{    // they will be, because (;,=) are excluded from unreserved characters.
				//  Spec says: URI syntax needs to be more rigorous to allow ;,= within escaped values
				string[] parameters = query.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string param in parameters)
				{
					string[] keyPairVal = param.Split('=');
					if (keyPairVal.Length < 2)
					{
						error("parameter without a value: " + param);
					}
					// Unknown keywords are still stored in props. They are only recorded here so
					// they can be reported when fallback=no.
					if (!keys.contains(keyPairVal[0]))
					{
						unknownKeywords.Add(keyPairVal[0]);
					}
					props.setProperty(keyPairVal[0], keyPairVal[1]);
				}
			}
			string fallback = props.getProperty("fallback");
			// Unknown parameters are an error only when fallback=no is given. Otherwise they are
			// silently ignored.
			if (fallback != null && (fallback.Equals("no")) && unknownKeywords.Count != 0)
			{
				string message = unknownKeywords.Count <= 1 ? "unknown parameter:" : "unknown parameters:";
				foreach (string str in unknownKeywords)
				{
					message = (message + str + " ");
				}
				error(message);
			}
			return props;
		}

		/// <summary>
		/// Set properties of the collation. These may come either from the query part
		/// of the collation URI, or (in XQuery) they may be passed in the form of a configuration
		/// object called CollationProperties. This method is provided to allow implementations
		/// to be cached and reused.
		/// </summary>
		/// <param name="props"> The set of properties and their required values. </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> if the properties are invalid </exception>
		public virtual void setProps(Properties props)
		{
			// With 0 (fallback=yes or absent), invalid values for most properties are ignored.
			// With 1 (fallback=no), they raise FOCH0002.
			int fallbackLevel = 0;
			string fb = props.getProperty("fallback");
			if (fb != null)
			{
				switch (fb)
				{
				case "yes":
					break;
				case "no":
					fallbackLevel = 1;
					break;
				default:
					// An unrecognised fallback value is always an error, whatever the other
					// settings.
					error("fallback", "yes|no");
					break;
				}
			}

			string lang = props.getProperty("lang");
			if (lang != null && !"".Equals(lang))
			{
				// The lang check runs even when fallback is yes, so a malformed language tag
				// always fails.
				net.sf.saxon.type.ValidationFailure f = StringConverter.StringToLanguage.INSTANCE.validate(lang);
				if (f != null)
				{
					error("lang", "a valid language code");
				}
				string country = "";
				string variant = "";
				// For example, "de-DE-x" splits into language "de", country "DE" and variant "x".
				// Any components after the third are dropped.
				string[] comp = lang.Split('-');
				string language = comp[0];
				if (comp.Length > 1)
				{
					country = comp[1];
				}
				if (comp.Length > 2)
				{
					variant = comp[2];
				}
				Locale locale = new Locale(language, country, variant);
				// This replaces uca entirely, so settings applied earlier would be lost. All later
				// properties are applied to this new instance.
				uca = (RuleBasedCollator) Collator.getInstance(locale);
			}

			string version = props.getProperty("version");
			if (version != null)
			{
				try
				{
					VersionInfo v = VersionInfo.getInstance(version);
					VersionInfo icuVersion = uca.getUCAVersion();
					// A requested version older than or equal to ICU's UCA version is accepted as
					// is. A newer one fails only under fallback=no.
					if ((v.compareTo(icuVersion) > 0) && fallbackLevel != 0)
					{
						error("requesting UCA version " + v.ToString() + ", implementation supports UCA version " + icuVersion.ToString());
					}
				}
				catch (java.lang.IllegalArgumentException)
				{
					if (fallbackLevel != 0)
					{
						error("version number format incorrect:" + version);
					}
				}
			}


			string strength = props.getProperty("strength");

			if (strength != null)
			{
				switch (strength)
				{
				case "primary":
				case "1":
					setStrength(Collator.PRIMARY);
					break;
				case "secondary":
				case "2":
					setStrength(Collator.SECONDARY);
					break;
				case "tertiary":
				case "3":
					setStrength(Collator.TERTIARY);
					break;
				case "quaternary":
				case "4":
					setStrength(Collator.QUATERNARY);
					break;
				case "identical":
				case "5":
					setStrength(Collator.IDENTICAL);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("strength", "primary|secondary|tertiary|quaternary|identical|1|2|3|4|5", strength);
					}
					break;
				}
			}

			// maxVariable sets the last reorder group treated as variable. It affects
			// getVariableTop, which is read at the end of this method.
			string maxVariable = props.getProperty("maxVariable");
			if (maxVariable != null)
			{
				if (maxVariable.Equals("space"))
				{
					uca.setMaxVariable(Collator.ReorderCodes.__Fields.SPACE);
				}
				else if (maxVariable.Equals("punct"))
				{
					uca.setMaxVariable(Collator.ReorderCodes.__Fields.PUNCTUATION);
				}
				else if (maxVariable.Equals("symbol"))
				{
					uca.setMaxVariable(Collator.ReorderCodes.__Fields.SYMBOL);
				}
				else if (maxVariable.Equals("currency"))
				{
					uca.setMaxVariable(Collator.ReorderCodes.__Fields.CURRENCY);
				}
				else if (fallbackLevel != 0)
				{
					error("maxVariable", "space|punct|symbol|currency");
				}
			}

			string alternate = props.getProperty("alternate");
			if (alternate != null)
			{
				switch (alternate)
				{
				case "non-ignorable":
					uca.setAlternateHandlingShifted(false);
					break;
				case "shifted":
					uca.setAlternateHandlingShifted(true);
					break;
				case "blanked":
					uca.setAlternateHandlingShifted(true);
					// "blanked" is shifted handling without the quaternary level. A requested
					// quaternary strength is lowered to tertiary here, overriding the strength
					// handled above.
					if ("quaternary".Equals(props.getProperty("strength")))
					{
						setStrength(Collator.TERTIARY);
					}
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("alternate", "non-ignorable|shifted|blanked", alternate);
					}
					break;
				}
			}

			string backwards = props.getProperty("backwards");
			if (backwards != null)
			{
				switch (backwards)
				{
				case "no":
					uca.setFrenchCollation(false);
					break;
				case "yes":
					uca.setFrenchCollation(true);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("backwards", "yes|no");
					}
					break;
				}

			}

			string normalization = props.getProperty("normalization");
			if (normalization != null)
			{
				switch (normalization)
				{
				case "no":
					uca.setDecomposition(Collator.NO_DECOMPOSITION);
					break;
				case "yes":
					uca.setDecomposition(Collator.CANONICAL_DECOMPOSITION);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("normalization", "yes|no");
					}
					break;
				}
			}

			string caseLevel = props.getProperty("caseLevel");
			if (caseLevel != null)
			{
				switch (caseLevel)
				{
				case "no":
					uca.setCaseLevel(false);
					break;
				case "yes":
					uca.setCaseLevel(true);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("caseLevel", "yes|no");
					}
					break;
				}
			}

			string caseFirst = props.getProperty("caseFirst");
			if (caseFirst != null)
			{
				switch (caseFirst)
				{
				case "lower":
					// Only the requested flag is set. Neither branch clears the opposite setting.
					uca.setLowerCaseFirst(true);
					break;
				case "upper":
					uca.setUpperCaseFirst(true);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("caseFirst", "upper|lower");
					}
					break;
				}
			}

			string numeric = props.getProperty("numeric");
			if (numeric != null)
			{
				switch (numeric)
				{
				case "no":
					uca.setNumericCollation(false);
					break;
				case "yes":
					uca.setNumericCollation(true);
					break;
				default:
					if (fallbackLevel != 0)
					{
						error("numeric", "yes|no");
					}
					break;
				}
			}

			string reorder = props.getProperty("reorder");
			if (reorder != null)
			{
				List<int> resultList = new List<int>();
				// Empty entries are dropped. For example, "Latn,,digit" yields two codes, and
				// unrecognised codes are skipped unless fallback=no.
				string[] code = reorder.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string reord in code)
				{
					if (reord.Equals("space"))
					{
						resultList.Add(Collator.ReorderCodes.__Fields.SPACE);
					}
					else if (reord.Equals("punct"))
					{
						resultList.Add(Collator.ReorderCodes.__Fields.PUNCTUATION);
					}
					else if (reord.Equals("symbol"))
					{
						resultList.Add(Collator.ReorderCodes.__Fields.SYMBOL);
					}
					else if (reord.Equals("currency"))
					{
						resultList.Add(Collator.ReorderCodes.__Fields.CURRENCY);
					}
					else if (reord.Equals("digit"))
					{
						resultList.Add(Collator.ReorderCodes.__Fields.DIGIT);
					}
					else if (reord.Length == 4)
					{
						// A four-character value is looked up as a script name, and only the first
						// code returned is used.
						int[] rc = UScript.getCode(reord);
						if (rc != null)
						{
							resultList.Add(rc[0]);
						}
						else
						{
							if (fallbackLevel != 0)
							{
								error("reorder-code", "space|punct|symbol|currency|digit or 4-character script");
							}
						}
					}
					else
					{
						if (fallbackLevel != 0)
						{
							error("reorder-code", "space|punct|symbol|currency|digit or 4-character script");
						}
					}
				}
				// Copy into an int[] because setReorderCodes takes a Java-style int array.
				int[] array = new int[resultList.Count];
				int index = 0;
				foreach (int code2 in resultList)
				{
					array[index++] = code2;
				}

				uca.setReorderCodes(array);
			}

			// This must run last because the variable top depends on maxVariable and on the
			// collator chosen by lang. The Primary and Tertiary matchers read maxIgnorable[0] as
			// their threshold for ignorable elements.
			int max = uca.getVariableTop();
			maxIgnorable = new int[]{max, max, max, max, 0};
		}

		/// <summary>
		/// Throw a collation URI error
		/// </summary>
		/// <param name="msg"> The error message to be displayed </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> always </exception>
		private void error(string msg)
		{
			throw new XPathException("Error in UCA Collation URI " + uri + ": " + msg, "FOCH0002");
		}

		/// <summary>
		/// Throw a collation URI error caused by a problem with a particular property </summary>
		/// <param name="key"> The property name </param>
		/// <param name="value"> The set of legal values </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> always </exception>
		private void error(string key, string value)
		{
			error("value of " + key + " must be " + value);
		}

		/// <summary>
		/// Throw a collation URI error caused by a problem with a particular property </summary>
		/// <param name="key"> The property name </param>
		/// <param name="value"> The set of legal values </param>
		/// <param name="err"> The erroneous property value </param>
		/// <exception cref="net.sf.saxon.trans.XPathException"> always </exception>
		private void error(string key, string value, string err)
		{
			error("value of " + key + " must be " + value + ", requested was:" + err);
		}

		/// <summary>
		/// Set Java property for strength.
		/// </summary>
		/// <param name="newStrength"> - new Strength </param>
		public virtual void setStrength(int newStrength)
		{
			uca.setStrength(newStrength);
		}

		/// <summary>
		/// Get CollationKey for the supplied string
		/// </summary>
		/// <param name="source"> the string to be converted to a collation key </param>
		/// <returns> The CollationKey object for given string and set of properties. </returns>
		public virtual java.text.CollationKey getCollationKey(string source)
		{
			// The ICU key bytes are wrapped as a string decoded as ISO-8859-1, which maps each
			// byte to one char and so keeps distinct keys distinct.
			return new UcaCollationKeyUsingIcu(source, System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(uca.getCollationKey(source).toByteArray()));
		}

		/// <summary>
		/// Get the RuleBasedCollator that does the underlying work. Needed for subclasses.
		/// @return the underlying rule-based collator
		/// </summary>
		public virtual RuleBasedCollator getRuleBasedCollator()
		{
			return uca;
		}

		/// <summary>
		/// Class to make the strength settings easier.
		/// </summary>
		public interface Strength
		{
			int compare(int i1, int i2);
			bool isIgnored(int i);
		}

		/// <summary>
		/// This is built lazily on the first substring operation and never rebuilt. A later
		/// setStrength does not change the matcher already in use.
		/// </summary>
		private Strength strengthLevel;

		/// <summary>
		/// Helper function collationContains(str1,str2): implemented as
		/// indexOf(str1,str2) &gt;= 0
		/// and used by
		/// contains(str1,str2) {collationContains(str1,str2) }
		/// </summary>
		/// <param name="iter1"> CollationElementIterator for string to be searched </param>
		/// <param name="iter2"> CollationElementIterator for string to be searched for </param>
		/// <param name="matchEnds"> if non-null and there is a match, score[0] should be set to the start
		///                  position of the match in the target, and score[1] to the offset one greater
		///                  than the end of the match </param>
		/// <param name="reverse"> If true, find the last match (reverse=true) </param>
		/// <returns> returns true if it contains the string to be searched </returns>
		private bool collationContains(CollationElementIterator iter1, CollationElementIterator iter2, int[] matchEnds, bool reverse)
		{
			// When true, the search continues past each match and succeeds only when the pattern
			// ends exactly at the end of the source. That gives endsWith semantics.
			bool alternative = reverse;
			makeStrengthObject();
			int startingElement; //forwardsorder
			do
			{
				// Skip leading ignorable elements of the pattern so they do not have to match
				// anything in the source.
				startingElement = iter2.next();
			} while (strengthLevel.isIgnored(startingElement));

			//shortcut if target is of zero-length
			if (startingElement == CollationElementIterator.NULLORDER)
			{
				return true;
			}

			// -1 is the comparison value before any source element is read, so the first pass
			// fetches from iter1.
			int offset = -1; //backwardsorder - collation element strength independent

			//establishes earliest start point for the source iter1.
			while (true)
			{
				if (strengthLevel.compare(offset, startingElement) != 0)
				{
					do
					{
						offset = iter1.next();
					} while (strengthLevel.isIgnored(offset));
					if (offset == CollationElementIterator.NULLORDER)
					{
						return false;
					}
					continue;
				}

				// This is the source offset just after the element that matched the pattern's
				// first element. matchEnds[0] below subtracts one to get the start, which assumes
				// that element came from a single char.
				int matchStart = iter1.getOffset();
				if (collationStartsWith(iter1, iter2))
				{
					// we've found a match: if searching forwards, go for the first match.
					// If backwards, unwind the search to find the last match
					if (alternative)
					{
						// In reverse mode a match counts only if nothing non-ignorable follows it.
						// Otherwise the search restarts just after matchStart to look for a later
						// match.
						do
						{
							offset = iter1.next();
						} while (strengthLevel.isIgnored(offset));
						if (offset == CollationElementIterator.NULLORDER)
						{
							return true;
						}
					}
					else
					{
						if (matchEnds != null)
						{
							matchEnds[0] = matchStart - 1;
							matchEnds[1] = iter1.getOffset();
						}
						return true;
					}
				}

				// Rewind the source to just after the candidate start. If setOffset lands
				// elsewhere, for example inside a contraction, one extra element is consumed so
				// the scan still moves forward.
				iter1.setOffset(matchStart);
				if (iter1.getOffset() != matchStart)
				{
					iter1.next();
				}
				// The pattern restarts from its first non-ignorable element for every candidate
				// position.
				iter2.reset();
				offset = -1; // backwardsorder /* collation element strength */;
				do
				{
					startingElement = iter2.next();
				} while (strengthLevel.isIgnored(startingElement));
			}
		}

		/// <summary>
		/// Helper function collationStartsWith(str1,str2): returns true if str1
		/// starts with str2, both described in terms of CollationElementIterators
		/// </summary>
		/// <param name="iter1"> string to be searched </param>
		/// <param name="iter2"> pattern to be searched for </param>
		/// <returns> true if iter1 starts with iter2 </returns>
		private bool collationStartsWith(CollationElementIterator iter1, CollationElementIterator iter2)
		{
			makeStrengthObject();
			while (true)
			{
				int collElem = iter2.next();
				if (strengthLevel.isIgnored(collElem))
				{
					// Ignorable pattern elements are skipped. NULLORDER is never ignorable in any
					// Strength, so the loop still ends.
					continue;
				}
				/* We have successfully reached the end of the pattern */
				if (collElem == CollationElementIterator.NULLORDER)
				{
					return true;
				}
				int sourceElem;
				do
				{ //sourceElem == forwardsorder
					sourceElem = iter1.next();
				} while (strengthLevel.isIgnored(sourceElem));
				// The source ran out before the pattern did, so the source cannot start with it.
				if (sourceElem == CollationElementIterator.NULLORDER)
				{
					return false;
				}

				if (strengthLevel.compare(sourceElem, collElem) != 0)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Make an object to handle comparisons at a particular strength level.
		/// </summary>
		private void makeStrengthObject()
		{
			if (strengthLevel == null)
			{

				// Quaternary and identical strengths both fall back to full collation-element
				// equality, as done by Identical.
				switch (getStrength())
				{

				case Collator.PRIMARY:
					strengthLevel = new Primary(this);
					break;
				case Collator.SECONDARY:
					strengthLevel = new Secondary(this);
					break;
				case Collator.TERTIARY:
					strengthLevel = new Tertiary(this);
					break;
				default:
					strengthLevel = new Identical(this);
					break;

				}
			}
		}

		/// <summary>
		/// Returns The collation strength used to compare two string values.
		/// @return - <code>Collator.PRIMARY</code>, <code>Collator.SECONDARY</code>,
		///  <code>Collator.TERTIARY</code>, <code>Collator.QUATERNARY</code> or <code>Collator.IDENTICAL</code>.
		/// </summary>
		public virtual int getStrength()
		{
			return uca.getStrength();
		}

		/// <summary>
		/// Get the collator version (as a string). This method is not used by Saxon itself,
		/// but it is needed to create the xsl:collation element in diagnostic stylesheets.
		/// </summary>
		/// <returns> the version of the Unicode Collation Algorithm used by this collator </returns>

		public static string getUCAVersion()
		{
			VersionInfo v = Collator.getInstance().getUCAVersion();
			return Integer.toString(v.getMajor()) + "." + Integer.toString(v.getMinor()) + "." + Integer.toString(v.getMilli()) + "." + Integer.toString(v.getMicro());
		}

		/// <summary>
		/// Get a list of available languages.
		/// </summary>
		/// <returns> An array of strings describing the supported collation locales, each in the
		/// format <code>languageTag;displayName</code> </returns>

		public static string[] getLocales()
		{
			List<string> temp = new List<string>();

			Locale[] list = Collator.getAvailableLocales();
			foreach (Locale loc in list)
			{
				// Each entry has the form "tag;display name", for example "en;English".
				temp.Add(new StringBuilder().Append(ICULibrary.getLanguageTag(loc)).Append(";").Append(loc.getDisplayName()).ToString());
			}

			return temp.ToArray();
		}

		/// <summary>
		/// Human-readable interpretation of the collation properties.
		/// </summary>

		public virtual string show()
		{
			if (uca != null)
			{
				return " UCAversion=" + uca.getUCAVersion() + " Version=" + uca.getVersion() + " lang=" + uca.getLocale(ULocale.ACTUAL_LOCALE) + " french=" + java.lang.Boolean.toString(uca.isFrenchCollation()) + " lowerFirst=" + java.lang.Boolean.toString(uca.isLowerCaseFirst()) + " upperFirst=" + java.lang.Boolean.toString(uca.isUpperCaseFirst()) + " strength=" + uca.getStrength();
			}
			return "No RuleBasedCollator initialised";
		}

		public override int hashCode()
		{
			// The hash depends only on the collator state, which is derived from the URI
			// properties.
			return uca.hashCode();
		}

		public virtual ULocale getLocale()
		{
			return uca.getLocale(ULocale.ACTUAL_LOCALE);
		}

		/// <summary>
		/// Compare two strings for equality according to the collation.
		/// </summary>
		/// <param name="s1"> the first string to be compared </param>
		/// <param name="s2"> the second string to be compared </param>
		/// <returns> true if the strings are deemed equal </returns>

		public virtual bool comparesEqual(CharSequence s1, CharSequence s2)
		{
			return uca.compare(s1.toString(), s2.toString()) == 0;
		}

		/// <summary>
		/// Get the collation URI (as used in the xsl:collation element).
		/// @return the collation URI
		/// </summary>
		public virtual string getCollationURI()
		{
			return uri;
		}

		/// <summary>
		/// Compare two strings according to the collation. </summary>
		/// <param name="o1"> the first string </param>
		/// <param name="o2"> the second string </param>
		/// <returns> -1 if the first string precedes the second, 0 if they are deemed equal, +1 if the first
		/// string follows the second. </returns>

		public virtual int compareStrings(CharSequence o1, CharSequence o2)
		{
			return uca.compare(o1.toString(), o2.toString());
		}

		/// <summary>
		/// Get a key that can be compared using the collation (or may be identical to the
		/// sort key itself)
		/// </summary>
		/// <param name="s"> the value to get the key for </param>
		/// <returns> the key. The type must be one of the permitted types for keys returned
		/// by the extension(XPath) function element. </returns>

		public virtual AtomicMatchKey getCollationKey(CharSequence s)
		{
			java.text.CollationKey key = getCollationKey(s.toString());
			return new CollationMatchKey(key);
		}

		public virtual bool contains(string s1, string s2)
		{
			// Fresh iterators are created on each call because collationContains advances and
			// resets them.
			RuleBasedCollator coll = getRuleBasedCollator();
			CollationElementIterator iter1 = coll.getCollationElementIterator(s1);
			CollationElementIterator iter2 = coll.getCollationElementIterator(s2);
			return collationContains(iter1, iter2, null, false);
		}

		public virtual bool endsWith(string s1, string s2)
		{
			RuleBasedCollator coll = getRuleBasedCollator();
			CollationElementIterator iter1 = coll.getCollationElementIterator(s1);
			CollationElementIterator iter2 = coll.getCollationElementIterator(s2);
			// The reverse flag makes this succeed only for a match that ends the source string.
			return collationContains(iter1, iter2, null, true);
		}

		public virtual bool startsWith(string s1, string s2)
		{
			RuleBasedCollator coll = getRuleBasedCollator();
			CollationElementIterator iter1 = coll.getCollationElementIterator(s1);
			CollationElementIterator iter2 = coll.getCollationElementIterator(s2);
			// This compares only from the start of s1. Ignorables at the start of either string
			// are skipped inside collationStartsWith.
			return collationStartsWith(iter1, iter2);
		}

		public virtual string substringAfter(string s1, string s2)
		{
			RuleBasedCollator coll = getRuleBasedCollator();
			CollationElementIterator iter1 = coll.getCollationElementIterator(s1);
			CollationElementIterator iter2 = coll.getCollationElementIterator(s2);
			// collationContains fills this with the match start and the offset just after the
			// match.
			int[] fromTo = new int[2];
			bool found = collationContains(iter1, iter2, fromTo, false);
			if (found)
			{
				// This returns the text after the first match. If s2 is empty, fromTo is never
				// filled, so the whole of s1 is returned.
				return s1.Substring(fromTo[1]);
			}
			else
			{
				// With no match the result is the empty string, as in substring-after.
				return "";
			}
		}

		public virtual string substringBefore(string s1, string s2)
		{
			RuleBasedCollator coll = getRuleBasedCollator();
			CollationElementIterator iter1 = coll.getCollationElementIterator(s1);
			CollationElementIterator iter2 = coll.getCollationElementIterator(s2);
			int[] fromTo = new int[2];
			bool found = collationContains(iter1, iter2, fromTo, false);
			if (found)
			{
				// This returns the text before the first match. If s2 is empty, fromTo stays {0,0}
				// and the result is "".
				return s1.Substring(0, fromTo[0] - 0);
			}
			else
			{
				return "";
			}
		}

		private string show(int order)
		{
			// This formats a collation element as primary/secondary/tertiary weights, for example
			// "5/1/2".
			return "" + CollationElementIterator.primaryOrder(order) + "/" + CollationElementIterator.secondaryOrder(order) + "/" + CollationElementIterator.tertiaryOrder(order);
		}

		public class Identical : java.lang.Object, UcaCollatorUsingIcu.Strength
		{
			private readonly UcaCollatorUsingIcu outerInstance;

			public Identical(UcaCollatorUsingIcu outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual int compare(int ce1, int ce2)
			{
				// Identical compares the whole element value, so every level must agree and
				// nothing is ignored.
				return Integer.compare(ce1, ce2);
			}

			public virtual bool isIgnored(int ce)
			{
				return false;
			}
		}

		public class Primary : java.lang.Object, UcaCollatorUsingIcu.Strength
		{
			private readonly UcaCollatorUsingIcu outerInstance;

			public Primary(UcaCollatorUsingIcu outerInstance)
			{
				this.outerInstance = outerInstance;
			}


			public virtual int compare(int ce1, int ce2)
			{
				return Integer.compare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
			}

			public virtual bool isIgnored(int ce)
			{
				// Primary skips elements with zero primary weight or below the variable top.
				// NULLORDER is never skipped, so it can end a scan.
				return ce != CollationElementIterator.NULLORDER && (CollationElementIterator.primaryOrder(ce) == 0 || ce < outerInstance.maxIgnorable[0]);
			}
		}

		public class Secondary : java.lang.Object, UcaCollatorUsingIcu.Strength
		{
			private readonly UcaCollatorUsingIcu outerInstance;

			public Secondary(UcaCollatorUsingIcu outerInstance)
			{
				this.outerInstance = outerInstance;
			}


			public virtual int compare(int ce1, int ce2)
			{
				int cmp = Integer.compare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
				if (cmp == 0)
				{
					return Integer.compare(CollationElementIterator.secondaryOrder(ce1), CollationElementIterator.secondaryOrder(ce2));
				}
				else
				{
					return cmp;
				}
			}

			public virtual bool isIgnored(int ce)
			{
				// Secondary ignores nothing, so variable elements take part in matching at this
				// strength.
				return false;
			}
		}

		public class Tertiary : java.lang.Object, UcaCollatorUsingIcu.Strength
		{
			private readonly UcaCollatorUsingIcu outerInstance;

			public Tertiary(UcaCollatorUsingIcu outerInstance)
			{
				this.outerInstance = outerInstance;
			}


			public virtual int compare(int ce1, int ce2)
			{
				int cmp = Integer.compare(CollationElementIterator.primaryOrder(ce1), CollationElementIterator.primaryOrder(ce2));
				if (cmp == 0)
				{
					cmp = Integer.compare(CollationElementIterator.secondaryOrder(ce1), CollationElementIterator.secondaryOrder(ce2));
					if (cmp == 0)
					{
						return Integer.compare(CollationElementIterator.tertiaryOrder(ce1), CollationElementIterator.tertiaryOrder(ce2));
					}
					else
					{
						return cmp;
					}
				}
				else
				{
					return cmp;
				}
			}

			public virtual bool isIgnored(int ce)
			{
				// Tertiary skips elements with a low secondary weight and a primary weight below
				// the variable top's primary. NULLORDER is kept so scans terminate.
				return ce != CollationElementIterator.NULLORDER && CollationElementIterator.secondaryOrder(ce) < 6 && CollationElementIterator.primaryOrder(ce) < CollationElementIterator.primaryOrder(outerInstance.maxIgnorable[0]);
			}
		}

		private int[] maxIgnorable;

		/// <summary>
		/// These are the only keywords that count as known in parseProps. Any other keyword is
		/// reported when fallback=no.
		/// </summary>
		private static string[] keywords = new string[] {"fallback", "lang", "version", "strength", "alternate", "backwards", "normalization", "maxVariable", "caseLevel", "caseFirst", "numeric", "reorder"};

		private static java.util.Set keys = new java.util.HashSet(java.util.Arrays.asList(keywords));
	}

}
