using System;
using System.Text.RegularExpressions;

namespace com.weldelia.config.pe
{
	using AbstractCalendarSystem = net.sf.saxon.expr.number.AbstractCalendarSystem;
	using AbstractNumberer = net.sf.saxon.expr.number.AbstractNumberer;
	using Configuration = net.sf.saxon.Configuration;
	using RuleBasedNumberFormat = com.ibm.icu.text.RuleBasedNumberFormat;
	using SimpleDateFormat = com.ibm.icu.text.SimpleDateFormat;
	using DateFormat = com.ibm.icu.text.DateFormat;
	using Collator = com.ibm.icu.text.Collator;
	using GregorianCalendar = com.ibm.icu.util.GregorianCalendar;
	using ULocale = com.ibm.icu.util.ULocale;
	using VersionInfo = com.ibm.icu.util.VersionInfo;
	using ArrayList = java.util.ArrayList;
	using Arrays = java.util.Arrays;
	using HashMap = java.util.HashMap;
	using Locale = java.util.Locale;
	using ConcurrentHashMap = java.util.concurrent.ConcurrentHashMap;
	using ThreadLocal = java.lang.ThreadLocal;
	using Character = java.lang.Character;

	/// <summary>
	/// ICUNumbererPE provides number and date/time formatting using ICU datasets
	/// It is also responsible for providing lists of available locales and number formats
	/// </summary>

  public class ICUNumbererPE : AbstractNumberer {

    private const string spelloutCardinalPattern = "%spellout-cardinal";
    private const string spelloutOrdinalPattern = "%spellout-ordinal";
    private const string spelloutNumberingPattern = "%spellout-numbering";
    private const string numberOrdinalPattern = "%digits-ordinal";
    private string useCardinal;
    private string useOrdinal;
    private string useNumberOrdinal;
    private ConcurrentHashMap /*<string, string>*/ ordinalParamIndex = new ConcurrentHashMap(/*<string, string>*/);
    internal ArrayList/*<string>*/ spelloutCardinalRulesets = new ArrayList/*<string>*/();
    internal ArrayList/*<string>*/ spelloutOrdinalRulesets = new ArrayList/*<string>*/();
    internal ArrayList/*<string>*/ spelloutNumberingRulesets = new ArrayList/*<string>*/();
    internal ArrayList/*<string>*/ numberOrdinalRulesets = new ArrayList/*<string>*/();
    private Locale locale;
    private Locale fallbackLocale;
    private const string DAY_FULL = "EEEE";
    private const string DAY_SHORT = "EEE";
    private const string DAY_NARROW = "EEEEE";
    private const string DAY_SHORT2 = "EEEEEE";
    private const string MONTH_FULL = "MMMM";
    private const string MONTH_SHORT = "MMM";
    private const string MONTH_NARROW = "MMMMM";

    // Ruleset revisions, in order of preference, tried when choosing the cardinal,
    // ordinal and digit-ordinal rulesets for the locale
    private static readonly string[] preferences = { "-verbose", "", "-native", "-neuter", "-feminine", "-masculine" };

    // Format strings for month and day names
    private static readonly string[] formats = { MONTH_FULL, MONTH_SHORT, MONTH_NARROW, DAY_FULL, DAY_SHORT, DAY_NARROW, DAY_SHORT2 };
    private RuleBasedNumberFormat rbnf = null;
    private RuleBasedNumberFormat rbnfNumber = null;
    /// @field ThreadLocal<Map<string, SimpleDateFormat>>
    private ThreadLocal simpleDateFormats = new ThreadLocal();

    // The following table is used to map from the private use codes of the language tag
    // to the names of the ICU rulesets

    private static HashMap schemeCodes = new HashMap();

