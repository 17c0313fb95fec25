// Stand-in for the Java class library's java.lang.Character, over .NET's char members.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class Character : Object, Comparable, java.io.Serializable.__Interface
	{
		public static readonly Class TYPE = Class.of(typeof(char));
		public const char MIN_VALUE = '\u0000';
		public const char MAX_VALUE = '\uffff';
		public const int MIN_RADIX = 2;
		public const int MAX_RADIX = 36;
		public const int MIN_SUPPLEMENTARY_CODE_POINT = 0x10000;

		private readonly char value;

		public Character(char value)
		{
			this.value = value;
		}

		public static Character valueOf(char c)
		{
			return new Character(c);
		}

		public char charValue()
		{
			return value;
		}

		public static bool isDigit(char c)
		{
			return char.IsDigit(c);
		}

		public static bool isDigit(int c)
		{
			return c < 0x10000 ? char.IsDigit((char)c) : char.IsDigit(char.ConvertFromUtf32(c), 0);
		}

		public static bool isLetter(char c)
		{
			return char.IsLetter(c);
		}

		public static bool isLetter(int c)
		{
			return c < 0x10000 ? char.IsLetter((char)c) : char.IsLetter(char.ConvertFromUtf32(c), 0);
		}

		public static bool isLetterOrDigit(char c)
		{
			return char.IsLetterOrDigit(c);
		}

		public static bool isLetterOrDigit(int c)
		{
			return c < 0x10000 ? char.IsLetterOrDigit((char)c) : char.IsLetterOrDigit(char.ConvertFromUtf32(c), 0);
		}

		public static bool isWhitespace(char c)
		{
			return c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\f' || (c >= '\u001c' && c <= '\u001f') || (char.IsWhiteSpace(c) && c != '\u00a0' && c != '\u2007' && c != '\u202f');
		}

		public static bool isWhitespace(int c)
		{
			return c < 0x10000 && isWhitespace((char)c);
		}

		public static bool isUpperCase(char c)
		{
			return char.IsUpper(c);
		}

		public static bool isLowerCase(char c)
		{
			return char.IsLower(c);
		}

		public static bool isJavaIdentifierStart(char c)
		{
			return char.IsLetter(c) || c == '_' || c == '$';
		}

		public static bool isJavaIdentifierPart(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '$';
		}

		public static bool isHighSurrogate(char c)
		{
			return char.IsHighSurrogate(c);
		}

		public static bool isLowSurrogate(char c)
		{
			return char.IsLowSurrogate(c);
		}

		public static bool isSurrogate(char c)
		{
			return char.IsSurrogate(c);
		}

		public static bool isSupplementaryCodePoint(int c)
		{
			return c >= 0x10000 && c <= 0x10ffff;
		}

		public static int toCodePoint(char high, char low)
		{
			return char.ConvertToUtf32(high, low);
		}

		public static char highSurrogate(int c)
		{
			return char.ConvertFromUtf32(c)[0];
		}

		public static char lowSurrogate(int c)
		{
			return char.ConvertFromUtf32(c)[1];
		}

		public static char[] toChars(int c)
		{
			return char.ConvertFromUtf32(c).ToCharArray();
		}

		public static int charCount(int c)
		{
			return c >= 0x10000 ? 2 : 1;
		}

		public static char toUpperCase(char c)
		{
			return char.ToUpperInvariant(c);
		}

		public static int toUpperCase(int c)
		{
			// Code points from 0x10000 up stay unchanged; Java maps their case.
			return c < 0x10000 ? char.ToUpperInvariant((char)c) : c;
		}

		public static char toLowerCase(char c)
		{
			return char.ToLowerInvariant(c);
		}

		public static int toLowerCase(int c)
		{
			return c < 0x10000 ? char.ToLowerInvariant((char)c) : c;
		}

		public static int digit(char c, int radix)
		{
			int d = c >= '0' && c <= '9' ? c - '0' : c >= 'a' && c <= 'z' ? c - 'a' + 10 : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : char.IsDigit(c) ? (int)char.GetNumericValue(c) : -1;
			// The radix is not checked; Java returns -1 outside 2 to 36.
			return d < radix ? d : -1;
		}

		public static char forDigit(int digit, int radix)
		{
			if (digit < 0 || digit >= radix)
			{
				return '\0';
			}
			return (char)(digit < 10 ? '0' + digit : 'a' + digit - 10);
		}

		public static int getNumericValue(char c)
		{
			// Only digits and Latin letters get values; Java also values numerals such as Roman
			// ones.
			return digit(c, 36);
		}

		public static string toString(char c)
		{
			return c.ToString();
		}

		public static int compare(char a, char b)
		{
			return a - b;
		}

		public int compareTo(object other)
		{
			return value - ((Character)other).value;
		}

		public override bool equals(object obj)
		{
			return obj is Character other && other.value == value;
		}

		public override int hashCode()
		{
			return value;
		}

		public override string toString()
		{
			return value.ToString();
		}
	}
}
