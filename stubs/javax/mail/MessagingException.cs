// Stand-in for javax.mail.MessagingException: a failure to build or send a mail message.
namespace javax.mail
{
	public class MessagingException : global::java.lang.Exception
	{
		public MessagingException(string message) : base(message)
		{
		}

		public MessagingException(string message, global::System.Exception cause) : base(message, cause)
		{
		}
	}
}
