// Stand-in for the base engine's StringToDouble: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class StringToDouble : net.sf.saxon.type.StringConverter
	{
		public override net.sf.saxon.type.ConversionResult convert(net.sf.saxon.value.AtomicValue atomicValue0)
		{
			throw new net.sf.saxon.trans.XPathException("StringToDouble.convert is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.StringToDouble getInstance()
		{
			// Throws here; Saxon returns a shared converter.
			throw new net.sf.saxon.trans.XPathException("StringToDouble.getInstance is not available in the engine stand-in");
		}

		public virtual double stringToNumber(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("StringToDouble.stringToNumber is not available in the engine stand-in");
		}
	}
}
