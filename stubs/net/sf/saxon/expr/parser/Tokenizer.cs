// Stand-in for the base engine's Tokenizer: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class Tokenizer : java.lang.Object
	{
		public const int BARE_NAME_STATE = 1;

		public int currentToken;

		public int currentTokenStartOffset;

		public string currentTokenValue;

		public const int DEFAULT_STATE = 0;

		public const int SEQUENCE_TYPE_STATE = 2;

		public virtual void lookAhead()
		{
		}

		/// <summary>
		/// Leaves the current token unchanged, unlike Saxon, which advances.
		/// </summary>
		public virtual void next()
		{
		}

		private int state;

		public virtual void setState(int arg0)
		{
			this.state = arg0;
		}

		public virtual void tokenize(string arg0, int arg1, int arg2)
		{
		}

		public int languageLevel;

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("Tokenizer.getLineNumber is not available in the engine stand-in");
		}

		public virtual int peekAhead()
		{
			throw new net.sf.saxon.trans.XPathException("Tokenizer.peekAhead is not available in the engine stand-in");
		}
	}
}