    /// <summary>
    /// Maps the private-use codes of a language tag to ICU ruleset names. Only exact codes match,
    /// so a combined string such as "scf-sof" finds nothing.
    /// </summary>
    static ICUNumbererPE()
    {
        schemeCodes .put ("do", numberOrdinalPattern);
        schemeCodes .put ("dof", "%digits-ordinal-feminine");
        schemeCodes .put ("dom", "%digits-ordinal-masculine");
        schemeCodes .put ("doma", "%digits-ordinal-masculine-adjective");
        schemeCodes .put ("don", "%digits-ordinal-neuter");
        schemeCodes .put ("dor", "%digits-ordinal-reale");
        schemeCodes .put ("sc", spelloutCardinalPattern);
        schemeCodes .put ("sca", "%spellout-cardinal-alternate2");
        schemeCodes .put ("scf", "%spellout-cardinal-feminine");
        schemeCodes .put ("scfbc", "%spellout-cardinal-feminine-before-consonant");
        schemeCodes .put ("scfi", "%spellout-cardinal-financial");
        schemeCodes .put ("scm", "%spellout-cardinal-masculine");
        schemeCodes .put ("scmbc", "%spellout-cardinal-masculine-before-consonant");
        schemeCodes .put ("scn", "%spellout-cardinal-native");
        schemeCodes .put ("scna", "%spellout-cardinal-native-attributive");
        schemeCodes .put ("scne", "%spellout-cardinal-neuter");
        schemeCodes .put ("scr", "%spellout-cardinal-reale");
        schemeCodes .put ("scs", "%spellout-cardinal-sinokorean");
        schemeCodes .put ("scv", "%spellout-cardinal-verbose");
        schemeCodes .put ("sn", spelloutNumberingPattern);
        schemeCodes .put ("snd", "%spellout-numbering-days");
        schemeCodes .put ("snv", "%spellout-numbering-verbose");
        schemeCodes .put ("sny", "%spellout-numbering-year");
        schemeCodes .put ("so", spelloutOrdinalPattern);
        schemeCodes .put ("sof", "%spellout-ordinal-feminine");
        schemeCodes .put ("sofp", "%spellout-ordinal-feminine-plural");
        schemeCodes .put ("som", "%spellout-ordinal-masculine");
        schemeCodes .put ("soma", "%spellout-ordinal-masculine-adjective");
        schemeCodes .put ("somp", "%spellout-ordinal-masculine-plural");
        schemeCodes .put ("son", "%spellout-ordinal-native");
        schemeCodes .put ("sonc", "%spellout-ordinal-native-count");
        schemeCodes .put ("sone", "%spellout-ordinal-neuter");
        schemeCodes .put ("sor", "%spellout-ordinal-reale");
        schemeCodes .put ("sos", "%spellout-ordinal-sinokorean");
        schemeCodes .put ("sosc", "%spellout-ordinal-sinokorean-count");
        schemeCodes .put ("sov", "%spellout-ordinal-verbose");
    }


    public static ICUNumbererPE getNumberer(Locale locale, string privateUseExtension, Configuration config) {
        // The lock is held on the type, so numberers are configured one at a time.
        lock (typeof(ICUNumbererPE)) {

        ICUNumbererPE numberer = new ICUNumbererPE();

        /*
        * Check for private use codes indicating a revision to use for number spell-out.
        */

        string[] variants = (null != privateUseExtension ? privateUseExtension.Split('-') : new string[0]);
        // "hyphen" and "nohyphen" are removed before the rest is joined back, so "scf-hyphen"
        // leaves "scf" for the scheme lookup.
        ArrayList plist = new ArrayList(Arrays.asList(variants));
        bool hyphen = plist.contains("hyphen");
        if (hyphen) plist.remove("hyphen");
        bool nohyphen = plist.contains("nohyphen");
        if (nohyphen) plist.remove("nohyphen");
        string vary = String.Join("-", plist.toArray());
         
        // English gets the unhyphenated subclass unless "hyphen" was requested; the subclass is
        // chosen before config so its overrides apply.
        if (Equals(locale.getLanguage(), "en") && !hyphen) {
            numberer = new ICUNumbererEnUnhyphenated();
        } else if (Equals(locale.getLanguage(), "de")) {
            numberer = new ICUNumberer_de();
        }
        numberer.config(locale, vary, config);

        return numberer;

        }
    }


