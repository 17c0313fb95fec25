// Stand-in for the base engine's StringConverter: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class StringConverter : net.sf.saxon.type.Converter
	{
		public static readonly net.sf.saxon.type.StringConverter.StringToBoolean STRING_TO_BOOLEAN = StringToBoolean.INSTANCE;

		public static readonly net.sf.saxon.type.StringConverter.StringToLanguage STRING_TO_LANGUAGE = StringToLanguage.INSTANCE;

		/// <summary>
		/// Throws here and in every nested converter; Saxon's converters parse the string into a
		/// ConversionResult.
		/// </summary>
		public virtual net.sf.saxon.type.ConversionResult convertString(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StringConverter.convertString is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.StringConverter setNamespaceResolver(net.sf.saxon.om.NamespaceResolver namespaceResolver0)
		{
			throw new net.sf.saxon.trans.XPathException("StringConverter.setNamespaceResolver is not available in the engine stand-in");
		}

		/// <summary>
		/// Only StringToLanguage overrides this; Saxon's converters return null for a valid string
		/// instead of throwing.
		/// </summary>
		public virtual net.sf.saxon.type.ValidationFailure validate(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("StringConverter.validate is not available in the engine stand-in");
		}

		public class StringToBoolean : net.sf.saxon.type.StringConverter
		{
			public static readonly net.sf.saxon.type.StringConverter.StringToBoolean INSTANCE = new net.sf.saxon.type.StringConverter.StringToBoolean();
		}

		public class StringToDecimal : net.sf.saxon.type.StringConverter
		{
			public static readonly net.sf.saxon.type.StringConverter.StringToDecimal INSTANCE = new net.sf.saxon.type.StringConverter.StringToDecimal();
		}

		public class StringToDerivedStringSubtype : net.sf.saxon.type.StringConverter
		{
			public StringToDerivedStringSubtype()
			{
			}

			public StringToDerivedStringSubtype(net.sf.saxon.lib.ConversionRules conversionRules0, net.sf.saxon.expr.parser.Location location1)
			{
			}
		}

		public class StringToInteger : net.sf.saxon.type.StringConverter
		{
			public static readonly net.sf.saxon.type.StringConverter.StringToInteger INSTANCE = new net.sf.saxon.type.StringConverter.StringToInteger();
		}

		public class StringToLanguage : net.sf.saxon.type.StringConverter
		{
			public static readonly net.sf.saxon.type.StringConverter.StringToLanguage INSTANCE = new net.sf.saxon.type.StringConverter.StringToLanguage();

			// xs:language: [a-zA-Z]{1,8}(-[a-zA-Z0-9]{1,8})*
			public override net.sf.saxon.type.ValidationFailure validate(global::java.lang.CharSequence charSequence0)
			{
				string value = charSequence0.toString().Trim();
				if (global::System.Text.RegularExpressions.Regex.IsMatch(value, "^[a-zA-Z]{1,8}(-[a-zA-Z0-9]{1,8})*$"))
				{
					return null;
				}
				return new net.sf.saxon.type.ValidationFailure("The value '" + value + "' is not a valid xs:language");
			}
		}

		public class StringToNonStringDerivedType : net.sf.saxon.type.StringConverter
		{
			public StringToNonStringDerivedType()
			{
			}

			public StringToNonStringDerivedType(net.sf.saxon.type.StringConverter stringConverter0, net.sf.saxon.type.Converter.DownCastingConverter downCastingConverter1)
			{
			}
		}

		public class StringToQName : net.sf.saxon.type.StringConverter
		{
		}

		public class StringToStringSubtype : net.sf.saxon.type.StringConverter
		{
			public StringToStringSubtype()
			{
			}

			public StringToStringSubtype(net.sf.saxon.lib.ConversionRules conversionRules0, net.sf.saxon.expr.parser.Location location1)
			{
			}
		}
	}
}
