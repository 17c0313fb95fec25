// Stand-in for the base engine's Numberer_en: the members that the files call or override.
namespace net.sf.saxon.expr.number
{
	public class Numberer_en : net.sf.saxon.lib.Numberer
	{
		private string tensUnitsSeparatorCardinal = " ";

		public virtual void setTensUnitsSeparatorCardinal(string arg0)
		{
			this.tensUnitsSeparatorCardinal = arg0;
		}

		private static readonly string[] units = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };

		private static readonly string[] tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

		// the number in English words, title case ("Twenty One")
		public virtual object toWords(long arg0)
		{
			return toWords(arg0, net.sf.saxon.expr.number.AbstractNumberer.TITLE_CASE);
		}

		/// <summary>
		/// Declared to return object, where Saxon returns String, so callers must cast the result.
		/// </summary>
		public virtual object toWords(long arg0, int arg1)
		{
			string text = words(arg0);
			switch (arg1)
			{
				case net.sf.saxon.expr.number.AbstractNumberer.UPPER_CASE:
					return text.ToUpperInvariant();
				case net.sf.saxon.expr.number.AbstractNumberer.LOWER_CASE:
					return text;
				default:
					return global::System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
			}
		}

		private string words(long n)
		{
			if (n < 0)
			{
				return "minus " + words(-n);
			}
			if (n < 20)
			{
				return units[n];
			}
			if (n < 100)
			{
				return tens[n / 10] + (n % 10 == 0 ? "" : tensUnitsSeparatorCardinal + units[n % 10]);
			}
			long[] scales = { 1000000000000L, 1000000000L, 1000000L, 1000L, 100L };
			string[] names = { "trillion", "billion", "million", "thousand", "hundred" };
			for (int i = 0; ; i++)
			{
				if (n >= scales[i])
				{
					long rest = n % scales[i];
					return words(n / scales[i]) + " " + names[i] + (rest == 0 ? "" : (rest < 100 ? " and " : " ") + words(rest));
				}
			}
		}
	}
}