    protected internal virtual void config(Locale locale, string privateUseExtension, Configuration config) {
        lock (this) {
            // Get the RuleBasedNumberFormat instance for this locale.
            rbnf = new RuleBasedNumberFormat(locale, RuleBasedNumberFormat.SPELLOUT);
            // ICU resolves a locale it has no spell-out rules for to some other language, so a
            // language mismatch here means the request is unsupported; the configured default
            // language is then used for every formatter and for month and day names.
            if (!Equals(rbnf.getLocale(ULocale.ACTUAL_LOCALE).getLanguage(), locale.getLanguage()))
            {
                locale = new Locale(config.getDefaultLanguage());
                // fallbackLocale is set only on this path and stays null otherwise;
                // defaultedLocale reports it, so callers can tell that a substitute language was
                // used.
                fallbackLocale = locale;
                rbnf = new RuleBasedNumberFormat(locale, RuleBasedNumberFormat.SPELLOUT);
            }
            // Built after the fallback so that ordinal suffixes come from the same language as the
            // spelled-out words.
            rbnfNumber = new RuleBasedNumberFormat(locale, RuleBasedNumberFormat.ORDINAL);
            this.locale = locale;
            /*
            * Discover the available rule-sets
            */

            string[] rulesets = rbnf.getRuleSetNames();
            int _i = 0;
            string ruleset;

            while (true) {
                if (_i >= rulesets.Length)
                    break;
                ruleset = rulesets[_i];
                // Prefix matching also collects variants such as "%spellout-ordinal-feminine"
                // under the base pattern.
                if (ruleset.StartsWith(spelloutCardinalPattern, StringComparison.Ordinal)) {
                    spelloutCardinalRulesets.add(ruleset);
                }
                if (ruleset.StartsWith(spelloutOrdinalPattern, StringComparison.Ordinal)) {
                    spelloutOrdinalRulesets.add(ruleset);
                    ordinalParamIndex.put(ruleset, ruleset);
                }
                if (ruleset.StartsWith(spelloutNumberingPattern, StringComparison.Ordinal)) {
                    spelloutNumberingRulesets.add(ruleset);
                }
                _i++;
            }
            rulesets = rbnfNumber.getRuleSetNames();
            _i = 0;
            while (true) {
                if (_i >= rulesets.Length)
                    break;
                ruleset = rulesets[_i];
                if (ruleset.StartsWith(numberOrdinalPattern, StringComparison.Ordinal)) {
                    numberOrdinalRulesets.add(ruleset);
                }
                _i++;
            }

            // Decide which cardinal and ordinal rulesets are to be used, taking the first
            // revision in the list of preferences for which a ruleset exists.

            foreach (string revision in preferences) {
                string match = spelloutOrdinalPattern + revision;
                if (spelloutOrdinalRulesets.contains(match)) {
                    useOrdinal = match;
                    break;
                }
            }

            /*
            * Fall back on "no revision" if all else fails.
            */

            if (useOrdinal == null && spelloutOrdinalRulesets.size() > 0) {
                // First ruleset in the order ICU listed them, used when no preferred revision
                // exists.
                useOrdinal = (string)spelloutOrdinalRulesets.get(0);
            }

            foreach (string revision in preferences) {
                string match = spelloutCardinalPattern + revision;
                if (spelloutCardinalRulesets.contains(match)) {
                    useCardinal = match;
                    break;
                }
            }
            /*
            * Fall back on "no revision" if all else fails.
            */

            if (useCardinal == null && spelloutCardinalRulesets.size() > 0) {
                useCardinal = (string)spelloutCardinalRulesets.get(0);
            }
            foreach (string revision in preferences) {
                string match = numberOrdinalPattern + revision;
                if (numberOrdinalRulesets.contains(match)) {
                    useNumberOrdinal = match;
                    break;
                }
            }

            /*
            * Fall back on "no revision" if all else fails.
            */

            if (useNumberOrdinal == null && numberOrdinalRulesets.size() > 0) {
                useNumberOrdinal = (string)numberOrdinalRulesets.get(0);
            }

            /*
            * Fall back to cardinal if there is no ordinal.
            */

            if (useOrdinal == null) {
                // useOrdinal can still be null here if the locale has no cardinal rulesets either.
                useOrdinal = useCardinal;
            }

            /*
            * Now check whether the user has specified a scheme using the private use part of the
            * language tag.
            */

            if (privateUseExtension != null) {
                string scheme = (string)schemeCodes.get(privateUseExtension);
                if (scheme != null) {
                    // A code is honoured only if this locale actually has the named ruleset;
                    // otherwise the preference-based choice stays in force.
                    if (spelloutCardinalRulesets.contains(scheme) ||
                            spelloutOrdinalRulesets.contains(scheme) ||
                            spelloutNumberingRulesets.contains(scheme) ||
                            numberOrdinalRulesets.contains(scheme)) {
                        // This replaces both the cardinal and the ordinal choice, so a numbering
                        // or ordinal code also changes what toWords produces; useNumberOrdinal is
                        // left unchanged.
                        setScheme(scheme);
                    } else {
                        if (config.isTiming()) {
                            config.getLogger().info("No ICU ruleset" + scheme + " for " + locale.getLanguage());
                        }
                    }
                }
            }

        }
    }

