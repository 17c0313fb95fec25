/*
 * Probes once, in the static constructor, whether ICU's rule-based collator and rule-based number
 * formatter classes can be loaded, and caches each answer in a static flag that the query methods
 * return. makeICUCollator combines the collator flag with a licensed-feature check on the
 * configuration. It either wraps a UCA-based collator for the given URI or returns null.
 */
using System;
using IKVM.Runtime;
using ikvm.@internal;
using net.sf.saxon;
using net.sf.saxon.expr.sort;
using net.sf.saxon.tree.iter;
using net.sf.saxon.serialize.charcode;

namespace com.weldelia.config {
    public class ICULibrary : java.lang.Object {
        private static bool ICUCollatorAvailable;
        private static bool ICUNumbererAvailable;

        /// <summary>
        /// Runs once, before first use of the class. Each probe catches only
        /// ClassNotFoundException, so a missing class leaves its flag false, while any other
        /// exception from Class.forName propagates.
        /// </summary>
        static ICULibrary() {
            ICUCollatorAvailable = false;
            ICUNumbererAvailable = false;
            try {
                java.lang.Class.forName("com.ibm.icu.text.RuleBasedCollator");
                ICUCollatorAvailable = true;
            } catch (java.lang.ClassNotFoundException) {
                ICUCollatorAvailable = false;
            }
            try {
                java.lang.Class.forName("com.ibm.icu.text.RuleBasedNumberFormat");
                ICUNumbererAvailable = true;
            } catch (java.lang.ClassNotFoundException) {
                ICUNumbererAvailable = false;
            }
        }

        public static bool hasCollator() {
            return ICUCollatorAvailable;
        }

        public static bool hasNumberer() {
            return ICUNumbererAvailable;
        }

        /// <summary>
        /// Reports the same flag as hasCollator.
        /// </summary>
        public static bool isICUCollatorAvailable() {
            return ICUCollatorAvailable;
        }

        /// <summary>
        /// Delegates to Locale.toLanguageTag, so an English locale for the United States gives
        /// "en-US".
        /// </summary>
        public static string getLanguageTag(java.util.Locale loc) {
            return loc.toLanguageTag();
        }

        public static net.sf.saxon.lib.StringCollator makeICUCollator(string uri, net.sf.saxon.Configuration config) {
            global::net.sf.saxon.lib.StringCollator collator = null;
            // Both conditions must hold; otherwise the null from above is returned, so callers
            // must handle a null collator.
            if (config.isLicensedFeature(8) && com.weldelia.config.ICULibrary.hasCollator()) {
                collator = new net.sf.saxon.expr.sort.SimpleCollation(new com.weldelia.expr.sort.UCACollator(uri));
            }
            return collator;
        }

        public ICULibrary() {
        }
    }
}
