// Stand-in for the base engine's StringValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class StringValue : net.sf.saxon.value.AtomicValue, net.sf.saxon.om.AtomicSequence
	{
		public StringValue()
		{
		}

		public StringValue(object arg0)
		{
			setStringValueCS(arg0);
		}

		/// <summary>
		/// The type argument is ignored in this stub, while Saxon keeps it as the value's type
		/// label.
		/// </summary>
		public StringValue(global::java.lang.CharSequence charSequence0, object arg1)
		{
			setStringValueCS(charSequence0);
		}

		public static readonly net.sf.saxon.value.StringValue EMPTY_STRING = new StringValue("");

		public static void __clinit()
		{
		}

		public static net.sf.saxon.type.ConversionResult convertStringToBuiltInType(global::java.lang.CharSequence charSequence0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1, net.sf.saxon.om.NameChecker nameChecker2)
		{
			throw new net.sf.saxon.trans.XPathException("StringValue.convertStringToBuiltInType is not available in the engine stand-in");
		}

		public static int[] expand(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("StringValue.expand is not available in the engine stand-in");
		}

		public override string getStringValue()
		{
			return stringValueCS == null ? "" : stringValueCS.ToString();
		}

		public override global::java.lang.CharSequence getStringValueCS()
		{
			return global::java.lang.CharSequence.Cast(getStringValue());
		}

		public static net.sf.saxon.value.StringValue makeStringValue(object charSequence0)
		{
			return new StringValue(charSequence0);
		}

		private object stringValueCS;

		public virtual void setStringValueCS(object arg0)
		{
			this.stringValueCS = arg0 is global::java.lang.CharSequence ? ((global::java.lang.CharSequence)arg0).ToObject() : arg0;
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.STRING;
		}

		// Two strings are equal when they hold the same characters.
		public override bool equals(object other)
		{
			return other is StringValue && ((StringValue)other).getStringValue() == getStringValue();
		}

		public override int hashCode()
		{
			return getStringValue().GetHashCode();
		}

		public virtual int getStringLength()
		{
			return getStringLength(getStringValue());
		}

		// The length in Unicode characters: a surrogate pair counts once.
		public static int getStringLength(global::java.lang.CharSequence cs)
		{
			string s = cs.ToString();
			int n = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (!char.IsLowSurrogate(s[i]))
				{
					n++;
				}
			}
			return n;
		}

		object net.sf.saxon.om.AtomicSequence.getStringValueCS()
		{
			return getStringValueCS();
		}
	}
}
