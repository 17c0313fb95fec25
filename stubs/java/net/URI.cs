// Stand-in for the Java class library's java.net.URI: parsing into components (RFC 3986, appendix B),
// checking the characters Java refuses, and resolving against a base (RFC 3986, section 5.2).
namespace java.net
{
	[global::System.Serializable]
	public sealed class URI : java.lang.Object, java.lang.Comparable, java.io.Serializable.__Interface
	{
		private static readonly global::System.Text.RegularExpressions.Regex Parts = new global::System.Text.RegularExpressions.Regex(@"^(([^:/?#]+):)?(//([^/?#]*))?([^?#]*)(\?([^#]*))?(#(.*))?$", global::System.Text.RegularExpressions.RegexOptions.Singleline);

		private readonly string text;
		private readonly string scheme;
		private readonly string authority;
		private readonly string path;
		private readonly string query;
		private readonly string fragment;

		public URI(string str)
		{
			if (str == null)
			{
				throw new java.lang.NullPointerException();
			}
			for (int i = 0; i < str.Length; i++)
			{
				char c = str[i];
				if (c <= ' ' || "\"<>\\^`{|}".IndexOf(c) >= 0 || (c == '%' && !(i + 2 < str.Length && isHex(str[i + 1]) && isHex(str[i + 2]))) || (c == '#' && str.IndexOf('#', i + 1) >= 0))
				{
					// A bad character in the scheme, authority or query is also reported as in the
					// path, where Java names the query or authority.
					throw new URISyntaxException(str, c == '%' ? "Malformed escape pair" : "Illegal character in " + (str.IndexOf('#') >= 0 && i > str.IndexOf('#') ? "fragment" : "path"), i);
				}
			}
			global::System.Text.RegularExpressions.Match m = Parts.Match(str);
			scheme = m.Groups[2].Success ? m.Groups[2].Value : null;
			if (scheme != null && (!char.IsAsciiLetter(scheme[0]) || global::System.Linq.Enumerable.Any(scheme, ch => !char.IsAsciiLetterOrDigit(ch) && ch != '+' && ch != '-' && ch != '.')))
			{
				if (str.IndexOf(':') == 0)
				{
					throw new URISyntaxException(str, "Expected scheme name", 0);
				}
				// A colon after a non-scheme first segment: the whole text is a relative path.
				throw new URISyntaxException(str, "Illegal character in scheme name", 0);
			}
			if (scheme != null && m.Groups[5].Value.Length == 0 && !m.Groups[3].Success && !m.Groups[6].Success && str.Length == scheme.Length + 1)
			{
				throw new URISyntaxException(str, "Expected scheme-specific part", str.Length);
			}
			authority = m.Groups[3].Success ? m.Groups[4].Value : null;
			path = m.Groups[5].Value;
			query = m.Groups[6].Success ? m.Groups[7].Value : null;
			fragment = m.Groups[8].Success ? m.Groups[9].Value : null;
			text = str;
		}

		public URI(string scheme, string ssp, string fragment) : this(build(scheme, ssp, fragment))
		{
		}

		public URI(string scheme, string authority, string path, string query, string fragment) : this(build(scheme, (authority != null ? "//" + authority : "") + (path ?? "") + (query != null ? "?" + query : ""), fragment))
		{
		}

		public URI(string scheme, string host, string path, string fragment) : this(scheme, host, path, null, fragment)
		{
		}

		private URI(string scheme, string authority, string path, string query, string fragment, bool raw)
		{
			this.scheme = scheme;
			this.authority = authority;
			this.path = path;
			this.query = query;
			this.fragment = fragment;
			text = (scheme != null ? scheme + ":" : "") + (authority != null ? "//" + authority : "") + path + (query != null ? "?" + query : "") + (fragment != null ? "#" + fragment : "");
		}

		private static bool isHex(char c)
		{
			return char.IsAsciiHexDigit(c);
		}

		// Quotes the characters that a URI may not hold as they are, as Java's multi-argument constructors do.
		private static string build(string scheme, string ssp, string fragment)
		{
			return (scheme != null ? scheme + ":" : "") + quote(ssp, "#") + (fragment != null ? "#" + quote(fragment, "") : "");
		}

