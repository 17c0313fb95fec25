// Stand-in for the Java class library's java.lang.Throwable, over .NET's exception.
namespace java.lang
{
	public class Throwable : global::System.Exception
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}

		public Throwable(string message, global::System.Exception cause) : base(message, cause)
		{
		}

		public Throwable(global::System.Exception cause) : base(cause?.ToString(), cause)
		{
		}

		protected Throwable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual string getMessage()
		{
			return Message;
		}

		public virtual global::System.Exception getCause()
		{
			return InnerException;
		}

		public virtual void printStackTrace()
		{
			global::System.Console.Error.WriteLine(ToString());
		}

		public override string ToString()
		{
			string message = getMessage();
			return GetType().FullName + (message != null ? ": " + message : "");
		}
	}
}
