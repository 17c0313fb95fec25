// Stand-in for the Java class library's java.nio.charset.Charset, over .NET's encodings.
namespace java.nio.charset
{
	public class Charset : java.lang.Object, java.lang.Comparable
	{
		private readonly string _name;
		private readonly global::System.Text.Encoding enc;

		static Charset()
		{
			global::System.Text.Encoding.RegisterProvider(global::System.Text.CodePagesEncodingProvider.Instance);
		}

		private Charset(string name, global::System.Text.Encoding enc)
		{
			this._name = name;
			this.enc = enc;
		}

		public static Charset forName(string charsetName)
		{
			if (charsetName == null)
			{
				throw new java.lang.IllegalArgumentException("Null charset name");
			}
			// Unlike Java, a name starting with one of these punctuation marks passes.
			if (charsetName.Length == 0 || global::System.Linq.Enumerable.Any(charsetName, c => !char.IsAsciiLetterOrDigit(c) && "-+:_.".IndexOf(c) < 0))
			{
				throw new IllegalCharsetNameException(charsetName);
			}
			try
			{
				global::System.Text.Encoding e = global::System.Text.Encoding.GetEncoding(charsetName);
				// UTF-8 and the UTF-16/32 forms are written without a byte order mark, as Java does,
				// except for the plain UTF-16 form, which Java writes big-endian with a mark.
				if (e is global::System.Text.UTF8Encoding)
				{
					e = new global::System.Text.UTF8Encoding(false);
				}
				else if (e is global::System.Text.UnicodeEncoding && !charsetName.Equals("UTF-16", global::System.StringComparison.OrdinalIgnoreCase))
				{
					e = new global::System.Text.UnicodeEncoding(e.CodePage == 1201, false);
				}
				else if (e is global::System.Text.UnicodeEncoding)
				{
					e = new global::System.Text.UnicodeEncoding(true, true);
				}
				return new Charset(javaName(charsetName, e), e);
			}
			catch (global::System.ArgumentException)
			{
				throw new UnsupportedCharsetException(charsetName);
			}
		}

		private static string javaName(string asked, global::System.Text.Encoding e)
		{
			switch (e.CodePage)
			{
				case 65001:
					return "UTF-8";
				case 1200:
					return asked.ToUpperInvariant() == "UTF-16" ? "UTF-16" : "UTF-16LE";
				case 1201:
					return "UTF-16BE";
				case 28591:
					return "ISO-8859-1";
				case 20127:
					return "US-ASCII";
				default:
					return e.WebName;
			}
		}

		public static bool isSupported(string charsetName)
		{
			try
			{
				forName(charsetName);
				return true;
			}
			catch (UnsupportedCharsetException)
			{
				return false;
			}
		}

		public static Charset defaultCharset()
		{
			// Always UTF-8; Java can take another default from the file.encoding setting.
			return forName("UTF-8");
		}

		public virtual string name()
		{
			return _name;
		}

		public virtual string displayName()
		{
			return _name;
		}

		public virtual bool canEncode()
		{
			return true;
		}

		// The .NET encoding this charset stands for.
		public virtual global::System.Text.Encoding encoding()
		{
			return enc;
		}

		public virtual CharsetDecoder newDecoder()
		{
			return new CharsetDecoder(this);
		}

		public virtual CharsetEncoder newEncoder()
		{
			return new CharsetEncoder(this);
		}

		public int compareTo(object other)
		{
			return global::System.String.Compare(_name, ((Charset)other)._name, global::System.StringComparison.OrdinalIgnoreCase);
		}

		public override bool equals(object obj)
		{
			return obj is Charset c && c._name == _name;
		}

		public override int hashCode()
		{
			return _name.GetHashCode();
		}

		public override string toString()
		{
			return _name;
		}
	}
}
