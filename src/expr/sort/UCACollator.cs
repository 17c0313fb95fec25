/*
 * Builds an ICU rule-based collator from a collation URI and exposes it through the
 * java.text.Collator interface. The URI constructor first creates a default ICU collator.
 * parseProps then splits the URI query into semicolon-separated key=value pairs, and setProps
 * applies each recognised key to that collator, replacing it entirely when a lang is given. The
 * resulting collator is shared by compare, getCollationKey, makeSubstringMatcher and the
 * diagnostic methods, so later setProps or setStrength calls change all of them. Invalid input
 * goes through the error overloads, which throw an XPathException with code FOCH0002; fallback=no
 * makes unknown keys and unrecognised values errors instead of being ignored.
 */
namespace com.weldelia.expr.sort{
    using System;

    public class UCACollator : java.text.Collator
    {
        /// <summary>
        /// The collation URI as given; it appears in every error message and is passed to each
        /// substring matcher. The no-argument constructor leaves it null.
        /// </summary>
        private string uri;
        /// <summary>
        /// The ICU collator that every comparison and key goes through. setProps mutates it in
        /// place, except that a lang value replaces it with a new locale-specific instance.
        /// </summary>
        private com.ibm.icu.text.RuleBasedCollator uca;
        /// <summary>
        /// Parameters parsed from the URI query. It stays null for instances made with the
        /// no-argument constructor, which is why makeSubstringMatcher checks it before reading it.
        /// </summary>
        private java.util.Properties collationProperties;
        /// <summary>
        /// The twelve parameter names that parseProps accepts without treating them as unknown;
        /// keys holds the same names as a set for lookup.
        /// </summary>
        private static string[] keywords;
        private static java.util.Set keys;
        /// <summary>
        /// Caller identity handed to the reflective lookup in getLanguageTag, created lazily by
        /// getCallerId.
        /// </summary>
        private static ikvm.@internal.CallerID callerId;

        /// <summary>
        /// Parses the URI and configures the collator from it. A malformed URI or a bad parameter
        /// surfaces as an XPathException from parseProps or setProps.
        /// </summary>
        public UCACollator(string uri)
        {
            this.uri = uri;
            // The default collator must exist before setProps runs, because setProps only adjusts
            // uca for every key except lang.
            uca = (com.ibm.icu.text.RuleBasedCollator)((object)com.ibm.icu.text.Collator.getInstance());
            collationProperties = parseProps(uri);
            setProps(collationProperties);
        }
        
        /// <summary>
        /// Returns null when numeric collation is on, so callers must handle having no matcher in
        /// that mode. Otherwise the matcher receives the current collator, so settings applied
        /// before this call are reflected in it.
        /// </summary>
        public virtual net.sf.saxon.lib.SubstringMatcher makeSubstringMatcher()
        {
            if (uca.getNumericCollation())
                return null;
            com.weldelia.expr.sort.ICUSubstringMatcher icuSubstringMatcher = new com.weldelia.expr.sort.ICUSubstringMatcher(uri, getRuleBasedCollator());
            // For alternate=blanked the matcher is told which values count as ignorable: the first
            // four slots get the collator's variable top and the last gets 0. Instances without
            // parsed properties skip this.
            if (collationProperties != null && java.lang.String.instancehelper_equals("blanked", collationProperties.getProperty("alternate")))
            {
                int variableTop = uca.getVariableTop();
                icuSubstringMatcher.setMaxIgnorable(new int[5] { variableTop, variableTop, variableTop, variableTop, 0 });
            }
            return icuSubstringMatcher;
        }
        
