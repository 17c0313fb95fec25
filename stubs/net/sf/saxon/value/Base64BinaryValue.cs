// Stand-in for the base engine's Base64BinaryValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Base64BinaryValue : net.sf.saxon.value.AtomicValue
	{
		public Base64BinaryValue()
		{
		}

		private readonly byte[] binaryValue;

		// Made from the octets themselves, or from their base64 lexical form.
		public Base64BinaryValue(object arg0)
		{
			if (arg0 is byte[] bytes)
			{
				binaryValue = bytes;
			}
			else if (arg0 != null)
			{
				try
				{
					binaryValue = global::System.Convert.FromBase64String(global::System.Text.RegularExpressions.Regex.Replace(arg0.ToString(), "\\s", ""));
				}
				catch (global::System.FormatException)
				{
					throw new net.sf.saxon.trans.XPathException("Invalid base64Binary value", "FORG0001");
				}
			}
		}

		public virtual byte[] getBinaryValue()
		{
			return binaryValue;
		}

		public virtual int getLengthInOctets()
		{
			return binaryValue.Length;
		}

		public override string getStringValue()
		{
			return global::System.Convert.ToBase64String(binaryValue);
		}

		public override global::java.lang.CharSequence getStringValueCS()
		{
			return getStringValue();
		}
	}
}