		// Quotes what a URI may not hold; other non-ASCII characters stay, as Java allows them.
		private static string quote(string s, string extra)
		{
			if (s == null)
			{
				return "";
			}
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			foreach (char c in s)
			{
				bool ascii = c < 0x80;
				if ((ascii && (c <= ' ' || "\"<>\\^`{|}%".IndexOf(c) >= 0 || extra.IndexOf(c) >= 0 || c == 0x7f)) || (!ascii && (char.IsControl(c) || char.IsWhiteSpace(c))))
				{
					foreach (byte b in global::System.Text.Encoding.UTF8.GetBytes(c.ToString()))
					{
						sb.Append('%').Append(b.ToString("X2"));
					}
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public static URI create(string str)
		{
			try
			{
				return new URI(str);
			}
			catch (URISyntaxException e)
			{
				throw new java.lang.IllegalArgumentException(e.getMessage(), e);
			}
		}

		public string getScheme()
		{
			return scheme;
		}

		public bool isAbsolute()
		{
			return scheme != null;
		}

		public bool isOpaque()
		{
			return scheme != null && authority == null && !path.StartsWith("/");
		}

		public string getRawAuthority()
		{
			return authority;
		}

		public string getAuthority()
		{
			return decode(authority);
		}

		public string getHost()
		{
			if (authority == null)
			{
				return null;
			}
			string h = authority.Substring(authority.IndexOf('@') + 1);
			int colon = h.LastIndexOf(':');
			return colon >= 0 && !h.EndsWith("]") ? h.Substring(0, colon) : (h.Length == 0 ? null : h);
		}

		public int getPort()
		{
			string h = authority?.Substring(authority.IndexOf('@') + 1);
			int colon = h == null ? -1 : h.LastIndexOf(':');
			return colon >= 0 && int.TryParse(h.Substring(colon + 1), out int port) ? port : -1;
		}

		public string getUserInfo()
		{
			int at = authority == null ? -1 : authority.IndexOf('@');
			return at < 0 ? null : decode(authority.Substring(0, at));
		}

		public string getRawPath()
		{
			return isOpaque() ? null : path;
		}

		public string getPath()
		{
			return isOpaque() ? null : decode(path);
		}

		public string getRawQuery()
		{
			return query;
		}

		public string getQuery()
		{
			return decode(query);
		}

		public string getRawFragment()
		{
			return fragment;
		}

		public string getFragment()
		{
			return decode(fragment);
		}

		public string getRawSchemeSpecificPart()
		{
			string s = text.Substring(scheme == null ? 0 : scheme.Length + 1);
			return fragment == null ? s : s.Substring(0, s.Length - fragment.Length - 1);
		}

		public string getSchemeSpecificPart()
		{
			return decode(getRawSchemeSpecificPart());
		}

		private static string decode(string s)
		{
			return s == null || s.IndexOf('%') < 0 ? s : global::System.Uri.UnescapeDataString(s);
		}

		public URI resolve(string str)
		{
			return resolve(create(str));
		}

		public URI resolve(URI r)
		{
			if (r.scheme != null || isOpaque())
			{
				return r;
			}
			if (r.authority != null)
			{
				return new URI(scheme, r.authority, removeDots(r.path), r.query, r.fragment, true);
			}
			if (r.path.Length == 0 && r.fragment != null && r.query == null)
			{
				return new URI(scheme, authority, path, query, r.fragment, true);
			}
			if (r.path.StartsWith("/"))
			{
				return new URI(scheme, authority, removeDots(r.path), r.query, r.fragment, true);
			}
			string merged = authority != null && path.Length == 0 ? "/" + r.path : path.Substring(0, path.LastIndexOf('/') + 1) + r.path;
			return new URI(scheme, authority, removeDots(merged), r.query, r.fragment, true);
		}

		private static string removeDots(string p)
		{
			global::System.Collections.Generic.List<string> output = new global::System.Collections.Generic.List<string>();
			string[] segs = p.Split('/');
			for (int i = 0; i < segs.Length; i++)
			{
				string s = segs[i];
				bool last = i == segs.Length - 1;
				if (s == ".")
				{
					if (last)
					{
						output.Add("");
					}
				}
				else if (s == ".." && output.Count > 1 && output[output.Count - 1] != "..")
				{
					output.RemoveAt(output.Count - 1);
					if (last)
					{
						output.Add("");
					}
				}
				else if (s == ".." && output.Count == 1 && output[0] == "")
				{
					// Java keeps ".." that would go above the root.
					output.Add(s);
				}
				else
				{
					output.Add(s);
				}
			}
			return global::System.String.Join("/", output);
		}

		public URI normalize()
		{
			string n = removeDots(path);
			return n == path ? this : new URI(scheme, authority, n, query, fragment, true);
		}

		public URI relativize(URI uri)
		{
			if (isOpaque() || uri.isOpaque() || !global::System.String.Equals(scheme, uri.scheme, global::System.StringComparison.OrdinalIgnoreCase) || authority != uri.authority)
			{
				return uri;
			}
			string bp = path.EndsWith("/") ? path : path + "/";
			if (!uri.path.StartsWith(bp) && uri.path != path)
			{
				return uri;
			}
			string rest = uri.path == path ? "" : uri.path.Substring(bp.Length);
			return new URI(null, null, rest, uri.query, uri.fragment, true);
		}

		public URL toURL()
		{
			if (!isAbsolute())
			{
				throw new java.lang.IllegalArgumentException("URI is not absolute");
			}
			return new URL(toString());
		}

		public string toASCIIString()
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			foreach (char c in text)
			{
				if (c < 0x80)
				{
					sb.Append(c);
					continue;
				}
				foreach (byte b in global::System.Text.Encoding.UTF8.GetBytes(c.ToString()))
				{
					sb.Append('%').Append(b.ToString("X2"));
				}
			}
			return sb.ToString();
		}

		public int compareTo(object other)
		{
			// Orders by raw text, unlike Java, which compares component by component.
			return global::System.String.CompareOrdinal(text, ((URI)other).text);
		}

		public override bool equals(object obj)
		{
			// Compares the exact text, unlike Java, where scheme, host and escape hex digits match
			// without regard to case.
			return obj is URI u && u.text == text;
		}

		public override int hashCode()
		{
			return java.lang.String.instancehelper_hashCode(text);
		}

		public override string toString()
		{
			return text;
		}
	}
}
