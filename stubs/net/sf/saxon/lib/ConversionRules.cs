// Stand-in for the base engine's ConversionRules: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class ConversionRules : java.lang.Object
	{
		public ConversionRules()
		{
		}

		public ConversionRules(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public virtual net.sf.saxon.lib.ConversionRules copy()
		{
			net.sf.saxon.lib.ConversionRules rules = new net.sf.saxon.lib.ConversionRules();
			rules.notationSet = notationSet;
			return rules;
		}

		/// <summary>
		/// Empty in this stub; Saxon copies these rules into the target.
		/// </summary>
		public virtual void copyTo(object arg0)
		{
		}

		public virtual net.sf.saxon.type.Converter getConverter(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ConversionRules.getConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ConversionRules.getStringConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.StringToDouble getStringToDoubleConverter()
		{
			throw new net.sf.saxon.trans.XPathException("ConversionRules.getStringToDoubleConverter is not available in the engine stand-in");
		}

		private object notationSet;

		public virtual void setNotationSet(object arg0)
		{
			this.notationSet = arg0;
		}

		public static void __clinit()
		{
		}
	}
}