        /// <summary>
        /// Turns the URI query into Properties; a query lang=de;strength=primary stores lang=de and
        /// strength=primary. The query is percent-decoded before splitting, so decoded characters
        /// take part in the split on ';' and '='.
        /// </summary>
        private java.util.Properties parseProps(string uri)
        {
            java.net.URI uRI;
            try
            {
                uRI = new java.net.URI(uri);
            }
            catch (java.net.URISyntaxException ex)
            {
                // A URI that cannot be parsed is rethrown as an XPathException wrapping the syntax
                // error.
                throw new net.sf.saxon.trans.XPathException(ex);
            }
            java.util.ArrayList unknownKeys = new java.util.ArrayList();
            java.util.Properties properties = new java.util.Properties();
            string rawQuery = net.sf.saxon.value.AnyURIValue.decode(uRI.getRawQuery());
            if (rawQuery != null && java.lang.String.instancehelper_length(rawQuery) > 0)
            {
                string[] pairs = java.lang.String.instancehelper_split(rawQuery, ";");
                int length = pairs.Length;
                for (int i = 0; i < length; i++)
                {
                    string text = pairs[i];
                    string[] keyValue = java.lang.String.instancehelper_split(text, "=");
                    // Java's split drops trailing empty strings, so both strength= and a lone name
                    // yield a one-element array and are rejected here. Because error throws,
                    // keyValue[1] below is only read when it exists. A pair like a=b=c keeps just
                    // b as the value.
                    if (keyValue.Length < 2)
                    {
                        error("parameter without a value: " + text);
                    }
                    // Unknown names are still stored as properties; they only matter when
                    // fallback=no.
                    if (!keys.contains(keyValue[0]))
                        unknownKeys.add(keyValue[0]);
                    properties.setProperty(keyValue[0], keyValue[1]);
                }
            }
            string fallback = properties.getProperty("fallback");
            // Unknown names are rejected only when fallback is exactly no. Example: unknown keys
            // foo and bar give the message unknown parameters:foo bar , with each name followed by
            // a space and no space after the colon.
            if (fallback != null && java.lang.String.instancehelper_equals(fallback, "no") && !unknownKeys.isEmpty())
            {
                string text = ((unknownKeys.size() <= 1) ? ("unknown parameter:") : ("unknown parameters:"));
                // All the work is in the loop's update clause, which appends the next name and a
                // space on each pass; the body is empty.
                for (java.util.Iterator iterator = unknownKeys.iterator(); iterator.hasNext(); text = new java.lang.StringBuilder().append(text).append((string)iterator.next()).append(" ").toString())
                {
                }
                error(text);
            }
            return properties;
        }
        
