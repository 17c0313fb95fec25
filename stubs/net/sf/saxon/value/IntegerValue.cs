// Stand-in for the base engine's IntegerValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class IntegerValue : net.sf.saxon.value.NumericValue
	{
		public static net.sf.saxon.value.AtomicValue PLUS_ONE = new net.sf.saxon.value.Int64Value(1);

		public static net.sf.saxon.value.IntegerValue ZERO = new net.sf.saxon.value.Int64Value(0);

		public virtual net.sf.saxon.value.IntegerValue abs()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.abs is not available in the engine stand-in");
		}

		public static bool checkBigRange(object arg0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1)
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.checkBigRange is not available in the engine stand-in");
		}

		public static bool checkRange(long arg0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1)
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.checkRange is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.IntegerValue getMaxInclusive(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0)
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.getMaxInclusive is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.IntegerValue getMinInclusive(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0)
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.getMinInclusive is not available in the engine stand-in");
		}

		public new virtual long longValue()
		{
			throw new net.sf.saxon.trans.XPathException("IntegerValue.longValue is not available in the engine stand-in");
		}

		// The layer counts xs:integer as the primitive type of integers.
		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.INTEGER;
		}

		// An integer from its lexical form (an optional sign, then digits, whitespace around it
		// allowed), or a validation failure.
		public static net.sf.saxon.type.ConversionResult stringToInteger(string arg0)
		{
			string s = net.sf.saxon.value.Whitespace.trim(arg0);
			long value;
			// Only the long range is accepted: "9223372036854775808" gives a failure here, where
			// Saxon returns a big integer value.
			if (s == null || !global::System.Text.RegularExpressions.Regex.IsMatch(s, "^[+-]?[0-9]+$")
				|| !long.TryParse(s, global::System.Globalization.NumberStyles.AllowLeadingSign, global::System.Globalization.CultureInfo.InvariantCulture, out value))
			{
				return new net.sf.saxon.type.ValidationFailure("Cannot convert string \"" + arg0 + "\" to an integer");
			}
			return new net.sf.saxon.value.Int64Value(value);
		}
	}
}
