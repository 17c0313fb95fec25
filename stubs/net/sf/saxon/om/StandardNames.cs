// Stand-in for the base engine's StandardNames: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class StandardNames : java.lang.Object
	{
		public const int ALL = 1;

		public const int ALTERNATIVE = 2;

		public const int ANNOTATION = 3;

		public const int ANY = 4;

		public const int ANY_ATTRIBUTE = 5;

		public const int APP_INFO = 6;

		public const int ASSERT = 7;

		public const int ASSERTION = 8;

		public const int ATTRIBUTE = 9;

		public const int ATTRIBUTE_GROUP = 10;

		public const int CHOICE = 11;

		public const int COMPLEX_CONTENT = 12;

		public const int COMPLEX_TYPE = 13;

		public const int DEFAULT_OPEN_CONTENT = 14;

		public const int DOCUMENTATION = 15;

		public const int ELEMENT = 16;

		public static net.sf.saxon.om.StructuredQName EMPTY_STRUCTURED_QNAME;

		public const int ENUMERATION = 17;

		public static net.sf.saxon.om.StructuredQName ERROR_QNAME;

		public static net.sf.saxon.om.StructuredQName[] errorVariables;

		public static net.sf.saxon.om.StructuredQName exq;

		public const int EXTENSION = 18;

		public const int FIELD = 19;

		public const int FRACTION_DIGITS = 20;

		public const int GROUP = 21;

		public const int IMPORT = 22;

		public const int INCLUDE = 23;

		public const int KEY = 24;

		public const int KEYREF = 25;

		public const int LENGTH = 26;

		public const int LIST = 27;

		public const int MAX_EXCLUSIVE = 28;

		public const int MAX_INCLUSIVE = 29;

		public const int MAX_LENGTH = 30;

		public const int MIN_EXCLUSIVE = 31;

		public const int MIN_INCLUSIVE = 32;

		public const int MIN_LENGTH = 33;

		public const int NOTATION = 34;

		public const int OPEN_CONTENT = 35;

		public const int OVERRIDE = 36;

		public const int PATTERN = 37;

		public const int REDEFINE = 38;

		public const int RESTRICTION = 39;

		public const int SAXON_PARAM = 40;

		public const int SAXON_PREPROCESS = 41;

		public const int SCHEMA = 42;

		public const int SELECTOR = 43;

		public const int SEQUENCE = 44;

		public const int SIMPLE_CONTENT = 45;

		public const int SIMPLE_TYPE = 46;

		public static net.sf.saxon.om.StructuredQName SQ_XS_INVALID_NAME;

		public const int TOTAL_DIGITS = 47;

		public const int UNION = 48;

		public const int UNIQUE = 49;

		public const int WHITESPACE = 50;

		public const int XML_ID = 388;

		public const int XS_ALL = 576;

		public const int XS_ALTERNATIVE = 577;

		public const int XS_ANNOTATION = 578;

		public const int XS_ANY = 579;

		public const int XS_ANY_ATOMIC_TYPE = 632;

		public const int XS_ANY_ATTRIBUTE = 580;

		public const int XS_ANY_TYPE = 572;

		public const int XS_APPINFO = 581;

		public const int XS_ASSERT = 582;

		public const int XS_ASSERTION = 583;

		public const int XS_ATTRIBUTE = 584;

		public const int XS_ATTRIBUTE_GROUP = 585;

		public const int XS_BOOLEAN = 514;

		public const int XS_CHOICE = 586;

		public const int XS_COMPLEX_CONTENT = 587;

		public const int XS_COMPLEX_TYPE = 588;

		public const int XS_DATE = 521;

		public const int XS_DATE_TIME = 519;

		public const int XS_DATE_TIME_STAMP = 565;

		public const int XS_DAY_TIME_DURATION = 634;

		public const int XS_DECIMAL = 515;

		public const int XS_DEFAULT_OPEN_CONTENT = 589;

		public const int XS_DOCUMENTATION = 590;

		public const int XS_DOUBLE = 517;

		public const int XS_DURATION = 518;

		public const int XS_ELEMENT = 591;

		public const int XS_ENUMERATION = 592;

		public const int XS_EXPLICIT_TIMEZONE = 623;

		public const int XS_EXTENSION = 593;

		public const int XS_FIELD = 594;

		public const int XS_FLOAT = 516;

		public const int XS_FRACTION_DIGITS = 595;

		public const int XS_G_DAY = 525;

		public const int XS_G_MONTH = 526;

		public const int XS_G_MONTH_DAY = 524;

		public const int XS_G_YEAR = 523;

		public const int XS_G_YEAR_MONTH = 522;

		public const int XS_GROUP = 596;

		public const int XS_ID = 560;

		public const int XS_IMPORT = 597;

		public const int XS_INCLUDE = 598;

		public const int XS_INTEGER = 533;

		public const int XS_KEY = 599;

		public const int XS_KEYREF = 600;

		public const int XS_LENGTH = 601;

		public const int XS_LIST = 602;

		public const int XS_MAX_EXCLUSIVE = 603;

		public const int XS_MAX_INCLUSIVE = 604;

		public const int XS_MAX_LENGTH = 605;

		public const int XS_MAX_SCALE = 606;

		public const int XS_MIN_EXCLUSIVE = 607;

		public const int XS_MIN_INCLUSIVE = 608;

		public const int XS_MIN_LENGTH = 609;

		public const int XS_MIN_SCALE = 610;

		public const int XS_NOTATION = 611;

		public const int XS_OPEN_CONTENT = 612;

		public const int XS_OVERRIDE = 613;

		public const int XS_PATTERN = 614;

		public const int XS_POSITIVE_INTEGER = 545;

		public const int XS_REDEFINE = 615;

		public const int XS_RESTRICTION = 616;

		public const int XS_SCHEMA = 617;

		public const int XS_SELECTOR = 618;

		public const int XS_SEQUENCE = 619;

		public const int XS_SIMPLE_CONTENT = 620;

		public const int XS_SIMPLE_TYPE = 621;

		public const int XS_STRING = 513;

		public const int XS_TIME = 520;

		public const int XS_TOTAL_DIGITS = 622;

		public const int XS_UNION = 624;

		public const int XS_UNIQUE = 625;

		public const int XS_UNTYPED = 630;

		public const int XS_UNTYPED_ATOMIC = 631;

		public const int XS_WHITE_SPACE = 626;

		public const int XS_YEAR_MONTH_DURATION = 633;

		public const int XSD_ALL = 576;

		public const int XSD_ANNOTATION = 578;

		public const int XSD_ANY_ATTRIBUTE = 580;

		public const int XSD_ASSERT = 582;

		public const int XSD_ATTRIBUTE = 584;

		public const int XSD_ATTRIBUTE_GROUP = 585;

		public const int XSD_CHOICE = 586;

		public const int XSD_COMPLEX_CONTENT = 587;

		public const int XSD_COMPLEX_TYPE = 588;

		public const int XSD_ELEMENT = 591;

		public const int XSD_EXTENSION = 593;

		public const int XSD_GROUP = 596;

		public const int XSD_IMPORT = 597;

		public const int XSD_INCLUDE = 598;

		public const int XSD_NOTATION = 611;

		public const int XSD_OPEN_CONTENT = 612;

		// The code of xsl:accumulator as a component kind (chosen to differ from the other codes here).
		public const int XSL_ACCUMULATOR = 130;

		public const int XSD_REDEFINE = 615;

		public const int XSD_RESTRICTION = 616;

		public const int XSD_SEQUENCE = 619;

		public const int XSD_SIMPLE_CONTENT = 620;

		public const int XSD_SIMPLE_TYPE = 621;

		// The standard names by fingerprint. The numbers are those the layer writes out: the XML Schema
		// primitive types from 513 in the order of XML Schema Part 2 (513 string ... 531 NOTATION, 532
		// precisionDecimal), 533 integer and its subtypes after it in that order, 553-564 the string
		// subtypes (560 ID), 565 dateTimeStamp, 572 anyType, 573 anySimpleType, 574 the name given to
		// a component whose name is invalid, 575 the type known only to XSD 1.1, the schema document
		// elements from 576, 630-634 untyped, untypedAtomic, anyAtomicType and the two duration
		// subtypes; 385-388 the xml: attributes; 641-644 the xsi: attributes. 389 and 390 name the types
		// that the layer's schema for the xml namespace gives xml:lang and xml:space.
		private static readonly global::System.Collections.Generic.Dictionary<int, StructuredQName> names = new global::System.Collections.Generic.Dictionary<int, StructuredQName>();

		private static readonly global::System.Collections.Generic.Dictionary<string, int> fingerprints = new global::System.Collections.Generic.Dictionary<string, int>();

		private static void bind(string prefix, string uri, int first, params string[] localNames)
		{
			for (int i = 0; i < localNames.Length; i++)
			{
				if (localNames[i] != null)
				{
					names[first + i] = new StructuredQName(prefix, uri, localNames[i]);
					fingerprints["{" + uri + "}" + localNames[i]] = first + i;
				}
			}
		}

		static StandardNames()
		{
			string xs = net.sf.saxon.lib.NamespaceConstant.SCHEMA;
			bind("xs", xs, 513, "string", "boolean", "decimal", "float", "double", "duration", "dateTime", "time", "date",
				"gYearMonth", "gYear", "gMonthDay", "gDay", "gMonth", "hexBinary", "base64Binary", "anyURI", "QName", "NOTATION",
				"precisionDecimal", "integer", "nonPositiveInteger", "negativeInteger", "long", "int", "short", "byte",
				"nonNegativeInteger", "unsignedLong", "unsignedInt", "unsignedShort", "unsignedByte", "positiveInteger");
			bind("xs", xs, 553, "normalizedString", "token", "language", "NMTOKEN", "NMTOKENS", "Name", "NCName", "ID", "IDREF",
				"IDREFS", "ENTITY", "ENTITIES", "dateTimeStamp");
			bind("xs", xs, 572, "anyType", "anySimpleType", "invalidName", "error", "all", "alternative", "annotation", "any",
				"anyAttribute", "appinfo", "assert", "assertion", "attribute", "attributeGroup", "choice", "complexContent",
				"complexType", "defaultOpenContent", "documentation", "element", "enumeration", "extension", "field",
				"fractionDigits", "group", "import", "include", "key", "keyref", "length", "list", "maxExclusive", "maxInclusive",
				"maxLength", "maxScale", "minExclusive", "minInclusive", "minLength", "minScale", "notation", "openContent",
				"override", "pattern", "redefine", "restriction", "schema", "selector", "sequence", "simpleContent", "simpleType",
				"totalDigits", "explicitTimezone", "union", "unique", "whiteSpace");
			bind("xs", xs, 630, "untyped", "untypedAtomic", "anyAtomicType", "yearMonthDuration", "dayTimeDuration", "numeric");
			string xml = net.sf.saxon.lib.NamespaceConstant.XML;
			bind("xml", xml, 385, "base", "space", "lang", "id", "lang-type", "space-type");
			bind("xsi", net.sf.saxon.lib.NamespaceConstant.SCHEMA_INSTANCE, 641, "type", "nil", "schemaLocation", "noNamespaceSchemaLocation");
			SQ_XS_INVALID_NAME = names[574];
			EMPTY_STRUCTURED_QNAME = new StructuredQName("", "", "");
		}

		public static int getFingerprint(object arg0, object arg1)
		{
			int fingerprint;
			return fingerprints.TryGetValue("{" + arg0 + "}" + arg1, out fingerprint) ? fingerprint : -1;
		}

		public static net.sf.saxon.om.StructuredQName getStructuredQName(int arg0)
		{
			StructuredQName name;
			return names.TryGetValue(arg0 & NamePool.FP_MASK, out name) ? name : null;
		}
	}
}