    /// <param name="scheme"> </param>
    private void setScheme(string scheme) {
        useCardinal = scheme;
        useOrdinal = scheme;
    }


    /// <param name="result"> </param>
    /// <returns> the result with any corrections </returns>
    public virtual string postProcess(string result) {
        return result;
    }


  /// <param name="number"> </param>
  /// <returns> the number, in words </returns>

  public override string toWords(long number) {
    // rbnf is null until config has run; without a chosen cardinal ruleset ICU's default spell-out
    // ruleset is used.
    return rbnf == null ? null : postProcess(useCardinal == null
      ? rbnf.format(number)
      : rbnf.format(number, useCardinal));
  }


  /// <param name="words"> </param>
	/// <param name="wordCase"> </param>
	/// <returns> </returns>

  private string wordCase(string words, int wordCase) {
    if (wordCase == UPPER_CASE) {
      return words.ToUpper();
    } else if (wordCase == LOWER_CASE) {
      return words.ToLower();
    } else if (wordCase == TITLE_CASE) {
      // check first whether this number has a mixed case
      // number (this indicates case is already handled for us)
      // were assuming words
      if (words.Length > 1 &&
          Character.isUpperCase(words[0]) &&
          Character.isLowerCase(words[1])) {
        return words;
      }

      var sb = "";
	    bool capitalizeNext = true; //determines whether word should be capitalized
      foreach (char c in words.ToCharArray()) {
        bool isLetter = Character.isLetter(c);
        sb += "" + (isLetter ?
          (capitalizeNext ? Character.toUpperCase(c) :
            Character.toLowerCase(c)) : c);
        // Any non-letter, including a hyphen or a space, makes the next letter upper case:
        // "twenty-one" becomes "Twenty-One".
        capitalizeNext = !isLetter;
      }
      string l = locale.getLanguage();
      // Lower-case the conjunctions which should not be capitalised
      if (Equals(l, "en")) {
        sb = sb.Replace("And", "and");
      } else if (Equals(l, "de")) {
        sb = sb.Replace("Und", "und");
      } else if (Equals(l, "nl")) {
        sb = sb.Replace("Ã‹n", "Ã«n");
      } else if (Equals(l, "af")) {
        sb = sb.Replace("En", "en");
      } else if (Equals(l, "da") || Equals(l, "fo") || Equals(l, "is") || Equals(l, "nb") || Equals(l, "nn")) {
        sb = sb.Replace("Og", "og");
      } else if (Equals(l, "ga")) {
        sb = sb.Replace("A ", "a ");
      } else if (Equals(l, "hr") || Equals(l, "ca")) {
        sb = sb.Replace("I", "i");
      } else if (Equals(l, "bg") || Equals(l, "mk") || Equals(l, "sr")) {
        sb = sb.Replace("Ð˜ ", "Ð¸ ");
      } else if (Equals(l, "mt")) {
        sb = sb.Replace("U", "u");
      } else if (Equals(l, "pt") || Equals(l, "sq")) {
        sb = sb.Replace("E", "e");
      } else if (Equals(l, "ro")) {
        sb = sb.Replace("Åži", "ÅŸi");
      } else if (Equals(l, "ee")) {
        sb = sb.Replace("VÉ”", "vÉ”");
      } else if (Equals(l, "fi")) {
        sb = sb.Replace("At", "at");
      }
      return sb;
    } else {
	    // Case values other than upper, lower and title leave the text as is.
	    return words;
    }
  }


  /// <param name="result"> </param>
  /// <param name="ordinalParam"> </param>
  /// <returns> the result with any corrections </returns>

  public virtual string postProcessOrdinal(string result, string ordinalParam) {
    return result;
  }


    /// <summary>
    /// Format the number as ordinal words, using the ruleset selected by the ordinal parameter.
    /// </summary>
    /// <param name="ordinalParam"> the ordinal value </param>
    /// <param name="number">  </param>
    /// <param name="wordCase">  </param>
    /// <returns> string containing the formatted value </returns>


