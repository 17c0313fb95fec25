// Stand-in for the base engine's AbstractNumberer: the members that the files call or override.
// The layer asks for lower-case words with 1; upper and title case have numbers of their own.
namespace net.sf.saxon.expr.number
{
	public class AbstractNumberer : net.sf.saxon.lib.Numberer
	{
		public const int LOWER_CASE = 1;

		public const int TITLE_CASE = 2;

		public const int UPPER_CASE = 0;

		public virtual string dayName(int day, int minWidth, int maxWidth)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.dayName is not available in the engine stand-in");
		}

		public virtual global::java.util.Locale defaultedLocale()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.defaultedLocale is not available in the engine stand-in");
		}

		public virtual string monthName(int month, int minWidth, int maxWidth)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.monthName is not available in the engine stand-in");
		}

		protected internal virtual string ordinalSuffix(string ordinalParam, long number)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.ordinalSuffix is not available in the engine stand-in");
		}

		public virtual string toOrdinalWords(string ordinalParam, long number, int wordCase)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.toOrdinalWords is not available in the engine stand-in");
		}

		public virtual string toWords(long number)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.toWords is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws in this stub. In Saxon this overload is concrete and converts the words for the
		/// number into the requested case.
		/// </summary>
		public virtual string toWords(long number, int wordCase)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractNumberer.toWords is not available in the engine stand-in");
		}
	}
}
