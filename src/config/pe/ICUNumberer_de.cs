/*
 * Adds German ordinal handling on top of the shared ICU-based numberer. When the ordinal parameter
 * starts with a dash, a word ending in "e" has that letter replaced by the parameter's suffix,
 * with the suffix's case matched to the word. Any other input comes back unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

using java.util;
using net.sf.saxon;
namespace com.weldelia.config.pe
{
    public class ICUNumberer_de : ICUNumbererPE
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(11)]
        public ICUNumberer_de()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 156, 107 })]
        protected internal override void config(Locale locale, string privateUseExtension, Configuration config)
        {
            // Nothing is set up here beyond what the shared base configuration does.
            base.config(locale, privateUseExtension, config);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 167, 112, 109, 127, 19, 109, 159, 19, 162 })]
        public override string postProcessOrdinal(string result, string ordinalParam)
        {
            // For example, result "erste" with parameter "-en" becomes "erst" + "en" = "ersten". A
            // parameter without the leading dash leaves the word as it is.
            if (ordinalParam.StartsWith("-", StringComparison.Ordinal))
            {
                if (result.EndsWith("e", StringComparison.Ordinal))
                {
                    return result.Substring(0, result.Length - 1) + ordinalParam.ToLower().Substring(1);
                }
                // An upper-case word takes an upper-cased suffix, so "ERSTE" with "-en" gives
                // "ERSTEN". A word ending in neither "e" nor "E" falls through unchanged.
                if (result.EndsWith("E", StringComparison.Ordinal))
                {
                    return result.Substring(0, result.Length - 1) + ordinalParam.ToUpper().Substring(1);
                }
            }
            return result;
        }
    }
}