        /// <summary>
        /// Applies each recognised property to uca in a fixed order; absent keys leave the collator
        /// unchanged, apart from maxVariable. Unrecognised values are ignored unless fallback=no
        /// sets strict. The exception is fallback itself, which must be yes or no in every case.
        /// </summary>
        public virtual void setProps(java.util.Properties props)
        {
            int strict = 0;
            string fallback = props.getProperty("fallback");
            if (fallback != null)
            {
                if (!java.lang.String.instancehelper_equals(fallback, "yes"))
                {
                    if (java.lang.String.instancehelper_equals(fallback, "no"))
                        strict = 1;
                    else
                        error("fallback", "yes|no");
                }
            }
            // A lang value replaces uca with a new locale-specific collator, so this step must
            // come before the other keys or their settings would be lost. The tag is split on '-':
            // de-CH gives language de and country CH, a third subtag becomes the variant, and any
            // further subtags are dropped.
            string lang = props.getProperty("lang");
            if (lang != null && java.lang.String.instancehelper_length(lang) != 0)
            {
                net.sf.saxon.type.StringConverter.StringToLanguage stringConverter = net.sf.saxon.type.StringConverter.STRING_TO_LANGUAGE;
                object o = lang;
                // A failed language check always throws, whatever fallback says.
                net.sf.saxon.type.ValidationFailure validationFailure = stringConverter.validate(java.lang.CharSequence.Cast(o));
                if (validationFailure != null)
                    error("lang", "a valid language code");
                string country = "";
                string variant = "";
                string[] subtags = java.lang.String.instancehelper_split(lang, "-");
                string language = subtags[0];
                if (subtags.Length > 1)
                    country = subtags[1];
                if (subtags.Length > 2)
                    variant = subtags[2];
                java.util.Locale locale = new java.util.Locale(language, country, variant);
                uca = (com.ibm.icu.text.RuleBasedCollator)((object)com.ibm.icu.text.Collator.getInstance(locale));
            }
            // A requested version causes an error only in strict mode, and only when it is newer
            // than the collator's own UCA version; an older or equal one is accepted silently. An
            // unparseable version, which VersionInfo.getInstance rejects with
            // IllegalArgumentException, is likewise an error only when strict.
            string version = props.getProperty("version");
            if (version != null)
            {
                try
                {
                    com.ibm.icu.util.VersionInfo instance = com.ibm.icu.util.VersionInfo.getInstance(version);
                    com.ibm.icu.util.VersionInfo uCAVersion = uca.getUCAVersion();
                    if (instance.compareTo(uCAVersion) > 0 && strict != 0)
                        error(new java.lang.StringBuilder().append("requesting UCA version ").append(instance.toString()).append(", implementation supports UCA version ").append(uCAVersion.toString()).toString());
                }
                catch (java.lang.IllegalArgumentException)
                {
                    if (strict != 0)
                        error(new java.lang.StringBuilder().append("version number format incorrect:").append(version).toString());
                }
            }
            // Names and digits are interchangeable, so strength=2 equals strength=secondary. This
            // goes through the overridden setStrength, which sets uca, and it must run before
            // alternate, which may lower the strength again.
            string strength = props.getProperty("strength");
            if (strength != null)
            {
                if (java.lang.String.instancehelper_equals(strength, "primary") || java.lang.String.instancehelper_equals(strength, "1"))
                    setStrength(com.ibm.icu.text.Collator.PRIMARY);
                else if (java.lang.String.instancehelper_equals(strength, "secondary") || java.lang.String.instancehelper_equals(strength, "2"))
                    setStrength(com.ibm.icu.text.Collator.SECONDARY);
                else if (java.lang.String.instancehelper_equals(strength, "tertiary") || java.lang.String.instancehelper_equals(strength, "3"))
                    setStrength(com.ibm.icu.text.Collator.TERTIARY);
                else if (java.lang.String.instancehelper_equals(strength, "quaternary") || java.lang.String.instancehelper_equals(strength, "4"))
                    setStrength(com.ibm.icu.text.Collator.QUATERNARY);
                else if (java.lang.String.instancehelper_equals(strength, "identical") || java.lang.String.instancehelper_equals(strength, "5"))
                    setStrength(com.ibm.icu.text.Collator.IDENTICAL);
                else if (strict != 0)
                    error("strength", "primary|secondary|tertiary|quaternary|identical|1|2|3|4|5", strength);
            }
            // Named values map to fixed codes, the same four used for those names in reorder
            // below. Without the key the collator gets the punct value, so this default is applied
            // even when the URI had no query. An unrecognised value in non-strict mode leaves the
            // collator's current setting.
            string maxVariable = props.getProperty("maxVariable");
            if (maxVariable != null)
            {
                if (java.lang.String.instancehelper_equals(maxVariable, "space"))
                    uca.setMaxVariable(4096);
                else if (java.lang.String.instancehelper_equals(maxVariable, "punct"))
                    uca.setMaxVariable(4097);
                else if (java.lang.String.instancehelper_equals(maxVariable, "symbol"))
                    uca.setMaxVariable(4098);
                else if (java.lang.String.instancehelper_equals(maxVariable, "currency"))
                    uca.setMaxVariable(4099);
                else if (strict != 0)
                    error("maxVariable", "space|punct|symbol|currency");
            }
            else
            {
                uca.setMaxVariable(4097);
            }
            // blanked is applied as shifted handling, and makeSubstringMatcher checks for blanked
            // separately. Combined with strength=quaternary it lowers the strength to tertiary,
            // overriding the strength step above.
            string alternate = props.getProperty("alternate");
            if (alternate != null)
            {
                if (java.lang.String.instancehelper_equals(alternate, "non-ignorable"))
                    uca.setAlternateHandlingShifted(false);
                else if (java.lang.String.instancehelper_equals(alternate, "shifted"))
                    uca.setAlternateHandlingShifted(true);
                else if (java.lang.String.instancehelper_equals(alternate, "blanked"))
                {
                    uca.setAlternateHandlingShifted(true);
                    if (java.lang.String.instancehelper_equals("quaternary", props.getProperty("strength")))
                        setStrength(com.ibm.icu.text.Collator.TERTIARY);
                }
                else if (strict != 0)
                    error("alternate", "non-ignorable|shifted|blanked", alternate);
            }
            string backwards = props.getProperty("backwards");
            if (backwards != null)
            {
                if (java.lang.String.instancehelper_equals(backwards, "yes"))
                    uca.setFrenchCollation(true);
                else if (java.lang.String.instancehelper_equals(backwards, "no"))
                    uca.setFrenchCollation(false);
                else if (strict != 0)
                    error("backwards", "yes|no");
            }
            string normalization = props.getProperty("normalization");
            if (normalization != null)
            {
                if (java.lang.String.instancehelper_equals(normalization, "yes"))
                    uca.setDecomposition(com.ibm.icu.text.Collator.CANONICAL_DECOMPOSITION);
                else if (java.lang.String.instancehelper_equals(normalization, "no"))
                    uca.setDecomposition(com.ibm.icu.text.Collator.NO_DECOMPOSITION);
                else if (strict != 0)
                    error("normalization", "yes|no");
            }
            string caseLevel = props.getProperty("caseLevel");
            if (caseLevel != null)
            {
                if (java.lang.String.instancehelper_equals(caseLevel, "yes"))
                    uca.setCaseLevel(true);
                else if (java.lang.String.instancehelper_equals(caseLevel, "no"))
                    uca.setCaseLevel(false);
                else if (strict != 0)
                    error("caseLevel", "yes|no");
            }
            string caseFirst = props.getProperty("caseFirst");
            if (caseFirst != null)
            {
                // Each value calls its own setter with true; neither value calls the other setter.
                if (java.lang.String.instancehelper_equals(caseFirst, "upper"))
                    uca.setUpperCaseFirst(true);
                else if (java.lang.String.instancehelper_equals(caseFirst, "lower"))
                    uca.setLowerCaseFirst(true);
                else if (strict != 0)
                    error("caseFirst", "upper|lower");
            }
            string numeric = props.getProperty("numeric");
            if (numeric != null)
            {
                if (java.lang.String.instancehelper_equals(numeric, "yes"))
                    uca.setNumericCollation(true);
                else if (java.lang.String.instancehelper_equals(numeric, "no"))
                    uca.setNumericCollation(false);
                else if (strict != 0)
                    error("numeric", "yes|no");
            }
            // Builds the reorder list in the order given. space, punct, symbol, currency and digit
            // map to fixed codes, and any other four-character entry is looked up with
            // UScript.getCode, using its first result. Unrecognised entries are dropped silently
            // unless strict, so reorder=digit,xx in non-strict mode reorders digits only.
            string reorder = props.getProperty("reorder");
            if (reorder != null)
            {
                java.util.ArrayList arrayList = new java.util.ArrayList();
                string[] codeNames = java.lang.String.instancehelper_split(reorder, ",");
                int count = codeNames.Length;
                for (int i = 0; i < count; i++)
                {
                    string text = codeNames[i];
                    if (java.lang.String.instancehelper_equals(text, "space"))
                        arrayList.add(java.lang.Integer.valueOf(4096));
                    else if (java.lang.String.instancehelper_equals(text, "punct"))
                        arrayList.add(java.lang.Integer.valueOf(4097));
                    else if (java.lang.String.instancehelper_equals(text, "symbol"))
                        arrayList.add(java.lang.Integer.valueOf(4098));
                    else if (java.lang.String.instancehelper_equals(text, "currency"))
                        arrayList.add(java.lang.Integer.valueOf(4099));
                    else if (java.lang.String.instancehelper_equals(text, "digit"))
                        arrayList.add(java.lang.Integer.valueOf(4100));
                    else if (java.lang.String.instancehelper_length(text) == 4)
                    {
                        int[] code;
                        if ((code = com.ibm.icu.lang.UScript.getCode(text)) != null)
                            arrayList.add(java.lang.Integer.valueOf(code[0]));
                        else if (strict != 0)
                            error("reorder-code", "space|punct|symbol|currency|digit or 4-character script");
                    }
                    else if (strict != 0)
                        error("reorder-code", "space|punct|symbol|currency|digit or 4-character script");
                }
                // Copies the boxed list into the int array ICU takes; the copy happens in the
                // loop's update clause and the body is empty.
                int[] reorderCodes = new int[arrayList.size()];
                count = 0;
                for (java.util.Iterator iterator = arrayList.iterator(); iterator.hasNext(); reorderCodes[count++] = ((java.lang.Integer)iterator.next()).intValue())
                {
                }
                uca.setReorderCodes(reorderCodes);
            }
        }

