// Stand-in for the Java class library's java.util.regex.Matcher, over .NET's Match.
namespace java.util.regex
{
	public sealed class Matcher : java.lang.Object
	{
		private readonly Pattern p;
		private string input;
		private global::System.Text.RegularExpressions.Match match;
		private int from;

		internal Matcher(Pattern pattern, string input)
		{
			p = pattern;
			this.input = input;
		}

		public Pattern pattern()
		{
			return p;
		}

		public bool matches()
		{
			global::System.Text.RegularExpressions.Match m = new global::System.Text.RegularExpressions.Regex(@"\A(?:" + p.regex + @")\z", p.regex.Options).Match(input);
			match = m.Success ? m : null;
			return m.Success;
		}

		public bool lookingAt()
		{
			global::System.Text.RegularExpressions.Match m = new global::System.Text.RegularExpressions.Regex(@"\A(?:" + p.regex + ")", p.regex.Options).Match(input);
			match = m.Success ? m : null;
			return m.Success;
		}

		public bool find()
		{
			if (from > input.Length)
			{
				match = null;
				return false;
			}
			global::System.Text.RegularExpressions.Match m = p.regex.Match(input, from);
			if (!m.Success)
			{
				match = null;
				return false;
			}
			match = m;
			from = m.Length == 0 ? m.Index + 1 : m.Index + m.Length;
			return true;
		}

		/// <summary>
		/// A start past the input gives false here; Java throws IndexOutOfBoundsException.
		/// </summary>
		public bool find(int start)
		{
			from = start;
			return find();
		}

		public Matcher reset()
		{
			from = 0;
			match = null;
			return this;
		}

		public Matcher reset(java.lang.CharSequence input)
		{
			this.input = input.toString();
			return reset();
		}

		private global::System.Text.RegularExpressions.Match current()
		{
			if (match == null)
			{
				throw new java.lang.IllegalStateException("No match found");
			}
			return match;
		}

		public string group()
		{
			return current().Value;
		}

		/// <summary>
		/// An unknown group gives null here; Java throws.
		/// </summary>
		public string group(int group)
		{
			global::System.Text.RegularExpressions.Group g = current().Groups[group];
			return g.Success ? g.Value : null;
		}

		public string group(string name)
		{
			global::System.Text.RegularExpressions.Group g = current().Groups[name];
			return g.Success ? g.Value : null;
		}

		public int groupCount()
		{
			return p.regex.GetGroupNumbers().Length - 1;
		}

		public int start()
		{
			return current().Index;
		}

		public int start(int group)
		{
			global::System.Text.RegularExpressions.Group g = current().Groups[group];
			return g.Success ? g.Index : -1;
		}

		public int end()
		{
			return current().Index + current().Length;
		}

		public int end(int group)
		{
			global::System.Text.RegularExpressions.Group g = current().Groups[group];
			return g.Success ? g.Index + g.Length : -1;
		}

		public bool hitEnd()
		{
			return from >= input.Length;
		}

		// Java's replacement syntax: backslash quotes the next character, $n and ${name} name groups.
		private static string replacement(string r)
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			for (int i = 0; i < r.Length; i++)
			{
				char c = r[i];
				if (c == '\\' && i + 1 < r.Length)
				{
					char n = r[++i];
					sb.Append(n == '$' ? "$$" : n.ToString());
				}
				else if (c == '$' && i + 1 < r.Length && char.IsAsciiDigit(r[i + 1]))
				{
					// Only one digit is read; Java reads more while they name an existing group.
					sb.Append("${").Append(r[++i]).Append('}');
				}
				else if (c == '$' && (i + 1 >= r.Length || r[i + 1] != '{'))
				{
					throw new java.lang.IllegalArgumentException("Illegal group reference");
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public string replaceAll(string r)
		{
			return p.regex.Replace(input, replacement(r));
		}

		public string replaceFirst(string r)
		{
			return p.regex.Replace(input, replacement(r), 1);
		}

		public static string quoteReplacement(string s)
		{
			return s.Replace("\\", "\\\\").Replace("$", "\\$");
		}
	}
}
