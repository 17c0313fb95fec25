/*
 * Static helpers that build XPathException objects for comparison failures, xml prefix and
 * namespace mismatches, exceptions thrown by extension functions, too many items in a sequence,
 * and general messages. Each builder attaches a location, either taken from the expression or
 * built from a system id and line number with the column set to -1. Other helpers convert values:
 * text to a number with a fixed fallback, a double to a long that fails on NaN or infinity, and
 * text to a three-way boolean code. The class keeps no state, and each method can be called on its
 * own in any order.
 */
using System.Runtime.CompilerServices;
using java.lang;
using com.weldelia.expr;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using CharSequence = java.lang.CharSequence;


namespace com.weldelia.ee.bytecode.util
{
	public class Callback : Object
	{
		[LineNumberTable(25), MethodImpl(MethodImplOptions.NoInlining)]
		public Callback()
		{
		}

		[LineNumberTable(36), MethodImpl(MethodImplOptions.NoInlining)]
		public static string makeMessageFromTemplate(string messageTemplate, object param0)
		{
			// Java's String.replace swaps every occurrence of the literal "{$1}", so "Value {$1}
			// is bad" with param0 = 5 gives "Value 5 is bad"; a template with no placeholder comes
			// back unchanged.
			CharSequence placeholder = CharSequence.Cast("{$1}");
			CharSequence replacement = CharSequence.Cast(Object.instancehelper_toString(param0));
			return String.instancehelper_replace(messageTemplate, placeholder, replacement);
		}

