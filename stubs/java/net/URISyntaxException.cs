// Stand-in for the Java class library's java.net.URISyntaxException.
namespace java.net
{
	[global::System.Serializable]
	public class URISyntaxException : java.lang.Exception
	{
		private readonly string input;
		private readonly string reason;
		private readonly int index;

		/// <summary>
		/// Unlike Java, accepts null arguments and an index below -1.
		/// </summary>
		public URISyntaxException(string input, string reason, int index) : base(reason)
		{
			this.input = input;
			this.reason = reason;
			this.index = index;
		}

		public URISyntaxException(string input, string reason) : this(input, reason, -1)
		{
		}

		protected URISyntaxException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual string getInput()
		{
			return input;
		}

		public virtual string getReason()
		{
			return reason;
		}

		public virtual int getIndex()
		{
			return index;
		}

		public override string getMessage()
		{
			return reason + (index > -1 ? " at index " + index : "") + ": " + input;
		}
	}
}
