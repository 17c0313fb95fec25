// Stand-in for the Java class library's java.lang.String helpers: Java's String members applied to
// .NET strings, as the compiler of these files calls them.
namespace java.lang
{
	public sealed class String : Object
	{
		public static readonly java.util.Comparator CASE_INSENSITIVE_ORDER = new CaseInsensitive();

		private String()
		{
		}

		private sealed class CaseInsensitive : Object, java.util.Comparator
		{
			public int compare(object a, object b)
			{
				return global::System.String.Compare((string)a, (string)b, global::System.StringComparison.OrdinalIgnoreCase);
			}
		}

		public static string newhelper(char[] chars)
		{
			return new string(chars);
		}

		public static string newhelper(char[] chars, int offset, int count)
		{
			return new string(chars, offset, count);
		}

		public static string newhelper(byte[] bytes, string charset)
		{
			return java.nio.charset.Charset.forName(charset).encoding().GetString(bytes);
		}

		public static string newhelper(byte[] bytes)
		{
			return global::System.Text.Encoding.UTF8.GetString(bytes);
		}

		public static string newhelper(CharSequence cs)
		{
			return cs.toString();
		}

		public static string valueOf(object obj)
		{
			return obj == null ? "null" : obj.ToString();
		}

		public static string valueOf(int i)
		{
			return i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string valueOf(long l)
		{
			return l.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string valueOf(char c)
		{
			return c.ToString();
		}

		public static string valueOf(bool b)
		{
			return b ? "true" : "false";
		}

		public static string valueOf(double d)
		{
			return Double.toString(d);
		}

		public static string valueOf(char[] chars)
		{
			return new string(chars);
		}

		public static string format(java.util.Locale locale, string format, params object[] args)
		{
			// The locale argument is ignored, unlike Java, which formats with it.
			return java.util.Formatter.format(format, args);
		}

		public static string format(string format, params object[] args)
		{
			return java.util.Formatter.format(format, args);
		}

		public static string join(CharSequence delimiter, Iterable elements)
		{
			java.lang.StringBuilder sb = new java.lang.StringBuilder();
			java.util.Iterator it = elements.iterator();
			while (it.hasNext())
			{
				sb.append(it.next());
				if (it.hasNext())
				{
					sb.append(delimiter.toString());
				}
			}
			return sb.toString();
		}

		public static string join(CharSequence delimiter, params CharSequence[] elements)
		{
			return global::System.String.Join(delimiter.toString(), global::System.Linq.Enumerable.Select(elements, e => e.toString()));
		}

		public static bool instancehelper_equals(string s, object other)
		{
			return other is string o && global::System.String.Equals(s, o, global::System.StringComparison.Ordinal);
		}

		public static bool instancehelper_equalsIgnoreCase(string s, string other)
		{
			return other != null && global::System.String.Equals(s, other, global::System.StringComparison.OrdinalIgnoreCase);
		}

		public static int instancehelper_hashCode(string s)
		{
			int h = 0;
			foreach (char c in s)
			{
				h = 31 * h + c;
			}
			return h;
		}

		public static int instancehelper_length(string s)
		{
			return s.Length;
		}

		public static bool instancehelper_isEmpty(string s)
		{
			return s.Length == 0;
		}

		public static char instancehelper_charAt(string s, int index)
		{
			return s[index];
		}

		public static int instancehelper_codePointAt(string s, int index)
		{
			return char.ConvertToUtf32(s, index);
		}

		public static string instancehelper_substring(string s, int start)
		{
			return s.Substring(start);
		}

		public static string instancehelper_substring(string s, int start, int end)
		{
			return s.Substring(start, end - start);
		}

		public static CharSequence instancehelper_subSequence(string s, int start, int end)
		{
			return s.Substring(start, end - start);
		}

		public static bool instancehelper_startsWith(string s, string prefix)
		{
			return s.StartsWith(prefix, global::System.StringComparison.Ordinal);
		}

		public static bool instancehelper_startsWith(string s, string prefix, int offset)
		{
			return offset >= 0 && offset <= s.Length && s.Substring(offset).StartsWith(prefix, global::System.StringComparison.Ordinal);
		}

		public static bool instancehelper_endsWith(string s, string suffix)
		{
			return s.EndsWith(suffix, global::System.StringComparison.Ordinal);
		}

		public static bool instancehelper_contains(string s, CharSequence part)
		{
			return s.Contains(part.toString(), global::System.StringComparison.Ordinal);
		}

		public static int instancehelper_indexOf(string s, string part)
		{
			return s.IndexOf(part, global::System.StringComparison.Ordinal);
		}

		public static int instancehelper_indexOf(string s, string part, int from)
		{
			return from >= s.Length ? (part.Length == 0 ? s.Length : -1) : s.IndexOf(part, global::System.Math.Max(from, 0), global::System.StringComparison.Ordinal);
		}

		public static int instancehelper_indexOf(string s, int c)
		{
			return c < 0x10000 ? s.IndexOf((char)c) : s.IndexOf(char.ConvertFromUtf32(c), global::System.StringComparison.Ordinal);
		}

		public static int instancehelper_indexOf(string s, int c, int from)
		{
			// Code points above 0xFFFF are cut to one char, unlike Java, which searches for the
			// surrogate pair.
			return from >= s.Length ? -1 : s.IndexOf((char)c, global::System.Math.Max(from, 0));
		}

		public static int instancehelper_lastIndexOf(string s, string part)
		{
			return s.LastIndexOf(part, global::System.StringComparison.Ordinal);
		}

		public static int instancehelper_lastIndexOf(string s, int c)
		{
			// Cuts code points above 0xFFFF to one char too.
			return s.LastIndexOf((char)c);
		}

		public static int instancehelper_compareTo(string s, string other)
		{
			return global::System.String.CompareOrdinal(s, other);
		}

		public static int instancehelper_compareTo(string s, object other)
		{
			return global::System.String.CompareOrdinal(s, (string)other);
		}

		public static int instancehelper_compareToIgnoreCase(string s, string other)
		{
			// Java compares lower-cased chars and this compares upper-cased ones, so "a" against
			// "_" is positive in Java but negative here.
			return global::System.String.Compare(s, other, global::System.StringComparison.OrdinalIgnoreCase);
		}

		public static string instancehelper_toLowerCase(string s)
		{
			// Java uses the default locale; this maps by the invariant culture.
			return s.ToLowerInvariant();
		}

		public static string instancehelper_toUpperCase(string s)
		{
			return s.ToUpperInvariant();
		}

		public static string instancehelper_trim(string s)
		{
			int start = 0;
			int end = s.Length;
			while (start < end && s[start] <= ' ')
			{
				start++;
			}
			while (end > start && s[end - 1] <= ' ')
			{
				end--;
			}
			return s.Substring(start, end - start);
		}

		public static string instancehelper_intern(string s)
		{
			return global::System.String.Intern(s);
		}

		public static string instancehelper_replace(string s, char from, char to)
		{
			return s.Replace(from, to);
		}

		public static string instancehelper_replace(string s, CharSequence from, CharSequence to)
		{
			return s.Replace(from.toString(), to.toString(), global::System.StringComparison.Ordinal);
		}

		public static string instancehelper_replaceAll(string s, string regex, string replacement)
		{
			return java.util.regex.Pattern.compile(regex).matcher(s).replaceAll(replacement);
		}

		public static string instancehelper_replaceFirst(string s, string regex, string replacement)
		{
			return java.util.regex.Pattern.compile(regex).matcher(s).replaceFirst(replacement);
		}

		public static bool instancehelper_matches(string s, string regex)
		{
			return java.util.regex.Pattern.matches(regex, s);
		}

		public static string[] instancehelper_split(string s, string regex)
		{
			return java.util.regex.Pattern.compile(regex).split(s);
		}

		public static string[] instancehelper_split(string s, string regex, int limit)
		{
			return java.util.regex.Pattern.compile(regex).split(s, limit);
		}

		public static char[] instancehelper_toCharArray(string s)
		{
			return s.ToCharArray();
		}

		public static byte[] instancehelper_getBytes(string s)
		{
			return global::System.Text.Encoding.UTF8.GetBytes(s);
		}

		public static byte[] instancehelper_getBytes(string s, string charset)
		{
			return java.nio.charset.Charset.forName(charset).encoding().GetBytes(s);
		}

		public static byte[] instancehelper_getBytes(string s, java.nio.charset.Charset charset)
		{
			return charset.encoding().GetBytes(s);
		}

		public static void instancehelper_getChars(string s, int srcBegin, int srcEnd, char[] dst, int dstBegin)
		{
			s.CopyTo(srcBegin, dst, dstBegin, srcEnd - srcBegin);
		}

		public static string instancehelper_concat(string s, string other)
		{
			return s + other;
		}

		public static string instancehelper_toString(string s)
		{
			return s;
		}

		public static bool instancehelper_contentEquals(string s, CharSequence cs)
		{
			return s == cs.toString();
		}

		public static bool instancehelper_regionMatches(string s, int offset, string other, int otherOffset, int len)
		{
			// A negative len throws in CompareOrdinal, where Java returns true.
			return offset >= 0 && otherOffset >= 0 && offset + len <= s.Length && otherOffset + len <= other.Length
				&& global::System.String.CompareOrdinal(s, offset, other, otherOffset, len) == 0;
		}
	}
}