		[LineNumberTable(new byte[]
		{
			2,
			127,
			6,
			127,
			3,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static XPathException makeNonComparableException(AtomicValue av0, AtomicValue av1, string systemId, int lineNumber)
		{
			// The message names the displayed type of each value, for example "Cannot compare A to
			// B", and uses the fixed code XPTY0004.
			XPathException xPathException = new XPathException(new StringBuilder().append("Cannot compare ").append(Type.displayTypeName(av0)).append(" to ").append(Type.displayTypeName(av1)).toString(), "XPTY0004", new ExplicitLocation(systemId, lineNumber, -1));
			xPathException.setIsTypeError(true);
			return xPathException;
		}

		[LineNumberTable(new byte[]
		{
			159,
			124,
			98,
			109,
			136,
			134,
			112,
			106
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static XPathException makeXmlNamespaceException(string prefix, string @namespace, bool isXSLT, string systemId, int lineNumber)
		{
			string text;
			// Only the prefix is checked here: if it is "xml", the namespace must be the one that
			// is wrong; any other prefix means the XML namespace has been bound to a different
			// prefix.
			if (String.instancehelper_equals(prefix, "xml"))
			{
				text = "When the prefix is 'xml', the namespace URI must be http://www.w3.org/XML/1998/namespace";
			}
			else
			{
				text = "When the namespace URI is http://www.w3.org/XML/1998/namespace, the prefix must be 'xml'";
			}
			// isXSLT decides the code: true gives XTDE0835 and false gives XQDY0096. The message
			// text does not change.
			string errorCode = (!isXSLT ? "XQDY0096" : "XTDE0835");
			string description = text;
			ExplicitLocation location = new ExplicitLocation(systemId, lineNumber, -1);
			return new XPathException(description, errorCode, location);
		}

		[LineNumberTable(new byte[]
		{
			43,
			159,
			28,
			108,
			118,
			113
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static XPathException makeJavaInvocationException(java.lang.Exception err, JavaExtensionFunctionCall call)
		{
			// StringBuilder.append adds err's string form after the target method's description,
			// so the message shows both what was called and what went wrong.
			string message = new StringBuilder().append("Exception thrown by extension function {").append(Object.instancehelper_toString(call.getTargetMethod())).append("}: ").append(err).toString();
			XPathException xPathException = new XPathException(message, err);
			xPathException.setLocation(call.getLocation());
			// The error code QName comes from the runtime class name of err, so different
			// exception classes give different codes.
			xPathException.setErrorCodeQName(JavaExternalObjectType.classNameToQName(Object.instancehelper_getClass(err).getName()));
			xPathException.setErrorObject(new ObjectValue(call.getTargetMethod()));
			return xPathException;
		}

		[LineNumberTable(new byte[]
		{
			65,
			109,
			179,
			2,
			97,
			134,
			135,
			127,
			7,
			116,
			104,
			104
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static XPathException makeMultipleItemsException(CardinalityChecker expression, XPathContext context)
		{
			string text;
			try
			{
				// The base expression is evaluated again so the message can show the start of the
				// sequence, limited by the argument 2. If that evaluation fails, the preview is
				// left empty instead of raising a second error.
				SequenceIterator iterator = expression.getBaseExpression().iterate(context);
				text = CardinalityChecker.depictSequenceStart(iterator, 2);
			}
			catch (XPathException)
			{
				text = "";
			}
			RoleDiagnostic roleLocator = expression.getRoleLocator();
			string description = new StringBuilder().append("A sequence of more than one item is not allowed as the ").append(roleLocator.getMessage()).append(text).toString();
			// The error code and the message wording come from the role locator, so the same
			// failure can report different codes depending on where the expression is used.
			string errorCode = roleLocator.getErrorCode();
			Location location = expression.getLocation();
			XPathException xPathException = new XPathException(description, errorCode, location);
			xPathException.setIsTypeError(true);
			xPathException.setXPathContext(context);
			return xPathException;
		}

		[LineNumberTable(new byte[]
		{
			159,
			106,
			99,
			112,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static XPathException makeXPathException(string message, string errorCode, string systemId, int lineNumber, bool isTypeError)
		{
			// Works like the other builders, but the caller supplies the message, the code and the
			// type-error flag.
			XPathException xPathException = new XPathException(message, errorCode, new ExplicitLocation(systemId, lineNumber, -1));
			xPathException.setIsTypeError(isTypeError);
			return xPathException;
		}

		[LineNumberTable(new byte[]
		{
			159,
			102,
			74,
			127,
			10,
			97
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static double stringToNumberOrNaN(StringToDouble s2d, CharSequence @string)
		{
			try
			{
				// Only NumberFormatException is caught; any other exception from s2d still
				// propagates to the caller.
				return s2d.stringToNumber(@string);
			}
			catch (NumberFormatException)
			{
				return System.BitConverter.Int64BitsToDouble(9221120237041090560L);
			}
		}

		[LineNumberTable(new byte[]
		{
			123,
			105,
			107,
			107,
			140,
			105,
			107,
			107,
			140
		}), MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static long doubleToIntegerOrError(double value)
		{
			// NaN and infinity are rejected with code FOCA0002 before the conversion runs, so only
			// finite values reach d2l.
			if (java.lang.Double.isNaN(value))
			{
				ValidationFailure validationFailure = new ValidationFailure("Cannot convert double NaN to an integer");
				validationFailure.setErrorCode("FOCA0002");
				throw validationFailure.makeException();
			}
			if (java.lang.Double.isInfinite(value))
			{
				ValidationFailure validationFailure = new ValidationFailure("Cannot convert double INF to an integer");
				validationFailure.setErrorCode("FOCA0002");
				throw validationFailure.makeException();
			}
			return ByteCodeHelper.d2l(value);
		}

		[LineNumberTable(new byte[]
		{
			159,
			93,
			74,
			127,
			1,
			115,
			101,
			120,
			102,
			98,
			102,
			130,
			109,
			127,
			85,
			130,
			104,
			127,
			105,
			162
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public static int booleanFromString(CharSequence s)
		{
			// Trimming first means " true " matches. The return value is 1 for "1" or "true", 0
			// for "0" or "false", and -1 for anything else. Matching is case-sensitive, so "TRUE"
			// gives -1.
			CharSequence trimmed = Whitespace.trimWhitespace(s);
			int length = trimmed.length();
			// Only lengths 1, 4 and 5 can match. For example, "2" has length 1 but is neither '1'
			// nor '0', so it falls through to -1.
			if (length == 1)
			{
				char first = trimmed.charAt(0);
				if (first == '1')
				{
					return 1;
				}
				if (first == '0')
				{
					return 0;
				}
			}
			else if (length == 4)
			{
				if (trimmed.charAt(0) == 't' && trimmed.charAt(1) == 'r' && trimmed.charAt(2) == 'u' && trimmed.charAt(3) == 'e')
				{
					return 1;
				}
			}
			else if (length == 5)
			{
				if (trimmed.charAt(0) == 'f' && trimmed.charAt(1) == 'a' && trimmed.charAt(2) == 'l' && trimmed.charAt(3) == 's' && trimmed.charAt(4) == 'e')
				{
					return 0;
				}
			}
			return -1;
		}
	}
}
