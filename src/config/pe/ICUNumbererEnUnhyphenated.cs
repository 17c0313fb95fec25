/*
 * Numberer that, for English locales only, replaces every hyphen in the text with a space, so a
 * string such as "twenty-one" becomes "twenty one". The flag is set in config, so postProcess
 * returns its input unchanged until config has run with an "en" locale.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

using net.sf.saxon;
using java.util;

namespace com.weldelia.config.pe
{
	public class ICUNumbererEnUnhyphenated : ICUNumbererPE
	{
		private bool englishSpacing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			154,
			104
		})]
		public ICUNumbererEnUnhyphenated()
		{
			this.englishSpacing = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			158,
			137,
			118
		})]
		protected internal override void config(Locale locale, string privateUseExtension, Configuration config)
		{
			base.config(locale, privateUseExtension, config);
			this.englishSpacing = string.Equals(locale.getLanguage(), "en", System.StringComparison.OrdinalIgnoreCase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(28)]
		public override string postProcess(string s)
		{
			return (!this.englishSpacing) ? s : s.Replace("-", " ");
		}
	}
}
