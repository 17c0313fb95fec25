// Stand-in for javax.mail.NoSuchProviderException: no transport for the protocol asked for.
namespace javax.mail
{
	public class NoSuchProviderException : MessagingException
	{
		public NoSuchProviderException(string message) : base(message)
		{
		}
	}
}
