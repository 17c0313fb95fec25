// Stand-in for the base engine's Whitespace: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Whitespace : java.lang.Object
	{
		// The layer's schema types number the whitespace actions so, in order of strength.
		public const int COLLAPSE = 2;

		public const int PRESERVE = 0;

		public const int REPLACE = 1;

		public static global::java.lang.CharSequence applyWhitespaceNormalization(int arg0, global::java.lang.CharSequence charSequence1)
		{
			switch (arg0)
			{
				case REPLACE:
					return normalizeWhitespace(charSequence1);
				case COLLAPSE:
					return collapseWhitespace(charSequence1);
				default:
					return charSequence1;
			}
		}

		// Each run of whitespace becomes one space, and leading and trailing whitespace goes.
		public static global::java.lang.CharSequence collapseWhitespace(global::java.lang.CharSequence charSequence0)
		{
			string[] tokens = charSequence0.toString().Split(new char[] { ' ', '\t', '\n', '\r' }, global::System.StringSplitOptions.RemoveEmptyEntries);
			return global::java.lang.CharSequence.Cast(string.Join(" ", tokens));
		}

		public static bool isWhite(global::java.lang.CharSequence charSequence0)
		{
			foreach (char c in charSequence0.toString())
			{
				if (!isWhitespace(c))
				{
					return false;
				}
			}
			return true;
		}

		public static bool isWhitespace(char arg0)
		{
			return arg0 == ' ' || arg0 == '\t' || arg0 == '\n' || arg0 == '\r';
		}

		// Each whitespace character becomes a space.
		public static global::java.lang.CharSequence normalizeWhitespace(global::java.lang.CharSequence charSequence0)
		{
			return global::java.lang.CharSequence.Cast(charSequence0.toString().Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' '));
		}

		public static string trim(object arg0)
		{
			// A CharSequence holding null is null too.
			object text = arg0 is global::java.lang.CharSequence cs ? cs.ToObject() : arg0;
			return text == null ? null : text.ToString().Trim(' ', '\t', '\n', '\r');
		}

		public static global::java.lang.CharSequence trimWhitespace(global::java.lang.CharSequence charSequence0)
		{
			return global::java.lang.CharSequence.Cast(trim(charSequence0));
		}

		// Iterates over the whitespace-separated tokens of a string.
		public class Tokenizer : java.lang.Object, net.sf.saxon.tree.iter.AtomicIterator
		{
			private readonly string[] tokens;

			private int position;

			public Tokenizer()
			{
				tokens = new string[0];
			}

			public Tokenizer(global::java.lang.CharSequence input)
			{
				tokens = input.ToString().Split(new char[] { ' ', '\t', '\n', '\r' }, global::System.StringSplitOptions.RemoveEmptyEntries);
			}

			public virtual void forEach(object action)
			{
				net.sf.saxon.value.StringValue token;
				while ((token = next()) != null)
				{
					((global::java.util.function.Consumer)action).accept(token);
				}
			}

			public virtual net.sf.saxon.value.StringValue next()
			{
				return position < tokens.Length ? new net.sf.saxon.value.StringValue(tokens[position++]) : null;
			}

			net.sf.saxon.value.AtomicValue net.sf.saxon.tree.iter.AtomicIterator.next()
			{
				return next();
			}

			net.sf.saxon.om.Item net.sf.saxon.tree.iter.UnfailingIterator.next()
			{
				return next();
			}

			net.sf.saxon.om.Item net.sf.saxon.om.SequenceIterator.next()
			{
				return next();
			}

			public virtual net.sf.saxon.tree.iter.UnfailingIterator getAnother()
			{
				throw new net.sf.saxon.trans.XPathException("Whitespace.Tokenizer.getAnother is not available in the engine stand-in");
			}

			net.sf.saxon.om.SequenceIterator net.sf.saxon.om.SequenceIterator.getAnother()
			{
				return getAnother();
			}

			public virtual void close()
			{
			}

			public virtual int getProperties()
			{
				return 0;
			}

			public virtual net.sf.saxon.om.GroundedValue materialize()
			{
				return new net.sf.saxon.value.SequenceExtent(this);
			}
		}
	}
}
