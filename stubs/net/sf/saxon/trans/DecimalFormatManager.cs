// Stand-in for the base engine's DecimalFormatManager: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class DecimalFormatManager : java.lang.Object
	{
		public DecimalFormatManager()
		{
		}

		public DecimalFormatManager(int arg0, int arg1)
		{
			this.hostLanguage = arg0;
			this.languageLevel = arg1;
		}

		private int hostLanguage;

		private int languageLevel;

		public virtual java.lang.Iterable getDecimalFormatNames()
		{
			throw new net.sf.saxon.trans.XPathException("DecimalFormatManager.getDecimalFormatNames is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.DecimalSymbols getDefaultDecimalFormat()
		{
			// Null until setDefaultDecimalFormat is called; Saxon's manager starts with a default
			// set of symbols.
			return defaultDecimalFormat;
		}

		public virtual net.sf.saxon.trans.DecimalSymbols getNamedDecimalFormat(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			net.sf.saxon.trans.DecimalSymbols value;
			return namedDecimalFormats.TryGetValue(structuredQName0, out value) ? value : null;
		}

		public virtual net.sf.saxon.trans.DecimalSymbols obtainNamedDecimalFormat(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("DecimalFormatManager.obtainNamedDecimalFormat is not available in the engine stand-in");
		}

		private net.sf.saxon.trans.DecimalSymbols defaultDecimalFormat;

		public virtual void setDefaultDecimalFormat(net.sf.saxon.trans.DecimalSymbols decimalSymbols0, int arg1)
		{
			this.defaultDecimalFormat = decimalSymbols0;
		}

		private readonly global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, net.sf.saxon.trans.DecimalSymbols> namedDecimalFormats = new global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, net.sf.saxon.trans.DecimalSymbols>();

		public virtual void setNamedDecimalFormat(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.trans.DecimalSymbols decimalSymbols1, int arg2)
		{
			namedDecimalFormats[structuredQName0] = decimalSymbols1;
		}
	}
}
