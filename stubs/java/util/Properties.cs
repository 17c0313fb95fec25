// Stand-in for the Java class library's java.util.Properties: string properties, with load from and
// store to the Java properties text format.
namespace java.util
{
	[global::System.Serializable]
	public class Properties : Hashtable
	{
		protected Properties defaults;

		public Properties()
		{
		}

		public Properties(Properties defaults)
		{
			this.defaults = defaults;
		}

		public virtual string getProperty(string key)
		{
			object v = get(key);
			return v is string s ? s : defaults?.getProperty(key);
		}

		public virtual string getProperty(string key, string defaultValue)
		{
			return getProperty(key) ?? defaultValue;
		}

		public virtual object setProperty(string key, string value)
		{
			return put(key, value);
		}

		public virtual Enumeration propertyNames()
		{
			return Collections.enumeration(stringPropertyNames());
		}

		public virtual Set stringPropertyNames()
		{
			HashSet names = defaults == null ? new HashSet() : (HashSet)defaults.stringPropertyNames();
			foreach (object k in keyArray())
			{
				// Only the key is checked here; Java also requires a String value and returns an
				// unmodifiable set.
				if (k is string)
				{
					names.add(k);
				}
			}
			return names;
		}

		public virtual void load(java.io.InputStream input)
		{
			load(new java.io.InputStreamReader(input, "ISO-8859-1"));
		}

		public virtual void load(java.io.Reader reader)
		{
			java.io.BufferedReader br = new java.io.BufferedReader(reader);
			string line;
			string pending = null;
			while ((line = br.readLine()) != null)
			{
				line = line.TrimStart();
				if (pending == null && (line.Length == 0 || line[0] == '#' || line[0] == '!'))
				{
					continue;
				}
				line = pending == null ? line : pending + line;
				int slashes = 0;
				for (int i = line.Length - 1; i >= 0 && line[i] == '\\'; i--)
				{
					slashes++;
				}
				if (slashes % 2 == 1)
				{
					pending = line.Substring(0, line.Length - 1);
					continue;
				}
				pending = null;
				int sep = 0;
				while (sep < line.Length && line[sep] != '=' && line[sep] != ':' && !char.IsWhiteSpace(line[sep]))
				{
					sep += line[sep] == '\\' ? 2 : 1;
				}
				sep = global::System.Math.Min(sep, line.Length);
				string key = line.Substring(0, sep);
				string rest = line.Substring(sep).TrimStart();
				if (rest.Length > 0 && (rest[0] == '=' || rest[0] == ':'))
				{
					rest = rest.Substring(1).TrimStart();
				}
				put(unescape(key), unescape(rest));
			}
		}

		private static string unescape(string s)
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length)
				{
					sb.Append(c);
					continue;
				}
				c = s[++i];
				switch (c)
				{
					case 't':
						sb.Append('\t');
						break;
					case 'n':
						sb.Append('\n');
						break;
					case 'r':
						sb.Append('\r');
						break;
					case 'f':
						sb.Append('\f');
						break;
					case 'u':
						sb.Append((char)global::System.Convert.ToInt32(s.Substring(i + 1, 4), 16));
						i += 4;
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		public virtual void store(java.io.OutputStream output, string comments)
		{
			store(new java.io.OutputStreamWriter(output, "ISO-8859-1"), comments);
		}

		public virtual void store(java.io.Writer writer, string comments)
		{
			if (comments != null)
			{
				// Java also writes a line with the current date after the comments; this stub
				// writes none.
				writer.write("#" + comments + "\n");
			}
			foreach (object k in keyArray())
			{
				writer.write(escape((string)k, true) + "=" + escape((string)get(k), false) + "\n");
			}
			writer.flush();
		}

		private static string escape(string s, bool key)
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				switch (c)
				{
					case '\\':
					case '=':
					case ':':
					case '#':
					case '!':
						sb.Append('\\').Append(c);
						break;
					case ' ':
						sb.Append(i == 0 || key ? "\\ " : " ");
						break;
					case '\t':
						sb.Append("\\t");
						break;
					case '\n':
						sb.Append("\\n");
						break;
					case '\r':
						sb.Append("\\r");
						break;
					default:
						if (c < 0x20 || c > 0x7e)
						{
							sb.Append("\\u").Append(((int)c).ToString("X4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			return sb.ToString();
		}
	}
}