        /// <summary>
        /// Returns the live collator reference, so changes made through it affect this instance.
        /// </summary>
        public virtual com.ibm.icu.text.RuleBasedCollator getRuleBasedCollator()
        {
            return uca;
        }
        
        /// <summary>
        /// Produces a hyphenated tag for a locale. It first calls Locale.toLanguageTag
        /// reflectively, and if that method is missing or the call fails with one of the caught
        /// exceptions, it rebuilds the tag from toString.
        /// </summary>
        private static string getLanguageTag(java.util.Locale loc)
        {
            try
            {
                try
                {
                    object reflected = ikvm.@internal.ClassLiteral<java.util.Locale>.Value.getMethod("toLanguageTag", new java.lang.Class[0], getCallerId()).invoke(loc, new object[0], getCallerId());
                    return (string)reflected;
                }
                catch (java.lang.NoSuchMethodException)
                {
                }
            }
            catch (java.lang.IllegalAccessException)
            {
            }
            catch (java.lang.reflect.InvocationTargetException)
            {
            }
            // The fallback keeps at most language and country: fr stays fr, en_US becomes en-US,
            // and en_US_POSIX is cut at the second underscore to en-US.
            string text = loc.toString();
            int firstUnderscore = java.lang.String.instancehelper_indexOf(text, '_');
            if (firstUnderscore < 0)
                return text;
            int secondUnderscore = java.lang.String.instancehelper_indexOf(text, '_', firstUnderscore + 1);
            if (secondUnderscore < 0)
                return java.lang.String.instancehelper_replace(text, '_', '-');
            return java.lang.String.instancehelper_replace(java.lang.String.instancehelper_substring(text, 0, secondUnderscore), '_', '-');
        }
        
