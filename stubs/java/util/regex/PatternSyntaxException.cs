// Stand-in for the Java class library's java.util.regex.PatternSyntaxException.
namespace java.util.regex
{
	[global::System.Serializable]
	public class PatternSyntaxException : java.lang.IllegalArgumentException
	{
		private readonly string desc;
		private readonly string regex;
		private readonly int index;

		/// <summary>
		/// The message is only the description here; Java's message also shows the pattern and the
		/// error index.
		/// </summary>
		public PatternSyntaxException(string desc, string regex, int index) : base(desc)
		{
			this.desc = desc;
			this.regex = regex;
			this.index = index;
		}

		protected PatternSyntaxException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual string getDescription()
		{
			return desc;
		}

		public virtual string getPattern()
		{
			return regex;
		}

		public virtual int getIndex()
		{
			return index;
		}
	}
}