    public override string toOrdinalWords(string ordinalParam, long number, int wordCase)
    {
        if (rbnf == null)
        {
            return null;
        }

        string result;
        if (ordinalParam == null)
        {
            // With no parameter useOrdinal is used, or the formatter's default ruleset if none was chosen.
            result = useOrdinal == null ? rbnf.format(number) : rbnf.format(number, useOrdinal);
        }
        else
        {
            // This lookup is lock-free. It is seeded in config with every ordinal ruleset name
            // mapped to itself, so a parameter that names a ruleset resolves directly.
            string useOrdinalLocal = (string)ordinalParamIndex.get(ordinalParam);

            if (useOrdinalLocal == null)
            {
                /*
                * Find a ruleset to use. We match it against any sub-ruleset within the ordinal rulesets,
                * to find one which formats 2 as equal to or ending with the string after the '-' or '=' in the parameter
                */
                lock (this)
                {
                    // "-nd" picks the first ordinal ruleset whose spelling of 2 ends with "nd".
                    // The length check rejects a bare "-".
                    if (ordinalParam.StartsWith("-", StringComparison.Ordinal) && ordinalParam.Length >= 2)
                    {
                        string subParam = ordinalParam.Substring(1);
                        foreach (string cop in spelloutOrdinalRulesets)
                        {
                            string test = rbnf.format(2, cop);
                            if (test.EndsWith(subParam, StringComparison.Ordinal))
                            {
                                useOrdinalLocal = cop;
                                // Only successful matches are cached, so a parameter that matches
                                // nothing is searched again on every call.
                                ordinalParamIndex.put(ordinalParam, useOrdinalLocal);
                                break;
                            }
                        }
                    }
                    else if (ordinalParam.StartsWith("2=", StringComparison.Ordinal) && ordinalParam.Length >= 3)
                    {
                        foreach (string cop in spelloutOrdinalRulesets)
                        {
                            string subParam = ordinalParam.Substring(2);
                            string test = rbnf.format(2, cop);
                            if (string.Equals(test, subParam, StringComparison.OrdinalIgnoreCase))
                            {
                                useOrdinalLocal = cop;
                                ordinalParamIndex.put(ordinalParam, useOrdinalLocal);
                                break;
                            }
                        }
                    }
                }
            }

            if (useOrdinalLocal == null)
            {
                useOrdinalLocal = useOrdinal;
            }
            result = rbnf.format(number, useOrdinalLocal);
        }

        // Casing runs first, then postProcess, then the ordinal correction, so overrides see text
        // that is already cased.
        return postProcessOrdinal(postProcess(this.wordCase(result, wordCase)), ordinalParam);
    }




  /// <param name="month"> the month </param>
  /// <returns> the name of the month </returns>
  public override string monthName(int month, int minWidth, int maxWidth) {

    GregorianCalendar calendar = new GregorianCalendar(locale);
    // month is 1-based while the calendar's month field is 0-based, so month 3 becomes index 2,
    // which is March.
    calendar.set(1900, month-1, 1);
    var date = calendar.getTime();
    string s = getDateFormat(MONTH_FULL).format(date);
    // The forms get shorter step by step; the narrowest one is returned even if it is still wider
    // than maxWidth.
    if (s.Length > maxWidth) {
      s = getDateFormat(MONTH_SHORT).format(date);
    }
    if (s.Length > maxWidth) {
      s = getDateFormat(MONTH_NARROW).format(date);
    }
    return wordCase(s, TITLE_CASE);
  }


  /// <summary>
  /// Format the name of a day, limited to the maximum length
  /// </summary>
  /// <param name="day"> </param>
  /// <param name="minWidth"> </param>
  /// <param name="maxWidth"> </param>
  /// <returns> the name of the day </returns>
  public override string dayName(int day, int minWidth, int maxWidth) {
    GregorianCalendar calendar = new GregorianCalendar(locale);
    // Day n is the weekday of January n, 1900. That year began on a Monday, so 1 gives Monday and
    // 7 gives Sunday.
    calendar.set(1900, 0, day);
    var date = calendar.getTime();
    string s = getDateFormat(DAY_FULL).format(date);
    if (s.Length > maxWidth) {
      s = getDateFormat(DAY_SHORT).format(date);
    }
    if (s.Length > maxWidth) {
      // The six-letter pattern is tried before the single-letter narrow one because it is usually
      // longer.
      s = getDateFormat(DAY_SHORT2).format(date);
    }
    if (s.Length > maxWidth) {
      s = getDateFormat(DAY_NARROW).format(date);
    }
    return wordCase(s, TITLE_CASE);
  }



