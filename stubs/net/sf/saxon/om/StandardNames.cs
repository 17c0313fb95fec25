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

		public const int XML_ID = 51;

		public const int XS_ALL = 576;

		public const int XS_ALTERNATIVE = 577;

		public const int XS_ANNOTATION = 578;

		public const int XS_ANY = 579;

		public const int XS_ANY_ATOMIC_TYPE = 632;

		public const int XS_ANY_ATTRIBUTE = 580;

		public const int XS_ANY_TYPE = 58;

		public const int XS_APPINFO = 581;

		public const int XS_ASSERT = 582;

		public const int XS_ASSERTION = 583;

		public const int XS_ATTRIBUTE = 584;

		public const int XS_ATTRIBUTE_GROUP = 585;

		public const int XS_BOOLEAN = 64;

		public const int XS_CHOICE = 586;

		public const int XS_COMPLEX_CONTENT = 587;

		public const int XS_COMPLEX_TYPE = 588;

		public const int XS_DATE = 68;

		public const int XS_DATE_TIME = 69;

		public const int XS_DATE_TIME_STAMP = 565;

		public const int XS_DAY_TIME_DURATION = 634;

		public const int XS_DECIMAL = 72;

		public const int XS_DEFAULT_OPEN_CONTENT = 589;

		public const int XS_DOCUMENTATION = 590;

		public const int XS_DOUBLE = 75;

		public const int XS_DURATION = 76;

		public const int XS_ELEMENT = 591;

		public const int XS_ENUMERATION = 592;

		public const int XS_EXPLICIT_TIMEZONE = 623;

		public const int XS_EXTENSION = 593;

		public const int XS_FIELD = 594;

		public const int XS_FLOAT = 82;

		public const int XS_FRACTION_DIGITS = 595;

		public const int XS_G_DAY = 84;

		public const int XS_G_MONTH = 85;

		public const int XS_G_MONTH_DAY = 86;

		public const int XS_G_YEAR = 87;

		public const int XS_G_YEAR_MONTH = 88;

		public const int XS_GROUP = 596;

		public const int XS_ID = 90;

		public const int XS_IMPORT = 597;

		public const int XS_INCLUDE = 598;

		public const int XS_INTEGER = 93;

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

		public const int XS_POSITIVE_INTEGER = 110;

		public const int XS_REDEFINE = 615;

		public const int XS_RESTRICTION = 616;

		public const int XS_SCHEMA = 617;

		public const int XS_SELECTOR = 618;

		public const int XS_SEQUENCE = 619;

		public const int XS_SIMPLE_CONTENT = 620;

		public const int XS_SIMPLE_TYPE = 621;

		public const int XS_STRING = 118;

		public const int XS_TIME = 119;

		public const int XS_TOTAL_DIGITS = 622;

		public const int XS_UNION = 624;

		public const int XS_UNIQUE = 625;

		public const int XS_UNTYPED = 630;

		public const int XS_UNTYPED_ATOMIC = 124;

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

		public static int getFingerprint(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StandardNames.getFingerprint is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.StructuredQName getStructuredQName(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("StandardNames.getStructuredQName is not available in the engine stand-in");
		}
	}
}
