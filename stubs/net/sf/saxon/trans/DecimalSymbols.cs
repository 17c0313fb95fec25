// Stand-in for the base engine's DecimalSymbols: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class DecimalSymbols : java.lang.Object
	{
		public int decimalSeparator;

		public int digit;

		public int groupingSeparator;

		public string infinity;

		public int minusSign;

		public string NaN;

		public int patternSeparator;

		public int percent;

		public int permill;

		public int zeroDigit;

		/// <summary>
		/// These checks accept anything here; Saxon's raise an XPathException when symbols clash or
		/// are invalid.
		/// </summary>
		public virtual void checkConsistency(net.sf.saxon.om.StructuredQName structuredQName0)
		{
		}

		public virtual void checkDistinctRoles()
		{
		}

		public virtual void export(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.trace.ExpressionPresenter expressionPresenter1)
		{
		}

		public virtual bool isValidZeroDigit()
		{
			throw new net.sf.saxon.trans.XPathException("DecimalSymbols.isValidZeroDigit is not available in the engine stand-in");
		}

		public virtual void setDecimalSeparator(string arg0)
		{
			this.decimalSeparator = char.ConvertToUtf32(arg0, 0);
		}

		public virtual void setDigit(string arg0)
		{
			this.digit = char.ConvertToUtf32(arg0, 0);
		}

		public virtual void setGroupingSeparator(string arg0)
		{
			this.groupingSeparator = char.ConvertToUtf32(arg0, 0);
		}

		private int hostLanguage;

		public virtual void setHostLanguage(int arg0)
		{
			this.hostLanguage = arg0;
		}

		public virtual void setInfinity(string arg0)
		{
			this.infinity = arg0;
		}

		public virtual void setMinusSign(string arg0)
		{
			this.minusSign = char.ConvertToUtf32(arg0, 0);
		}

		private string naN;

		public virtual void setNaN(string arg0)
		{
			this.naN = arg0;
			this.NaN = arg0;
		}

		public virtual void setPatternSeparator(string arg0)
		{
			this.patternSeparator = char.ConvertToUtf32(arg0, 0);
		}

		public virtual void setPercent(string arg0)
		{
			this.percent = char.ConvertToUtf32(arg0, 0);
		}

		private string perMille;

		public virtual void setPerMille(string arg0)
		{
			this.perMille = arg0;
			this.permill = char.ConvertToUtf32(arg0, 0);
		}

		public virtual void setZeroDigit(string arg0)
		{
			this.zeroDigit = char.ConvertToUtf32(arg0, 0);
		}
	}
}