    /// <summary>
    /// Get the date format object for a pattern, creating it if it doesn't already
    /// exist. The formats are held in a thread local map, because SimpleDateFormat
    /// (the underlying ICU class) is not thread-safe.
    /// </summary>
    /// <param name="pattern"> </param>
    /// <returns> the date format </returns>


    private DateFormat getDateFormat(string pattern) {
        lock (this) {
            // @see <a href="http://userguide.icu-project.org/datetime/dateformat">http://userguide.icu-project.org/datetime/dateformat</a>

            Object sdf = simpleDateFormats.get();
            // Each thread gets its own map on first use, keyed by pattern. Every format is built
            // with the locale that config chose.
            HashMap sdf_jht = (HashMap)sdf;
            if (sdf_jht == null) {
                sdf_jht = new HashMap();
                simpleDateFormats.set((Object)sdf_jht);
            }
            SimpleDateFormat df = (SimpleDateFormat)sdf_jht.get(pattern);
            if (df == null) {
                df = new SimpleDateFormat(pattern, locale);
                sdf_jht.put(pattern, df);
            }
            return df;
        }
    }

    public override Locale defaultedLocale() => fallbackLocale;

    /// <summary>
    /// Get the locales available for formatting and parsing dates.
    /// </summary>
    /// <returns> a list of available locales </returns>

    public static string[] getLocales() {
        var locs = new ArrayList();
        Locale[] availableLocales = Collator.getAvailableLocales();

        foreach (Locale loc in availableLocales) {
            // Each entry is the language tag and the display name joined by ';'.
            locs.add(ICULibrary.getLanguageTag(loc) + ";" + loc.getDisplayName());
        }

        return (string[])locs.toArray(new string[locs.size()]);
    }

    public static string[] getPreferences() {
        return preferences;
    }

    /// <summary>
    /// Get a list of the spelled-out numbering systems (rulesets) available for a locale.
    /// </summary>
    /// <param name="loc"> </param>
    /// <returns> an array containing the list </returns>

    public static string[] availableSpelloutNumberings(string loc) {
        RuleBasedNumberFormat rbnf2 = new RuleBasedNumberFormat(new Locale(loc), RuleBasedNumberFormat.SPELLOUT);
        return rbnf2.getRuleSetNames();
    }

    /// <summary>
    /// Get a list of the ordinal numbering systems (rulesets) available for a locale.
    /// </summary>
    /// <param name="loc"> </param>
    /// <returns> an array containing the list </returns>

    public static string[] availableOrdinalNumberings(string loc) {
        RuleBasedNumberFormat rbnf2 = new RuleBasedNumberFormat(new Locale(loc), RuleBasedNumberFormat.ORDINAL);
        return rbnf2.getRuleSetNames();
    }
    public static string realLocale(string loc) {
    RuleBasedNumberFormat rbnf2 = new RuleBasedNumberFormat(new Locale(loc), RuleBasedNumberFormat.SPELLOUT);
    // This is the same language check that config uses to decide whether to fall back.
    return rbnf2.getLocale(ULocale.ACTUAL_LOCALE).getLanguage();
    }

    public static string getICUVersion() {
    VersionInfo v = VersionInfo.ICU_VERSION;
    // Four dot-separated parts: major, minor, milli and micro.
    return Convert.ToString(v.getMajor()) + "." +
            Convert.ToString(v.getMinor()) + "." +
            Convert.ToString(v.getMilli()) + "." +
            Convert.ToString(v.getMicro());
    }

    protected internal override string ordinalSuffix(string ordinalParam, long number) {
        if (rbnfNumber != null) {
            string isEn = useNumberOrdinal == null ? "" : rbnfNumber.format(number, useNumberOrdinal);

            // discard initial characters that represent comma separators or digits
            return Regex.Replace(isEn, "^[,\\d]*\\d", "", RegexOptions.ECMAScript);
        }
        // rbnfNumber is set only by config, so this appears only on an instance that has not been
        // configured.
        return "UNKNOWN";
    }

    public override string toWords(long number, int wordCase ) {
        // toWords(long) has already run postProcess once, so postProcess is applied again here
        // after the case change.
        return postProcess(this.wordCase(toWords(number), wordCase));
    }
}

}