        /// <summary>
        /// All three overloads end here and throw, so no code after an error call runs. The message
        /// is prefixed with the collation URI.
        /// </summary>
        private void error(string msg)
        {
            string s = new java.lang.StringBuilder().append("Error in UCA Collation URI ").append(uri).append(": ").append(msg)
                .toString();
			string code = "FOCH0002";
            throw new net.sf.saxon.trans.XPathException(s, code);
        }
        
        /// <summary>
        /// Produces messages such as value of backwards must be yes|no.
        /// </summary>
        private void error(string param, string expected)
        {
            this.error(new java.lang.StringBuilder().append("value of ").append(param).append(" must be ").append(expected).toString());
        }
        
        /// <summary>
        /// Delegates to uca, so both setProps and external callers change the strength of the
        /// shared collator.
        /// </summary>
        public override void setStrength(int newStrength)
        {
            uca.setStrength(newStrength);
        }

        /// <summary>
        /// Like the two-argument form, but also reports the rejected value after requested was:.
        /// </summary>
        private void error(string param, string expected, string value)
        {
            this.error(new java.lang.StringBuilder().append("value of ").append(param).append(" must be ").append(expected).append(", requested was:")
                .append(value)
                .toString());
        }
        
        /// <summary>
        /// Creates a default collator without parsing a URI. uri and collationProperties stay null,
        /// so an error message would show null for the URI and makeSubstringMatcher skips the
        /// alternate check.
        /// </summary>
        public UCACollator()
        {
            uca = (com.ibm.icu.text.RuleBasedCollator)((object)com.ibm.icu.text.Collator.getInstance());
        }

        /// <summary>
        /// Reports the UCA version of a fresh default ICU collator, not of any configured instance,
        /// as its four components major, minor, milli and micro joined by dots.
        /// </summary>
        public static string getUCAVersion()
        {
            com.ibm.icu.util.VersionInfo version = com.ibm.icu.text.Collator.getInstance().getUCAVersion();
            return new java.lang.StringBuilder().append(java.lang.Integer.toString(version.getMajor())).append(".").append(java.lang.Integer.toString(version.getMinor()))
                .append(".")
                .append(java.lang.Integer.toString(version.getMilli()))
                .append(".")
                .append(java.lang.Integer.toString(version.getMicro()))
                .toString();
        }

        public virtual java.util.Properties getCollationProperties()
        {
            return this.collationProperties;
        }
        
        /// <summary>
        /// Lists every locale ICU offers collation for, each as tag;display name. The tag comes
        /// from getLanguageTag and the name from Locale.getDisplayName in the default locale.
        /// </summary>
        public static string[] getLocales()
        {
            java.util.ArrayList list = new java.util.ArrayList();
            java.util.Locale[] availableLocales = com.ibm.icu.text.Collator.getAvailableLocales();
            int length = availableLocales.Length;
            for (int i = 0; i < length; ++i)
            {
                java.util.Locale locale = availableLocales[i];
                list.add(new java.lang.StringBuilder().append(getLanguageTag(locale)).append(";").append(locale.getDisplayName()).toString());
            }
            return (string[])list.toArray((new string[list.size()]));
        }
        
