// Stand-in for the base engine's Converter: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class Converter : java.lang.Object
	{
		public static readonly net.sf.saxon.type.Converter FLOAT_TO_INTEGER;

		public static net.sf.saxon.type.Converter TO_STRING;

		/// <summary>
		/// Throws here, like every member; Saxon casts the value to the target type.
		/// </summary>
		public static net.sf.saxon.value.AtomicValue convert(net.sf.saxon.value.AtomicValue value, net.sf.saxon.type.ItemType targetType, net.sf.saxon.lib.ConversionRules rules)
		{
			throw new net.sf.saxon.trans.XPathException("Converter.convert is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ConversionResult convert(net.sf.saxon.value.AtomicValue atomicValue0)
		{
			throw new net.sf.saxon.trans.XPathException("Converter.convert is not available in the engine stand-in");
		}

		public virtual bool isAlwaysSuccessful()
		{
			throw new net.sf.saxon.trans.XPathException("Converter.isAlwaysSuccessful is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.Converter setNamespaceResolver(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Converter.setNamespaceResolver is not available in the engine stand-in");
		}

		public class DownCastingConverter : java.lang.Object
		{
			public DownCastingConverter()
			{
			}

			public DownCastingConverter(net.sf.saxon.type.PlainType plainType0, net.sf.saxon.lib.ConversionRules conversionRules1)
			{
			}
		}

		public class FloatToInteger : java.lang.Object
		{
			public static object INSTANCE;
		}

		public class ToStringConverter : java.lang.Object
		{
			public static net.sf.saxon.type.Converter INSTANCE;
		}
	}
}
