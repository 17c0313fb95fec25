/*
 * Checks the attributes of a documentation element: source must be a valid anyURI value and
 * xml:lang a valid language code, and each failure is reported without stopping the other check.
 * Content and children are never checked, because validateSubtree and validate do nothing.
 */
namespace com.weldelia.sdoc
{
	using global::com.weldelia.schema;
	using global::java.lang;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.type;
	using global::net.sf.saxon.value;

	public class XSDDocumentation : SchemaElement
	{
		public XSDDocumentation()
		{
		}

		public override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[1];
			allowed[0] = "source";
			allowAttributes(attributeList, allowed);
			string value = attributeList.getValue("", "source");
			if (value != null)
			{
				if (!AnyURIValue.isValidURI(CharSequence.Cast(value)))
				{
					error("Value of source attribute must be a valid anyURI value");
				}
			}
			string value2 = attributeList.getValue("http://www.w3.org/XML/1998/namespace", "lang");
			if (value2 != null)
			{
				BuiltInAtomicType language = BuiltInAtomicType.LANGUAGE;
				NameChecker nameChecker = getConfiguration().getNameChecker();
				// Converts the value against the built-in language type; a bad value comes back as
				// a ValidationFailure result rather than an exception.
				ConversionResult result = StringValue.convertStringToBuiltInType(CharSequence.Cast(value2), language, nameChecker);
				if (result is ValidationFailure)
				{
					error("Value of xml:lang attribute is not a valid language code");
				}
			}
		}

		/// <summary>
		/// Routes the general attribute pass to the same checks.
		/// </summary>
		public override void processAllAttributes()
		{
			prepareAttributes();
		}

		public override void validateSubtree(SchemaCompiler compiler)
		{
		}

		public override void validate(SchemaCompiler compiler)
		{
		}
	}
}