        /// <summary>
        /// Delegates to uca with all settings applied by setProps.
        /// </summary>
        public override int compare(string source, string target)
        {
            return uca.compare(source, target);
        }

        /// <summary>
        /// Diagnostic summary of the current collator settings, with a fixed message when uca is
        /// null.
        /// </summary>
        public virtual string show()
        {
            if (uca != null)
                return new java.lang.StringBuilder().append(" UCAversion=").append((object)uca.getUCAVersion()).append(" Version=")
                    .append((object)uca.getVersion())
                    .append(" lang=")
                    .append((object)uca.getLocale(com.ibm.icu.util.ULocale.ACTUAL_LOCALE))
                    .append(" french=")
                    .append(uca.isFrenchCollation())
                    .append(" lowerFirst=")
                    .append(uca.isLowerCaseFirst())
                    .append(" upperFirst=")
                    .append(uca.isUpperCaseFirst())
                    .append(" strength=")
                    .append(uca.getStrength())
                    .toString();
            return "No RuleBasedCollator initialised";
        }
        
        /// <summary>
        /// The ICU key bytes become a string through ISO-8859-1, which maps each byte value 0 to
        /// 255 to exactly one char of the same value, so the string holds the key byte for byte.
        /// </summary>
        public override java.text.CollationKey getCollationKey(string source)
        {
            return new com.weldelia.expr.sort.UCACollationKey(source, java.lang.String.newhelper(this.uca.getCollationKey(source).toByteArray(), "ISO-8859-1"));
        }

        /// <summary>
        /// The hash comes from uca alone; the URI and the parsed properties play no part.
        /// </summary>
        public override int hashCode()
        {
            return this.uca.hashCode();
        }
        
        /// <summary>
        /// Returns the locale ICU reports as actually used, rather than the lang that was
        /// requested.
        /// </summary>
        public virtual com.ibm.icu.util.ULocale getLocale()
        {
            return this.uca.getLocale(com.ibm.icu.util.ULocale.ACTUAL_LOCALE);
        }

        /// <summary>
        /// Prints the comparison of $1 and 1 to standard error twice: first with currency ordered
        /// before digits, then with the reverse order. It uses the same codes setProps assigns to
        /// currency and digit.
        /// </summary>
        public static void main(string[] args)
        {
            com.ibm.icu.text.RuleBasedCollator ruleBasedCollator = (com.ibm.icu.text.RuleBasedCollator)((object)com.ibm.icu.text.Collator.getInstance());
            ruleBasedCollator.setReorderCodes(new int[2] { 4099, 4100 });
            java.lang.System.err.println(java.lang.Integer.valueOf(ruleBasedCollator.compare("$1", "1")));
            ruleBasedCollator.setReorderCodes(new int[2] { 4100, 4099 });
            java.lang.System.err.println(java.lang.Integer.valueOf(ruleBasedCollator.compare("$1", "1")));
        }
        
        /// <summary>
        /// Runs before any instance is built, so keys is ready when the URI constructor calls
        /// parseProps.
        /// </summary>
        static UCACollator()
        {
            keywords = new string[12]
            {
                "fallback",
                "lang",
                "version",
                "strength",
                "alternate",
                "backwards",
                "normalization",
                "maxVariable",
                "caseLevel",
                "caseFirst",
                "numeric",
                "reorder"
            };
            keys = new java.util.HashSet((java.util.Collection)java.util.Arrays.asList(keywords));
        }

        /// <summary>
        /// Creates the caller identity on first use and reuses it afterwards.
        /// </summary>
        private static ikvm.@internal.CallerID getCallerId()
        {
            if (callerId == null)
                callerId = new CallerIdentity();
            return callerId;
        }

        /// <summary>
        /// Empty subclass whose instances serve as the caller identity object.
        /// </summary>
        private sealed class CallerIdentity : ikvm.@internal.CallerID
        {
            internal CallerIdentity()
            {
            }
        }
    }
}
