// Stand-in for the Java class library's java.util.regex.Pattern, over .NET's Regex (whose syntax
// covers the Java expressions these files use).
namespace java.util.regex
{
	public sealed class Pattern : java.lang.Object
	{
		public const int CASE_INSENSITIVE = 2;
		public const int MULTILINE = 8;
		public const int DOTALL = 32;
		public const int COMMENTS = 4;
		public const int UNICODE_CASE = 64;

		private readonly string source;
		private readonly int flags_;
		internal readonly global::System.Text.RegularExpressions.Regex regex;

		private Pattern(string source, int flags)
		{
			this.source = source;
			flags_ = flags;
			global::System.Text.RegularExpressions.RegexOptions options = global::System.Text.RegularExpressions.RegexOptions.None;
			if ((flags & CASE_INSENSITIVE) != 0)
			{
				options |= global::System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			}
			if ((flags & MULTILINE) != 0)
			{
				options |= global::System.Text.RegularExpressions.RegexOptions.Multiline;
			}
			if ((flags & DOTALL) != 0)
			{
				options |= global::System.Text.RegularExpressions.RegexOptions.Singleline;
			}
			if ((flags & COMMENTS) != 0)
			{
				options |= global::System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
			}
			try
			{
				regex = new global::System.Text.RegularExpressions.Regex(source, options);
			}
			catch (global::System.ArgumentException e)
			{
				throw new PatternSyntaxException(e.Message, source, -1);
			}
		}

		public static Pattern compile(string regex)
		{
			return new Pattern(regex, 0);
		}

		public static Pattern compile(string regex, int flags)
		{
			return new Pattern(regex, flags);
		}

		public static bool matches(string regex, java.lang.CharSequence input)
		{
			return compile(regex).matcher(input).matches();
		}

		/// <summary>
		/// Returns .NET escapes, not Java's \Q...\E quoting, so the result only works as a literal
		/// under .NET syntax.
		/// </summary>
		public static string quote(string s)
		{
			return global::System.Text.RegularExpressions.Regex.Escape(s);
		}

		public string pattern()
		{
			return source;
		}

		public int flags()
		{
			return flags_;
		}

		public Matcher matcher(java.lang.CharSequence input)
		{
			return new Matcher(this, input.toString());
		}

		public string[] split(java.lang.CharSequence input)
		{
			return split(input, 0);
		}

		// Java's split: a zero-width match at the start yields no leading empty string, and with a
		// limit of zero the trailing empty strings are dropped.
		public string[] split(java.lang.CharSequence input, int limit)
		{
			string s = input.toString();
			global::System.Collections.Generic.List<string> parts = new global::System.Collections.Generic.List<string>();
			int index = 0;
			foreach (global::System.Text.RegularExpressions.Match m in regex.Matches(s))
			{
				if (limit > 0 && parts.Count == limit - 1)
				{
					break;
				}
				if (m.Length == 0 && (m.Index == 0 || m.Index == s.Length))
				{
					continue;
				}
				if (index == 0 && m.Index == 0 && m.Length == 0)
				{
					continue;
				}
				parts.Add(s.Substring(index, m.Index - index));
				index = m.Index + m.Length;
			}
			if (s.Length == 0)
			{
				return new string[] { "" };
			}
			parts.Add(s.Substring(index));
			if (limit == 0)
			{
				while (parts.Count > 0 && parts[parts.Count - 1].Length == 0)
				{
					parts.RemoveAt(parts.Count - 1);
				}
			}
			return parts.ToArray();
		}

		public override string toString()
		{
			return source;
		}
	}
}
